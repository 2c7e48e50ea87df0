/*
 * Named table bound to an IDataBase, whose columns are fetched once on first request and then
 * cached.
 */
using System.Collections.Generic;

namespace DataServer.Data
{
    public class Table : IDbMeta
    {
        private string name;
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

        private IDataBase db;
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

        private List<Column> columns = null;
        public List<Column> Columns
        {
            get
            {
                if (columns == null)
                {
                    // DataBase must be set before the first read; later reads reuse the cache.
                    columns = DataBase.GetColumns(this);
                }
                // Copying shields the cache from callers' list edits; Column objects stay shared.
                return new List<Column>(columns);
            }
        }

    }
}
