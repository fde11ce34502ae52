using System;

namespace PelsaTec.AutoUpgrader
{
    /// <summary>
    /// File item info.
    /// </summary>
    public class PackageFileInfo
    {
        /// <summary>
        /// System name.
        /// </summary>
        private string systemName;
        /// <summary>
        /// Gets or sets the name of the system.
        /// </summary>
        /// <value>The name of the system.</value>
        public string SystemName
        {
            // With no constructor, a new instance has null strings and a null FileBody, a FileSize
            // of zero and a CreationTime of DateTime.MinValue.
            get => systemName;
            set => systemName = value;
        }

        /// <summary>
        /// </summary>
        private string versionNo;
        /// <summary>
        /// Gets or sets the version no.
        /// </summary>
        /// <value>The version no.</value>
        public string VersionNo
        {
            // Version numbers are kept as text. Nothing here parses or checks their format, so any
            // ordering is up to the caller.
            get => versionNo;
            set => versionNo = value;
        }
        /// <summary>
        /// </summary>
        private string fileVersion;

        /// <summary>
        /// Gets or sets the file version.
        /// </summary>
        /// <value>The file version.</value>
        public string FileVersion
        {
            get => fileVersion;
            set => fileVersion = value;
        }

        /// <summary>
        /// </summary>
        private string fileName;
        /// <summary>
        /// Gets or sets the name of the file.
        /// </summary>
        /// <value>The name of the file.</value>
        public string FileName
        {
            get => fileName;
            set => fileName = value;
        }

        /// <summary>
        /// </summary>
        private string fileType;
        /// <summary>
        /// Gets or sets the type of the file.
        /// </summary>
        /// <value>The type of the file.</value>
        public string FileType
        {
            get => fileType;
            set => fileType = value;
        }

        /// <summary>
        /// </summary>
        private long fileSize;
        /// <summary>
        /// Gets or sets the size of the file.
        /// </summary>
        /// <value>The size of the file.</value>
        public long FileSize
        {
            // FileSize is set independently of FileBody. Nothing here keeps it equal to
            // FileBody.Length, so either may be set without the other.
            get => fileSize;
            set => fileSize = value;
        }

        /// <summary>
        /// </summary>
        byte[] fileBody;

        /// <summary>
        /// Gets or sets the file body.
        /// </summary>
        /// <value>The file body.</value>
        public byte[] FileBody
        {
            // The getter hands out the stored array itself, so writing into it changes this
            // instance's body.
            get => fileBody;
            set => fileBody = value;
        }

        /// <summary>
        /// </summary>
        DateTime creationTime;
        /// <summary>
        /// Gets or sets the creation time.
        /// </summary>
        /// <value>The creation time.</value>
        public DateTime CreationTime
        {
            // Unlike DownloadFileInfo.CreationTime this is not nullable, so an unset value reads
            // as DateTime.MinValue.
            get { return creationTime; }
            set { creationTime = value; }
        }

        /// <summary>
        /// </summary>
        string remark;
        /// <summary>
        /// Gets or sets the remark.
        /// </summary>
        /// <value>The remark.</value>
        public string Remark
        {
            get => remark;
            set => remark = value;
        }
    }
}
