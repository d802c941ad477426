/*
 * Holds process-wide settings as static state: server and database names read from the current
 * user's registry, optional credentials, and an optional ready-made connection string.
 * UpdateConnectionString turns these into ConnectionString, which DataAccess uses to connect. It
 * must therefore run after the source values are set, and again whenever they change.
 */
using System;
using System.Data.Common;
using System.Text;
using Microsoft.Win32;

namespace Selvaren.Service.Common
{
    public static class GlobalData
    {
        private static string _connectionString = string.Empty;
        public static string ConnectionString { get { return _connectionString; } set { _connectionString = value; } }

        private static string _DirectoryPath = string.Empty;
        public static string DirecoryPath { get { return _DirectoryPath; } set { _DirectoryPath = value; } }



        /// <summary>
        /// In direct mode the stored string is taken as is. Otherwise pairs are appended with
        /// AppendKeyValuePair, which adds the separating semicolons and quotes values where needed.
        /// Example: server "srv", database "db" and no user or password give "Data
        /// Source=srv;Initial Catalog=db;Integrated Security=True".
        /// </summary>
        public static void UpdateConnectionString()
        {
            if (IsDirectConnectionString)
                _connectionString = DirectConnectionString;
            else
            {
                StringBuilder cs = new StringBuilder();
                DbConnectionStringBuilder.AppendKeyValuePair(cs, "Data Source", DataServer);
                DbConnectionStringBuilder.AppendKeyValuePair(cs, "Initial Catalog", DatabaseName);
                if (!string.IsNullOrEmpty(UserID))
                    DbConnectionStringBuilder.AppendKeyValuePair(cs, "User ID", UserID);
                if (!string.IsNullOrEmpty(Password))
                {
                    DbConnectionStringBuilder.AppendKeyValuePair(cs, "Password", Password);
                    DbConnectionStringBuilder.AppendKeyValuePair(cs, "Persist Security Info", "True");
                }
                // Integrated Security is added only when both user and password are empty; a user
                // name alone yields a User ID entry with neither a password nor integrated
                // security.
                if (string.IsNullOrEmpty(Password) && string.IsNullOrEmpty(UserID))
                    DbConnectionStringBuilder.AppendKeyValuePair(cs, "Integrated Security", "True");
                _connectionString = cs.ToString();
            }
            // This step applies in both modes: any "Provider=" text gets "SQLOLEDB.1;" inserted
            // right after it.
            if (_connectionString.Contains("Provider="))
            {
                _connectionString = _connectionString.Replace("Provider=", "Provider=SQLOLEDB.1;");
            }
        }

        /// <summary>
        /// UserID, Password and the direct-string settings are not read here and keep whatever was
        /// assigned. Call UpdateConnectionString afterwards so that ConnectionString reflects the
        /// new values.
        /// </summary>
        public static void GetDataFromRegistry()
        {
            DataServer = getRegistryKey("ServerName");
            DatabaseName = getRegistryKey("DatabaseName");
            WorkstationStringList = getRegistryKey("WorkstationStringList");
        }

        /// <summary>
        /// Reads from HKCU\SOFTWARE\Selvaren; a missing key or value gives an empty string.
        /// </summary>
        private static string getRegistryKey(string key)
        {
            using (RegistryKey registry_key = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Selvaren"))
            {
                if (registry_key == null)
                    return "";
                return registry_key.GetValue(key, "").ToString();
            }
        }

        #region Getting and Setting
        public static string DataServer { get; set; }
        public static string DatabaseName { get; set; }
        public static string WorkstationStringList { get; set; }
        public static string UserID { get; set; }
        public static string Password { get; set; }
        #endregion

        public static string DirectConnectionString { get; set; }

        public static bool IsDirectConnectionString { get; set; }
    }
}
