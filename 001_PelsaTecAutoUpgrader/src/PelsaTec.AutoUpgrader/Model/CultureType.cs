namespace PelsaTec.AutoUpgrader
{
    /// <summary>
    /// 界面语言
    /// </summary>
    public enum CultureType
    {
        zh_CN
    }
}
