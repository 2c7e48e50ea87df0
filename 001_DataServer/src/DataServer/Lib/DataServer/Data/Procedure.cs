/*
 * Describes a stored procedure by name and owning IDataBase, and loads its parameters from that
 * database the first time Parameters is read.
 */
using System.Collections.Generic;

namespace DataServer.Data
{
    public class Procedure : IDbMeta
    {
        private string name = null;
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        private IDataBase dataBase = null;
        public IDataBase DataBase
        {
            get { return dataBase; }
            set { dataBase = value; }
        }
        private List<Parameter> parameters = null;
        public List<Parameter> Parameters
        {
            get
            {
                // DataBase must be set before the first read, or the call on dataBase throws
                // NullReferenceException. After loading, each read returns a fresh copy of the
                // cached list.
                if (parameters == null)
                {
                    parameters = dataBase.GetParameters(this);
                }
                return new List<Parameter>(parameters);
            }
        }
    }
}
