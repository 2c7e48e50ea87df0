/*
 * Holds the settings a caller fills in to describe one database, and the two internal DataBase
 * kinds that turn those settings into a provider name and connection string through the shared
 * Initialize.
 */
using System.Data.SqlClient;
using Oracle.ManagedDataAccess.Client;

namespace Utility.Data
{
    public class ConnectionInfo
    {
        public DataBaseType dbType { get; set; }
        public string DataSource { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        /// <summary>
        /// Only OleDbDataBase reads this, as the file to open; the SQL Server and Oracle kinds use
        /// DataSource instead.
        /// </summary>
        public string Path { get; set; }
        public bool PersistSecurityInfo { get; set; }
    }

    public enum DataBaseType
    {
        SQLServer,
        Oracle,
        OleDb,
    }

    internal class SqlDataBase : DataBase
    {
        public SqlDataBase(ConnectionInfo info)
        {
            Initialize(info, "System.Data.SqlClient", new SqlConnectionStringBuilder());
        }
    }

    internal class OracleDataBase : DataBase
    {
        public OracleDataBase(ConnectionInfo info)
        {
            Initialize(info, "Oracle.ManagedDataAccess.Client", new OracleConnectionStringBuilder());
        }
    }
}
