namespace PelsaTec.DB.Constants
{
    /// <summary>
    /// 连接字符串关键字
    /// </summary>
    internal static class Keys
    {
        /// <summary>
        /// 连接超时
        /// </summary>
        public const string Connect_Timeout = "Connect Timeout";
    }
}
