using System.Collections.Generic;
using Oracle.ManagedDataAccess.Client;
using System.Data;
using DataServer.Data;
using System;

namespace DataServer
{
    class OracleDbSchema
    {
        public static List<Table> GetTables(IDataBase db)
        {
            List<Table> tables = new List<Table>();
            foreach (DataRow row in GetSchema(db, "Tables", null).Rows)
            {
                Table table = new Table();
                table.DataBase = db;
                table.Name = Convert.ToString(row["table_name"]);
                tables.Add(table);
            }
            return tables;
        }

        public static List<View> GetViews(IDataBase db)
        {
            List<View> views = new List<View>();
            foreach (DataRow row in GetSchema(db, "Views", null).Rows)
            {
                View view = new View();
                view.DataBase = db;
                view.Name = Convert.ToString(row["view_name"]);
                views.Add(view);
            }
            return views;
        }

        public static List<Procedure> GetProcedures(IDataBase db)
        {
            List<Procedure> procedures = new List<Procedure>();
            foreach (DataRow row in GetSchema(db, "Procedures", null).Rows)
            {
                Procedure procedure = new Procedure();
                procedure.DataBase = db;
                procedure.Name = Convert.ToString(row["object_name"]);
                procedures.Add(procedure);
            }
            return procedures;
        }

        public static List<Function> GetFunctions(IDataBase db)
        {
            List<Function> functions = new List<Function>();
            foreach (DataRow row in GetSchema(db, "Functions", null).Rows)
            {
                Function function = new Function();
                function.DataBase = db;
                function.Name = Convert.ToString(row["object_name"]);
                functions.Add(function);
            }
            return functions;
        }

        public static List<Column> GetColumns(Table table)
        {
            List<Column> columns = new List<Column>();
            foreach (DataRow row in GetSchema(table.DataBase, "Columns", table.Name).Rows)
            {
                Column column = new Column();
                column.Table = table;
                column.Name = Convert.ToString(row["column_name"]);
                columns.Add(column);
            }
            return columns;
        }

        public static List<Item> GetItems(View view)
        {
            List<Item> items = new List<Item>();
            foreach (DataRow row in GetSchema(view.DataBase, "Columns", view.Name).Rows)
            {
                Item item = new Item();
                item.View = view;
                item.Name = Convert.ToString(row["column_name"]);
                items.Add(item);
            }
            return items;
        }

        public static List<Parameter> GetParameters(Procedure procedure)
        {
            List<Parameter> parameters = new List<Parameter>();
            foreach (DataRow row in GetSchema(procedure.DataBase, "ProcedureParameters", procedure.Name).Rows)
            {
                Parameter parameter = new Parameter();
                parameter.Procedure = procedure;
                parameter.Name = Convert.ToString(row["argument_name"]);
                parameters.Add(parameter);
            }
            return parameters;
        }

        // ODP.NET's restrictions are the owner, then the object's name: the owner is the connecting user.
        private static DataTable GetSchema(IDataBase db, string collectionName, string name)
        {
            OracleConnection connect = new OracleConnection(db.ConnectionString);
            try
            {
                connect.Open();
                string owner = new OracleConnectionStringBuilder(db.ConnectionString).UserID.ToUpper();
                return connect.GetSchema(collectionName, new String[] { owner, name });
            }
            finally
            {
                if (connect != null)
                    connect.Dispose();
            }
        }
    }
}
