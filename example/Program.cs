// Example host: does the host application's part and no more. It builds the dictionary that
// SetUp reads, creates the ORDGOODS document, calls SetUp and shows it in a window.
using System;
using System.Collections.Generic;
using System.Data.OracleClient;
using System.Windows;

namespace WPFExcelReport.Example
{
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            Dictionary<string, object> dicParamater = new Dictionary<string, object>();
            dicParamater["OracleDB"] = new OracleConnection();
            dicParamater["proxy"] = new IntexReptServBLClient();
            dicParamater["Company"] = "ZENVAREL";
            dicParamater["ExcelFile"] = @"ZENVAREL\ZENVARELPlanningReport.xls";
            ORDGOODS document = new ORDGOODS();
            document.SetUp(dicParamater);
            new Application().Run(new Window { Title = document.Title, Content = document });
        }
    }
}
