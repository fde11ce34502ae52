namespace PelsaTec.DB
{
    /// <summary>
    /// Groups one Name with its local and remote connection strings.
    /// </summary>
    public class UserDataSet
    {
        public string ID { get; set; }
        /// <summary>
        /// 分库代码
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// local
        /// </summary>
        public string ConnectionString_Local { get; set; }
        /// <summary>
        /// remote
        /// </summary>
        public string ConnectionString_Remote { get; set; }
    }
}
