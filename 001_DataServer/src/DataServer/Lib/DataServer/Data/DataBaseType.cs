namespace DataServer.Data
{
    /// <summary>
    /// Database engines a connection may target; explicit values fix each member's integer.
    /// </summary>
    public enum DataBaseType
    {
        SQLServer = 0,
        SQLExpress = 1,
        Oracle = 2,
        Access = 3,
        MySQL = 4,
        OleDb = 5
    }
}
