/*
 * Builds the databases the schema tests read. The first use of the server field runs
 * StartSqlServer, which rebuilds a MariaDB database through the local socket and then starts a
 * TdsServer for it. AccessFile writes a new SQLite file that has the same tables and view. Both go
 * through Run, which executes the statements in order on a connection it opens and disposes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Data.Sqlite;
using MySqlConnector;
using SqlServer;

namespace Tests
{
    // The databases the tests read: a MariaDB database behind the SQL Server stand-in, and Access files kept in SQLite format.
    public static class StandIns
    {
        /// <summary>
        /// The database name and the login created for it, which the SQL Server tests connect with.
        /// </summary>
        public const string DataBase = "schema_test";
        public const string User = "schema_test";
        public const string Password = "Schema#Pass1";

        /// <summary>
        /// Set once when the class initializes, so the database is rebuilt and the server started
        /// before SqlServerDataSource can be read.
        /// </summary>
        private static readonly TdsServer server = StartSqlServer();

        public static string SqlServerDataSource
        {
            get { return "127.0.0.1," + server.Port; }
        }

        private static TdsServer StartSqlServer()
        {
            // The database is dropped and recreated so each run starts empty, and "use" makes the
            // later objects land in it. The user must exist before the grant. Each routine body is
            // one statement, so no delimiter change is needed.
            Run(new MySqlConnection("Server=/run/mysqld/mysqld.sock;Protocol=Unix;User ID=root"),
                "drop database if exists " + DataBase + "; create database " + DataBase + "; use " + DataBase + ";",
                "create or replace user " + User + " identified by '" + Password + "'; grant all on " + DataBase + ".* to " + User + ";",
                "create table customer (id int primary key, name varchar(50)); create table orders (id int primary key, customer_id int, amount decimal(10, 2));",
                "create view customer_orders as select c.name, o.amount from customer c join orders o on o.customer_id = c.id;",
                "create procedure add_order(p_customer int, p_amount decimal(10, 2)) insert into orders (customer_id, amount) values (p_customer, p_amount);",
                "create function order_total(p_customer int) returns decimal(10, 2) return (select sum(amount) from orders where customer_id = p_customer);");
            TdsServer tds = new TdsServer(0, DataBase);
            tds.Start();
            return tds;
        }

        public static string AccessFile(string extension)
        {
            // A new Guid name gives each call its own file, which SQLite creates on open.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + extension);
            Run(new SqliteConnection("Data Source=" + path),
                "create table customer (id integer primary key, name text); create table orders (id integer primary key, customer_id integer, amount real);",
                "create view customer_orders as select c.name, o.amount from customer c join orders o on o.customer_id = c.id;");
            return path;
        }

        private static void Run(System.Data.Common.DbConnection connection, params string[] statements)
        {
            // The connection is disposed even if a statement throws, and a failed statement stops
            // the ones after it.
            using (connection)
            {
                connection.Open();
                foreach (string statement in statements)
                {
                    System.Data.Common.DbCommand command = connection.CreateCommand();
                    command.CommandText = statement;
                    command.ExecuteNonQuery();
                }
            }
        }

        public static List<string> Sorted(IEnumerable<string> names)
        {
            List<string> list = new List<string>(names);
            // Ordinal order compares character codes, so the result doesn't depend on culture, and
            // the caller's sequence is copied rather than sorted in place.
            list.Sort(StringComparer.Ordinal);
            return list;
        }
    }
}
