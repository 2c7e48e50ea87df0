/*
 * Picks the IDataBase implementation for a ConnectionInfo by its dbType: SQLServer and SQLExpress
 * get SqlDataBase, Oracle gets OracleDataBase, and Access, MySQL and OleDb get OleDbDataBase.
 */
using System;

namespace DataServer.Data
{
    public class DataBaseFactory
    {
        public static IDataBase CreateDataBase(ConnectionInfo info)
        {
            switch (info.dbType)
            {
                case DataBaseType.SQLServer:
                case DataBaseType.SQLExpress:
                    return new SqlDataBase(info);
                case DataBaseType.Oracle:
                    return new OracleDataBase(info);
                case DataBaseType.Access:
                case DataBaseType.MySQL:
                case DataBaseType.OleDb:
                    return new OleDbDataBase(info);
                default:
                    // Any other dbType throws NotImplementedException carrying the enum name.
                    throw new NotImplementedException(info.dbType.ToString());
            }
        }
    }
}
