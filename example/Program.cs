// Prints a database's schema: Example <DataBaseType> [Name=value ...], with ConnectionInfo's fields as names.
using System;
using DataServer;
using DataServer.Data;

namespace Example
{
    public class Program
    {
        public static void Main(string[] args)
        {
            ConnectionInfo info = new ConnectionInfo();
            info.dbType = (DataBaseType)Enum.Parse(typeof(DataBaseType), args[0]);
            Utility.Data.ConnectionInfo utilityInfo = new Utility.Data.ConnectionInfo();
            for (int i = 1; i < args.Length; i++)
            {
                string name = args[i].Substring(0, args[i].IndexOf('='));
                string value = args[i].Substring(name.Length + 1);
                typeof(ConnectionInfo).GetProperty(name).SetValue(info, value);
                if (typeof(Utility.Data.ConnectionInfo).GetProperty(name) != null)
                    typeof(Utility.Data.ConnectionInfo).GetProperty(name).SetValue(utilityInfo, value);
            }

            IDataBase db = DataBaseFactory.CreateDataBase(info);
            Server.Instance.AddDataBase(db);
            bool connected = db.TestConnection();
            Console.WriteLine(db.Name + ": TestConnection " + connected);
            if (!connected)
                return;
            Utility.StringPlus text = new Utility.StringPlus();
            foreach (Table table in db.Tables)
            {
                text.AppendTabLine(1, "table " + table.Name);
                foreach (Column column in table.Columns)
                    text.AppendTabLine(2, column.Name);
            }
            foreach (View view in db.Views)
            {
                text.AppendTabLine(1, "view " + view.Name);
                foreach (Item item in view.Iems)
                    text.AppendTabLine(2, item.Name);
            }
            foreach (Procedure procedure in db.Procedures)
            {
                text.AppendTabLine(1, "procedure " + procedure.Name);
                foreach (Parameter parameter in procedure.Parameters)
                    text.AppendTabLine(2, parameter.Name);
            }
            foreach (Function function in db.Functions)
                text.AppendTabLine(1, "function " + function.Name);
            Console.Write(text.ToString());

            string utilityType = info.dbType == DataBaseType.Access ? "OleDb" : info.dbType.ToString();
            if (!Enum.IsDefined(typeof(Utility.Data.DataBaseType), utilityType))
                return;
            utilityInfo.dbType = (Utility.Data.DataBaseType)Enum.Parse(typeof(Utility.Data.DataBaseType), utilityType);
            Utility.Server utilityServer = new Utility.Server();
            utilityServer.AddDataBase(utilityInfo);
            Utility.Data.DataBase utilityDb = utilityServer.DataBases[0];
            text = new Utility.StringPlus();
            text.AppendLine("Utility: " + utilityDb.Name);
            foreach (Utility.Data.Table table in utilityDb.Tables)
            {
                text.AppendTabLine(1, "table " + table.Name);
                foreach (Utility.Data.Column column in table.Columns)
                    text.AppendTabLine(2, column.Name);
            }
            foreach (Utility.Data.View view in utilityDb.Views)
                text.AppendTabLine(1, "view " + view.Name);
            Console.Write(text.ToString());
        }
    }
}
