using System;
using System.Collections.Generic;
using DataServer;
using DataServer.Data;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Checks the DataServer factory's class and connection string for each DataBaseType, and
    /// reading the schema through a live connection.
    /// </summary>
    public class DataServerTests
    {
        /// <summary>
        /// Names are sorted ordinally so that the assertions do not depend on the order in which a
        /// schema query returns rows.
        /// </summary>
        private static List<string> Names<T>(List<T> items) where T : IDbMeta
        {
            return StandIns.Sorted(items.ConvertAll(item => item.Name));
        }

        /// <summary>
        /// DataSource and Path get the same value, so each type finds its source whichever field it
        /// reads. DbName is always "schema_test", which is why the expected SQL Server strings show
        /// that Initial Catalog.
        /// </summary>
        private static ConnectionInfo Info(DataBaseType type, string dataSource, string userName, string password)
        {
            ConnectionInfo info = new ConnectionInfo();
            info.dbType = type;
            info.DataSource = dataSource;
            info.DbName = StandIns.DataBase;
            info.Path = dataSource;
            info.UserName = userName;
            info.Password = password;
            return info;
        }

        [Fact]
        public void ServerKeepsItsDataBases()
        {
            // Server.Instance is shared, and this test expects it empty and unchanged at the
            // start, so no other test may add a database to it first.
            Server server = Server.Instance;
            Assert.Null(server.LastDataBase());
            Assert.False(server.HasChange);

            IDataBase first = DataBaseFactory.CreateDataBase(Info(DataBaseType.SQLServer, "127.0.0.1", null, null));
            IDataBase last = DataBaseFactory.CreateDataBase(Info(DataBaseType.Access, "shop.mdb", null, null));
            server.AddDataBase(first);
            server.AddDataBase(last);
            Assert.True(server.HasChange);
            Assert.Same(last, server.LastDataBase());

            // The list is only cleared through the returned object, yet the server still holds
            // both databases in the order they were added. That shows DataBases hands out a
            // separate list.
            List<IDataBase> dataBases = server.DataBases;
            dataBases.Clear();
            Assert.Equal(new[] { first, last }, server.DataBases);
        }

        [Theory]
        [InlineData(DataBaseType.SQLServer, "SqlDataBase")]
        [InlineData(DataBaseType.SQLExpress, "SqlDataBase")]
        [InlineData(DataBaseType.Oracle, "OracleDataBase")]
        [InlineData(DataBaseType.Access, "OleDbDataBase")]
        [InlineData(DataBaseType.MySQL, "OleDbDataBase")]
        [InlineData(DataBaseType.OleDb, "OleDbDataBase")]
        public void FactoryCreatesTheClassOfEachType(DataBaseType type, string className)
        {
            // Every type gets the same file path here, since only the chosen class and the
            // DataBaseType it reports are checked.
            IDataBase db = DataBaseFactory.CreateDataBase(Info(type, @"C:\Data\shop.mdb", null, null));
            Assert.Equal(className, db.GetType().Name);
            Assert.Equal(type, db.DataBaseType);
        }

        [Fact]
        public void FactoryRefusesAnUnknownType()
        {
            // A cast value that the factory has no case for makes it throw rather than return
            // null.
            Assert.Throws<NotImplementedException>(() => DataBaseFactory.CreateDataBase(Info((DataBaseType)99, null, null, null)));
        }

        [Fact]
        public void SqlServerReadsTheSchemaThroughTheStandIn()
        {
            IDataBase db = DataBaseFactory.CreateDataBase(Info(DataBaseType.SQLServer, StandIns.SqlServerDataSource, StandIns.User, StandIns.Password));
            Assert.Equal(StandIns.DataBase, db.Name);
            Assert.True(db.TestConnection());
            Assert.Equal(new[] { "customer", "orders" }, Names(db.Tables));
            Assert.Equal(new[] { "customer_orders" }, Names(db.Views));
            Assert.Equal(new[] { "add_order" }, Names(db.Procedures));
            Assert.Equal(new[] { "order_total" }, Names(db.Functions));
            Assert.Equal(new[] { "id", "name" }, Names(db.Tables.Find(table => table.Name == "customer").Columns));
            // The only view is customer_orders, so index 0 is safe in this schema.
            Assert.Equal(new[] { "amount", "name" }, Names(db.Views[0].Iems));
            Assert.Equal(new[] { "p_amount", "p_customer" }, Names(db.Procedures[0].Parameters));
        }

        [Fact]
        public void SqlServerConnections()
        {
            IDataBase db = DataBaseFactory.CreateDataBase(Info(DataBaseType.SQLServer, StandIns.SqlServerDataSource, StandIns.User, "wrong"));
            Assert.Equal("Data Source=" + StandIns.SqlServerDataSource + ";Initial Catalog=schema_test;User ID=schema_test;Password=wrong", db.ConnectionString);
            // A rejected login makes TestConnection return false instead of throwing.
            Assert.False(db.TestConnection());

            // With no password, the user name is dropped and integrated security is used.
            db = DataBaseFactory.CreateDataBase(Info(DataBaseType.SQLServer, "db.example", "sa", null));
            Assert.Equal("Data Source=db.example;Initial Catalog=schema_test;Integrated Security=True", db.ConnectionString);

            db = DataBaseFactory.CreateDataBase(Info(DataBaseType.SQLExpress, @"C:\Data\shop.mdf", null, null));
            // For SQLExpress the name is the file name taken from the path.
            Assert.Equal("shop.mdf", db.Name);
            Assert.Equal(@"Data Source=.\SQLEXPRESS;AttachDbFilename=C:\Data\shop.mdf;Integrated Security=True;Connect Timeout=30;User Instance=True", db.ConnectionString);
        }

        [Fact]
        public void AccessReadsTheSchemaOfAFile()
        {
            // The file is written in SQLite format, and an Access source reports no procedures or
            // functions.
            IDataBase db = DataBaseFactory.CreateDataBase(Info(DataBaseType.Access, StandIns.AccessFile(".mdb"), null, null));
            Assert.True(db.TestConnection());
            Assert.Equal(new[] { "customer", "orders" }, Names(db.Tables));
            Assert.Equal(new[] { "customer_orders" }, Names(db.Views));
            Assert.Equal(new[] { "id", "name" }, Names(db.Tables.Find(table => table.Name == "customer").Columns));
            Assert.Equal(new[] { "amount", "name" }, Names(db.Views[0].Iems));
            Assert.Empty(db.Procedures);
            Assert.Empty(db.Functions);
        }

        [Fact]
        public void AccessConnections()
        {
            IDataBase db = DataBaseFactory.CreateDataBase(Info(DataBaseType.Access, @"C:\Data\shop.accdb", "admin", "secret"));
            Assert.Equal("shop.accdb", db.Name);
            // .accdb selects the ACE provider and carries the user and password. .mdb selects Jet,
            // and with a null password neither user nor password appears.
            Assert.Equal(@"Data Source=C:\Data\shop.accdb;Persist Security Info=True;Provider=Microsoft.ACE.OLEDB.12.0;User ID=admin;Jet OLEDB:Database Password=secret", db.ConnectionString);
            db = DataBaseFactory.CreateDataBase(Info(DataBaseType.Access, @"C:\Data\shop.mdb", "admin", null));
            Assert.Equal(@"Data Source=C:\Data\shop.mdb;Persist Security Info=True;Provider=Microsoft.Jet.OLEDB.4.0", db.ConnectionString);
            // The file does not exist, so the connection test fails.
            Assert.False(db.TestConnection());
            // An extension other than .mdb or .accdb is refused when the database is created.
            Assert.Throws<ArgumentException>(() => DataBaseFactory.CreateDataBase(Info(DataBaseType.Access, @"C:\Data\shop.xls", null, null)));
        }

        [Fact]
        public void OracleConnections()
        {
            // The false result relies on no Oracle server answering on port 1 of the local host.
            IDataBase db = DataBaseFactory.CreateDataBase(Info(DataBaseType.Oracle, "127.0.0.1:1/XEPDB1", "scott", "tiger"));
            Assert.Equal("127.0.0.1:1/XEPDB1", db.Name);
            Assert.Equal("Oracle.ManagedDataAccess.Client", db.ProviderName);
            Assert.Equal("USER ID=scott;PASSWORD=tiger;DATA SOURCE=127.0.0.1:1/XEPDB1", db.ConnectionString);
            Assert.False(db.TestConnection());
        }
    }
}
