/*
 * Represents an Oracle database behind the IDataBase contract, fixing the managed Oracle client as
 * its provider and taking connection details from a ConnectionInfo; the four object lists start
 * null.
 */
using System.Collections.Generic;

namespace DataServer.Data
{
    partial class OracleDataBase : IDataBase
    {
        List<Table> tables = null;
        List<View> views = null;
        List<Procedure> procedures = null;
        List<Function> functions = null;

        string name;
        string connectionString;
        string providerName;
        DataBaseType dataBaseType;

        /// <summary>
        /// Requires a non-null info, since info.dbType is read after BuildConnectionString runs;
        /// DataBaseType is copied from info rather than fixed to Oracle, so it holds whatever the
        /// caller set.
        /// </summary>
        public OracleDataBase(ConnectionInfo info)
        {
            this.ProviderName = "Oracle.ManagedDataAccess.Client";
            BuildConnectionString(info);
            this.DataBaseType = info.dbType;
        }

        /// <summary>
        /// The constructor does not set Name, so it stays null until a caller assigns it.
        /// </summary>
        public string Name
        {
            get
            {
                return name;
            }

            set
            {
                name = value;
            }
        }

        public string ConnectionString
        {
           get
            {
                return connectionString;
            }
            set
            {
                connectionString = value;
            }
        }

        public string ProviderName
        {
            get
            {
                return providerName;
            }
            set
            {
                providerName = value;
            }
        }

        public DataBaseType DataBaseType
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
    }
}
