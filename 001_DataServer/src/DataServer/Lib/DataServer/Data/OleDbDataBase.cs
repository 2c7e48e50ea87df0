/*
 * Puts an OLE DB data source behind IDataBase. The constructor turns a ConnectionInfo into a
 * connection string and a display name. Tables, views, procedures and functions are read through
 * OleDbSchema on first use and cached. Each getter returns a new list over the cached objects, so
 * callers can change the list but share the objects inside it. Columns, view items and parameters
 * are not cached and query the database on every call.
 */
using System.Collections.Generic;
using System.Data.OleDb;
using System.Data;
using System;

namespace DataServer.Data
{
    class OleDbDataBase : IDataBase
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

        private DataBaseType dataBaseType = DataBaseType.Access;
        public DataBaseType DataBaseType
        {
            get { return dataBaseType; }
            set { dataBaseType = value; }
        }

        /// <summary>
        /// BuildConnectionString reads the type from info, not from this object, because
        /// DataBaseType is only assigned after it runs.
        /// </summary>
        public OleDbDataBase(ConnectionInfo info)
        {
            this.ProviderName = "System.Data.OleDb";
            BuildConnectionString(info);
            this.DataBaseType = info.dbType;
        }

        private void BuildConnectionString(ConnectionInfo info)
        {
            switch (info.dbType)
            {
                case DataBaseType.Access:
                    BuildAccessConnectionString(info);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Chooses the provider from the file extension of info.Path. Example: data\shop.accdb
        /// gives Name "shop.accdb", extension "accdb" and Microsoft.ACE.OLEDB.12.0, while shop.mdb
        /// picks Microsoft.Jet.OLEDB.4.0. The match is exact and case-sensitive, so "SHOP.MDB"
        /// throws ArgumentException. So does a name with no dot: LastIndexOf returns -1, Remove(0,
        /// 0) keeps the whole name, and that name is compared.
        /// </summary>
        private void BuildAccessConnectionString(ConnectionInfo info)
        {
            OleDbConnectionStringBuilder connectionString = new OleDbConnectionStringBuilder();

            connectionString.DataSource = info.Path;
            connectionString.PersistSecurityInfo = true;
            // Keeps what follows the last backslash; with no backslash, LastIndexOf gives -1 and
            // the whole path is kept.
            Name = info.Path.Remove(0, info.Path.LastIndexOf('\\') + 1);
            String extendName = Name.Remove(0, Name.LastIndexOf('.') + 1);
            switch (extendName)
            {
                case "accdb":
                    connectionString.Provider = "Microsoft.ACE.OLEDB.12.0";
                    break;
                case "mdb":
                    connectionString.Provider = "Microsoft.Jet.OLEDB.4.0";
                    break;
                default:
                    throw new ArgumentException("无法识别的数据库类型！");
            }
            // Login values are added only when both user name and password are non-empty;
            // otherwise the string carries no credentials.
            if (NeedValidate(info))
            {
                connectionString.Add("User ID", info.UserName);
                connectionString.Add("Jet OLEDB:Database Password", info.Password);
            }

            this.ConnectionString = connectionString.ConnectionString;
        }

        private bool NeedValidate(ConnectionInfo info)
        {
            return !string.IsNullOrEmpty(info.UserName) && !string.IsNullOrEmpty(info.Password);
        }

        /// <summary>
        /// Stays null until Tables is first read, and is then never reloaded for the life of this
        /// object.
        /// </summary>
        private List<Table> tables = null;
        public List<Table> Tables
        {
            get
            {
                if (tables == null)
                {
                    tables = OleDbSchema.GetTables(this);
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
                    views = OleDbSchema.GetViews(this);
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
                    procedures = OleDbSchema.GetProcedures(this);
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
                    functions = OleDbSchema.GetFunctions(this);
                }
                return new List<Function>(functions);
            }
        }

        public List<Column> GetColumns(Table table)
        {
            return OleDbSchema.GetColumns(table);
        }

        public List<Item> GetItems(View view)
        {
            return OleDbSchema.GetItems(view);
        }

        public List<Parameter> GetParameters(Procedure procedure)
        {
            return OleDbSchema.GetParameters(procedure);
        }

        /// <summary>
        /// Returns true only if Open succeeds. Any exception, including one from a malformed
        /// connection string, yields false. The connection is closed again if it reached the open
        /// state.
        /// </summary>
        public bool TestConnection()
        {
            OleDbConnection connect = new OleDbConnection(this.ConnectionString);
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
