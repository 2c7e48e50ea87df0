/*
 * Contract for a database exposing its tables, views, procedures and functions, with per-object
 * lookups that Table and View call lazily to fetch their contents.
 */
using System.Collections.Generic;

namespace DataServer.Data
{
    public interface IDataBase
    {
        string Name { get; set; }
        string ConnectionString { get; set; }
        string ProviderName { get; set; }
        DataBaseType DataBaseType { get; set; }

        List<Table> Tables { get; }
        List<View> Views { get; }
        List<Procedure> Procedures { get; }
        List<Function> Functions { get; }

        List<Column> GetColumns(Table table);
        List<Item> GetItems(View view);
        List<Parameter> GetParameters(Procedure procedure);

        bool TestConnection();
    }
}
