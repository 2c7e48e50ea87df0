/*
 * Shared contract for named schema objects: Column, Parameter, Table and View.
 */
namespace DataServer.Data
{
    public interface IDbMeta
    {
        string Name { get; set; }
    }
}
