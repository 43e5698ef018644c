/*
 * Response shape holding a code, a message and a nested object with a token and its expiry time,
 * both kept as strings.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace DRANEVIO
{
    public class ReslutMessage
    {
        public String code;
        public String msg; 
        public Data data;
    }
    public class Data
    {
        public string expireDate;    //token失效时间
        public string token;
    }
}
