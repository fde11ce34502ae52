namespace PelsaTec.DB
{
    /// <summary>
    /// 网络类型
    /// </summary>
    public enum UserDataSetConnect
    {
        /// <summary>
        /// 局域网
        /// </summary>
        LAN = 0,
        /// <summary>
        /// 外部网络
        /// </summary>
        WAN = 1

    }
}
