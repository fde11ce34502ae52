/*
 * Reads appSettings entries from the .config file of the executing assembly's location, through
 * one static instance built once by the static constructor; the indexer returns null when a key is
 * absent.
 */
using System;
using System.Configuration;
using System.Reflection;
using System.Data.Common;

namespace PelsaTec.DB
{
    public class AppSettings
    {
        private Configuration config;
        private AppSettings(String assemblyPath)
        {
            this.config = ConfigurationManager.OpenExeConfiguration(assemblyPath);
        }
        public string this[string key]
        {
            get {
                KeyValueConfigurationElement element = this.config.AppSettings.Settings[key];
                return element == null ? null : element.Value;
            }
        }
        public static readonly AppSettings Current;
        static AppSettings()
        {
            Current = new AppSettings(Assembly.GetExecutingAssembly().Location);
        }
    }
}
