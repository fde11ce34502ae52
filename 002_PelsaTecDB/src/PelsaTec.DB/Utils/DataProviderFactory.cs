/*
 * Maps each supported database type to an ADO.NET provider invariant name and returns a
 * DbProviderFactory for it. The static constructor fills the name table once, and GetFactory then
 * resolves each factory on its first request and caches it.
 */
using Microsoft.CSharp;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.OleDb;
using System.Data.SqlClient;
using Oracle.ManagedDataAccess.Client;
using MySql.Data.MySqlClient;
namespace PelsaTec.DB
{
    public static class DataProviderFactory
    {
        /// <summary>
        /// A type not added here makes the indexer throw KeyNotFoundException in both getProvider
        /// and createFactory.
        /// </summary>
        static Dictionary<DatabaseType, string> providerNames = null;
        static Dictionary<DatabaseType, DbProviderFactory> factories = null;
        static DataProviderFactory()
        {
            providerNames = new Dictionary<DatabaseType, string>();
            factories = new Dictionary<DatabaseType, DbProviderFactory>(20);
            {
                providerNames.Add(DatabaseType.SqlServer, "System.Data.SqlClient");
                providerNames.Add(DatabaseType.MySQL, "MySql.Data.MySqlClient");
                providerNames.Add(DatabaseType.Oracle, "Oracle.ManagedDataAccess.Client");
            }
        }

        internal static string getProvider(DatabaseType e)
        {
            return providerNames[e];
        }
        public static DbProviderFactory GetFactory(DatabaseType providerType)
        {
            // On first request, the factory is built and stored. For example, two calls for MySQL
            // resolve the provider once and return the same instance.
            if(!factories.ContainsKey(providerType))
            {
                var factory = createFactory(providerType);
                factories.Add(providerType, factory);
            }
            return factories[providerType];
        }

        private static DbProviderFactory createFactory(DatabaseType e)
        {
            string providerName = providerNames[e];
            DbProviderFactory factory = null;
            try
            {
                // Looks up the factory registered under the invariant name, such as
                // "System.Data.SqlClient" for SqlServer.
                factory = System.Data.Common.DbProviderFactories.GetFactory(providerName);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return factory;
        }
    }
}
