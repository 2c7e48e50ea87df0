/*
 * Collects DataBase objects built from ConnectionInfo settings and chooses the subclass by dbType;
 * callers get a copy of the list, so only AddDataBase changes it.
 */
using System.Collections.Generic;
using Utility.Data;

namespace Utility
{
    public class Server
    {
        private List<DataBase> dataBases = new List<DataBase>();

        public List<DataBase> DataBases { get { return new List<DataBase>(dataBases); } }

        public string Name { get; set; }

        public void AddDataBase(ConnectionInfo info)
        {
            // A dbType outside the three named values adds nothing.
            switch (info.dbType)
            {
                case DataBaseType.SQLServer: dataBases.Add(new SqlDataBase(info)); break;
                case DataBaseType.Oracle: dataBases.Add(new OracleDataBase(info)); break;
                case DataBaseType.OleDb: dataBases.Add(new OleDbDataBase(info)); break;
            }
        }
    }
}
