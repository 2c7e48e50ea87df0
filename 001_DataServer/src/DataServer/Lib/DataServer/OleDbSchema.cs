/*
 * Reads OLE DB schema metadata into the DataServer.Data model objects. Each method opens its own
 * connection from the owner's connection string and queries one GetSchema collection with a
 * restriction array. It maps one field of each row to a new object linked to its parent, then
 * disposes the connection in finally. Tables and views share the Tables collection and are split
 * by table type. Procedures and functions share the Procedures collection and are split by
 * procedure type.
 */
using System.Collections.Generic;
using System.Data.OleDb;
using System.Data;
using DataServer.Data;
using System;

namespace DataServer
{
    class OleDbSchema
    {
        public static List<Table> GetTables(IDataBase db)
        {
            OleDbConnection connect = new OleDbConnection(db.ConnectionString);
            try
            {
                connect.Open();
                // The restriction slots are catalog, schema, table name and table type. Only the
                // fourth is set, so every object of type "table" in any catalog or schema is
                // returned.
                DataTable tableSchema = connect.GetSchema("Tables", new String[] { null, null, null, "table" });
                List<Table> tables = new List<Table>();

                foreach (DataRow row in tableSchema.Rows)
                {
                    Table table = new Table();
                    table.DataBase = db;
                    // Convert.ToString turns a DBNull field into an empty string instead of
                    // throwing.
                    table.Name = Convert.ToString(row["table_name"]);
                    tables.Add(table);
                }
                return tables;
            }
            finally
            {
                if (connect != null)
                    connect.Dispose();
            }
        }
        public static List<View> GetViews(IDataBase db)
        {
            OleDbConnection connect = new OleDbConnection(db.ConnectionString);
            try
            {
                connect.Open();
                // Same collection as GetTables, restricted to type "view".
                DataTable tableSchema = connect.GetSchema("Tables", new String[] { null, null, null, "view" });
                List<View> views = new List<View>();

                foreach (DataRow row in tableSchema.Rows)
                {
                    View view = new View();
                    view.DataBase = db;
                    view.Name = Convert.ToString(row["table_name"]);
                    views.Add(view);
                }
                return views;
            }
            finally
            {
                if (connect != null)
                    connect.Dispose();
            }
        }

        public static List<Procedure> GetProcedures(IDataBase db)
        {
            OleDbConnection connect = new OleDbConnection(db.ConnectionString);
            try
            {
                connect.Open();
                // The fourth slot is the procedure type: "2" here and "3" in GetFunctions, so each
                // list holds only its own kind.
                DataTable tableSchema = connect.GetSchema("Procedures", new String[] { null, null, null, "2" });
                List<Procedure> procedures = new List<Procedure>();
                foreach (DataRow row in tableSchema.Rows)
                {
                    Procedure procedure = new Procedure();
                    procedure.DataBase = db;
                    procedure.Name = Convert.ToString(row["procedure_name"]);
                    procedures.Add(procedure);
                }
                return procedures;
            }
            finally
            {
                if (connect != null)
                    connect.Dispose();
            }
        }

        public static List<Function> GetFunctions(IDataBase db)
        {
            OleDbConnection connect = new OleDbConnection(db.ConnectionString);
            try
            {
                connect.Open();
                DataTable tableSchema = connect.GetSchema("Procedures", new String[] { null, null, null, "3" });
                List<Function> functions = new List<Function>();

                foreach (DataRow row in tableSchema.Rows)
                {
                    Function function = new Function();
                    function.DataBase = db;
                    function.Name = Convert.ToString(row["procedure_name"]);
                    functions.Add(function);
                }
                return functions;
            }
            finally
            {
                if (connect != null)
                    connect.Dispose();
            }
        }

        public static List<Column> GetColumns(Table table)
        {
            // table.DataBase must be set, as GetTables does for every Table; otherwise this throws
            // before any connection exists.
            OleDbConnection connect = new OleDbConnection(table.DataBase.ConnectionString);
            try
            {
                connect.Open();
                // The table name goes in the third slot, so only that table's columns are
                // returned, and a name that matches nothing yields an empty list.
                DataTable tableSchema = connect.GetSchema("Columns", new String[] { null, null, table.Name, null });
                List<Column> columns = new List<Column>();

                foreach (DataRow row in tableSchema.Rows)
                {
                    Column column = new Column();
                    column.Table = table;
                    column.Name = Convert.ToString(row["column_name"]);
                    columns.Add(column);
                }
                return columns;
            }
            finally
            {
                if (connect != null)
                    connect.Dispose();
            }
        }

        public static List<Item> GetItems(View view)
        {
            OleDbConnection connect = new OleDbConnection(view.DataBase.ConnectionString);
            try
            {
                connect.Open();
                // Views are looked up by name in the Columns collection, the same way as tables.
                DataTable tableSchema = connect.GetSchema("Columns", new String[] { null, null, view.Name, null });
                List<Item> items = new List<Item>();

                foreach (DataRow row in tableSchema.Rows)
                {
                    Item item = new Item();
                    item.View = view;
                    item.Name = Convert.ToString(row["column_name"]);
                    items.Add(item);
                }
                return items;
            }
            finally
            {
                if (connect != null)
                    connect.Dispose();
            }
        }

        public static List<Parameter> GetParameters(Procedure procedure)
        {
            OleDbConnection connect = new OleDbConnection(procedure.DataBase.ConnectionString);
            try
            {
                connect.Open();
                List<Parameter> parameters = new List<Parameter>();
                // Any failure of the ProcedureParameters query is swallowed, and whatever
                // parameters were collected so far are returned, possibly none. A failure in Open
                // above still reaches the caller.
                try
                {
                    DataTable tableSchema = connect.GetSchema("ProcedureParameters", new String[] { null, null, procedure.Name, null });
                    foreach (DataRow row in tableSchema.Rows)
                    {
                        Parameter parameter = new Parameter();
                        parameter.Procedure = procedure;
                        parameter.Name = Convert.ToString(row["parameter_name"]);
                        parameters.Add(parameter);
                    }
                }
                catch (Exception)
                {
                }
                return parameters;
            }
            finally
            {
                if (connect != null)
                    connect.Dispose();
            }
        }
    }
}
