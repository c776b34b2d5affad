// Stand-in for the Excel automation library (ExcelX.ExcelLib) and Excel itself, which can't be had
// here: it does the workbook work on NPOI in a real .xls file, with only the members the reports
// call. Windows paths on C: map onto the folder that the setting ORDGOODS_C_DRIVE names, when it is
// set. The printer is a device: printing writes each row of the sheet as a line to standard output.
using System;
using System.IO;
using System.Linq;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace ExcelX.ExcelLib
{
    public class ExcelApplication
    {
        public bool Visible;
    }

    public class ExcelAgent
    {
        public ExcelApplication _app = new ExcelApplication();
        public string Company;
        public string strExcelFile;
        private HSSFWorkbook workbook;
        private ISheet sheet;
        private string fileTarget;

        public void Open(string path)
        {
            using (FileStream stream = File.OpenRead(MapPath(path)))
            {
                workbook = new HSSFWorkbook(stream);
            }
        }

        // The new sheet is a copy of the template sheet, named newSheet; the workbook is saved as
        // fileTarget.
        public void CreateNewSheet(string fileTarget, string templateSheet, string newSheet, string param4, string param5)
        {
            this.fileTarget = fileTarget;
            sheet = workbook.CloneSheet(workbook.GetSheetIndex(templateSheet));
            int index = workbook.GetSheetIndex(sheet);
            workbook.SetSheetName(index, newSheet);
            workbook.SetActiveSheet(index);
        }

        public void SetCellValue(int row, int column, string value, bool param4)
        {
            Cell(row, column).SetCellValue(value);
        }

        public object GetCellValue(int row, int column)
        {
            return Cell(row, column).ToString();
        }

        public string GetRangeValue(int row1, int row2, int column1, int column2)
        {
            string value = "";
            for (int row = row1; row <= row2; row++)
                for (int column = column1; column <= column2; column++)
                    value += Cell(row, column).ToString();
            return value;
        }

        public void HideRows(int row1, int column1, int row2, int column2)
        {
            for (int row = row1; row <= row2; row++)
                Cell(row, column1).Row.ZeroHeight = true;
        }

        // A relative target is saved in the report folder.
        public void Save()
        {
            string path = MapPath(@"C:\intex.w\Report\" + fileTarget);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (FileStream stream = File.Create(path))
            {
                workbook.Write(stream);
            }
        }

        public void Print()
        {
            foreach (IRow row in sheet)
                Console.WriteLine(string.Join("\t", row.Cells.Select(cell => cell.ToString())));
        }

        private ICell Cell(int row, int column)
        {
            IRow sheetRow = sheet.GetRow(row - 1) ?? sheet.CreateRow(row - 1);
            return sheetRow.GetCell(column - 1) ?? sheetRow.CreateCell(column - 1);
        }

        private static string MapPath(string path)
        {
            string drive = Environment.GetEnvironmentVariable("ORDGOODS_C_DRIVE");
            if (drive == null)
                return path;
            return Path.Combine(drive, path.Substring(3).Replace('\\', Path.DirectorySeparatorChar));
        }
    }
}
