using System.Collections.Generic;
using System.Data;
using System;
using Oracle.ManagedDataAccess.Client;

namespace DataServer.Data
{
    partial class OracleDataBase
    {
        private void BuildConnectionString(ConnectionInfo info)
        {
            OracleConnectionStringBuilder connectionString = new OracleConnectionStringBuilder();
            connectionString.DataSource = info.DataSource;
            if (!string.IsNullOrEmpty(info.UserName))
            {
                connectionString.UserID = info.UserName;
                connectionString.Password = info.Password;
            }
            Name = info.DataSource;
            ConnectionString = connectionString.ConnectionString;
        }

        public List<Table> Tables
        {
            get
            {
                if (tables == null)
                {
                    tables = OracleDbSchema.GetTables(this);
                }
                return new List<Table>(tables);
            }
        }

        public List<View> Views
        {
            get
            {
                if (views == null)
                {
                    views = OracleDbSchema.GetViews(this);
                }
                return new List<View>(views);
            }
        }

        public List<Procedure> Procedures
        {
            get
            {
                if (procedures == null)
                {
                    procedures = OracleDbSchema.GetProcedures(this);
                }
                return new List<Procedure>(procedures);
            }
        }

        public List<Function> Functions
        {
            get
            {
                if (functions == null)
                {
                    functions = OracleDbSchema.GetFunctions(this);
                }
                return new List<Function>(functions);
            }
        }

        public List<Column> GetColumns(Table table)
        {
            return OracleDbSchema.GetColumns(table);
        }

        public List<Item> GetItems(View view)
        {
            return OracleDbSchema.GetItems(view);
        }

        public List<Parameter> GetParameters(Procedure procedure)
        {
            return OracleDbSchema.GetParameters(procedure);
        }

        public bool TestConnection()
        {
            OracleConnection connect = new OracleConnection(this.ConnectionString);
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
