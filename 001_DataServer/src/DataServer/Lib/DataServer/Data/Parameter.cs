/*
 * Describes a named parameter and the Procedure it belongs to, the kind of item
 * IDataBase.GetParameters returns.
 */
namespace DataServer.Data
{
    public class Parameter : IDbMeta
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
        /// Owning procedure; null until assigned.
        /// </summary>
        Procedure procedure;
        public Procedure Procedure
        {
            get
            {
                return procedure;
            }
            set
            {
                procedure = value;
            }
        }
    }
}
