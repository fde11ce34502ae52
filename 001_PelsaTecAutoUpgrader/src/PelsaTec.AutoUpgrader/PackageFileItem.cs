namespace PelsaTec.AutoUpgrader
{
    using System;

    /// <summary>
    /// 升级包中的文件对象
    /// </summary>
    [Serializable]
    public class PackageFileItem
    {
        /// <summary>升级包中的文件保存位置(相对路径)</summary>
        public string FileLocation { get; set; }
        
        /// <summary>文件的内容</summary>
        public byte[] FileBody { get; set; }

        /// <summary>升级包中的文件大小</summary>
        public int FileSize { get; set; }

        /// <summary>升级包中的文件名</summary>
        public string FileName { get;  set; }

        /// <summary>创建日期</summary>
        public DateTime CreateDate { get;  set; }
    }
}
