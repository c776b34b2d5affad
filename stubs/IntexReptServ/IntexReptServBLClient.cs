// Stand-in for the client of the report service and the Oracle database behind it, which can't be
// had here: it runs the command text as given, with its parameters bound by name, on the
// PostgreSQL database that the setting ORDGOODS_PG (an Npgsql connection string) names, and returns
// the rows with their column names in upper case, as Oracle gives unquoted names.
using System;
using System.Collections.Generic;
using System.Data;
using Npgsql;

namespace WPFExcelReport
{
    public class IntexReptServBLClient
    {
        public DataSet QueryData(string commandText, Dictionary<string, object> parameters)
        {
            DataSet set = new DataSet();
            using (NpgsqlConnection connection = new NpgsqlConnection(Environment.GetEnvironmentVariable("ORDGOODS_PG")))
            using (NpgsqlCommand command = new NpgsqlCommand(commandText, connection))
            {
                foreach (KeyValuePair<string, object> parameter in parameters)
                    command.Parameters.AddWithValue(parameter.Key, parameter.Value);
                new NpgsqlDataAdapter(command).Fill(set);
            }
            foreach (DataTable table in set.Tables)
                foreach (DataColumn column in table.Columns)
                    column.ColumnName = column.ColumnName.ToUpperInvariant();
            return set;
        }
    }
}
