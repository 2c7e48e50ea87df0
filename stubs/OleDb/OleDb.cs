// Stand-in for System.Data.OleDb, whose package throws PlatformNotSupportedException off Windows,
// and for the Jet/ACE engine behind it: the file at Data Source is an Access database kept in
// SQLite format, read through Microsoft.Data.Sqlite. It holds only the members that the project calls.
using System;
using System.Data;
using System.Data.Common;
using Microsoft.Data.Sqlite;

namespace System.Data.OleDb
{
    public sealed class OleDbConnectionStringBuilder : DbConnectionStringBuilder
    {
        public OleDbConnectionStringBuilder()
        {
        }

        public OleDbConnectionStringBuilder(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public string Provider
        {
            get { return Get("Provider"); }
            set { this["Provider"] = value; }
        }

        public string DataSource
        {
            get { return Get("Data Source"); }
            set { this["Data Source"] = value; }
        }

        public bool PersistSecurityInfo
        {
            set { this["Persist Security Info"] = value; }
        }

        private string Get(string keyword)
        {
            object value;
            return TryGetValue(keyword, out value) ? Convert.ToString(value) : "";
        }
    }

    public class OleDbConnection : SqliteConnection
    {
        private static readonly string[] Providers = { "Microsoft.Jet.OLEDB.4.0", "Microsoft.ACE.OLEDB.12.0" };

        private string connectionString = "";

        public OleDbConnection()
        {
        }

        public OleDbConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public override string ConnectionString
        {
            get { return connectionString; }
            set
            {
                connectionString = value ?? "";
                SqliteConnectionStringBuilder file = new SqliteConnectionStringBuilder();
                file.DataSource = new OleDbConnectionStringBuilder(connectionString).DataSource;
                file.Mode = SqliteOpenMode.ReadWrite;
                base.ConnectionString = file.ConnectionString;
            }
        }

        public override void Open()
        {
            string provider = new OleDbConnectionStringBuilder(connectionString).Provider;
            if (Array.IndexOf(Providers, provider) < 0)
                throw new InvalidOperationException("The '" + provider + "' provider is not registered on the local machine.");
            base.Open();
        }

        public override DataTable GetSchema(string collectionName, string[] restrictionValues)
        {
            switch (collectionName)
            {
                case "Tables":
                    return Select(collectionName, "select null TABLE_CATALOG, null TABLE_SCHEMA, name TABLE_NAME, case when type = 'view' then 'VIEW' "
                        + "when name like 'sqlite!_%' escape '!' then 'SYSTEM TABLE' else 'TABLE' end TABLE_TYPE from sqlite_master where type in ('table', 'view')",
                        restrictionValues);
                case "Columns":
                    return Select(collectionName, "select null TABLE_CATALOG, null TABLE_SCHEMA, m.name TABLE_NAME, c.name COLUMN_NAME, c.cid + 1 ORDINAL_POSITION "
                        + "from sqlite_master m join pragma_table_info(m.name) c where m.type in ('table', 'view') order by m.name, c.cid",
                        restrictionValues);
                case "Procedures":
                    return Select(collectionName, "select null PROCEDURE_CATALOG, null PROCEDURE_SCHEMA, null PROCEDURE_NAME, null PROCEDURE_TYPE where 0",
                        restrictionValues);
                default:
                    throw new ArgumentException("The requested collection '" + collectionName + "' is not defined.");
            }
        }

        // Restrictions come in the order of the rowset's first columns and compare case-insensitively.
        private DataTable Select(string collectionName, string sql, string[] restrictionValues)
        {
            SqliteCommand command = CreateCommand();
            try
            {
                command.CommandText = sql;
                DataTable table = new DataTable(collectionName);
                table.Load(command.ExecuteReader());
                for (int i = 0; restrictionValues != null && i < restrictionValues.Length; i++)
                {
                    foreach (DataRow row in table.Select())
                    {
                        if (restrictionValues[i] != null && !string.Equals(Convert.ToString(row[i]), restrictionValues[i], StringComparison.OrdinalIgnoreCase))
                            table.Rows.Remove(row);
                    }
                }
                return table;
            }
            finally
            {
                command.Dispose();
            }
        }
    }

    public sealed class OleDbFactory : DbProviderFactory
    {
        public static readonly OleDbFactory Instance = new OleDbFactory();

        public override DbConnection CreateConnection()
        {
            return new OleDbConnection();
        }

        public override DbCommand CreateCommand()
        {
            return new SqliteCommand();
        }
    }
}
