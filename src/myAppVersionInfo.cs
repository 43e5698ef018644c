/*
 * Holds the application's version strings and display names as public static fields. Callers read
 * them without creating an instance.
 */
using System;

namespace DRANEVIO
{
    public class myAppVersionInfo
    {
        public static String AppVersion = "5.0.0";
        public static String AppVersionDate = "20190320";
        public static String AppVersionString = "1.1.240116";
        public static String AppName = "RSM电阻式沉渣分析软件";
        public static String AppShortName = "DRANEVIO";
        public myAppVersionInfo() { }    

    }
}
