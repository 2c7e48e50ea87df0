/*
 * Holds one column name of a view, linked back to its View, as built by the schema readers'
 * GetItems.
 */
namespace DataServer.Data
{
    public class Item : IDbMeta
    {
        private string name = null;
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        private View view = null;
        public View View
        {
            get { return view; }
            set { view = value; }
        }
    }
}
