namespace Utility.Data
{
    public class ConnectionInfo
    {
        public DataBaseType dbType { get; set; }
        public string DataSource { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string Path { get; set; }
        public bool PersistSecurityInfo { get; set; }
    }

    public enum DataBaseType
    {
        SQLServer,
        Oracle,
        OleDb,
    }

    internal class SqlDataBase
    {
    }

    internal class OracleDataBase
    {
    }
}
