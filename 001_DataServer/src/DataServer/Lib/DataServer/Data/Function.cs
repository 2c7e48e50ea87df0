/*
 * Holds a routine's name and the IDataBase it was listed from, as filled in by the schema readers'
 * GetFunctions.
 */
namespace DataServer.Data
{
    public class Function : IDbMeta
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
    }
}
