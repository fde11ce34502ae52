using System;
using System.Diagnostics.CodeAnalysis;

namespace PelsaTec.AutoUpgrader
{
    /// <summary>
    /// </summary>
    public class DownloadFileInfo
    {
        /// <summary>
        /// </summary>
        private string fileName;
        /// <summary>
        /// Gets or sets the name of the file.
        /// </summary>
        /// <value>The name of the file.</value>
        public string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }
        /// <summary>
        /// </summary>
        private string fullPathAtServer;
        /// <summary>
        /// Gets or sets the full name of the path.
        /// </summary>
        /// <value>The full name of the path.</value>
        public string FullPathAtServer
        {
            get { return fullPathAtServer; }
            set { fullPathAtServer= value; }
        }
        /// <summary>
        /// </summary>
        private string fullPathAtClient;
        /// <summary>
        /// Gets or sets the full name of the path.
        /// </summary>
        /// <value>The full name of the path.</value>
        public string FullPathAtClient
        {
            get { return fullPathAtClient; }
            set { fullPathAtClient = value; }
        }

        /// <summary>
        /// </summary>
        private DateTime? creationTime;
        /// <summary>
        /// Gets or sets the creation time.
        /// </summary>
        /// <value>The creation time.</value>
        public DateTime? CreationTime
        {
            get { return creationTime; }
            set { creationTime = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DownloadFileInfo"/> class.
        /// </summary>
        public DownloadFileInfo()
        {
            // Text fields start as empty strings rather than null, so a new instance can be shown
            // or concatenated without null checks. The setters still accept null.
            this.fileName = "";
            this.fullPathAtServer = "";
            this.fullPathAtClient = "";
            // The nullable time starts at DateTime.MinValue, not null, so HasValue is true on a
            // fresh instance. Only an explicit null assignment makes it empty.
            this.creationTime = DateTime.MinValue;
            this.Remark = "";
        }
        
        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
        public override string ToString()
        {
            // List and debug displays show just the file name. This is empty for a new instance
            // and null if FileName was set to null.
            return fileName;
        }

        /// <summary>
        /// </summary>
        private string remark;
        /// <summary>
        /// Gets or sets the remark.
        /// </summary>
        /// <value>The remark.</value>
        public string Remark
        {
            get => this.remark;
            set => this.remark = value;
        }
    }
}
