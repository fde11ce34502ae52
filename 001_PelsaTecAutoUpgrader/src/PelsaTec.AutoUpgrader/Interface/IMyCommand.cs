namespace PelsaTec.AutoUpgrader
{
    /// <summary>
    /// A single executable step whose outcome is reported only as a bool.
    /// </summary>
    public interface IMyCommand
    {
        /// <summary>
        /// 执行命令
        /// </summary>
        /// <returns></returns>
        bool Execute();
    }
}
