// Stand-in for Excel: the application, its open workbooks and their sheets, read from the files with ExcelDataReader.
// Only reading is served: Open, Sheets, UsedRange.Value/Value2, Close and Quit.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using ExcelDataReader;

namespace Microsoft.Office.Interop.Excel
{
    internal sealed class Application
    {
        internal readonly List<Workbook> Open = new List<Workbook>();

        public Application()
        {
            Workbooks = new Workbooks(this);
        }

        public Workbooks Workbooks { get; }

        public Workbook ActiveWorkbook => Open.LastOrDefault();

        public void Quit()
        {
            Open.Clear();
        }
    }

    internal sealed class Workbooks
    {
        private readonly Application application;

        public Workbooks(Application application)
        {
            this.application = application;
        }

        // Excel opens a .csv as text and turns what reads as a number into a double.
        public Workbook Open(string Filename)
        {
            var sheets = new List<Worksheet>();
            using (var stream = File.Open(Filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var reader = Path.GetExtension(Filename).Equals(".csv", StringComparison.OrdinalIgnoreCase)
                ? ExcelReaderFactory.CreateCsvReader(stream) : ExcelReaderFactory.CreateReader(stream))
            {
                do
                {
                    var rows = new List<object[]>();
                    while (reader.Read())
                    {
                        var row = new object[reader.FieldCount];
                        for (int i = 0; i < row.Length; i++)
                        {
                            double number;
                            var value = reader.GetValue(i);
                            row[i] = value is string && double.TryParse((string)value, NumberStyles.Float, CultureInfo.CurrentCulture, out number) ? number : value;
                        }
                        rows.Add(row);
                    }
                    sheets.Add(new Worksheet(rows));
                } while (reader.NextResult());
            }
            var workbook = new Workbook(application, new Sheets(sheets));
            application.Open.Add(workbook);
            return workbook;
        }
    }

    internal sealed class Workbook
    {
        private readonly Application application;

        public Workbook(Application application, Sheets sheets)
        {
            this.application = application;
            Sheets = sheets;
        }

        public Sheets Sheets { get; }

        /// <summary>
        /// SaveChanges is ignored here: the workbook is only dropped from the open list and nothing
        /// is written, whereas Excel saves the workbook when SaveChanges is true.
        /// </summary>
        public void Close(object SaveChanges)
        {
            application.Open.Remove(this);
        }
    }

    internal sealed class Sheets
    {
        private readonly List<Worksheet> sheets;

        public Sheets(List<Worksheet> sheets)
        {
            this.sheets = sheets;
        }

        public Worksheet get__Default(object Index) => get_Item(Index);

        /// <summary>
        /// Only a number is taken here, counted from 1 as in Excel; a sheet name, which Excel also
        /// accepts, makes Convert.ToInt32 throw.
        /// </summary>
        public Worksheet get_Item(object Index) => sheets[Convert.ToInt32(Index) - 1];
    }

    internal sealed class Worksheet
    {
        private readonly List<object[]> rows;

        public Worksheet(List<object[]> rows)
        {
            this.rows = rows;
        }

        // From the first to the last non-empty cell; one cell gives its value, not an array.
        public Range UsedRange
        {
            get
            {
                var used = rows.SelectMany((row, r) => row.Select((v, c) => new { v, r, c })).Where(x => x.v != null && !(x.v is string && (string)x.v == "")).ToList();
                if (used.Count == 0)
                {
                    return new Range(null);
                }
                int r0 = used.Min(x => x.r), c0 = used.Min(x => x.c), rows1 = used.Max(x => x.r) - r0 + 1, cols1 = used.Max(x => x.c) - c0 + 1;
                if (rows1 == 1 && cols1 == 1)
                {
                    return new Range(used[0].v);
                }
                var cells = Array.CreateInstance(typeof(object), new[] { rows1, cols1 }, new[] { 1, 1 });
                foreach (var x in used)
                {
                    cells.SetValue(x.v, x.r - r0 + 1, x.c - c0 + 1);
                }
                return new Range(cells);
            }
        }
    }

    internal sealed class Range
    {
        public Range(object value)
        {
            Value = value;
        }

        public object Value { get; }

        /// <summary>
        /// Same object as Value here; Excel's Value2 differs by giving dates and currency as plain
        /// doubles.
        /// </summary>
        public object Value2 => Value;
    }
}
