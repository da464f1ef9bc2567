/*
 * Keeps one Excel application, one workbook and its first worksheet so that callers can write
 * string values into single cells and save them. The path-taking constructor opens the file at
 * that path. When the path is null or the file is missing, it instead creates a one-sheet
 * workbook, names the sheet, and sets every cell to text format. Callers then call FillCell, then
 * Save, then Close, all working on the shared fields.
 */
using Excel = Microsoft.Office.Interop.Excel;
using System;
using System.IO;

namespace ExcelInterface
{
    public class ExcelWriter
    {
        Excel.Application _execlApp;
        Excel.Workbook _wb;
        Excel.Worksheet _ws;
        Excel.Range _range;

        /// <summary>
        /// Null after the parameterless constructor, which creates a workbook but names no file, and
        /// Save then writes nothing.
        /// </summary>
        string _pathAndFileName;

        public ExcelWriter()
        {
            _execlApp = new Excel.Application();

            if (_execlApp == null)
            {
                throw new Exception("execl sheet could not be created !");
            }

            _wb = _execlApp.Workbooks.Add(Excel.XlWBATemplate.xlWBATWorksheet);
            _ws = _wb.Worksheets[1];
        }

        public ExcelWriter(string pathAndFileName, string sheetName = "Data")
        {
            _pathAndFileName = pathAndFileName;

            _execlApp = new Excel.Application();
            if (_execlApp == null)
            {
                throw new Exception("execl sheet could not be created !");
            }

            // With alerts off, SaveAs replaces an existing file without a confirmation prompt.
            _execlApp.DisplayAlerts = false;

            if (_pathAndFileName == null || !File.Exists(pathAndFileName))
            {
                _wb = _execlApp.Workbooks.Add(Excel.XlWBATemplate.xlWBATWorksheet);
                _ws = _wb.Worksheets[1];

                if (_ws == null)
                {
                    throw new Exception("worksheet could not be created !");
                }

                _ws.Name = sheetName;

                _range = _ws.UsedRange;
                // Text format "@" makes values such as "007" stay as typed instead of turning into
                // the number 7.
                _ws.Cells.NumberFormat = "@";
            }
            else
            {
                // The third argument false opens the file for writing. Only the first sheet is
                // used, and sheetName is not applied here.
                _wb = _execlApp.Workbooks.Open(_pathAndFileName, 0, false, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                _ws = _wb.Worksheets[1];
            } 
        }

        /// <summary>
        /// Fills the execl (current opened sheet) cell with the value
        /// </summary>
        /// <param name="row">The row number where cell should be placed</param>
        /// <param name="column">The column number where cell should be placed</param>
        /// <param name="value">The value to be placed in the cell</param>
        public void FillCell(int row, int column, string value)
        {
            // Each call waits half a second before writing, so filling 20 cells takes at least 10
            // seconds.
            System.Threading.Thread.Sleep(500);
            // Excel indexes are 1-based: row 1, column 1 is cell A1.
            _ws.Cells[row, column] = value;
        }

        /// <summary>
        /// Saves the the execl sheet with the name
        /// </summary>
        public void Save()
        {
            // SaveAs uses the constructor's path, so a new workbook is created there and an opened
            // one is overwritten in place.
            if (_pathAndFileName != null)
                _wb.SaveAs(_pathAndFileName, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Excel.XlSaveAsAccessMode.xlNoChange, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
        }
        
        /// <summary>
        /// opens execl file
        /// </summary>
        public void Open()
        {
            if (_pathAndFileName != null && System.IO.File.Exists(_pathAndFileName))
            {
                if (_execlApp != null)
                {
                    _execlApp.Quit();
                }
                _execlApp = new Excel.Application();
                if (_execlApp == null)
                {
                    throw new Exception("execl sheet could not be created !");
                }
                _wb = _execlApp.Workbooks.Open(_pathAndFileName, 0, false, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                _ws = _wb.Worksheets[1];
            }
        }

        public void Close()
        {
            // The workbook is closed, then the Excel application is quit.
            _wb.Close();
            _execlApp.Quit();
            _execlApp = null;
        }

    }
}
