/*
 * Checks that Server.AddDataBase creates the DataBase class that matches each DataBaseType and
 * fills in its connection details. It also checks that the databases built by StandIns return
 * their tables, views and columns, and that StringPlus writes tab-indented lines.
 */
using System.Collections.Generic;
using Utility;
using Utility.Data;
using Xunit;

namespace Tests
{
    public class UtilityTests
    {
        /// <summary>
        /// Sets DataSource and Path to the same value so one helper serves every type.
        /// Assert.Single fails unless the new Server holds exactly one database, and returns that
        /// database.
        /// </summary>
        private static DataBase Add(DataBaseType type, string dataSource, string userName, string password)
        {
            ConnectionInfo info = new ConnectionInfo();
            info.dbType = type;
            info.DataSource = dataSource;
            info.Path = dataSource;
            info.UserName = userName;
            info.Password = password;
            Server server = new Server();
            server.AddDataBase(info);
            return Assert.Single(server.DataBases);
        }

        [Fact]
        public void AddDataBaseCreatesTheClassOfEachType()
        {
            DataBase db = Add(DataBaseType.SQLServer, "127.0.0.1,1433", "sa", "secret");
            Assert.Equal("SqlDataBase", db.GetType().Name);
            Assert.Equal("Data Source=127.0.0.1,1433;Persist Security Info=False;User ID=sa;Password=secret", db.ConnectionString);

            db = Add(DataBaseType.Oracle, "127.0.0.1:1/XEPDB1", null, null);
            Assert.Equal("OracleDataBase", db.GetType().Name);
            Assert.Equal("Oracle.ManagedDataAccess.Client", db.ProviderName);
            // For Oracle, Name is the data source as given, while for OleDb it is only the file
            // name taken from the path.
            Assert.Equal("127.0.0.1:1/XEPDB1", db.Name);

            db = Add(DataBaseType.OleDb, @"C:\Data\shop.accdb", null, null);
            Assert.Equal("OleDbDataBase", db.GetType().Name);
            Assert.Equal("shop.accdb", db.Name);
        }

        [Fact]
        public void ReadsTheSchemaThroughTheStandIns()
        {
            // The .mdb file is actually in SQLite format, and reading SqlServerDataSource makes
            // sure the server is already running.
            AssertSchema(Add(DataBaseType.OleDb, StandIns.AccessFile(".mdb"), null, null));
            AssertSchema(Add(DataBaseType.SQLServer, StandIns.SqlServerDataSource, StandIns.User, StandIns.Password));
        }

        private static void AssertSchema(DataBase db)
        {
            List<Table> tables = db.Tables;
            // Tables are sorted because their order isn't fixed, but columns must come back in the
            // order they were declared.
            Assert.Equal(new[] { "customer", "orders" }, StandIns.Sorted(tables.ConvertAll(table => table.Name)));
            Assert.Equal(new[] { "customer_orders" }, db.Views.ConvertAll(view => view.Name));
            Table orders = tables.Find(table => table.Name == "orders");
            Assert.Equal(new[] { "id", "customer_id", "amount" }, orders.Columns.ConvertAll(column => column.Name));
        }

        [Fact]
        public void StringPlusBuildsIndentedLines()
        {
            StringPlus text = new StringPlus();
            text.Append("class A").AppendLine().AppendLine("{").AppendTab(1, "int a;").AppendLine().AppendTabLine(2, "int b;").AppendTabLine(0, "}");
            // AppendTab(1, …) adds one tab and no line end. AppendTabLine(2, …) adds two tabs and
            // "\n", and AppendTabLine(0, …) adds no tab.
            Assert.Equal("class A\n{\n\tint a;\n\t\tint b;\n}\n", text.ToString());
        }
    }
}
