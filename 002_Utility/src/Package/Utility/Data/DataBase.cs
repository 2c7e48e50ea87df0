/*
 * Base for the database kinds. A subclass constructor sets the provider name and connection
 * string. The Tables and Views properties then load their schema lists through DbSchema on first
 * use and keep them for the object's lifetime.
 */
using System.Collections.Generic;
using System.Data.Common;

namespace Utility.Data
{
    public abstract class DataBase
    {
        protected List<Table> tables = null;
        protected List<View> views = null;

        public string Name { get; set; }

        public string ProviderName { get; set; }

        public string ConnectionString { get; set; }

        /// <summary>
        /// Each read returns a new list over the cached Table objects, so adding or removing items
        /// in it leaves the cache alone; the cache is never reloaded.
        /// </summary>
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

        // The connection from DataSource, UserName, Password and PersistSecurityInfo, named after DataSource.
        protected void Initialize(ConnectionInfo info, string providerName, DbConnectionStringBuilder builder)
        {
            ProviderName = providerName;
            builder.Add("Data Source", info.DataSource);
            builder.Add("User ID", info.UserName);
            builder.Add("Password", info.Password);
            builder.Add("Persist Security Info", info.PersistSecurityInfo);
            ConnectionString = builder.ConnectionString;
            Name = info.DataSource;
        }
    }
}
