/*
 * Keeps one process-wide current directory in a static field. It starts as the process working
 * directory and can be set directly or derived from a file path. Later reads see the last value
 * stored.
 */
using System;

namespace DRANEVIO
{
    public class myDirectory
    {
        public static void setCurrentDirectory(string strDir)
        {
            _currentDir = strDir;
        }
        public static string getCurrentDirectory()
        {
            return _currentDir;
        }
        /// <summary>
        /// 解析当前目录：从文件名全路径中获取上一级目录
        /// </summary>
        /// <param name="filePath">文件名(带全路径)</param>
        public static void parseCurrentDirectory(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                return;
            }
            // Only backslash counts as a separator, so a path using forward slashes leaves the
            // stored directory unchanged.
            int index = filePath.LastIndexOf('\\');
            if (index != -1)
            {
                // For "C:\data\pile.txt" the last backslash is at index 7, so the stored directory
                // becomes "C:\data"; for "C:\pile.txt" it becomes "C:" with no trailing separator.
                setCurrentDirectory(filePath.Substring(0, index));
            }
        }

        /// <summary>
        /// Read once when the type is first used; later changes to the process working directory do
        /// not update it.
        /// </summary>
        private static string _currentDir = System.Environment.CurrentDirectory;
    }    
}
