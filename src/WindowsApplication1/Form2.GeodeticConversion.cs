/*
 * Converts coordinates between geodetic latitude, longitude and ellipsoidal height and
 * Earth-centred Cartesian X, Y, Z for the datum picked in ComboBox1. It works either one point at
 * a time through the form's text boxes, or in batch from a spreadsheet to a comma-separated file.
 * Every conversion path looks up the same datum string to choose the semi-major axis and a second
 * ellipsoid constant, so the combo box must hold one of the four listed items before converting.
 * The meridian-arc and footpoint series helpers take radians and the ellipsoid axes as loosely
 * typed objects converted with VB conversion rules.
 */
using System;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace WindowsApplication1
{
	public partial class Form2 : Form
	{

		/// <summary>
		/// Only updates the caption in RichTextBox1; the datum constants are looked up again from
		/// the selected string each time a conversion runs.
		/// </summary>
		private void ComboBox1_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (object.Equals(ComboBox1.SelectedItem, "1. WGS84"))
			{
				RichTextBox1.Text = "Coordinate in WGS84";
			}
			else if (object.Equals(ComboBox1.SelectedItem, "2. ONGD14"))
			{
				RichTextBox1.Text = "Coordinate in ONGD14";
			}
			else if (object.Equals(ComboBox1.SelectedItem, "3. ONGD17"))
			{
				RichTextBox1.Text = "Coordinate in ONGD17";
			}
			else if (object.Equals(ComboBox1.SelectedItem, "4. Clark1880"))
			{
				RichTextBox1.Text = "Coordinate in Clark1880";
			}
		}

		//Start calc footpoint latitude
		// sm_a = semi-major radius
		// sm_b = semi-minor radius
		public double FootpointLatitude(object y, object sm_a, object sm_b)
		{
			double FootpointLatitudeRet = default(double);
			double n;
			double Alpha;
			double Beta;
			double Gamma;
			double Delta;
			double Epsilon;
			double result;

			// n = (a − b)/(a + b) drives every series coefficient below; with a = b it is 0, so
			// the result collapses to y divided by the mean radius.
			n = (double)(((Conversions.ToDouble(sm_a) - Conversions.ToDouble(sm_b)) / (Conversions.ToDouble(sm_a) + Conversions.ToDouble(sm_b))));

			// Alpha scales the distance y along the meridian back to an angle y_ in radians, so y
			// must be in the same length unit as sm_a and sm_b.
			Alpha = (double)(((Conversions.ToDouble(sm_a) + Conversions.ToDouble(sm_b)) / 2) * (1 + (Math.Pow(n, 2) / 4) + (Math.Pow(n, 4) / 64)));
			double y_ = (double)(Conversions.ToDouble(y) / Alpha);

			Beta = (double)(((3 * n) / 2D) + ((-27 * (Math.Pow(n, 3))) / 32D) + ((269 * (Math.Pow(n, 5))) / 512D));
			Gamma = (double)(((21 * (Math.Pow(n, 2))) / 16D) + ((-55 * (Math.Pow(n, 4))) / 32));
			Delta = (double)(((151 * (Math.Pow(n, 3))) / 96D) + ((-417 * (Math.Pow(n, 5))) / 128D));
			Epsilon = (double)((1097 * (Math.Pow(n, 4))) / 512D);

			// Sine series in y_ giving the footpoint latitude in radians; its coefficients invert
			// the series used in ArcLengthOfMeridian, so
			// FootpointLatitude(ArcLengthOfMeridian(phi, a, b), a, b) returns approximately phi.
			result = y_ + (Beta * Math.Sin(2 * y_)) + (Gamma * Math.Sin(4 * y_)) + (Delta * Math.Sin(6 * y_)) + (Epsilon * Math.Sin(8 * y_));

			FootpointLatitudeRet = (double)result;
			return FootpointLatitudeRet;
		}
		//end of calc footpoint latitude
		public string ConvertDegrees(double DecimalDegrees)
		{
			string ConvertDegreesRet = default(string);
			string d;
			//calculate degree
			int degree = 0;
			float mins = 0;
			float frac = 0;
			d = "";

			// Degrees are truncated toward zero and the remainders carry the sign. For example,
			// 12.5125 gives 12, mins 30.75 and frac 45, so the text is 12d 30' 45.000". For
			// −12.5125 the absolute values yield the same text, so the sign does not appear in the
			// output.
			degree = checked((int)(Math.Round(Conversion.Fix(DecimalDegrees))));

			mins = (float)(((DecimalDegrees - degree) * 60));

			frac = (mins - Conversion.Fix(mins)) * 60;

			d = Conversions.ToString(Math.Abs(degree)) + "d " + Strings.Format(Math.Abs(Conversion.Fix(mins)), "00") + @"' " + Strings.Format(Math.Abs(frac), @"00.000") + @"""";
			ConvertDegreesRet = d;

			return ConvertDegreesRet;
		}

		/// <summary>
		/// Zone width is 6°, starting at −180° with a 3° offset to the zone centre. For example,
		/// zone 31 gives (30·6 − 180 + 3) = 3°, zone 1 gives −177°, and the result is returned in
		/// radians.
		/// </summary>
		public double UTMCentralMeridian(object zone)
		{
			double UTMCentralMeridian = default(double);
			double cmeridian;
			double FUNCTION_RESULT;

			cmeridian = (double)((((Conversions.ToDouble(zone) - 1) * 6 - 180 + 3)));

			FUNCTION_RESULT = (double)((cmeridian * Math.PI / 180));
			UTMCentralMeridian = (double)FUNCTION_RESULT;

			return UTMCentralMeridian;
		}

		//Start of calc arclength
		// sm_a = semi-major radius
		// sm_b = semi-minor radius
		public double ArcLengthOfMeridian(object phi, object sm_a, object sm_b)
		{
			double ArcLengthOfMeridianRet = default(double);
			double n;
			double Alpha;
			double Beta;
			double Gamma;
			double Delta;
			double Epsilon;
			double FUNCTION_RESULT;

			n = (double)(((Conversions.ToDouble(sm_a) - Conversions.ToDouble(sm_b)) / (Conversions.ToDouble(sm_a) + Conversions.ToDouble(sm_b))));

			Alpha = (double)(((Conversions.ToDouble(sm_a) + Conversions.ToDouble(sm_b)) / 2) * (1 + (Math.Pow(n, 2) / 4) + (Math.Pow(n, 4) / 64)));

			// Coefficients of the meridian-arc series in powers of n; Alpha times the bracketed
			// sum in the return value is the distance from the equator along the meridian, in the
			// unit of sm_a.
			Beta = (double)((-3 * n) / 2D + (9 * (Math.Pow(n, 3))) / 16D + (-3 * (Math.Pow(n, 5))) / 32D);
			Gamma = (double)((15 * (Math.Pow(n, 2))) / 16D + (-15 * (Math.Pow(n, 4))) / 32D);
			Delta = (double)((-35 * (Math.Pow(n, 3))) / 48D + (105 * (Math.Pow(n, 5))) / 256D);
			Epsilon = (double)((315 * (Math.Pow(n, 4))) / 512D);

			// phi must be in radians; phi = 0 yields 0 and negative latitudes yield negative
			// distances, because every term is odd in phi.
			FUNCTION_RESULT = (double)((Alpha * (Conversions.ToDouble(phi) + (Beta * Math.Sin(2 * Conversions.ToDouble(phi))) + (Gamma * Math.Sin(4 * Conversions.ToDouble(phi))) + (Delta * Math.Sin(6 * Conversions.ToDouble(phi))) + (Epsilon * Math.Sin(8 * Conversions.ToDouble(phi))))));
			ArcLengthOfMeridianRet = (double)FUNCTION_RESULT;
			return ArcLengthOfMeridianRet;
		}
		//end of calc arclength
		//usual checking for ensuring datum is selected, otherwise prompt user input
		private void ButtonConvert1_Click(object sender, EventArgs e)
		{
			// Requires a datum before anything is read; when neither radio button is checked, the
			// click does nothing.
			if (Operators.ConditionalCompareObjectEqual(ComboBox1.SelectedItem, "", false))
			{
				string msg;
				msg = Conversions.ToString(Interaction.MsgBox("Please choose one of the datum and then try again", MsgBoxStyle.Critical, null));
			}
			else if (RadioButton1.Checked)
			{
				LatLonToXYZ_Interactive();
			}
			else if (RadioButton2.Checked)
			{
				XYZtoLatLon_Interactive();
			}

		}
		//end of input validation
		private void LatLonToXYZ_Interactive()
		{
			double @lat;
			double @lon;
			double e;
			double xi;
			double sm_a = 0;
			double sm_EccSquared = 0;
			double latitude;
			double longitude;
			double h;
			double N;
			double E;
			double H;

			//input
			try
			{
				// All seven fields are parsed before any output is written, so one non-numeric box
				// leaves X, Y and Z unchanged and lands in the FormatException handler.
				latitude = double.Parse(this.TextBoxLatDeg.Text);
				double minutes = double.Parse(this.TextBoxLatMin.Text);
				double seconds = double.Parse(this.TextBoxLatSec.Text);
				longitude = double.Parse(this.TextBoxLonDeg.Text);
				double minutes2 = double.Parse(this.TextBoxLonMin.Text);
				double seconds2 = double.Parse(this.TextBoxLonSec.Text);
				h = double.Parse(this.TextBoxH.Text);
			
				// Degrees, minutes and seconds are added and multiplied by π/180. Minutes and
				// seconds are added rather than given the degree's sign, so a southern point must
				// carry its sign on each part.
				lat = (double)(((latitude + minutes / 60 + seconds / 3600) * 0.017453292519943295));
				lon = (double)((longitude + minutes2 / 60 + seconds2 / 3600) * 0.017453292519943295);

				//Calculating sm_a and sm_EccSquared

				if (object.Equals(ComboBox1.SelectedItem, "1. WGS84"))
				{
					// ONGD14 and ONGD17 use identical constants. If the selection matches none of
					// the four strings, both stay 0 and xi becomes 0.
					sm_a = 6378137.0d;
					sm_EccSquared = 0.0033528106647474805d;
				}
				else if (object.Equals(ComboBox1.SelectedItem, "2. ONGD14"))
				{
					sm_a = 6378137.0d;
					sm_EccSquared = 0.003352810681182319d;
				}
				else if (object.Equals(ComboBox1.SelectedItem, "3. ONGD17"))
				{
					sm_a = 6378137.0d;
					sm_EccSquared = 0.003352810681182319d;
				}
				else if (object.Equals(ComboBox1.SelectedItem, "4. Clark1880"))
				{
					sm_a =6378249.202d;
					sm_EccSquared = 0.0034075497672643507d;
				}


				//calculating necessary parameters to transform LlonLat to XYZ
				e = (double)((2 * sm_EccSquared - Math.Pow(sm_EccSquared, 2)));

				//Disini buat calculation
				xi = (double)((sm_a / Math.Sqrt(1 - e * Math.Pow(Math.Sin(lat), 2))));
				// e is 2s − s² of the second constant s, the squared eccentricity obtained when s
				// is a flattening. xi is the prime-vertical radius a/√(1 − e·sin²lat). N, E and H
				// here are the Cartesian X, Y, Z, written to TextBoxX, TextBoxY and TextBoxZ.
				N = (double)((xi + h) * Math.Cos(lat) * Math.Cos(lon));
				E = (double)((xi + h) * Math.Cos(lat) * Math.Sin(lon));
				H = (double)((xi * (1 - e) + h) * Math.Sin(lat));

				TextBoxX.Text = N.ToString("F3");
				TextBoxY.Text = E.ToString("F3");
				TextBoxZ.Text = H.ToString("F3");


			}
			//try
			catch (FormatException eFormat)
			{
				MessageBox.Show("Please enter numerical input.", "Input error", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		}

		/// <summary>
		/// Closed-form inverse of the conversion above: it forms the minor axis, a parametric
		/// latitude and one corrected latitude, then recovers longitude by quadrant and height
		/// along the normal.
		/// </summary>
		private void XYZtoLatLon_Interactive()
		{
			double sm_a = 0;
			double sm_EccSquared=0;

			double x;
			double y;
			double z;

			double ei;
			double e;
			double e2;
			double h;
			double N;
			double ilat;

			int LatDegree;
			double LatMin;
			int LatMins;
			double LatSec;
			int LonDegree;
			double LonMin;
			int LonMins;
			double LonSec;
			double sm_TransverseRadius;
			double oblateFactor;

			double phi1out;
			double lambda0out;
			double theta1out;
			double alphaout;
			double gammaout;

			//input
			try
			{
				// X, Y and Z share one unit with sm_a (metres for the listed datums).
				x = double.Parse(this.TextBoxX.Text);
				y = double.Parse(this.TextBoxY.Text);
				z = double.Parse(this.TextBoxZ.Text);

				
				//calculating sm_a and sm_EccSquared

				if (object.Equals(ComboBox1.SelectedItem, "1. WGS84"))
				{
					sm_a = 6378137.0d;
					sm_EccSquared = 0.0033528106647474805d;
				}
				else if (object.Equals(ComboBox1.SelectedItem, "2. ONGD14"))
				{
					sm_a = 6378137.0d;
					sm_EccSquared = 0.003352810681182319d;
				}
				else if (object.Equals(ComboBox1.SelectedItem, "3. ONGD17"))
				{
					sm_a = 6378137.0d;
					sm_EccSquared = 0.003352810681182319d;
				}
				else if (object.Equals(ComboBox1.SelectedItem, "4. Clark1880"))
				{
					sm_a = 6378249.202d;
					sm_EccSquared = 0.0034075497672643507d;
				}

				//Now we need to calc ilat and ilon
				oblateFactor = (double)(((1 - sm_EccSquared)) * sm_a);
				e = (double)((2 * sm_EccSquared - Math.Pow(sm_EccSquared, 2)));
				// oblateFactor is the semi-minor axis b = (1 − s)·a. e2 = (a² − b²)/b² is the
				// second eccentricity squared, paired with e as the first.
				e2 = (double)((Math.Pow(sm_a, 2) - Math.Pow(oblateFactor, 2)) / Math.Pow(oblateFactor, 2));

				double p = (double)((Math.Sqrt(Math.Pow(x, 2) + Math.Pow(y, 2))));

				N = (double)((z * sm_a));
				ei = (double)((p * oblateFactor));

				// theta1out = atan(z·a/(p·b)) is the parametric latitude guess. At the poles p is
				// 0, so the division yields ±infinity and Atan gives ±π/2.
				theta1out = (double)(((Math.Atan(N / ei))));
				h = (double)(((z + e2 * oblateFactor * ((Math.Pow(Math.Sin(theta1out), 3))))));
				ilat = (double)((p - e * sm_a * ((Math.Pow(Math.Cos(theta1out), 3)))));
				// One-step latitude: atan((z + e2·b·sin³θ)/(p − e·a·cos³θ)), in radians within
				// ±π/2. It is not iterated further.
				phi1out = (double)(((Math.Atan(h / ilat))));
				sm_TransverseRadius = (double)((sm_a / (Math.Sqrt((1 - e) * (Math.Pow(Math.Sin(phi1out), 2))))));
				// Atan(y/x) only covers −90° to 90°; the sign tests below shift it into a 0–360°
				// range.
				lambda0out = (double)(((Math.Atan(y / x))));


				// Height is p·cosφ + z·sinφ − a·√(1 − e·sin²φ), the distance along the ellipsoid
				// normal.
				alphaout = (double)((p * Math.Cos(phi1out) + z * Math.Sin(phi1out) - sm_a * Math.Sqrt(1 - e * (Math.Pow(Math.Sin(phi1out), 2)))));

				// Radians to degrees, then split. For example, 23.5875° gives 23°, 35.25 minutes,
				// then 35′ and 15″. For negative latitudes, the degrees, minutes and seconds all
				// come out negative.
				LatMin = phi1out * 57.29577951308232d;
				LatDegree = checked((int)(Math.Round(Conversion.Fix(LatMin))));
				LatMin = (double)(((LatMin - LatDegree) * 60));
				LatMins = checked((int)(Math.Round(Conversion.Fix(LatMin))));
				LatSec = (double)(((LatMin - LatMins) * 60));


			gammaout = (double)((lambda0out * 57.29577951308232d));
			// For x < 0, adding 180 covers both western quadrants; for x > 0 and y < 0, adding 360
			// turns −30° into 330°. When x or y is exactly zero, none of these tests apply and the
			// raw Atan value is kept.
			if (x < 0 && y > 0)
			{
				gammaout += 180;
			}
			if (x < 0 && y < 0)
			{
				gammaout += 180;
			}
			if (x > 0 && y < 0)
			{
				gammaout += 360;
			}
			LonDegree = checked((int)(Math.Round(Conversion.Fix(gammaout))));
			LonMin = (double)(((gammaout - LonDegree) * 60));
			LonMins = checked((int)(Math.Round(Conversion.Fix(LonMin))));
			LonSec = (double)(((LonMin - LonMins) * 60));

			// Results are written back into the same boxes the other direction reads, so
			// converting back reproduces the input within rounding.
			TextBoxLatDeg.Text = LatDegree.ToString();
			TextBoxLatMin.Text = LatMins.ToString();
			TextBoxLatSec.Text = LatSec.ToString("N7");

			TextBoxLonDeg.Text = LonDegree.ToString();
			TextBoxLonMin.Text = LonMins.ToString();
			TextBoxLonSec.Text = LonSec.ToString("N7");
			TextBoxH.Text = alphaout.ToString("F3");}
			catch (FormatException eFormat)
			{
				// Only parse failures are reported; the output boxes keep their previous contents.
				MessageBox.Show("Please enter numerical input.", "Input error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
		}
		/// <summary>
		/// Only picks a path: the FileOk handler below copies it into TextBox1, which the batch
		/// conversion opens later.
		/// </summary>
		private void ButtonBrowse1_Click( object sender,  EventArgs e)
		{
			OpenFileDialog1.Title = "Please Select an Input File";
			OpenFileDialog1.InitialDirectory = "C:";
			OpenFileDialog1.Filter = "comma delimited (*.csv)|*.csv|Text files (*.txt)|*.txt|All files (*.*)|*.*";
			this.OpenFileDialog1.ShowDialog();
		}

		private void OpenFileDialog1_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
		{
			System.IO.Stream fileStream;
			// The stream is opened only to confirm the file can be read, then closed; just the
			// file name is kept.
			fileStream = this.OpenFileDialog1.OpenFile();

			this.TextBox1.Text = this.OpenFileDialog1.FileName.ToString();

			fileStream.Close();
		}
		private void ButtonBrowse2_Click(object sender, System.EventArgs e)
		{
			this.SaveFileDialog1.Title = "Please Specify an Output File";
			this.SaveFileDialog1.InitialDirectory = "C:";
			this.SaveFileDialog1.Filter = "comma delimited (*.csv)|*.csv|Text files (*.txt)|*.txt|All files (*.*)|*.*";
			this.SaveFileDialog1.ShowDialog();

		}

		private void SaveFileDialog1_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
		{
			System.IO.Stream fileStream;
			// Saving through the dialog's stream creates the file or empties an existing one
			// before the path is stored in TextBox2.
			fileStream = this.SaveFileDialog1.OpenFile();

			this.TextBox2.Text = this.SaveFileDialog1.FileName.ToString();

			fileStream.Close();
		}
        private void ButtonBatchConvert1_Click(object sender, EventArgs e)
        {
            string msg;
            // Checks run in order: datum first, then both file paths. Empty paths stop the batch
            // before Excel is started.
            if (Operators.ConditionalCompareObjectEqual(ComboBox1.SelectedItem, "", false))
            {
                msg = Conversions.ToString(Interaction.MsgBox("Please choose one of the datum and then try again", MsgBoxStyle.Critical, null));
            }
            else if (TextBox1.Text == "" || TextBox2.Text == "")
            {
                msg = Conversions.ToString(Interaction.MsgBox("Please choose the input and output files and then try again", MsgBoxStyle.Critical, null));
            }
            else if (RadioButton1.Checked)
            {
                LatLonToXYZ_Batch();
            }
            else if (RadioButton2.Checked)
            {
                XYZtoLatLon_Batch();
            }

        }
        private void LatLonToXYZ_Batch()
        {
            // Clears the four output columns so the file written below holds only this run's rows.
            foreach (ListBox box in new[] { ListBoxOutput11, ListBoxOutput22, ListBoxOutput33, ListBoxOutput44 }) box.Items.Clear();
            double @lat;
            double @lon;
            double e;
            double xi;
            double sm_a=0;
            double sm_EccSquared=0;

            double latitude = 0;
            double minutes = 0;
            double seconds = 0;
            double longitude = 0;
            double minutes2 = 0;
            double seconds2 = 0;
            string ID = null;

            double h = 0;
            double N;
            double E;
            double H;
            Microsoft.Office.Interop.Excel.Application ExcelObj;
            // Starts an Excel instance. The finally block closes the workbook and quits Excel even
            // when a cell fails to convert.
            ExcelObj = new Microsoft.Office.Interop.Excel.Application();
            try
            {
            Microsoft.Office.Interop.Excel.Workbook excelbook;
            Microsoft.Office.Interop.Excel.Worksheet worksheet;
            // The input path is opened as a workbook and only its first sheet is read, as a
            // 1-based two-dimensional array of cell values.
            excelbook = ExcelObj.Workbooks.Open(this.TextBox1.Text, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
            worksheet = (Microsoft.Office.Interop.Excel.Worksheet)excelbook.Sheets[1];
            object[,] dv = (object[,])worksheet.UsedRange.Value;

            for (long Num_Counter_Rows = 1; Num_Counter_Rows <= Information.UBound(dv, 1); Num_Counter_Rows++)
            {
                // Runs once per used column, but each pass assigns the same eight cells. A row's
                // values always come from columns 1 to 8: ID, latitude d/m/s, longitude d/m/s and
                // height.
                for (long Num_Counter_Col = 1; Num_Counter_Col <= Information.UBound(dv, 2); Num_Counter_Col++)
                {
                    ID = Conversions.ToString(dv[Num_Counter_Rows, 1]);
                    latitude = Conversions.ToDouble(dv[Num_Counter_Rows, 2]);
                    minutes = Conversions.ToDouble(dv[Num_Counter_Rows, 3]);
                    seconds = Conversions.ToDouble(dv[Num_Counter_Rows, 4]);
                    longitude = Conversions.ToDouble(dv[Num_Counter_Rows, 5]);
                    minutes2 = Conversions.ToDouble(dv[Num_Counter_Rows, 6]);
                    seconds2 = Conversions.ToDouble(dv[Num_Counter_Rows, 7]);
                    h = Conversions.ToDouble(dv[Num_Counter_Rows, 8]);
                }

                // Same degree-to-radian conversion and sign rules as the interactive path.
                lat = (double)(((latitude + minutes / 60 + seconds / 3600) * 0.017453292519943295));
                lon = (double)((longitude + minutes2 / 60 + seconds2 / 3600) * 0.017453292519943295);
                //finish convert degree to DD
                if (object.Equals(ComboBox1.SelectedItem, "1. WGS84"))
                {
                    sm_a = 6378137;
                    sm_EccSquared = 0.0033528106647474805;
                }
                else if (object.Equals(ComboBox1.SelectedItem, "2. ONGD14"))
                {
                    sm_a = 6378137;
                    sm_EccSquared = 0.003352810681182319;
                }
                else if (object.Equals(ComboBox1.SelectedItem, "3. ONGD17"))
                {
                    sm_a = 6378137;
                    sm_EccSquared = 0.003352810681182319;
                }
                else if (object.Equals(ComboBox1.SelectedItem, "4. Clark1880"))
                {
                    sm_a = 6378249.202d;
                    sm_EccSquared = 0.0034075497672643507d;
                }

                // Same prime-vertical radius and Cartesian formulas as LatLonToXYZ_Interactive,
                // applied per row.
                e = (double)((2 * sm_EccSquared - Math.Pow(sm_EccSquared, 2)));
                //Disini buat calculation
                xi = (double)((sm_a / Math.Sqrt(1 - e * Math.Pow(Math.Sin(lat), 2))));
                N = (double)((xi + h) * Math.Cos(lat) * Math.Cos(lon));
                E = (double)((xi + h) * Math.Cos(lat) * Math.Sin(lon));
                H = (double)((xi * (1 - e) + h) * Math.Sin(lat));

                // The list boxes are cleared at the start of each run, and the file below is
                // written from all their items.
                ListBoxOutput11.Items.Add(ID.ToString());
                ListBoxOutput22.Items.Add(N.ToString("F3"));
                ListBoxOutput33.Items.Add(E.ToString("F3"));
                ListBoxOutput44.Items.Add(H.ToString("F3"));
            }
            // The file is written only after every row has converted; a failing row leaves the
            // list boxes partly filled and no file written.
            using (System.IO.StreamWriter outfile = new System.IO.StreamWriter(this.TextBox2.Text))
            {

                // Each line is "ID, X, Y, Z" with three decimals, terminated by CR LF.
                for (int i = 0, loopTo = ListBoxOutput11.Items.Count - 1; i <= loopTo; i++)
                    outfile.Write(string.Format("{0}, {1}, {2}, {3}\r\n", ListBoxOutput11.Items[i], ListBoxOutput22.Items[i], ListBoxOutput33.Items[i], ListBoxOutput44.Items[i]));
                outfile.Close();
            }
            }
            catch (InvalidCastException eFormat)
            {
                // Records and clears the error in the VB runtime's error state around the message.
                // The return skips the completion message, but the finally block still runs.
                ProjectData.SetProjectError(eFormat);
                MessageBox.Show("Please enter numerical input.", "Input error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                ProjectData.ClearProjectError();
                return;
            }
            finally
            {
                // The workbook is closed without saving changes before Excel quits.
                if (ExcelObj.ActiveWorkbook != null) ExcelObj.ActiveWorkbook.Close(false, this.TextBox1.Text, Type.Missing);
                ExcelObj.Quit();
            }
            // Reached only when every row converted and the file was written.
            Interaction.MsgBox("TRANSFORMATION DONE", MsgBoxStyle.OkOnly, null);
        }

    }

}
