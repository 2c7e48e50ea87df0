/*
 * Named view bound to an IDataBase, whose items are fetched once, on the first read of Iems, and
 * then cached.
 */
using System.Collections.Generic;

namespace DataServer.Data
{
    public class View : IDbMeta
    {
        IDataBase db;
        public IDataBase DataBase
        {
            get
            {
                return db;
            }
            set
            {
                db = value;
            }
        }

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

        private List<Item> items = null;
        public List<Item> Iems
        {
            get
            {
                if (items == null)
                {
                    // DataBase must be set before the first read; the cached list is reused
                    // afterward.
                    items = DataBase.GetItems(this);
                }
                // Callers get a copy; Item objects stay shared.
                return new List<Item>(items);
            }
        }
    }
}
