/*
 * Runs two batch conversions between latitude/longitude and UTM grid coordinates for the form.
 * Each run opens the workbook named in TextBox3 in a new Excel instance, reads the used range of
 * its first sheet, and converts every row with the ellipsoid chosen in ComboBox1. The results go
 * into a set of list boxes, which are then written line by line to the text file named in
 * TextBox4. LLhToUTM_Batch works forward with the meridian-arc helper and UTMtoLLH_Batch works
 * back with the footpoint-latitude helper; both use the central-meridian helper. A finally block
 * closes the workbook and quits Excel after every run.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Windows.Forms;
using Excel = Microsoft.Office.Interop.Excel;
namespace WindowsApplication1
{
    public partial class Form2 : Form
    {

        /// <summary>
        /// Reads each row as a point name in column 1, latitude degrees, minutes and seconds in
        /// columns 2 to 4, longitude degrees, minutes and seconds in columns 5 to 7, and a height
        /// in column 8.
        /// </summary>
        private void LLhToUTM_Batch()
        {
            // Clearing first means the four lists hold only this run's rows, and the file writer
            // at the end depends on that.
            foreach (ListBox box in new[] { ListBox111, ListBox222, ListBox333, ListBox444 }) box.Items.Clear();
            double A = 0;
            double B = 0;
            double LatDeg = 0;
            double LatMin = 0;
            double LatSec = 0;
            double LonDeg = 0;
            double LonMin = 0;
            double LonSec = 0;
            double Height = 0;
            string pnt = null;
            // A new Excel instance is created for each run; the finally block below closes its
            // workbook without saving and calls Quit.
            Excel.Application pXLApp1 = new Excel.Application();
            try
            {
            Excel.Workbook pWorkBooks = pXLApp1.Workbooks.Open(TextBox3.Text);
            // get_Item(1) takes the first sheet by position, whatever its name.
            Excel.Worksheet pWorkSheet = (Excel.Worksheet)pWorkBooks.Sheets.get_Item(1);
            // The value of a multi-cell used range is a 1-based object[,], so column 1 is the
            // first used column, which is column A only when the data starts there. A single-cell
            // range gives a scalar instead, so the (Array) casts below throw InvalidCastException
            // and the input-error message appears.
            object pdat = RuntimeHelpers.GetObjectValue(pWorkSheet.UsedRange.get_Value(Missing.Value));
            double k0 = 0.9996;
            // Excel returns the used range as a 1-based two-dimensional array, so rows and columns
            // start at 1. The first row is converted like the others, so text in columns 2 to 8
            // there makes the number conversion throw, which the catch below reports.
            long lastRow = Information.UBound((Array)pdat, 1);
            for (long row = 1; row <= lastRow; row++)
            {
                long lastCol = Information.UBound((Array)pdat, 2);
                // Each pass reads the same eight cells of the current row, so after the loop the
                // variables hold that row's values whatever the column count.
                for (long col = 1; col <= lastCol; col++)
                {
                    pnt = Conversions.ToString(NewLateBinding.LateIndexGet(pdat, new object[] { row, 1 }, null));
                    LatDeg = Conversions.ToDouble(NewLateBinding.LateIndexGet(pdat, new object[] { row, 2 }, null));
                    LatMin = Conversions.ToDouble(NewLateBinding.LateIndexGet(pdat, new object[] { row, 3 }, null));
                    LatSec = Conversions.ToDouble(NewLateBinding.LateIndexGet(pdat, new object[] { row, 4 }, null));
                    LonDeg = Conversions.ToDouble(NewLateBinding.LateIndexGet(pdat, new object[] { row, 5 }, null));
                    LonMin = Conversions.ToDouble(NewLateBinding.LateIndexGet(pdat, new object[] { row, 6 }, null));
                    LonSec = Conversions.ToDouble(NewLateBinding.LateIndexGet(pdat, new object[] { row, 7 }, null));
                    Height = Conversions.ToDouble(NewLateBinding.LateIndexGet(pdat, new object[] { row, 8 }, null));
                }

                // Degrees, minutes and seconds become decimal degrees and then radians for
                // Math.Cos and Math.Tan; 23°30'36" gives 23 + 0.5 + 0.01 = 23.51 degrees. Minutes
                // and seconds are added to the degrees, so a negative value needs the sign on all
                // three fields.
                double Lat = (LatDeg + LatMin / 60d + LatSec / 3600d) * 0.017453292519943295;
                double Lon = (LonDeg + LonMin / 60d + LonSec / 3600d) * 0.017453292519943295;

                // UTM grid system is based on an ellipsoidal (rather than a spherical) projection of the Earth's surface

                double Zone = Conversion.Int((LonDeg + 180d) / 6d) + 1d; // Calculating Zone this point is in
                // Zone above uses only the whole-degree longitude: 56°30' gives Int(236/6) + 1 =
                // 40. The first three names set the same WGS 84 axes and Clark1880 sets its own.
                // Any other selection leaves A and B as they were, which is 0 on the first row.
                if (Operators.ConditionalCompareObjectEqual(ComboBox1.SelectedItem, "1. WGS84", false))
                {
                    // WGS 84 - semi-major axis
                    A = 6378137d;
                    // WGS 84 - semi-minor axis
                    B = 6356752.3141d;
                }
                else if (Operators.ConditionalCompareObjectEqual(ComboBox1.SelectedItem, "2. ONGD14", false))
                {
                    A = 6378137d;
                    B = 6356752.3141d;
                }
                else if (Operators.ConditionalCompareObjectEqual(ComboBox1.SelectedItem, "3. ONGD17", false))
                {
                    A = 6378137d;
                    B = 6356752.3141d;
                }
                else if (Operators.ConditionalCompareObjectEqual(ComboBox1.SelectedItem, "4. Clark1880", false))
                {
                    A = 6378249.202d;
                    B = 6356514.87d;
                }

                // Ep2 is the second eccentricity squared, Nu2 is Ep2 times cos² of the latitude,
                // and Nf is the prime-vertical radius of curvature a²/(b·√(1+Nu2)); for WGS 84,
                // Ep2 ≈ 0.00674.
                double Ep2 = (Math.Pow(A, 2d) - Math.Pow(B, 2d)) / Math.Pow(B, 2d);
                double Nu2 = Ep2 * Math.Pow(Math.Cos(Lat), 2d);
                double Nf = Math.Pow(A, 2d) / (B * Math.Sqrt(1d + Nu2));
                double T = Math.Tan(Lat);
                double T2 = T * T;
                // L is Lon minus CM, in radians like Lon, and every series term below is a power
                // of it.
                double CM = UTMCentralMeridian(Zone); // Calculating Central Meridian
                double L = Lon - CM;
                // L3Coef to L8Coef are the latitude-dependent coefficients of the 3rd to 8th
                // powers of L in the two series below.
                double L3Coef = 1d - T2 + Nu2;
                double L4Coef = 5d - T2 + 9d * Nu2 + 4d * (Nu2 * Nu2);
                double L5Coef = 5d - 18d * T2 + T2 * T2 + 14d * Nu2 - 58d * T2 * Nu2;
                double L6Coef = 61d - 58d * T2 + T2 * T2 + 270d * Nu2 - 330d * T2 * Nu2;
                double L7Coef = 61d - 479d * T2 + 179d * (T2 * T2) - T2 * T2 * T2;
                double L8Coef = 1385d - 3111d * T2 + 543d * (T2 * T2) - T2 * T2 * T2;
                // X sums the odd powers of L (1, 3, 5, 7) and gives the unscaled distance east of
                // the central meridian.
                double X = Nf * Math.Cos(Lat) * L + Nf / 6d * Math.Pow(Math.Cos(Lat), 3d) * L3Coef * Math.Pow(L, 3d) + Nf / 120d * Math.Pow(Math.Cos(Lat), 5d) * L5Coef * Math.Pow(L, 5d) + Nf / 5040d * Math.Pow(Math.Cos(Lat), 7d) * L7Coef * Math.Pow(L, 7d);
                double ArcLength = ArcLengthOfMeridian(Lat, A, B);
                // Y starts from the meridian arc for Lat and adds the even powers of L (2, 4, 6,
                // 8); on the central meridian L is 0, so Y is the arc alone.
                double Y = ArcLength + T / 2d * Nf * Math.Pow(Math.Cos(Lat), 2d) * Math.Pow(L, 2d) + T / 24d * Nf * Math.Pow(Math.Cos(Lat), 4d) * L4Coef * Math.Pow(L, 4d) + T / 720d * Nf * Math.Pow(Math.Cos(Lat), 6d) * L6Coef * Math.Pow(L, 6d) + T / 40320d * Nf * Math.Pow(Math.Cos(Lat), 8d) * L8Coef * Math.Pow(L, 8d);

                // The k0 = 0.9996 scale is applied and the 500,000 m false easting added, so a
                // point on the central meridian gets Easting 500000 and points west of it fall
                // below that.
                double Easting = X * k0 + 500000d;
                double Northing = Y * k0;
                // Southern latitudes give a negative Y, and the 10,000,000 m false northing makes
                // it positive. The zone column then carries the hemisphere as a negative zone.
                if (Y < 0d) { Northing = Northing + 1e7; Zone = -Zone; }

                // All four lists get one item per row in the same order, and the writer pairs them
                // by index. Northing and easting keep three decimals (F3).
                ListBox111.Items.Add(pnt.ToString());
                ListBox222.Items.Add(Northing.ToString("F3"));
                ListBox333.Items.Add(Easting.ToString("F3"));
                ListBox444.Items.Add(Zone.ToString());
            }

            // The file is overwritten. It holds every item in the lists, which this run cleared first.
            using (StreamWriter writer = new StreamWriter(TextBox4.Text))
            {
                // The loop runs over the name list's count and reads the same index from the other
                // three lists, so all four must hold equal counts.
                for (int idx = 0; idx < ListBox111.Items.Count; idx++)
                {
                    // Each line holds name, northing, easting and zone, separated by a comma and
                    // space and ending in CRLF.
                    writer.Write(string.Format("{0}, {1}, {2}, {3}\r\n", ListBox111.Items[idx], ListBox222.Items[idx], ListBox333.Items[idx], ListBox444.Items[idx]));
                }
                writer.Close();
            }

            }
            catch (InvalidCastException ex)
            {
                // An InvalidCastException from a non-numeric cell or from the (Array) cast lands
                // here. SetProjectError and ClearProjectError update the Visual Basic Err state
                // around the message.
                ProjectData.SetProjectError(ex);
                MessageBox.Show("Please enter numerical input.", "Input error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                ProjectData.ClearProjectError();
                // The finally block still runs before the return, and the completion message is
                // skipped. The file is written after the row loop, so a failed row leaves it
                // unwritten.
                return;
            }
            finally
            {
                // The active workbook closes with SaveChanges false, so nothing is saved back to
                // the source file, and then Excel quits. This runs on success, on the handled
                // error and on any other exception.
                if (pXLApp1.ActiveWorkbook != null) ((Excel._Workbook)pXLApp1.ActiveWorkbook).Close(false, TextBox3.Text, Missing.Value);
                pXLApp1.Quit();
            }
            // This message appears only when every row and the file write have completed.
            Interaction.MsgBox("CONVERSION DONE", MsgBoxStyle.OkOnly, null);

        }



        /// <summary>
        /// Reads rows of name, northing, easting and signed zone, the same four columns
        /// LLhToUTM_Batch writes. It produces the name plus latitude and longitude, each as
        /// degrees, minutes and seconds.
        /// </summary>
        private void UTMtoLLH_Batch()
        {
            // Clears the seven lists so the file written at the end holds only this run's rows.
            foreach (ListBox box in new[] { ListBox100, ListBox200, ListBox300, ListBox400, ListBox500, ListBox600, ListBox700 }) box.Items.Clear();
            double A = 0;
            double B = 0;
            string txt = null;
            double Northing = 0;
            double Easting = 0;
            double Zone = 0;

            Excel.Application pXLApp1 = new Excel.Application();
            try
            {
            Excel.Workbook pWorkBooks = pXLApp1.Workbooks.Open(TextBox3.Text);
            Excel.Worksheet pWorkSheet = (Excel.Worksheet)pWorkBooks.Sheets.get_Item(1);

            // The same 1-based array, first-used-column and single-cell rules apply here as in
            // LLhToUTM_Batch.
            object pData = RuntimeHelpers.GetObjectValue(pWorkSheet.UsedRange.get_Value(Missing.Value));
            long lastRow = Information.UBound((Array)pData, 1);
            for (long row = 1; row <= lastRow; row++)
            {
                long lastCol = Information.UBound((Array)pData, 2);
                for (long col = 1; col <= lastCol; col++)
                {
                    txt = Conversions.ToString(NewLateBinding.LateIndexGet(pData, new object[] { row, 1 }, null));
                    Northing = Conversions.ToDouble(NewLateBinding.LateIndexGet(pData, new object[] { row, 2 }, null));
                    Easting = Conversions.ToDouble(NewLateBinding.LateIndexGet(pData, new object[] { row, 3 }, null));
                    Zone = Conversions.ToDouble(NewLateBinding.LateIndexGet(pData, new object[] { row, 4 }, null));
                }

                // Ellipsoid choice matches LLhToUTM_Batch; with no matching name, A and B keep
                // earlier values, 0 on the first row.
                if (Operators.ConditionalCompareObjectEqual(ComboBox1.SelectedItem, "1. WGS84", false))
                {
                    A = 6378137d;
                    B = 6356752.3141d;
                }
                else if (Operators.ConditionalCompareObjectEqual(ComboBox1.SelectedItem, "2. ONGD14", false))
                {
                    A = 6378137d;
                    B = 6356752.3141d;
                }
                else if (Operators.ConditionalCompareObjectEqual(ComboBox1.SelectedItem, "3. ONGD17", false))

                {
                    A = 6378137d;
                    B = 6356752.3141d;

                }
                else if (Operators.ConditionalCompareObjectEqual(ComboBox1.SelectedItem, "4. Clark1880", false))

                {
                    A = 6378249.202d;
                    B = 6356514.87d;

                }
                double k0 = 0.9996;
                // A negative zone marks a southern point, whose northing carries the 1e7 false northing.
                if (Zone < 0d) { Zone = -Zone; Northing -= 1e7; }
                double CM = UTMCentralMeridian(Zone); // Calculating Central Meridian
                // Removes the false easting and the k0 scale, leaving the offset from the central
                // meridian in metres. Northing, without any false northing, is then divided by k0,
                // so it is taken as the distance from the equator.
                Easting -= 500000d; // Removing the false easting
                Easting /= k0;
                Northing /= k0;
                // phif is the latitude whose meridian arc equals the unscaled northing; the series
                // below correct it and find the longitude offset.
                double phif = FootpointLatitude(Northing, A, B);
                double Ep2 = (Math.Pow(A, 2d) - Math.Pow(B, 2d)) / Math.Pow(B, 2d);
                double Cf = Math.Cos(phif);
                double Nu2 = Ep2 * Math.Pow(Cf, 2d);
                double Nf = Math.Pow(A, 2d) / (B * Math.Sqrt(1d + Nu2));
                // NfPow climbs through Nf, Nf², up to Nf⁸, with one multiply before each following
                // fraction, so the order of these lines sets which power each xNfrac divides by.
                double NfPow = Nf;
                double Tf = Math.Tan(phif);
                double Tf2 = Tf * Tf;
                double Tf4 = Tf2 * Tf2;
                double x1frac = 1d / (NfPow * Cf);
                NfPow *= Nf;
                double x2frac = Tf / (2d * NfPow);
                NfPow *= Nf;
                double x3frac = 1d / (6d * NfPow * Cf);
                NfPow *= Nf;
                double x4frac = Tf / (24d * NfPow);
                NfPow *= Nf;
                double x5frac = 1d / (120d * NfPow * Cf);
                NfPow *= Nf;
                double x6frac = Tf / (720d * NfPow);
                NfPow *= Nf;
                double x7frac = 1d / (5040d * NfPow * Cf);
                NfPow *= Nf;
                double x8frac = Tf / (40320d * NfPow);
                // x2poly to x8poly are the tangent and Nu2 polynomials paired with x2frac to
                // x8frac.
                double x2poly = -1d - Nu2;
                double x3poly = -1d - 2d * Tf2 - Nu2;
                double x4poly = 5d + 3d * Tf2 + 6d * Nu2 - 6d * Tf2 * Nu2 - 3d * (Nu2 * Nu2) - 9d * Tf2 * (Nu2 * Nu2);
                double x5poly = 5d + 28d * Tf2 + 24d * Tf4 + 6d * Nu2 + 8d * Tf2 * Nu2;
                double x6poly = -61d - 90d * Tf2 - 45d * Tf4 - 107d * Nu2 + 162d * Tf2 * Nu2;
                double x7poly = -61d - 662d * Tf2 - 1320d * Tf4 - 720d * (Tf4 * Tf2);
                double x8poly = 1385d + 3633d * Tf2 + 4095d * Tf4 + 1575d * (Tf4 * Tf2);
                // Latitude is phif plus the even powers of the easting offset, and longitude is CM
                // plus the odd powers, both in radians; at Easting 0, Lat equals phif and Lon
                // equals CM.
                double Lat = phif + x2frac * x2poly * (Easting * Easting) + x4frac * x4poly * Math.Pow(Easting, 4d) + x6frac * x6poly * Math.Pow(Easting, 6d) + x8frac * x8poly * Math.Pow(Easting, 8d);
                double Lon = CM + x1frac * Easting + x3frac * x3poly * Math.Pow(Easting, 3d) + x5frac * x5poly * Math.Pow(Easting, 5d) + x7frac * x7poly * Math.Pow(Easting, 7d);


                // Converts to degrees, then Fix truncates toward zero: 23.5125 gives P1 23,
                // minutes 30.75, P2 30 and seconds 45. -23.5 gives P1 -23 and minutes -30, so the
                // sign carries into every field.
                double LatDec = Lat * 57.29577951308232d;
                var P1 = Convert.ToInt32(Math.Round(Conversion.Fix(LatDec)));
                double LatMinDec = (LatDec - P1) * 60d;
                var P2 = Convert.ToInt32(Math.Round(Conversion.Fix(LatMinDec)));
                double LatSec = (LatMinDec - P2) * 60d;

                // Longitude splits into degrees, minutes and seconds with the same truncation and
                // sign rule as latitude.
                double LonDec = Lon * 57.29577951308232d;
                var P3 = Convert.ToInt32(Math.Round(Conversion.Fix(LonDec)));
                double LonMinDec = (LonDec - P3) * 60d;
                var P4 = Convert.ToInt32(Math.Round(Conversion.Fix(LonMinDec)));
                double LonSec = (LonMinDec - P4) * 60d;

                // Seconds are added with default double formatting, unlike the F3 northings and
                // eastings of LLhToUTM_Batch.
                ListBox100.Items.Add(txt.ToString());
                ListBox200.Items.Add(P1.ToString());
                ListBox300.Items.Add(P2.ToString());
                ListBox400.Items.Add(LatSec.ToString());
                ListBox500.Items.Add(P3.ToString());
                ListBox600.Items.Add(P4.ToString());
                ListBox700.Items.Add(LonSec.ToString());
            }

            using (StreamWriter writer = new StreamWriter(TextBox4.Text))
            {
                for (int idx = 0; idx < ListBox100.Items.Count; idx++)
                {
                    // Each line holds seven comma-separated fields: name, then latitude degrees,
                    // minutes and seconds, then longitude degrees, minutes and seconds.
                    writer.Write(string.Format("{0}, {1}, {2}, {3}, {4}, {5}, {6}\r\n", ListBox100.Items[idx], ListBox200.Items[idx], ListBox300.Items[idx], ListBox400.Items[idx], ListBox500.Items[idx], ListBox600.Items[idx], ListBox700.Items[idx]));
                }
                writer.Close();
            }

            }
            catch (InvalidCastException ex)
            {
                // Handled as in LLhToUTM_Batch: the message shows, finally cleans up, and neither
                // the file nor the completion message is produced.
                ProjectData.SetProjectError(ex);
                MessageBox.Show("Please enter numerical input.", "Input error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                ProjectData.ClearProjectError();
                return;
            }
            finally
            {
                // Closes the workbook without saving and quits Excel, whether the run succeeded or
                // threw.
                if (pXLApp1.ActiveWorkbook != null) ((Excel._Workbook)pXLApp1.ActiveWorkbook).Close(false, TextBox3.Text, Missing.Value);
                pXLApp1.Quit();
            }
            Interaction.MsgBox("CONVERSION DONE", MsgBoxStyle.OkOnly, null);
        }
    }
}
