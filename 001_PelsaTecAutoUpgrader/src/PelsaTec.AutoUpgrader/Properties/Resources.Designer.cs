namespace PelsaTec.AutoUpgrader.Properties
{
    /// <summary>
    /// 强类型资源类（Properties/Resources.resx 的图片）
    /// </summary>
    internal class Resources
    {
        private static System.Resources.ResourceManager resourceMan;

        private static System.Globalization.CultureInfo resourceCulture;

        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new System.Resources.ResourceManager("PelsaTec.AutoUpgrader.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static System.Drawing.Bitmap Cancel
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Cancel", resourceCulture); }
        }

        internal static System.Drawing.Bitmap OK
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("OK", resourceCulture); }
        }

        internal static System.Drawing.Bitmap Info
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Info", resourceCulture); }
        }

        internal static System.Drawing.Bitmap Upgrade
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Upgrade", resourceCulture); }
        }

        internal static System.Drawing.Bitmap CommandDelete
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("CommandDelete", resourceCulture); }
        }

        internal static System.Drawing.Bitmap CommandProgram
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("CommandProgram", resourceCulture); }
        }

        internal static System.Drawing.Bitmap Browse
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Browse", resourceCulture); }
        }

        internal static System.Drawing.Bitmap Close
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Close", resourceCulture); }
        }

        internal static System.Drawing.Bitmap Generate
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Generate", resourceCulture); }
        }

        internal static System.Drawing.Bitmap DiagnoseConnect24
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("DiagnoseConnect24", resourceCulture); }
        }

        internal static System.Drawing.Bitmap Save24
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Save24", resourceCulture); }
        }
    }
}
