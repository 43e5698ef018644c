/*
 * Decides whether Word, Excel, WPS or et is installed. It reads registry keys and then checks that
 * the program's executable exists on disk. For Word and Excel, the CurVer value of the ProgID
 * gives a version number. That number selects
 * SOFTWARE\Microsoft\Office\<n>.0\<Word|Excel>\InstallRoot, whose Path must contain the exe. For
 * WPS and et, the InstallRoot value under Software\Kingsoft\Office\6.0\common must hold
 * office6\wps.exe or office6\et.exe. Each public check tries several hives or registry views in
 * turn and stops at the first that succeeds, and each helper closes the subkeys it opened.
 */
using System;
using Microsoft.Win32;
using System.IO;

namespace DRANEVIO
{
    public class LocalMachineOfficeInfo
    {
        /// <summary>
        /// 判断当前环境中是否已安装word
        /// </summary>
        /// <returns></returns>
        public static bool IsInstallWord()
        { 
            // On a 64-bit OS the first call reads the 64-bit registry view and the second reads
            // the 32-bit view. On a 32-bit OS both calls read the 32-bit view.
            return IsInstallWordOrExcel(true,false) || IsInstallWordOrExcel(true, true);
        }
        /// <summary>
        /// 判断当前环境中是否已安装Excel
        /// </summary>
        /// <returns></returns>
        public static bool IsInstallExcel()
        {
            return IsInstallWordOrExcel(false, false) || IsInstallWordOrExcel(false, true);
        }

        /// <summary>
        /// 判断当前环境中是否已安装wps
        /// </summary>
        /// <returns></returns>
        public static bool IsInstallWPS()
        {
           // Tries the current user's hive first, then the machine hive in the native view, then
           // the machine hive in the 32-bit view.
           return IsInstallWpsOrEt(true, false, false) ||
               IsInstallWpsOrEt(true, true, false) ||
               IsInstallWpsOrEt(true, true, true);
        }

        /// <summary>
        /// 判断当前环境中是否已安装et
        /// </summary>
        /// <returns></returns>
        public static bool IsInstallEt()
        {
            return IsInstallWpsOrEt(false, false, false) ||
               IsInstallWpsOrEt(false, true, false) ||
               IsInstallWpsOrEt(false, true, true);
        }


        /// <summary>
        /// The view flag only affects the Office key. The ProgID lookup in IsExistApplication
        /// always uses the default view.
        /// </summary>
        private static bool IsInstallWordOrExcel(bool bWord,bool bWOW6432Node = false)
        {
            bool bInstall = false;
            try
            {
                string strVersion = "";
                string strType = bWord ? "Word.Application" : "Excel.Application";
                if(!IsExistApplication(strType,out strVersion))
                    return false;
                // CurVer must be longer than the ProgID plus its separating dot. For example,
                // "Word.Application.16" gives nIndex 17, the substring "16", and the key name
                // "16.0".
                if(strVersion.Length <strType.Length + 1)
                    return false;
                int nIndex = strType.Length + 1;
                string strOfficeVersion = strVersion.Substring(nIndex,strVersion.Length - nIndex) + ".0";
                strType = bWord ? "Word" : "Excel";
                RegistryKey rkLocalMachine = getLocalMachineKey(bWOW6432Node);
                RegistryKey rkOffice = rkLocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Office\\" + strOfficeVersion);
                if (rkOffice != null)
                {
                    // IsExistInstallRoot closes rkApp, so it is not closed here.
                    RegistryKey rkApp = QuerySubKey(rkOffice, strType);
                    if (rkApp != null)
                    {
                        bInstall = IsExistInstallRoot(rkApp, bWord ? "WINWORD.EXE" : "EXCEL.EXE");
                    }
                    rkOffice.Close();
                }

            }
            catch(Exception exec)
            {
                Console.WriteLine("Querying word or excel install state failled:" + exec.Message);
                bInstall = false;
            }
            return bInstall;
        }

        private static bool IsExistApplication(string strApplication,out string strVersion)
        {
            strVersion = "";
            RegistryKey rkLocalMchine = getLocalMachineKey();
            string strSub ="SOFTWARE\\Classes\\" + strApplication;
            RegistryKey rkApp = rkLocalMchine.OpenSubKey(strSub);
            if(rkApp != null)
            {
                bool bRet = false;
                RegistryKey rkVer = QuerySubKey(rkApp,"CurVer");
                if(rkVer != null)
                {
                    // Reads the key's default (unnamed) value. A value that is not a string
                    // becomes null and is treated the same as an empty one.
                    strVersion = rkVer.GetValue("","", RegistryValueOptions.None) as string;
                    bRet = !string.IsNullOrEmpty(strVersion);
                    rkVer.Close();
                }
                rkApp.Close();
                return bRet;
            }
            return false;
        }

        /// <summary>
        /// Takes ownership of rkApp and closes it on every path after the null check, so the caller
        /// must not use it afterwards.
        /// </summary>
        private static bool IsExistInstallRoot(RegistryKey rkApp,string strExeName)
        {
            if(rkApp == null)
                return false;
            bool bRet = false;
            RegistryKey rkRoot = QuerySubKey(rkApp,"InstallRoot");
            if(rkRoot != null)
            {
               string strPath = rkRoot.GetValue("Path","", RegistryValueOptions.None) as string;
               // The exe must exist on disk, so registry entries without the program file do not
               // count as an installation.
               if(!string.IsNullOrEmpty(strPath) && System.IO.File.Exists(strPath + "\\" + strExeName))
               {
                   bRet = true;
               }
               rkRoot.Close();
            }
            rkApp.Close();
            return bRet;
            
        }

        private static RegistryKey getLocalMachineKey(bool bWOW6432Node = false)
        {
            RegistryKey rkLocalMchine;
            // On a 64-bit OS, bWOW6432Node chooses the 32-bit view where 32-bit programs' keys are
            // kept. A 32-bit OS always gets the 32-bit view.
            if (Environment.Is64BitOperatingSystem && !bWOW6432Node)
            {
                rkLocalMchine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
            }
            else
            {
                rkLocalMchine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
            }
            return rkLocalMchine;
        }

        /// <summary>
        /// 获得当前用户
        /// </summary>
        /// <returns></returns>
        private static RegistryKey getCurrentUserKey()
        {
            RegistryKey rkCurrentUser;
            if (Environment.Is64BitOperatingSystem)
            {
                rkCurrentUser = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry64);
            }
            else
            {
                rkCurrentUser = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry32);
            }
            return rkCurrentUser;
        }

        /// <summary>
        /// Returns null when rkBase is null or has no subkey with exactly this name. A key that is
        /// found belongs to the caller, who must close it.
        /// </summary>
        private static RegistryKey QuerySubKey(RegistryKey rkBase ,string strName)
        {
            RegistryKey rkRet = null;
            if(rkBase == null)
                return rkRet;
            string[] subkeys=rkBase.GetSubKeyNames();
            if(subkeys != null)
            {
                foreach(string subkey in subkeys)
                {
                    // This string comparison is ordinal and case-sensitive, unlike registry name
                    // lookup, so a subkey whose name differs only in case is not found.
                    if(strName == subkey)
                    {
                        rkRet = rkBase.OpenSubKey(strName);
                        break;
                    }
                }
            }
            return rkRet;
        }

        private static bool IsInstallWpsOrEt(bool bWps,bool bAdmin = false,bool bWOW6432Node = false)
        {
            bool bInstalled = false;
            // bAdmin selects the machine hive, where bWOW6432Node picks the view. Otherwise the
            // current user's hive is used, and bWOW6432Node has no effect.
            RegistryKey rkHive = bAdmin ? getLocalMachineKey(bWOW6432Node) : getCurrentUserKey();
            RegistryKey rkSubkey = rkHive.OpenSubKey("Software\\Kingsoft\\Office");
            if(rkSubkey != null)
            {
                RegistryKey rk60 = QuerySubKey(rkSubkey,"6.0");
                if(rk60 != null)
                {
                    RegistryKey rkCommon = QuerySubKey(rk60, "common");
                    if(rkCommon != null)
                    {
                        string strPath = rkCommon.GetValue("InstallRoot", "", RegistryValueOptions.None) as string;
                        if(!string.IsNullOrEmpty(strPath))
                        {
                            bInstalled = File.Exists(strPath + (bWps ? "\\office6\\wps.exe" : "\\office6\\et.exe"));
                        }
                        rkCommon.Close();
                    }
                    rk60.Close();

                }
                rkSubkey.Close();

            }
            return bInstalled;
        }
    }
}
