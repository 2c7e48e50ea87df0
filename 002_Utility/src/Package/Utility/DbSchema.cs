/*
 * Reads schema information over a live connection for the DataBase kinds. The static constructor
 * registers provider factories by name. Each method resolves the factory from the database's
 * ProviderName, opens a connection, queries it, and wraps each result row or column in a Table,
 * View or Column that points back to its owner. The using block closes the connection when each
 * call returns. Table and view lists come from GetSchema collections, while column names come from
 * running a schema-only select on the table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Data.SqlClient;
using Oracle.ManagedDataAccess.Client;
using Utility.Data;

namespace Utility
{
    public class DbSchema
    {
        // .NET registers no provider names: register the three that the DataBase classes name.
        static DbSchema()
        {
            DbProviderFactories.RegisterFactory("System.Data.SqlClient", SqlClientFactory.Instance);
            DbProviderFactories.RegisterFactory("System.Data.OleDb", OleDbFactory.Instance);
            DbProviderFactories.RegisterFactory("Oracle.ManagedDataAccess.Client", OracleClientFactory.Instance);
        }

        public static List<Table> GetTables(DataBase db)
        {
            DbProviderFactory factory = DbProviderFactories.GetFactory(db.ProviderName);
            using (DbConnection conn = factory.CreateConnection())
            {
                conn.ConnectionString = db.ConnectionString;
                conn.Open();
                // The fourth restriction is the table type: OLE DB reports ordinary tables as
                // table, while SQL Server uses base table, so this filter keeps views out of the
                // list.
                string tableType = db is OleDbDataBase ? "table" : "base table";
                // Oracle's Tables holds tables only.
                DataTable schemaTable = db is OracleDataBase
                    ? conn.GetSchema("Tables", OracleRestrictions(db))
                    : conn.GetSchema("Tables",new string[] { null, null, null, tableType });
                List<Table> list = new List<Table>();
                foreach (DataRow row in schemaTable.Rows)
                {
                    Table table = new Table();
                    table.DataBase = db;
                    // Each row's table_name column gives the name; Convert.ToString turns a DBNull
                    // into an empty string.
                    table.Name = Convert.ToString(row["table_name"]);
                    list.Add(table);
                }
                return list;
            }
        }

        public static List<View> GetViews(DataBase db)
        {

            DbProviderFactory factory = DbProviderFactories.GetFactory(db.ProviderName);
            using (DbConnection conn = factory.CreateConnection())
            {
                conn.ConnectionString = db.ConnectionString;
                conn.Open();
                // Oracle keeps views in their own collection.
                DataTable schemaTable = db is OracleDataBase
                    ? conn.GetSchema("Views", OracleRestrictions(db))
                    : conn.GetSchema("Tables", new string[] { null, null, null, "view" });
                List<View> list = new List<View>();
                foreach (DataRow row in schemaTable.Rows)
                {
                    View view = new View();
                    view.DataBase = db;
                    // Oracle's Views collection calls its name column view_name, while the Tables
                    // collection used for the other kinds calls it table_name.
                    view.Name = Convert.ToString(row[db is OracleDataBase ? "view_name" : "table_name"]);
                    list.Add(view);
                }
                return list;
            }
        }

        // Oracle's restrictions are the owner, then the object's name: the owner is the connecting user.
        private static string[] OracleRestrictions(DataBase db)
        {
            // Upper-cases the user because Oracle stores unquoted names in upper case, so scott
            // matches SCOTT; the null second entry leaves the object name unrestricted.
            return new string[] { new OracleConnectionStringBuilder(db.ConnectionString).UserID.ToUpper(), null };
        }

        public static List<Column> GetColumns(Table table)
        {
            DbProviderFactory factory = DbProviderFactories.GetFactory(table.DataBase.ProviderName);
            using (DbConnection conn = factory.CreateConnection())
            {
                conn.ConnectionString = table.DataBase.ConnectionString;
                DbCommand cmd = factory.CreateCommand();
                cmd.Connection = conn;
                // Oracle quotes names in double quotes; the others take brackets.
                cmd.CommandText = table.DataBase is OracleDataBase
                    ? string.Format("select * from \"{0}\"", (table.Name ?? string.Empty).Replace("\"", "\"\""))
                    : string.Format("select * from [{0}]", (table.Name ?? string.Empty).Replace("]", "]]"));
                conn.Open();
                // SchemaOnly returns column metadata without rows, so no table data is read; Load
                // then creates one DataColumn per result column, giving the names in select order.
                DbDataReader reader = cmd.ExecuteReader(CommandBehavior.SchemaOnly);
                DataTable schemaTable = new DataTable();
                schemaTable.Load(reader);
                List<Column> list = new List<Column>();
                foreach (DataColumn col in schemaTable.Columns)
                {
                    Column column = new Column();
                    column.Table = table;
                    column.Name = col.ColumnName;
                    list.Add(column);
                }
                return list;
            }
        }
    }
}
