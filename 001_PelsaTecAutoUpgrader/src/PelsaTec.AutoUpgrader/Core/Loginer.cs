namespace PelsaTec.AutoUpgrader.Core
{
    /// <summary>
    /// 登录人信息
    /// </summary>
    public class Loginer
    {
        /// <summary>
        /// One instance is shared process-wide; it stays null until Current is assigned.
        /// </summary>
        static Loginer loginer = null;

        /// <summary>
        /// 当前登录人
        /// </summary>
        public static Loginer Current
        {
            get { return Loginer.loginer; }
            set { Loginer.loginer = value; }
        }

        /// <summary>
        /// 登录人ID
        /// </summary>
        public string UserID { get; set; }
    }
}
