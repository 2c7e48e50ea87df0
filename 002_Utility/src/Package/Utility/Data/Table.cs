/*
 * Plain schema objects that link back to their owner; a Table loads its columns through DbSchema
 * on the first read of Columns and hands out copies of that cached list.
 */
using System.Collections.Generic;

namespace Utility.Data
{
    public class Table
    {
        private List<Column> columns = null;

        public string Name { get; set; }
        public DataBase DataBase { get; set; }
        public List<Column> Columns
        {
            get
            {
                if (columns == null)
                    columns = DbSchema.GetColumns(this);
                return new List<Column>(columns);
            }
        }
    }

    public class Column
    {
        public string Name { get; set; }
        public Table Table { get; set; }
    }

    public class View
    {
        public DataBase DataBase { get; set; }
        public string Name { get; set; }
    }
}
