using System.Collections;
using System.Collections.Generic;
using System.Data;
using ExcelX.ExcelLib;

namespace WPFExcelReport
{
    public class BaseReport
    {
        public ExcelAgent exAgent;
        public DataSet dsSource;
        public string PrintType;
        public ArrayList columns;

        public BaseReport()
        {
        }

        public BaseReport(Dictionary<string, object> dicParamater)
        {
        }

        // The filled workbook is saved (JustExcel), printed (DirectPrint), or shown in Excel and
        // saved so it can be opened (OpenExcel).
        public virtual void WriteExcelReport(string fileType)
        {
            switch (PrintType)
            {
                case "JustExcel":
                    exAgent.Save();
                    break;
                case "DirectPrint":
                    exAgent.Print();
                    break;
                case "OpenExcel":
                    exAgent._app.Visible = true;
                    exAgent.Save();
                    break;
            }
        }
    }
}
