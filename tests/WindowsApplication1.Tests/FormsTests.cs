/*
 * Drives Form1 and Form2 of WindowsApplication1 end to end. Every test body is sent through Ui to
 * one static STA thread that drains UiQueue, so all forms and dialogs share that thread. WithForm1
 * shows a fresh Form1 and disposes every open form afterwards, and WithForm2 reaches Form2 through
 * Form1's ButtonFurther. Answer replies to the modal dialogs a click opens, using private fields
 * of Mono's dialogs. Xlsx writes input workbooks into a per-run folder that the TempFolder fixture
 * deletes, and Batch runs a batch job and returns the CSV it wrote.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using WindowsApplication1;
using WindowsApplication1.My;
using Xunit;

namespace WindowsApplication1.Tests
{
    // The jobs of Form1 and Form2, driven through the forms on one UI thread under Xvfb.
    public class FormsTests : IClassFixture<FormsTests.TempFolder>
    {
        // Removes this run's folder (test files and the file dialogs' recently-used list) after the last test.
        public sealed class TempFolder : IDisposable
        {
            /// <summary>
            /// The folder may never exist, because Temp creates it only when a test first asks for
            /// a file.
            /// </summary>
            public void Dispose()
            {
                if (Directory.Exists(TempDir))
                {
                    Directory.Delete(TempDir, true);
                }
            }
        }

        /// <summary>
        /// The queue is never completed, so the UI thread waits on it for the life of the test
        /// process; IsBackground keeps that thread from holding the process open.
        /// </summary>
        private static readonly BlockingCollection<Action> UiQueue = new BlockingCollection<Action>();
        /// <summary>
        /// A fresh Guid per run keeps runs on one machine from sharing test files or the
        /// recently-used list.
        /// </summary>
        private static readonly string TempDir = Path.Combine(Path.GetTempPath(), "winapp-tests-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// Runs once, before the first test touches the class, so one UI thread serves every test.
        /// </summary>
        static FormsTests()
        {
            // Mono's file dialogs open in ~/Desktop and first report it missing on a machine that has none.
            Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Desktop"));
            var thread = new Thread(() =>
            {
                // The forms format and parse on this thread, so the invariant culture makes their
                // output, such as 3101220.132, match the expected strings on any host.
                Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
                // Blocks until an action arrives, then runs the actions one at a time in the order
                // they were added.
                foreach (var action in UiQueue.GetConsumingEnumerable())
                {
                    action();
                }
            }) { IsBackground = true };
            // WinForms dialogs need a single-threaded apartment, and the apartment state must be
            // set before the thread starts.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        /// <summary>
        /// Runs action on the UI thread and blocks the test thread until it ends, then rethrows any
        /// exception on the test thread so xUnit reports it there.
        /// </summary>
        private static void Ui(Action action)
        {
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                UiQueue.Add(() =>
                {
                    // done is set in finally, so a throwing action still releases the waiting test
                    // thread.
                    try { action(); } catch (Exception e) { error = e; } finally { done.Set(); }
                });
                // A modal dialog that nobody answers keeps the action from returning, so the wait
                // fails the test after 60 s instead of hanging the run.
                Assert.True(done.Wait(TimeSpan.FromSeconds(60)), "The UI thread hangs (an unanswered dialog?)");
            }
            if (error != null)
            {
                // Rethrowing through ExceptionDispatchInfo keeps the stack trace from the UI
                // thread.
                ExceptionDispatchInfo.Capture(error).Throw();
            }
        }

        // Runs act while answering each modal dialog it opens once (Mono's own forms, polled every 50 ms): a message box gets
        // OK and its text is returned, a file dialog gets `file` typed in and confirmed, recorded in this run's recently-used
        // list (runs sharing ~/.recently-used corrupt it, then Open throws). An error, or a dialog still open 10 s after its
        // answer, cancels the dialog and fails the test instead of blocking the UI thread.
        private static List<string> Answer(Action act, string file = null)
        {
            // Message box texts in the order they appeared; this is Answer's return value.
            var shown = new List<string>();
            // A dialog is answered on the first tick that finds it; later ticks that find the same
            // dialog only check the 10 s limit.
            var answered = new HashSet<Form>();
            var since = Stopwatch.StartNew();
            Exception error = null;
            // A WinForms timer ticks on the UI thread, and the modal loop that act enters with
            // ShowDialog still dispatches those ticks, which is how the dialog gets answered while
            // act is blocked.
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            Action<Form, Action> attempt = (dialog, answer) =>
            {
                // Only the first error is kept; setting DialogResult to Cancel closes the modal
                // dialog so that act can return and the error can be rethrown.
                try { answer(); } catch (Exception e) { error = error ?? e; dialog.DialogResult = DialogResult.Cancel; }
            };
            timer.Tick += (s, e) =>
            {
                // The last visible modal form in OpenForms is taken as the dialog on top.
                var dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible && !f.IsDisposed);
                if (dialog == null || !answered.Add(dialog))
                {
                    if (dialog != null && since.Elapsed > TimeSpan.FromSeconds(10))
                    {
                        // The timeout is thrown inside attempt, so it becomes the recorded error
                        // and cancels the dialog.
                        attempt(dialog, () => throw new TimeoutException("The dialog stays open: " + dialog.Text));
                    }
                    return;
                }
                // The 10 s limit counts from this answer, not from the start of act.
                since.Restart();
                attempt(dialog, () =>
                {
                    // Only Mono's message box form has the msgbox_text field, so whether that
                    // field exists decides between the message box branch and the file dialog
                    // branch.
                    var text = dialog.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                    if (text != null)
                    {
                        shown.Add((string)text.GetValue(dialog));
                        dialog.DialogResult = DialogResult.OK;
                        return;
                    }
                    // The file dialog's file system object sits two private fields below its
                    // MWFFileView control.
                    var fileSystem = Field(Field(dialog.Controls.Cast<Control>().Single(c => c.GetType().Name == "MWFFileView"), "vfs"), "fileSystem");
                    fileSystem.GetType().GetField("recently_used_path", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(fileSystem, Temp("recently-used"));
                    // The exact type check skips ComboBox subclasses, leaving the plain drop-down
                    // box where the file name is typed.
                    dialog.Controls.OfType<ComboBox>().Single(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
                    // BeginInvoke runs the click after this tick handler returns, once the typed
                    // name has been taken in; the button reads Open or Save depending on the
                    // dialog kind, and the click goes through attempt so a failure there also
                    // cancels the dialog.
                    dialog.BeginInvoke((Action)(() => attempt(dialog, dialog.Controls.OfType<Button>().Single(b => b.Text == "Open" || b.Text == "Save").PerformClick)));
                });
            };
            timer.Start();
            // The timer is disposed even when act throws, so it cannot tick into the next test.
            try { act(); } finally { timer.Dispose(); }
            // By this point act has returned, so any dialog it opened has closed.
            if (error != null)
            {
                ExceptionDispatchInfo.Capture(error).Throw();
            }
            return shown;
        }

        /// <summary>
        /// Reads a private instance field by name, as Answer needs for the internals of Mono's
        /// dialogs.
        /// </summary>
        private static object Field(object owner, string name)
        {
            return owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        /// <summary>
        /// Runs test on the UI thread against a shown Form1 and cleans up even when the test fails.
        /// </summary>
        private static void WithForm1(Action<Form1> test)
        {
            Ui(() =>
            {
                try
                {
                    var form = new Form1();
                    form.Show();
                    test(form);
                }
                finally
                {
                    // Disposes every form left open, including Form2 and any dialog, copied to a
                    // list first because disposing changes OpenForms; the next test then starts
                    // with none open.
                    foreach (var form in Application.OpenForms.Cast<Form>().ToList())
                    {
                        form.Dispose();
                    }
                }
            });
        }

        /// <summary>
        /// Opens Form2 through Form1's button, then takes the instance that MyProject.Forms
        /// returns; the using block disposes it before WithForm1 disposes Form1.
        /// </summary>
        private static void WithForm2(Action<Form2> test)
        {
            WithForm1(form1 =>
            {
                form1.ButtonFurther.PerformClick();
                using (var form = MyProject.Forms.Form2)
                {
                    test(form);
                }
            });
        }

        /// <summary>
        /// Takes alternating text boxes and texts, for example (box, "23", box2, "30"), and sets
        /// each box's text.
        /// </summary>
        private static void Type(params object[] boxesAndTexts)
        {
            for (int i = 0; i < boxesAndTexts.Length; i += 2)
            {
                ((TextBox)boxesAndTexts[i]).Text = (string)boxesAndTexts[i + 1];
            }
        }

        /// <summary>
        /// Thousands separators are allowed, so a value printed with grouping still parses.
        /// </summary>
        private static void Near(double expected, string actual, double tolerance)
        {
            Assert.InRange(double.Parse(actual, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture), expected - tolerance, expected + tolerance);
        }

        /// <summary>
        /// Sums degrees, minutes / 60 and seconds / 3600 from three fields starting at index at;
        /// for example 23, 30, 0 gives 23.5, and -23, -30, 0 gives -23.5.
        /// </summary>
        private static double Dms(string[] fields, int at)
        {
            return fields.Skip(at).Take(3).Select((v, i) => double.Parse(v, CultureInfo.InvariantCulture) / Math.Pow(60, i)).Sum();
        }

        private static string Temp(string name)
        {
            Directory.CreateDirectory(TempDir);
            return Path.Combine(TempDir, name);
        }

        // A minimal .xlsx: one sheet, strings inline, numbers as values.
        private static string Xlsx(string name, params object[][] rows)
        {
            const string rel = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
            var cells = new StringBuilder();
            for (int r = 0; r < rows.Length; r++)
            {
                cells.Append("<row r=\"" + (r + 1) + "\">");
                for (int c = 0; c < rows[r].Length; c++)
                {
                    // One letter per column, so this handles up to 26 columns; for example c = 2
                    // and r = 0 give "C1".
                    var at = (char)('A' + c) + (r + 1).ToString();
                    // Strings are written inline so no shared-strings part is needed, and numbers
                    // use the invariant culture so 0.5 is never written as 0,5.
                    cells.Append(rows[r][c] is string
                        ? "<c r=\"" + at + "\" t=\"inlineStr\"><is><t>" + rows[r][c] + "</t></is></c>"
                        : "<c r=\"" + at + "\"><v>" + Convert.ToString(rows[r][c], CultureInfo.InvariantCulture) + "</v></c>");
                }
                cells.Append("</row>");
            }
            // The smallest package a reader accepts: content types, the root relationship to the
            // workbook, the workbook, its relationship to the sheet, and the one sheet.
            var parts = new Dictionary<string, string>
            {
                ["[Content_Types].xml"] = "<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/><Override PartName=\"/xl/workbook.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml\"/><Override PartName=\"/xl/worksheets/sheet1.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml\"/></Types>",
                ["_rels/.rels"] = "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"r1\" Type=\"" + rel + "/officeDocument\" Target=\"xl/workbook.xml\"/></Relationships>",
                ["xl/workbook.xml"] = "<workbook xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\" xmlns:r=\"" + rel + "\"><sheets><sheet name=\"Sheet1\" sheetId=\"1\" r:id=\"r1\"/></sheets></workbook>",
                ["xl/_rels/workbook.xml.rels"] = "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"r1\" Type=\"" + rel + "/worksheet\" Target=\"worksheets/sheet1.xml\"/></Relationships>",
                ["xl/worksheets/sheet1.xml"] = "<worksheet xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\"><sheetData>" + cells + "</sheetData></worksheet>",
            };
            var path = Temp(name);
            // ZipFile.Open in Create mode refuses an existing file, so a file left by an earlier
            // test is removed first.
            File.Delete(path);
            using (var zip = ZipFile.Open(path, ZipArchiveMode.Create))
            {
                foreach (var part in parts)
                {
                    // In Create mode only one entry can be open for writing, so each writer is
                    // closed before the next entry is made.
                    using (var writer = new StreamWriter(zip.CreateEntry(part.Key).Open()))
                    {
                        writer.Write(part.Value);
                    }
                }
            }
            return path;
        }

        // Runs a batch job on `input` and returns the lines it wrote.
        private static string[] Batch(Button run, TextBox inputBox, TextBox outputBox, string input, string done)
        {
            // The CSV is written next to the workbook, with the same name and a .csv extension.
            var output = Path.ChangeExtension(input, ".csv");
            inputBox.Text = input;
            outputBox.Text = output;
            // The job must end with exactly one message box, showing the done text; the file is
            // read after that box has been closed.
            Assert.Equal(new[] { done }, Answer(run.PerformClick));
            return File.ReadAllLines(output);
        }

        [Fact]
        public void F1_PickModel()
        {
            WithForm1(f =>
            {
                f.ComboBox1.SelectedIndex = 6;
                Assert.Equal("Transformation from WGS84 to Clark1880", f.RichTextBox1.Text);
            });
        }

        [Fact]
        public void F2_InteractiveBursaWolf()
        {
            WithForm1(f =>
            {
                f.ComboBox1.SelectedIndex = 0;
                // A longitude of -100 comes back as 259 59 59.98, just under 360 - 100 = 260, so
                // the output longitude runs from 0 to 360.
                Type(f.TextBoxLatDeg, "23", f.TextBoxLatMin, "30", f.TextBoxLatSec, "0", f.TextBoxLonDeg, "-100", f.TextBoxLonMin, "0", f.TextBoxLonSec, "0", f.TextBoxH, "0");
                f.ButtonTransform.PerformClick();
                Assert.Equal(new[] { "23", "30", "259", "59" }, new[] { f.TextBoxOutLatDeg.Text, f.TextBoxOutLatMin.Text, f.TextBoxOutLonDeg.Text, f.TextBoxOutLonMin.Text });
                Near(0.0566204, f.TextBoxOutLatSec.Text, 1e-4);
                Near(59.9792581, f.TextBoxOutLonSec.Text, 1e-4);
                Near(-0.176, f.TextBoxOutH.Text, 0.002);
            });
        }

        [Fact]
        public void F3_ResetInteractive()
        {
            WithForm1(f =>
            {
                // Both input and output boxes are filled, so the reset has to clear both sides.
                Type(f.TextBoxLatDeg, "23", f.TextBoxH, "5", f.TextBoxOutLatDeg, "23", f.TextBoxOutH, "5");
                f.ButtonReset.PerformClick();
                Assert.All(new[] { f.TextBoxLatDeg, f.TextBoxH, f.TextBoxOutLatDeg, f.TextBoxOutH }, b => Assert.Equal("", b.Text));
            });
        }

        [Fact]
        public void F4_ChooseFiles()
        {
            var input = Xlsx("f4.xlsx", new object[] { "P1", 1.0 });
            var output = Temp("f4.csv");
            // The output file starts with content, and the assert after the form closes shows that
            // choosing it through the dialog leaves it empty.
            File.WriteAllText(output, "old");
            WithForm1(f =>
            {
                f.TabControl1.SelectedTab = f.TabPage2;
                Answer(f.ButtonBrowseInput.PerformClick, input);
                Answer(f.ButtonBrowseOutput.PerformClick, output);
                Assert.Equal(new[] { input, output }, new[] { f.TextBox1.Text, f.TextBox2.Text });
            });
            Assert.Equal("", File.ReadAllText(output));
        }

        [Fact]
        public void F5_BatchBursaWolf_RunTwice()
        {
            // The second row uses a negative longitude; only its leading fields and its 259, 59
            // are checked.
            var input = Xlsx("f5.xlsx", new object[] { "P1", 23.0, 30.0, 0.0, 58.0, 0.0, 0.0, 10.0 }, new object[] { "P2", 23.0, 30.0, 0.0, -100.0, 0.0, 0.0, 0.0 });
            WithForm1(f =>
            {
                f.TabControl1.SelectedTab = f.TabPage2;
                f.ComboBox1.SelectedIndex = 0;
                Batch(f.ButtonBatchTrans, f.TextBox1, f.TextBox2, input, "TRANSFORMATION DONE");
                // The second run's file has 2 lines, not 4, so a repeated run replaces the CSV
                // instead of appending to it.
                var lines = Batch(f.ButtonBatchTrans, f.TextBox1, f.TextBox2, input, "TRANSFORMATION DONE");
                Assert.Equal(2, lines.Length);
                var p1 = lines[0].Split(new[] { ", " }, StringSplitOptions.None);
                Assert.Equal(new[] { "P1", "23", "30", "58", "0" }, new[] { p1[0], p1[1], p1[2], p1[4], p1[5] });
                Near(0.0339159, p1[3], 1e-4);
                Near(0.0190471, p1[6], 1e-4);
                Near(10.263, p1[7], 0.002);
                Assert.StartsWith("P2, 23, 30, ", lines[1]);
                Assert.Contains(", 259, 59, ", lines[1]);
            });
        }

        // A header line or an empty file box gets a message, as the interactive input does, instead of an exception.
        [Fact]
        public void F5_BatchBursaWolf_BadInput()
        {
            // A header row comes first, so the first cell that should hold a number holds text.
            var input = Xlsx("f5h.xlsx", new object[] { "Name", "Lat", "Min", "Sec", "Lon", "Min", "Sec", "H" }, new object[] { "P1", 23.0, 30.0, 0.0, 58.0, 0.0, 0.0, 10.0 });
            WithForm1(f =>
            {
                f.TabControl1.SelectedTab = f.TabPage2;
                f.ComboBox1.SelectedIndex = 0;
                Type(f.TextBox1, input, f.TextBox2, Temp("f5h.csv"));
                Assert.Equal(new[] { "Please enter numerical input." }, Answer(f.ButtonBatchTrans.PerformClick));
                // A rejected input leaves no output file behind.
                Assert.False(File.Exists(Temp("f5h.csv")));
                Type(f.TextBox1, "");
                Assert.Equal(new[] { "Please choose the input and output files and then try again" }, Answer(f.ButtonBatchTrans.PerformClick));
            });
        }

        [Fact]
        public void F6_ResetBatch()
        {
            WithForm1(f =>
            {
                f.TabControl1.SelectedTab = f.TabPage2;
                Type(f.TextBox1, "in.xlsx", f.TextBox2, "out.csv");
                f.ButtonBatchReset.PerformClick();
                Assert.Equal(new[] { "", "" }, new[] { f.TextBox1.Text, f.TextBox2.Text });
            });
        }

        [Fact]
        public void F7_FurtherConversionOpensForm2_AgainAfterClose()
        {
            WithForm1(f =>
            {
                f.ButtonFurther.PerformClick();
                var first = MyProject.Forms.Form2;
                Assert.True(first.Visible);
                // Closing a form that was opened with Show disposes it, so the next click has to
                // produce a new Form2, which the NotSame check confirms.
                first.Close();
                f.ButtonFurther.PerformClick();
                using (var second = MyProject.Forms.Form2)
                {
                    Assert.NotSame(first, second);
                    Assert.True(second.Visible);
                }
            });
        }

        [Fact]
        public void Form1_InputChecks()
        {
            WithForm1(f =>
            {
                Assert.Equal(new[] { "Please choose one of the transformation model and then try again" }, Answer(f.ButtonTransform.PerformClick));
                f.ComboBox1.SelectedIndex = 0;
                Type(f.TextBoxLatDeg, "x", f.TextBoxLatMin, "30", f.TextBoxLatSec, "0", f.TextBoxLonDeg, "58", f.TextBoxLonMin, "0", f.TextBoxLonSec, "0", f.TextBoxH, "0");
                Assert.Equal(new[] { "Please enter numerical input." }, Answer(f.ButtonTransform.PerformClick));
                Assert.Equal("", f.TextBoxOutLatDeg.Text);
                f.ComboBox1.SelectedIndex = -1;
                f.TabControl1.SelectedTab = f.TabPage2;
                Assert.Equal(new[] { "Please chose one of the transformation model and then try again" }, Answer(f.ButtonBatchTrans.PerformClick));
            });
        }

        [Fact]
        public void G1_PickDatum()
        {
            WithForm2(f =>
            {
                f.ComboBox1.SelectedIndex = 3;
                Assert.Equal("Coordinate in Clark1880", f.RichTextBox1.Text);
            });
        }

        [Fact]
        public void G2_PickDirection()
        {
            WithForm2(f =>
            {
                // At first the conversion on TabControl1 is active; choosing RadioButton3 switches
                // the enabled panel to TabControl2.
                Assert.True(f.TabControl1.Enabled && !f.TabControl2.Enabled);
                f.RadioButton3.Checked = true;
                Assert.True(f.TabControl2.Enabled && !f.TabControl1.Enabled);
            });
        }

        [Fact]
        public void G3_LatLonToXYZ()
        {
            WithForm2(f =>
            {
                f.ComboBox1.SelectedIndex = 0;
                Type(f.TextBoxLatDeg, "23", f.TextBoxLatMin, "30", f.TextBoxLatSec, "0", f.TextBoxLonDeg, "58", f.TextBoxLonMin, "0", f.TextBoxLonSec, "0", f.TextBoxH, "0");
                f.ButtonConvert1.PerformClick();
                Assert.Equal(new[] { "3101220.132", "4962989.660", "2527596.093" }, new[] { f.TextBoxX.Text, f.TextBoxY.Text, f.TextBoxZ.Text });
            });
        }

        [Fact]
        public void G4_XYZToLatLon()
        {
            WithForm2(f =>
            {
                // Converts the XYZ produced by G3 back, so this and G3 form a round trip at
                // 23°30', 58° on datum 0.
                f.RadioButton2.Checked = true;
                f.ComboBox1.SelectedIndex = 0;
                Type(f.TextBoxX, "3101220.132", f.TextBoxY, "4962989.660", f.TextBoxZ, "2527596.093");
                f.ButtonConvert1.PerformClick();
                Assert.Equal(new[] { "23", "30", "58", "0" }, new[] { f.TextBoxLatDeg.Text, f.TextBoxLatMin.Text, f.TextBoxLonDeg.Text, f.TextBoxLonMin.Text });
                Near(0, f.TextBoxLatSec.Text, 1e-3);
                Near(0, f.TextBoxLonSec.Text, 1e-3);
                Near(0, f.TextBoxH.Text, 0.002);
            });
        }

        [Fact]
        public void G5_ChooseConv3Files()
        {
            var input = Xlsx("g5.xlsx", new object[] { "P1", 1.0 });
            var output = Temp("g5.csv");
            WithForm2(f =>
            {
                f.TabControl1.SelectedTab = f.TabPage2;
                Answer(f.ButtonBrowse1.PerformClick, input);
                Answer(f.ButtonBrowse2.PerformClick, output);
                Assert.Equal(new[] { input, output }, new[] { f.TextBox1.Text, f.TextBox2.Text });
            });
        }

        [Fact]
        public void G6_LatLonToXYZBatch()
        {
            var input = Xlsx("g6.xlsx", new object[] { "P1", 23.0, 30.0, 0.0, 58.0, 0.0, 0.0, 0.0 });
            WithForm2(f =>
            {
                f.ComboBox1.SelectedIndex = 0;
                f.TabControl1.SelectedTab = f.TabPage2;
                Assert.Equal(new[] { "P1, 3101220.132, 4962989.660, 2527596.093" }, Batch(f.ButtonBatchConvert1, f.TextBox1, f.TextBox2, input, "TRANSFORMATION DONE"));
            });
        }

        [Fact]
        public void G7_XYZToLatLonBatch()
        {
            var input = Xlsx("g7.xlsx", new object[] { "P1", 3101220.132, 4962989.660, 2527596.093 });
            WithForm2(f =>
            {
                f.RadioButton2.Checked = true;
                f.ComboBox1.SelectedIndex = 0;
                f.TabControl1.SelectedTab = f.TabPage2;
                var line = Batch(f.ButtonBatchConvert1, f.TextBox1, f.TextBox2, input, "CONVERSION DONE").Single().Split(new[] { ", " }, StringSplitOptions.None);
                Assert.Equal(new[] { "P1", "23", "30", "58", "0" }, new[] { line[0], line[1], line[2], line[4], line[5] });
                Near(0, line[3], 1e-3);
                Near(0, line[6], 1e-3);
                Near(0, line[7], 0.002);
            });
        }

        [Fact]
        public void G8_LatLonToUTM()
        {
            WithForm2(f =>
            {
                f.RadioButton3.Checked = true;
                f.ComboBox1.SelectedIndex = 0;
                Type(f.TextBoxLatD, "23", f.TextBoxLatM, "30", f.TextBoxLatS, "0", f.TextBoxLonD, "58", f.TextBoxLonM, "0", f.TextBoxLonS, "0", f.TextBoxHH, "0");
                f.ButtonConvert2.PerformClick();
                // Zone 40 is floor((58 + 180) / 6) + 1 = 39 + 1.
                Assert.Equal(new[] { "2599226.694", "602103.739", "40" }, new[] { f.TextBoxNorth.Text, f.TextBoxEast.Text, f.TextBoxZone.Text });
            });
        }

        [Fact]
        public void G9_UTMToLatLon()
        {
            WithForm2(f =>
            {
                f.RadioButton4.Checked = true;
                f.ComboBox1.SelectedIndex = 0;
                Type(f.TextBoxNorth, "2599226.694", f.TextBoxEast, "602103.739", f.TextBoxZone, "40");
                f.ButtonConvert2.PerformClick();
                Assert.Equal(new[] { "23", "30", "58", "0" }, new[] { f.TextBoxLatD.Text, f.TextBoxLatM.Text, f.TextBoxLonD.Text, f.TextBoxLonM.Text });
                Near(0, f.TextBoxLatS.Text, 1e-3);
                Near(0, f.TextBoxLonS.Text, 1e-3);
            });
        }

        // A southern point keeps its latitude through UTM and back (the forward output carries the false northing).
        [Fact]
        public void G9_UTMToLatLon_SouthRoundTrip()
        {
            WithForm2(f =>
            {
                f.RadioButton3.Checked = true;
                f.ComboBox1.SelectedIndex = 0;
                Type(f.TextBoxLatD, "-23", f.TextBoxLatM, "-30", f.TextBoxLatS, "0", f.TextBoxLonD, "58", f.TextBoxLonM, "0", f.TextBoxLonS, "0", f.TextBoxHH, "0");
                f.ButtonConvert2.PerformClick();
                var utm = new[] { f.TextBoxNorth.Text, f.TextBoxEast.Text, f.TextBoxZone.Text };
                // 7400773.306 = 10000000 - 2599226.694, the northern point's northing taken from
                // the false northing of 10,000,000 m.
                Assert.Equal("7400773.306", utm[0]);
                f.RadioButton4.Checked = true;
                Type(f.TextBoxNorth, utm[0], f.TextBoxEast, utm[1], f.TextBoxZone, utm[2]);
                f.ButtonConvert2.PerformClick();
                Assert.Equal(new[] { "-23", "-30", "58", "0" }, new[] { f.TextBoxLatD.Text, f.TextBoxLatM.Text, f.TextBoxLonD.Text, f.TextBoxLonM.Text });
            });
        }

        [Fact]
        public void G10_ChooseConv2Files()
        {
            var input = Xlsx("g10.xlsx", new object[] { "P1", 1.0 });
            var output = Temp("g10.csv");
            WithForm2(f =>
            {
                f.RadioButton3.Checked = true;
                f.TabControl2.SelectedTab = f.TabPage4;
                Answer(f.ButtonBrowse3.PerformClick, input);
                Answer(f.ButtonBrowse4.PerformClick, output);
                Assert.Equal(new[] { input, output }, new[] { f.TextBox3.Text, f.TextBox4.Text });
            });
        }

        [Fact]
        public void G11_LatLonToUTMBatch()
        {
            var input = Xlsx("g11.xlsx", new object[] { "P1", 23.0, 30.0, 0.0, 58.0, 0.0, 0.0, 0.0 });
            WithForm2(f =>
            {
                f.RadioButton3.Checked = true;
                f.ComboBox1.SelectedIndex = 0;
                f.TabControl2.SelectedTab = f.TabPage4;
                Assert.Equal(new[] { "P1, 2599226.694, 602103.739, 40" }, Batch(f.ButtonBatchConvert2, f.TextBox3, f.TextBox4, input, "CONVERSION DONE"));
            });
        }

        [Fact]
        public void G12_UTMToLatLonBatch()
        {
            var input = Xlsx("g12.xlsx", new object[] { "P1", 2599226.694, 602103.739, 40.0 });
            WithForm2(f =>
            {
                f.RadioButton4.Checked = true;
                f.ComboBox1.SelectedIndex = 0;
                f.TabControl2.SelectedTab = f.TabPage4;
                // Seven fields, the name and six degree, minute and second values, with no height
                // column.
                var line = Batch(f.ButtonBatchConvert2, f.TextBox3, f.TextBox4, input, "CONVERSION DONE").Single().Split(new[] { ", " }, StringSplitOptions.None);
                Assert.Equal(7, line.Length);
                Assert.InRange(Dms(line, 1), 23.5 - 1e-8, 23.5 + 1e-8);
                Assert.InRange(Dms(line, 4), 58 - 1e-8, 58 + 1e-8);
            });
        }

        [Fact]
        public void G12_UTMToLatLonBatch_SouthRoundTrip()
        {
            var input = Xlsx("g12s.xlsx", new object[] { "P1", -23.0, -30.0, 0.0, 58.0, 0.0, 0.0, 0.0 });
            WithForm2(f =>
            {
                f.RadioButton3.Checked = true;
                f.ComboBox1.SelectedIndex = 0;
                f.TabControl2.SelectedTab = f.TabPage4;
                var utm = Batch(f.ButtonBatchConvert2, f.TextBox3, f.TextBox4, input, "CONVERSION DONE").Single().Split(new[] { ", " }, StringSplitOptions.None);
                // The UTM values are parsed back to doubles so the new sheet holds numeric cells,
                // as the batch job expects.
                var back = Xlsx("g12s-utm.xlsx", new object[] { utm[0], double.Parse(utm[1], CultureInfo.InvariantCulture), double.Parse(utm[2], CultureInfo.InvariantCulture), double.Parse(utm[3], CultureInfo.InvariantCulture) });
                f.RadioButton4.Checked = true;
                f.TabControl2.SelectedTab = f.TabPage4;
                var line = Batch(f.ButtonBatchConvert2, f.TextBox3, f.TextBox4, back, "CONVERSION DONE").Single().Split(new[] { ", " }, StringSplitOptions.None);
                Assert.InRange(Dms(line, 1), -23.5 - 1e-8, -23.5 + 1e-8);
                Assert.InRange(Dms(line, 4), 58 - 1e-8, 58 + 1e-8);
            });
        }

        // Each batch job answers a header line and an empty file box with a message, as Form1's does.
        [Fact]
        public void G14_BatchBadInput()
        {
            var input = Xlsx("g14.xlsx", new object[] { "Name", "Lat", "Min", "Sec", "Lon", "Min", "Sec", "H" }, new object[] { "P1", 23.0, 30.0, 0.0, 58.0, 0.0, 0.0, 0.0 });
            WithForm2(f =>
            {
                f.ComboBox1.SelectedIndex = 0;
                // Each entry pairs one of the four directions with its tab page, batch button, and
                // input and output boxes.
                foreach (var step in new[] { (f.RadioButton1, f.TabPage2, f.ButtonBatchConvert1, f.TextBox1, f.TextBox2), (f.RadioButton2, f.TabPage2, f.ButtonBatchConvert1, f.TextBox1, f.TextBox2), (f.RadioButton3, f.TabPage4, f.ButtonBatchConvert2, f.TextBox3, f.TextBox4), (f.RadioButton4, f.TabPage4, f.ButtonBatchConvert2, f.TextBox3, f.TextBox4) })
                {
                    step.Item1.Checked = true;
                    ((TabControl)step.Item2.Parent).SelectedTab = step.Item2;
                    Type(step.Item4, input, step.Item5, Temp("g14.csv"));
                    Assert.Equal(new[] { "Please enter numerical input." }, Answer(step.Item3.PerformClick));
                    // Clearing only the output box is enough to get the message about choosing
                    // files.
                    Type(step.Item5, "");
                    Assert.Equal(new[] { "Please choose the input and output files and then try again" }, Answer(step.Item3.PerformClick));
                }
                // None of the eight rejected runs wrote the output file.
                Assert.False(File.Exists(Temp("g14.csv")));
            });
        }

        [Fact]
        public void G13_ResetButtons()
        {
            WithForm2(f =>
            {
                // Each of the four reset buttons is tried with its own direction and tab page
                // selected.
                foreach (var step in new[] { (f.RadioButton1, f.TabPage1, f.ButtonReset1), (f.RadioButton3, f.TabPage3, f.ButtonReset2), (f.RadioButton1, f.TabPage2, f.ButtonReset3), (f.RadioButton3, f.TabPage4, f.ButtonReset4) })
                {
                    step.Item1.Checked = true;
                    ((TabControl)step.Item2.Parent).SelectedTab = step.Item2;
                    // One box from each panel is filled, and every reset is expected to clear all
                    // four.
                    Type(f.TextBoxLatDeg, "1", f.TextBoxNorth, "2", f.TextBox1, "3", f.TextBox4, "4");
                    step.Item3.PerformClick();
                    Assert.All(new[] { f.TextBoxLatDeg, f.TextBoxNorth, f.TextBox1, f.TextBox4 }, b => Assert.Equal("", b.Text));
                }
            });
        }

        [Fact]
        public void Form2_InputChecks()
        {
            WithForm2(f =>
            {
                Assert.Equal(new[] { "Please choose one of the datum and then try again" }, Answer(f.ButtonConvert1.PerformClick));
                f.ComboBox1.SelectedIndex = 0;
                Type(f.TextBoxLatDeg, "x", f.TextBoxLatMin, "30", f.TextBoxLatSec, "0", f.TextBoxLonDeg, "58", f.TextBoxLonMin, "0", f.TextBoxLonSec, "0", f.TextBoxH, "0");
                Assert.Equal(new[] { "Please enter numerical input." }, Answer(f.ButtonConvert1.PerformClick));
                // After the bad input the output box stays empty, so nothing from a failed
                // conversion is shown.
                Assert.Equal("", f.TextBoxX.Text);
            });
        }
    }
}
