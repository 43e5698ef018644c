namespace DRANEVIO
{
    /// <summary>
    /// 试用检查
    /// </summary>
    public class CTrialAndLogin
    {
        /// <summary>
        /// 是否处于试用状态。程序中没有注册功能，所以每份拷贝都按试用运行。
        /// </summary>
        public bool IsInTrial()
        {
            return true;
        }
    }
}
