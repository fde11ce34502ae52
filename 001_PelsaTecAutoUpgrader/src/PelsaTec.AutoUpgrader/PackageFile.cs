/*
 * A serializable patch package holding a version number, a type, a remark and a list of items.
 * Packing writes it with BinaryFormatter, optionally gzip-compressed, and Unpacking reads either
 * form back. GeneratePackageVersion issues strictly increasing timestamp versions through a static
 * counter shared by the whole process.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Runtime.Serialization.Formatters.Binary;

namespace PelsaTec.AutoUpgrader
{
    /// <summary>
    /// 补丁包：文件包或命令包，打包为二进制文件后上传
    /// </summary>
    [Serializable]
    public class PackageFile
    {
        /// <summary>
        /// The last version issued; it is read and written only under the lock in
        /// GeneratePackageVersion.
        /// </summary>
        static long lastVersion = 0;

        public string PackingNo { get; set; }

        public PackageType PackageType { get; set; }

        public string Remark { get; set; }

        public List<PackageFileItem> Files { get; set; }

        public PackageFile(string version)
        {
            PackingNo = version;
            Remark = "";
            Files = new List<PackageFileItem>();
        }

        /// <summary>
        /// 生成补丁包版本号（时间戳，同一时刻生成的版本号依次递增）
        /// </summary>
        public static string GeneratePackageVersion()
        {
            lock (typeof(PackageFile))
            {
                long version = long.Parse(DateTime.Now.ToString("yyyyMMddHHmmssfff"));
                // If two calls read the same millisecond value V, the first returns V and the
                // second V+1. A clock value larger than lastVersion+1 is used as it is.
                lastVersion = Math.Max(version, lastVersion + 1);
                return lastVersion.ToString();
            }
        }

        /// <summary>
        /// 打包到指定文件
        /// </summary>
        /// <param name="packingNo">补丁包版本号</param>
        /// <param name="compress">是否压缩</param>
        /// <param name="fileName">补丁文件</param>
        public bool Packing(string packingNo, bool compress, string fileName)
        {
            PackingNo = packingNo;
            fileName = fileName.Replace('\\', Path.DirectorySeparatorChar);
            Directory.CreateDirectory(Path.GetDirectoryName(fileName));
            using (Stream fs = File.Create(fileName))
            using (Stream stream = compress ? new GZipStream(fs, CompressionMode.Compress) : fs)
                new BinaryFormatter().Serialize(stream, this);
            return File.Exists(fileName);
        }

        /// <summary>
        /// 从补丁文件读取补丁包
        /// </summary>
        public static PackageFile Unpacking(string fileName)
        {
            byte[] data = File.ReadAllBytes(fileName);
            Stream stream = new MemoryStream(data);
            // The gzip magic bytes 0x1F 0x8B mark a compressed file, so files packed with or
            // without compression both load.
            if (data.Length > 1 && data[0] == 0x1f && data[1] == 0x8b)
                stream = new GZipStream(stream, CompressionMode.Decompress);
            using (stream)
                return (PackageFile)new BinaryFormatter().Deserialize(stream);
        }
    }
}
