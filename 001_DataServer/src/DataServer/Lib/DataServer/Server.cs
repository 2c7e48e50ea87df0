/*
 * Holds the single process-wide Server, which collects IDataBase instances and flags additions.
 * Callers reach it through Instance, add databases with AddDataBase, and read them back as copies
 * or as the last one added.
 */
using System.Collections.Generic;
using DataServer.Data;

namespace DataServer
{
    public class Server
    {
        string name;
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        List<IDataBase> dataBases = new List<IDataBase>();
        public List<IDataBase> DataBases
        {
            get
            {
                // Copy: adding to it neither registers a database nor sets HasChange.
                return new List<IDataBase>(dataBases);
            }
        }

        bool hasChange;
        public bool HasChange
        {
            get
            {
                return hasChange;
            }
            set
            {
                hasChange = value;
            }
        }
        private Server()
        {
        }

        private static Server server = new Server();

        public static Server Instance 
        { 
            get
            {
                return server;
            }
        }

        public void AddDataBase(IDataBase db)
        {
            dataBases.Add(db);
            // Stays true until a caller resets it.
            HasChange = true;
        }
        public IDataBase LastDataBase()
        {
            int index = dataBases.Count;

            // An empty list gives null; with three databases, index 3 minus 1 returns the third.
            if (index == 0)
                return null;
            return dataBases[index - 1];
        }
    }
}
