// Stands in for the Syncfusion spreadsheet library (namespace Syncfusion.XlsIO): workbooks of named
// worksheets whose cells hold text and numbers. SaveAs writes a file that spreadsheet programs open:
// CSV for a .csv name (the first sheet), otherwise an XML spreadsheet (SpreadsheetML 2003).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace Syncfusion.XlsIO
{
    public enum ExcelVersion { Excel97to2003, Excel2007, Excel2010, Excel2013, Excel2016 }

    /// <summary>The application of an engine: the version new workbooks get.</summary>
    public interface IApplication
    {
        ExcelVersion DefaultVersion { get; set; }
    }

    /// <summary>One cell, or the cell at the top left of a range.</summary>
    public interface IRange
    {
        string Text { get; set; }
        object Value2 { get; set; }
        double Number { get; set; }
        int Row { get; }
        int Column { get; }
    }

    public interface IWorksheet
    {
        string Name { get; set; }
        IRange this[int row, int column] { get; }
        IRange Range { get; }
        int UsedRowCount { get; }
        int UsedColumnCount { get; }
    }

    public interface IWorksheets : IEnumerable<IWorksheet>
    {
        int Count { get; }
        IWorksheet this[int index] { get; }
        IWorksheet this[string name] { get; }
        IWorksheet Create(string name);
    }

    public interface IWorkbook
    {
        ExcelVersion Version { get; set; }
        IWorksheets Worksheets { get; }
        void SaveAs(string fileName);
        void Close();
    }

    /// <summary>The entry point of the library.</summary>
    public class ExcelEngine : IDisposable
    {
        private sealed class Application : IApplication
        {
            public ExcelVersion DefaultVersion { get; set; } = ExcelVersion.Excel97to2003;
        }

        public IApplication Excel { get; } = new Application();
        public void Dispose() { }
    }

    public static class ExcelUtils
    {
        /// <summary>A workbook of the given number of empty sheets (Sheet1, Sheet2, ...).</summary>
        public static IWorkbook CreateWorkbook(int sheets) => new Implementation.Workbook(sheets);
    }
}

namespace Syncfusion.XlsIO.Implementation
{
    internal sealed class Cell : IRange
    {
        internal Cell(int row, int column) { Row = row; Column = column; }
        public int Row { get; }
        public int Column { get; }
        internal object Content;

        public string Text
        {
            get { return Content == null ? "" : Convert.ToString(Content, CultureInfo.InvariantCulture); }
            set { Content = value; }
        }

        public object Value2 { get { return Content; } set { Content = value; } }

        public double Number
        {
            get { return Convert.ToDouble(Content, CultureInfo.InvariantCulture); }
            set { Content = value; }
        }
    }

    internal sealed class Worksheet : IWorksheet
    {
        private readonly SortedDictionary<int, SortedDictionary<int, Cell>> _rows = new SortedDictionary<int, SortedDictionary<int, Cell>>();

        internal Worksheet(string name) { Name = name; }

        public string Name { get; set; }
        public IRange Range => this[1, 1];
        public int UsedRowCount => _rows.Count == 0 ? 0 : _rows.Keys.Max();
        public int UsedColumnCount => _rows.Count == 0 ? 0 : _rows.Values.SelectMany(r => r.Keys).Max();

        public IRange this[int row, int column]
        {
            get
            {
                if (row < 1 || column < 1) throw new ArgumentOutOfRangeException(row < 1 ? nameof(row) : nameof(column));
                SortedDictionary<int, Cell> cells;
                if (!_rows.TryGetValue(row, out cells)) _rows[row] = cells = new SortedDictionary<int, Cell>();
                Cell cell;
                if (!cells.TryGetValue(column, out cell)) cells[column] = cell = new Cell(row, column);
                return cell;
            }
        }

        internal object ValueAt(int row, int column)
        {
            SortedDictionary<int, Cell> cells;
            Cell cell;
            return _rows.TryGetValue(row, out cells) && cells.TryGetValue(column, out cell) ? cell.Content : null;
        }
    }

    internal sealed class Worksheets : IWorksheets
    {
        private readonly List<Worksheet> _sheets = new List<Worksheet>();
        public int Count => _sheets.Count;
        public IWorksheet this[int index] => _sheets[index];
        public IWorksheet this[string name] => _sheets.FirstOrDefault(s => s.Name == name);
        public IWorksheet Create(string name) { Worksheet sheet = new Worksheet(name); _sheets.Add(sheet); return sheet; }
        public IEnumerator<IWorksheet> GetEnumerator() => _sheets.Cast<IWorksheet>().GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
        internal IEnumerable<Worksheet> Sheets => _sheets;
    }

    internal sealed class Workbook : IWorkbook
    {
        private readonly Worksheets _sheets = new Worksheets();

        internal Workbook(int sheets)
        {
            for (int i = 1; i <= sheets; i++) _sheets.Create("Sheet" + i);
        }

        public ExcelVersion Version { get; set; }
        public IWorksheets Worksheets => _sheets;
        public void Close() { }

        public void SaveAs(string fileName)
        {
            if (string.Equals(Path.GetExtension(fileName), ".csv", StringComparison.OrdinalIgnoreCase)) SaveCsv(fileName);
            else SaveXml(fileName);
        }

        private void SaveCsv(string fileName)
        {
            Worksheet sheet = _sheets.Sheets.First();
            using (StreamWriter writer = new StreamWriter(fileName, false, new UTF8Encoding(true)))
            {
                for (int row = 1; row <= sheet.UsedRowCount; row++)
                {
                    IEnumerable<string> fields = Enumerable.Range(1, sheet.UsedColumnCount).Select(c => Quote(Convert.ToString(sheet.ValueAt(row, c), CultureInfo.InvariantCulture) ?? ""));
                    writer.WriteLine(string.Join(",", fields));
                }
            }
        }

        private static string Quote(string field) =>
            field.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0 ? field : "\"" + field.Replace("\"", "\"\"") + "\"";

        private void SaveXml(string fileName)
        {
            const string ss = "urn:schemas-microsoft-com:office:spreadsheet";
            XmlWriterSettings settings = new XmlWriterSettings { Indent = true, Encoding = new UTF8Encoding(false) };
            using (XmlWriter xml = XmlWriter.Create(fileName, settings))
            {
                xml.WriteStartDocument();
                xml.WriteProcessingInstruction("mso-application", "progid=\"Excel.Sheet\"");
                xml.WriteStartElement("Workbook", ss);
                xml.WriteAttributeString("xmlns", "ss", null, ss);
                foreach (Worksheet sheet in _sheets.Sheets)
                {
                    xml.WriteStartElement("Worksheet", ss);
                    xml.WriteAttributeString("Name", ss, sheet.Name);
                    xml.WriteStartElement("Table", ss);
                    for (int row = 1; row <= sheet.UsedRowCount; row++)
                    {
                        xml.WriteStartElement("Row", ss);
                        xml.WriteAttributeString("Index", ss, row.ToString(CultureInfo.InvariantCulture));
                        for (int column = 1; column <= sheet.UsedColumnCount; column++)
                        {
                            object value = sheet.ValueAt(row, column);
                            if (value == null) continue;
                            bool number = value is double || value is int || value is long || value is decimal || value is float;
                            xml.WriteStartElement("Cell", ss);
                            xml.WriteAttributeString("Index", ss, column.ToString(CultureInfo.InvariantCulture));
                            xml.WriteStartElement("Data", ss);
                            xml.WriteAttributeString("Type", ss, number ? "Number" : "String");
                            xml.WriteString(Convert.ToString(value, CultureInfo.InvariantCulture));
                            xml.WriteEndElement();
                            xml.WriteEndElement();
                        }
                        xml.WriteEndElement();
                    }
                    xml.WriteEndElement();
                    xml.WriteEndElement();
                }
                xml.WriteEndElement();
            }
        }
    }
}
