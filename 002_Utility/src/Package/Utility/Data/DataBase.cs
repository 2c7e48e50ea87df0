using System.Collections.Generic;

namespace Utility.Data
{
    public abstract class DataBase
    {
        protected List<Table> tables = null;
        protected List<View> views = null;

        public string Name { get; set; }

        public string ProviderName { get; set; }

        public string ConnectionString { get; set; }

        public List<Table> Tables
        {
            get
            {
                if (tables == null)
                    tables = DbSchema.GetTables(this);
                return new List<Table>(tables);
            }
        }

        public List<View> Views
        {
            get
            {
                if (views == null)
                    views = DbSchema.GetViews(this);
                return new List<View>(views);
            }
        }
    }
}
