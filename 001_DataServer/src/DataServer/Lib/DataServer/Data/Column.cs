/*
 * Describes a named column and the Table holding it; Table.Columns gets lists of these from its
 * database's GetColumns.
 */
namespace DataServer.Data
{
    public class Column : IDbMeta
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

        /// <summary>
        /// Owning table; null until assigned.
        /// </summary>
        Table table;
        public Table Table
        {
            get
            {
                return table;
            }

            set
            {
                table = value;
            }
        }
    }
}
