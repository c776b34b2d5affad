/*
 * Base class for the report's data classes: it holds the Oracle connection, the report-service
 * client and the Excel agent, and sends queries through that service. Connect2Proxy copies a
 * command's parameters by name and passes them with its text to proxy, so proxy must be assigned
 * first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OracleClient;
using ExcelX.ExcelLib;

namespace WPFExcelReport
{
    public class BaseFunction
    {
        public OracleConnection OracleDB;
        public IntexReptServBLClient proxy;
        public ExcelAgent exAgent;
        public string ABPOS = "";

        public BaseFunction()
        {
        }

        /// <summary>
        /// Only the Excel agent is created here; OracleDB and proxy stay null until a caller
        /// assigns them.
        /// </summary>
        public BaseFunction(Dictionary<string, object> dicParamater)
        {
            exAgent = new ExcelAgent();
        }

        public string Right(string str, int length)
        {
            // Keeps the last length characters, so Right("00001234", 8) gives "00001234"; a length
            // greater than str's length makes Substring throw.
            return str.Substring(str.Length - length);
        }

        // Empty cells get the default of their column's type: text becomes "", numbers 0.
        public void SetDefault(DataTable tb)
        {
            foreach (DataRow dw in tb.Rows)
            {
                foreach (DataColumn col in tb.Columns)
                {
                    if (dw.IsNull(col))
                    {
                        // Activator.CreateInstance gives a value type's zero, such as 0 for
                        // decimal; string has no parameterless constructor, hence its own case.
                        dw[col] = col.DataType == typeof(string) ? "" : Activator.CreateInstance(col.DataType);
                    }
                }
            }
        }

        // The report service runs the command's text with its parameters and returns the rows in
        // the first table.
        public DataSet Connect2Proxy(OracleCommand cmd)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            foreach (OracleParameter parameter in cmd.Parameters)
            {
                // A repeated parameter name keeps the last value.
                parameters[parameter.ParameterName] = parameter.Value;
            }
            return proxy.QueryData(cmd.CommandText, parameters);
        }
    }
}
