/*
 * Writes the ORDGOODS rows of a supplied dataset into an Excel workbook through the inherited
 * Excel agent. WriteExcelReport opens a fixed template and creates a sheet named with today's
 * date. It then copies every row and column of the ORDGOODS table from row 4 onward and hands the
 * file type to the base report. The dictionary constructor needs Company and ExcelFile entries.
 */
using System.Collections.Generic;
using System.Collections;
using System.Data;
using System;
using System.Diagnostics;
using System.Windows.Markup;
using ExcelX.ExcelLib;

using ReflectionStudio.Core.Helpers; 
using ReflectionStudio.Core.Events;
using ReflectionStudio.Core.Database;

namespace WPFExcelReport
{
    public class ORDGOODSReport : BaseReport
    {
        private string strCompany = "ZENVAREL";
        private string strExcelFile = "";
        private string sheetName ="";
        string Standard = "ORDGOODS";
        string filePath = @"C:\intex.w\Report\ZENVAREL\ZENVARELPlanningReport.xls";
        public ORDGOODSReport()
        {
        }


        public ORDGOODSReport(Dictionary<string, object> dicParamater)
            : base(dicParamater)
        {

            // Both keys must exist, or the constructor throws; the ExcelFile value read here is
            // replaced on the next line.
            strCompany = dicParamater["Company"].ToString().Trim();
            strExcelFile = dicParamater["ExcelFile"].ToString().Trim();
            strExcelFile = "ZENVAREL\\ZENVARELPlanningReport.xls";
            }
        //
        // Excel 基本是一個二維陣列
        // FillInExcelData
        //
        public void FillInExcelData(ArrayList columns, DataSet setSource, int xStart = 2, int yStart = 1)
        {

            try
            {
                int iX = xStart;
                int iY = yStart;
                DataTable tabFrom = setSource.Tables["ORDGOODS"];
                foreach (DataRow dr in tabFrom.Rows)
                {
                    // Each row starts again at the first column.
                    iY = yStart;
                    foreach (DataColumn cols in tabFrom.Columns)
                    {
                        exAgent.SetCellValue(iX, iY, dr[cols.ColumnName].ToString(), false);
                        iY++;
                    }
                   iX++;

                }
            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
                throw;
            }
        }

        //==============================================
        //
        //將不需要的或者已經完結的行隱藏
        private void HideNullRows()
        {
            // Scans rows 5 to 500 and hides each row whose trimmed value from the range of that
            // row over columns 6 and 7 reads exactly 0; an error is logged and ends the scan.
            int count, iRow, iStartRow, iEndRow, iTemp, iColumn, iXcell;
            object objValue;

            try
            {
                count = 0;
                iRow = 1;
                iStartRow = 1;
                objValue = exAgent.GetCellValue(1, 1);

                iStartRow = 5;
                iEndRow = 500;
                iColumn = 6;
                iXcell = 7;

                for (iRow = iStartRow; iRow <= iEndRow; iRow++)
                {
                    objValue = exAgent.GetRangeValue(iRow, iRow, iColumn, iXcell).Trim();
                    if ((string)objValue == "0")
                    {
                        count++;
                        exAgent.HideRows(iRow, iColumn, iRow, iXcell);
                    }
                }
           }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }
        }
        //==============================================
        //
        //   新寫出來的數據給 Excel
        //

        public override void WriteExcelReport(string fileType)
        {
            string strFileTarget = "";
            string strFileTemplate = "";
            strExcelFile = "ZENVAREL\\ZENVARELPlanningReport.xls";
            string mFilePath = @"C:\intex.w\Report\" + strExcelFile;
            exAgent.Open(mFilePath);
            exAgent.Company = strCompany;
            exAgent.strExcelFile = this.strExcelFile;
            string strToday = DateTime.Now.ToString("yyyyMMdd");

            // The sheet name joins a folder prefix, a fixed label and today's date as yyyyMMdd.
            // The template argument is the current short time with colons removed, e.g. 14:05
            // becomes 1405.
            strFileTarget = "Planning\\生产短溢装数量报表" + strToday + ".xls";
            strFileTemplate = DateTime.Now.ToShortTimeString().Replace(":", "");
            exAgent.CreateNewSheet(strFileTarget, Standard, strFileTemplate, "", "");

            // Data starts at row 4, column 1, leaving rows 1 to 3 as the template has them.
            FillInExcelData(columns, this.dsSource, 4, 1);
 
              // The base writer receives the file type only after the data is in place.
              base.WriteExcelReport(fileType);


        }

    }
}
