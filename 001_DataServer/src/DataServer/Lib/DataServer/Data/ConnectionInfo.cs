/*
 * Carries the connection details chosen for one database: its engine type, data source,
 * credentials, database name and a path. OracleDataBase's constructor takes one, passes it to
 * BuildConnectionString and copies dbType into its own DataBaseType.
 */
namespace DataServer.Data
{
    public class ConnectionInfo
    {
        DataBaseType dataBaseType;
        /// <summary>
        /// This lower-case name differs from the DataBaseType property of IDataBase; OracleDataBase
        /// reads it as info.dbType.
        /// </summary>
        public DataBaseType dbType
        {
            get
            {
                return dataBaseType;
            }
            set
            {
                dataBaseType = value;
            }
        }

        string dataSource;
        public string DataSource
        {
            get
            {
                return dataSource;
            }
            set
            {
                dataSource = value;
            }
        }

        string userName;
        public string UserName
        {
            get
            {
                return userName;
            }
            set
            {
                userName = value;
            }
        }

        string password;
        public string Password
        {
            get
            {
                return password;
            }
            set
            {
                password = value;
            }
        }

        string dbName;
        public string DbName
        {
            get
            {
                return dbName;
            }
            set
            {
                dbName = value;
            }
        }

        /// <summary>
        /// Each property wraps a plain field with no validation, so null or empty values pass
        /// through unchanged to whatever reads them.
        /// </summary>
        string path;
        public string Path
        {
            get
            {
                return path;
            }
            set
            {
                path = value;
            }
        }
    }
}
