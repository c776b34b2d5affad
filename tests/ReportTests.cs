/*
 * Integration tests for ORDGOODSReport's three print types. They run on the reseeded database,
 * with C: paths mapped into a C folder beside the test binaries. Write runs the query, merges its
 * rows into an INTEXDataSet and hands the data object's Excel agent to the report. It then calls
 * WriteExcelReport with standard output captured and returns each ORDGOODS row as tab-joined text.
 * The tests compare those rows with the saved workbook's last sheet or with the printed lines.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OracleClient;
using System.IO;
using System.Linq;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using ReflectionStudio.Core.Database;
using Xunit;

namespace WPFExcelReport.Tests
{
    public class ReportTests
    {
        private readonly string drive = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "C");
        private readonly StringWriter printed = new StringWriter();
        private readonly string saved;
        private ORDGOODSReport report;

        public ReportTests()
        {
            Query.Seed();
            // The setting is process-wide and must be in place before Write, so that the Excel
            // stub maps every C: path under drive.
            Environment.SetEnvironmentVariable("ORDGOODS_C_DRIVE", drive);
            string strToday = DateTime.Now.ToString("yyyyMMdd");
            // The report file name ends in today's date as yyyyMMdd, so a run that crosses
            // midnight would look for a different file.
            saved = Path.Combine(drive, "intex.w", "Report", "Planning", "生产短溢装数量报表" + strToday + ".xls");
            // Deleting first ensures that SavedRows reads the file this test wrote.
            File.Delete(saved);
        }

        // The report as GenerateReport joins it, on the rows that a query merged into the dataset.
        private string[] Write(string printType)
        {
            Dictionary<string, object> dicParamater = new Dictionary<string, object>();
            dicParamater["OracleDB"] = new OracleConnection();
            dicParamater["proxy"] = new IntexReptServBLClient();
            dicParamater["Company"] = "ZENVAREL";
            dicParamater["ExcelFile"] = @"ZENVAREL\ZENVARELPlanningReport.xls";
            INTEXDataSet setUI = new INTEXDataSet();
            setUI.Merge(Query.Run("", "", "20261201", "20261215"));
            ORDGOODSData data = new ORDGOODSData(dicParamater);
            // Starts hidden, so the Visible assertions show only what WriteExcelReport set.
            data.exAgent._app.Visible = false;
            report = new ORDGOODSReport(dicParamater);
            report.dsSource = setUI;
            report.PrintType = printType;
            report.exAgent = data.exAgent;
            TextWriter console = Console.Out;
            // Captures the Excel stub's Print lines in printed; the finally block restores the
            // console even when writing throws.
            Console.SetOut(printed);
            try
            {
                report.WriteExcelReport("EXCEL");
            }
            finally
            {
                Console.SetOut(console);
            }
            // Values are joined by tab in column order, the same form that SavedRows and Print
            // give, so the arrays compare directly.
            return setUI.Tables["ORDGOODS"].Rows.Cast<DataRow>().Select(row => string.Join("\t", row.ItemArray)).ToArray();
        }

        // The rows of the sheet that the report made, from row 4.
        private IEnumerable<string> SavedRows()
        {
            using (FileStream stream = File.OpenRead(saved))
            {
                HSSFWorkbook workbook = new HSSFWorkbook(stream);
                ISheet sheet = workbook.GetSheetAt(workbook.NumberOfSheets - 1);
                // The report's sheet is cloned from the template and so is the last sheet. Row 4
                // is index 3, and LastRowNum - 2 rows run from index 3 to LastRowNum. For example,
                // LastRowNum 8 gives indexes 3 to 8, which is six rows.
                return Enumerable.Range(3, sheet.LastRowNum - 2).Select(row => string.Join("\t", sheet.GetRow(row).Cells)).ToArray();
            }
        }

        [Fact]
        public void JustExcelSavesTheRowsFromRowFourWithExcelHidden()
        {
            string[] rows = Write("JustExcel");

            // With any customer, six orders fall in the date range: CO1 and CO3 to CO7.
            Assert.Equal(6, rows.Length);
            Assert.Equal(rows, SavedRows());
            Assert.False(report.exAgent._app.Visible);
        }

        [Fact]
        public void DirectPrintPrintsTheRowsWithExcelHidden()
        {
            string[] rows = Write("DirectPrint");

            // The title and the column names of the template come first.
            Assert.Equal(rows, printed.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries).Skip(2));
            Assert.False(report.exAgent._app.Visible);
        }

        [Fact]
        public void OpenExcelShowsExcelWithTheRowsSaved()
        {
            string[] rows = Write("OpenExcel");

            Assert.Equal(rows, SavedRows());
            Assert.True(report.exAgent._app.Visible);
        }
    }
}
