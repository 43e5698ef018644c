/*
 * Creates per-user registry keys for the application under HKEY_CURRENT_USER. CreateAppRegistryKey
 * sets the shared base path, so it must run before CreateRegistrySubKey; otherwise subkeys go
 * under Software\<assembly name>.
 */
using System;
using Microsoft.Win32;

namespace DRANEVIO
{
    /// <summary>
    /// 软件注册表项操作（HKCU\Software\名称\程序集名称）
    /// </summary>
    public static class CRegeditOpt
    {
        private static string _appKeyPath = @"Software\" + App.CurrentAssemblyName;

        /// <summary>
        /// 创建软件注册表项
        /// </summary>
        public static bool CreateAppRegistryKey(string strName)
        {
            _appKeyPath = @"Software\" + strName + @"\" + App.CurrentAssemblyName;
            return CreateKey(_appKeyPath);
        }

        /// <summary>
        /// 在软件注册表项下创建子项
        /// </summary>
        public static bool CreateRegistrySubKey(string strSubKey)
        {
            return CreateKey(_appKeyPath + @"\" + strSubKey);
        }

        private static bool CreateKey(string strPath)
        {
            try
            {
                // CreateSubKey opens the key if it already exists; the handle is closed at once.
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(strPath))
                {
                    return key != null;
                }
            }
            catch (Exception)
            {
                // Any exception, such as denied access, yields false instead of propagating.
                return false;
            }
        }
    }
}
