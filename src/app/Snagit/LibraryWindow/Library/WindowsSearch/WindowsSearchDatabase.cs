using System;
using System.Data.OleDb;
using System.Windows;

namespace Library.WindowsSearch
{
    internal sealed class WindowsSearchDatabase : IDatabase
    {
        /// <summary>
        /// OLE DB provider for the Windows Search index.
        /// </summary>
        private const string _connectionString = @"Provider=Search.CollatorDSO;Encrypt=yes;Extended Properties=""Application=Windows""";

        public OleDbCommand? Query(string sql)
        {
            // The connection opens once per instance. A failed open stays cached as null, so every
            // later query returns null without retrying.
            OleDbConnection? olConnection = _oleDBConnection.Value;

            if (olConnection == null)
            {
                return null;
            }

            // All commands share this one connection.
            return new OleDbCommand(sql, olConnection);
        }

        private Lazy<OleDbConnection?> _oleDBConnection = new Lazy<OleDbConnection?>(() =>
        {
            OleDbConnection? olDB = null;
            try
            {
                olDB = new OleDbConnection(_connectionString);
                olDB.Open();
            }
            catch (Exception)
            {
                // If the database cannot be found - that's OK. We'll just ignore it and it will be a no-op
                // When windows search is installed a database is available to the filesystem
                olDB?.Dispose();
                olDB = null;
            }

            return olDB;
        });
    }
}
