/*
 * Puts a SQL Server connection behind IDataBase. The constructor builds a connection string by
 * type: a server and catalog for SQLServer, or a database file attached to the local .\SQLEXPRESS
 * instance for SQLExpress. Tables, views, procedures and functions are read through SqlDbSchema
 * once and cached. Each getter returns a new list over the same cached objects. Columns, view
 * items and parameters are fetched fresh on every call.
 */
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Data;
using System;
namespace DataServer.Data
{
    class SqlDataBase : IDataBase
    {
        private string name = null;
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        private string connectionString = null;
        public string ConnectionString
        {
            get { return connectionString; }
            set { connectionString = value; }
        }

        private string providerName = null;
        public string ProviderName
        {
            get { return providerName; }
            set { providerName = value; }
        }

        private DataBaseType dataBaseType = DataBaseType.SQLServer;
        public DataBaseType DataBaseType
        {
            get { return dataBaseType; }
            set { dataBaseType = value; }
        }

        public SqlDataBase(ConnectionInfo info)
        {
            BuildConnectionString(info);
            this.ProviderName = "System.Data.SqlClient";
            this.DataBaseType = info.dbType;
        }

        private void BuildConnectionString(ConnectionInfo info)
        {
            switch (info.dbType)
            {
                case DataBaseType.SQLServer:
                    BuildSQLServerConnectionString(info);
                    break;
                case DataBaseType.SQLExpress:
                    BuildSQLExpressConnectionString(info);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Uses info.DataSource as the server, and info.DbName as both the initial catalog and this
        /// object's Name. When both user name and password are non-empty it logs in with them. If
        /// either is empty it falls back to Windows integrated security.
        /// </summary>
        private void BuildSQLServerConnectionString(ConnectionInfo info)
        {
            SqlConnectionStringBuilder connectionString = new SqlConnectionStringBuilder();
            connectionString.DataSource = info.DataSource;
            connectionString.InitialCatalog = info.DbName;
            Name = info.DbName;
            if (NeedValidate(info))
            {
                connectionString.UserID = info.UserName;
                connectionString.Password = info.Password;
            }
            else
            {
                connectionString.IntegratedSecurity = true;
            }
            ConnectionString = connectionString.ConnectionString;
        }

        /// <summary>
        /// Attaches the file at info.Path to a user instance of the local SQLEXPRESS instance, with
        /// a 30-second connect timeout. Name becomes the text after the last backslash, extension
        /// included: data\sales.mdf gives "sales.mdf".
        /// </summary>
        private void BuildSQLExpressConnectionString(ConnectionInfo info)
        {
            SqlConnectionStringBuilder connectionString = new SqlConnectionStringBuilder();
            connectionString.DataSource = ".\\SQLEXPRESS";
            connectionString.AttachDBFilename = info.Path;
            connectionString.ConnectTimeout = 30;
            connectionString.UserInstance = true;
            connectionString.IntegratedSecurity = true;
            Name = info.Path.Substring(info.Path.LastIndexOf('\\') + 1);
            if (NeedValidate(info))
            {
                connectionString.UserID = info.UserName;
                connectionString.Password = info.Password;
            }
            ConnectionString = connectionString.ConnectionString;
        }

        /// <summary>
        /// True only when both values are non-empty, so a user name with a blank password counts as
        /// no credentials.
        /// </summary>
        private bool NeedValidate(ConnectionInfo info)
        {
            return !string.IsNullOrEmpty(info.UserName) && !string.IsNullOrEmpty(info.Password);
        }

        /// <summary>
        /// Null until the first Tables read. It is filled once and not reloaded, so later schema
        /// changes are not seen by this instance.
        /// </summary>
        private List<Table> tables = null;
        public List<Table> Tables
        {
            get
            {
                if (tables == null)
                {
                    tables = SqlDbSchema.GetTables(this);
                }
                return new List<Table>(tables);
            }
        }

        private List<View> views = null;
        public List<View> Views
        {
            get
            {
                if (views == null)
                {
                    views = SqlDbSchema.GetViews(this);
                }
                return new List<View>(views);
            }
        }

        private List<Procedure> procedures = null;
        public List<Procedure> Procedures
        {
            get
            {
                if (procedures == null)
                {
                    procedures = SqlDbSchema.GetProcedures(this);
                }
                return new List<Procedure>(procedures);
            }
        }

        private List<Function> functions = null;
        public List<Function> Functions
        {
            get
            {
                if (functions == null)
                {
                    functions = SqlDbSchema.GetFunctions(this);
                }
                return new List<Function>(functions);
            }
        }

        public List<Column> GetColumns(Table table)
        {
            return SqlDbSchema.GetColumns(table);
        }

        public List<Item> GetItems(View view)
        {
            return SqlDbSchema.GetItems(view);
        }


        public List<Parameter> GetParameters(Procedure procedure)
        {
            return SqlDbSchema.GetParameters(procedure);
        }

        /// <summary>
        /// Opens a new connection only as a probe. Success returns true and any exception returns
        /// false; an opened connection is closed before returning.
        /// </summary>
        public bool TestConnection()
        {
            SqlConnection connect = new SqlConnection(this.ConnectionString);
            try
            {
                connect.Open();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                if (connect.State == ConnectionState.Open)
                {
                    connect.Close();
                }
            }
        }
    }
}
