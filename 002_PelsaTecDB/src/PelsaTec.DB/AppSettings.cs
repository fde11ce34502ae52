using System;
using System.Configuration;
using System.Reflection;
using System.Data.Common;
using System.Runtime.CompilerServices;

namespace PelsaTec.DB
{
    public class AppSettings
    {
        private Configuration config;
        [MethodImpl(MethodImplOptions.NoInlining)]
        private AppSettings(String assemblyPath)
        {
            this.config = ConfigurationManager.OpenExeConfiguration(assemblyPath);
        }
        public string this[string key]
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                KeyValueConfigurationElement element = this.config.AppSettings.Settings[key];
                return element == null ? null : element.Value;
            }
        }
        public static readonly AppSettings Current;
        [MethodImpl(MethodImplOptions.NoInlining)]
        static AppSettings()
        {
            Current = new AppSettings(Assembly.GetExecutingAssembly().Location);
        }
    }
}
