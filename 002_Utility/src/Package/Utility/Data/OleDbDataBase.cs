/*
 * Builds an OLE DB connection string from a file path, picks the Access provider by the file's
 * extension and names the database after the file.
 */
using System.Data.OleDb;

namespace Utility.Data
{
    public class OleDbDataBase : DataBase
    {
        public OleDbDataBase(ConnectionInfo info)
        {
            Initialize(info);
        }

        private void Initialize(ConnectionInfo info)
        {
            ProviderName = "System.Data.OleDb";
            BuildConnectionString(info);
            // Keeps the text after the last backslash, so C:\data\sales.accdb becomes sales.accdb;
            // a path with no backslash is kept whole.
            Name = info.Path.Remove(0, info.Path.LastIndexOf('\\') + 1);
        }

        private void BuildConnectionString(ConnectionInfo info)
        {
            OleDbConnectionStringBuilder builder = new OleDbConnectionStringBuilder();
            builder.DataSource = info.Path;

            string ext = info.Path.Remove(0, info.Path.LastIndexOf('.') + 1);
            // Matching is case-sensitive, and a path with no dot yields the whole path here, so
            // either case leaves Provider unset.
            switch (ext)
            {
                case "accdb": builder.Provider = "Microsoft.ACE.OLEDB.12.0"; break;
                case "mdb": builder.Provider = "Microsoft.Jet.OLEDB.4.0"; break;
                default: break;
            }

            builder.PersistSecurityInfo = info.PersistSecurityInfo;
            builder.Add("UserID", info.UserName);
            builder.Add("Password", info.Password);


            ConnectionString = builder.ConnectionString;
        }
    }
}
