/*
 * Converts coordinates on a Windows form: earth-centred X, Y, Z to latitude, longitude and height
 * in batch, and latitude/longitude to and from UTM grid values one point at a time. Every
 * conversion looks up its ellipsoid by matching the exact text of the datum chosen in ComboBox1,
 * and the button handlers refuse to run until a datum is picked. They then dispatch on
 * RadioButton3 or RadioButton4. The two interactive conversions share the same degree, minute,
 * second and grid text boxes, so one's output can be fed straight back to the other, with a
 * negative zone marking a southern point. The batch XYZ path reads an Excel sheet, keeps its
 * results in eight list boxes and writes them to a text file, while the dialog handlers put chosen
 * file paths into text boxes.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Windows.Forms;
using System.IO;
#pragma warning disable 436

namespace WindowsApplication1
{
	public partial class Form2 : Form
	{
		/// <summary>
		/// Reads rows of point name, X, Y and Z from the first sheet of the workbook at
		/// TextBox1.Text. It converts each row to geodetic latitude, longitude and ellipsoidal
		/// height, lists the results and writes them as comma-separated lines to TextBox2.Text.
		/// </summary>
		private void XYZtoLatLon_Batch()
		{
			// The eight list boxes are the only store of results between the conversion loop and
			// the file write, so they start empty and must stay the same length.
			foreach (ListBox box in new[] { ListBoxOutput, ListBoxOutput2, ListBoxOutput3, ListBoxOutput4, ListBoxOutput5, ListBoxOutput6, ListBoxOutput7, ListBoxOutput8 }) box.Items.Clear();
			double major = default(double);
			double f = default(double);
			string PointName = default(string);
            double X = default(double);
            double Y = default(double);
            double Z = default(double);
            double A;
            double B;
            Microsoft.Office.Interop.Excel.Application excelApplication;
			double nu;
			double e2;
			double e2prime;
			double p;
			double h;
			double k;
			long i;
			long j;
			long rowCount;
			long columnCount;
			double lambda;
			double phi;
			double sinLatitudeSquared;
			double distanceFromMajorAxisMinor;
			object inputarray;
			Microsoft.Office.Interop.Excel.Workbook workbook;
			Microsoft.Office.Interop.Excel.Worksheet worksheet;
			int Degree;
			double DecimalMinutes;
			int Minutes;
			double DecimalSeconds;
			double AzimuthDecDeg;
			double AzimuthDeg;
			int Degree1;
			double AzimuthDegMin;
			int Minute1;
			double AzimuthMin;
			int num;

		    // Excel is started before the try so that the finally block can close the workbook and
		    // quit Excel whether the run succeeds or fails.
		    excelApplication = new Microsoft.Office.Interop.Excel.Application();
			try
			{
			workbook = excelApplication.Workbooks.Open(TextBox1.Text, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value);
			worksheet = (Microsoft.Office.Interop.Excel.Worksheet)workbook.Sheets.get_Item(1);
			// The used range arrives as a two-dimensional array indexed from 1, one row per point,
			// with columns 1 to 4 read as name, X, Y and Z.
			inputarray = worksheet.UsedRange.get_Value(Missing.Value);
			i = 1L;
			rowCount = Information.UBound((System.Array)inputarray, 1);
			while (i <= rowCount)
			{
				columnCount = Information.UBound((System.Array)inputarray, 2);
				for (j = 1L; j <= columnCount; j = checked(j + 1L))
				{
					// A cell that can't become a number throws InvalidCastException, caught below,
					// so a text header row stops the whole run.
					PointName = Conversions.ToString(NewLateBinding.LateIndexGet(inputarray, new object[]
					{
						i, 
						1
					}, null));
					X = Conversions.ToDouble(NewLateBinding.LateIndexGet(inputarray, new object[]
					{
						i, 
						2
					}, null));
					Y = Conversions.ToDouble(NewLateBinding.LateIndexGet(inputarray, new object[]
					{
						i, 
						3
					}, null));
					Z = Conversions.ToDouble(NewLateBinding.LateIndexGet(inputarray, new object[]
					{
						i, 
						4
					}, null));
					// Only the semi-major axis and flattening are set here; the semi-minor axis is
					// derived from them below.
					if (Operators.ConditionalCompareObjectEqual(ComboBox1.SelectedItem, "1. WGS84", false))
					{
						major = 6378137.0;
						f = 0.0033528106647474805;
					}
					else
					{
						if (Operators.ConditionalCompareObjectEqual(ComboBox1.SelectedItem, "2. ONGD14", false))
						{
							major = 6378137.0;
							f = 0.003352810681182319;
						}
						else
						{
							if (Operators.ConditionalCompareObjectEqual(ComboBox1.SelectedItem, "3. ONGD17", false))
							{
								major = 6378137.0;
								f = 0.003352810681182319;
							}
							else
							{
								if (Operators.ConditionalCompareObjectEqual(ComboBox1.SelectedItem, "4. Clark1880", false))
								{
									major = 6378249.202;
									f = 0.0034075497672643507;
								}
							}
						}
					}
				}
				// Despite the names, e2 is the semi-minor axis b = a(1 − f), e2prime is the first
				// eccentricity squared 2f − f², and k is the second eccentricity squared (a² −
				// b²)/b². For WGS84, b ≈ 6356752.314 m and 2f − f² ≈ 0.0066944.
				e2 = (1.0 - f) * major;
				e2prime = 2.0 * f - Math.Pow(f, 2.0);
				k = (Math.Pow(major, 2.0) - Math.Pow(e2, 2.0)) / Math.Pow(e2, 2.0);
				// p is the distance from the Z axis. Za/(pb) gives phi, the parametric latitude,
				// which serves as a closed-form first estimate without iteration.
				p = Math.Sqrt(Math.Pow(X, 2.0) + Math.Pow(Y, 2.0));
				A = Z * major;
				nu = p * e2;
				phi = Math.Atan(A / nu);
				// B and lambda correct Z and p by e'²·b·sin³ and e²·a·cos³ of that estimate.
				B = Z + k * e2 * Math.Pow(Math.Sin(phi), 3.0);
				lambda = p - e2prime * major * Math.Pow(Math.Cos(phi), 3.0);
				// The arctangent of B/lambda is the geodetic latitude in radians, stored in
				// sinLatitudeSquared; distanceFromMajorAxisMinor holds atan(Y/X), the longitude
				// before its quadrant adjustment.
				sinLatitudeSquared = Math.Atan(B / lambda);
				distanceFromMajorAxisMinor = Math.Atan(Y / X);
				// Height above the ellipsoid is p·cosφ + Z·sinφ minus a·√(1 − e²sin²φ), which
				// equals a²/N with N the prime-vertical radius.
				h = (p * Math.Cos(sinLatitudeSquared) + Z * Math.Sin(sinLatitudeSquared)) - (major * Math.Sqrt(1.0 - e2prime * Math.Pow(Math.Sin(sinLatitudeSquared), 2.0)));
				/*'////////////////////////////DEG MIN SEC///////////////////////////*/
				AzimuthDecDeg = sinLatitudeSquared * 57.29577951308232;
				// Fix truncates toward zero, so a negative latitude yields negative degrees,
				// minutes and seconds alike: −23.5° becomes −23, −30 and 0.
				Degree = Convert.ToInt32(Math.Round(Conversion.Fix(AzimuthDecDeg)));
				DecimalMinutes = (AzimuthDecDeg - Degree) * 60.0;
				Minutes = Convert.ToInt32(Math.Round(Conversion.Fix(DecimalMinutes)));
				DecimalSeconds = (DecimalMinutes - Minutes) * 60.0;
				/*'////////////////////////////////////////////////////////////////*/
				AzimuthDeg = distanceFromMajorAxisMinor * 57.29577951308232;
				// atan(Y/X) only spans −90° to 90°, so these cases shift it by quadrant. X = −1, Y
				// = 1 gives −45 + 180 = 135; X = −1, Y = −1 gives 45 + 180 = 225; X = 1, Y = −1
				// gives −45 + 360 = 315.
				if (X < 0.0 & Y > 0.0)
				{
					AzimuthDeg += 180.0;
				}
				if (X < 0.0 & Y < 0.0)
				{
					AzimuthDeg += 180.0;
				}
				if (X > 0.0 & Y < 0.0)
				{
					AzimuthDeg += 360.0;
				}
				// The longitude is split into degrees, minutes and seconds in the same way as the
				// latitude.
				Degree1 = Convert.ToInt32(Math.Round(Conversion.Fix(AzimuthDeg)));
				AzimuthDegMin = (AzimuthDeg - Degree1) * 60.0;
				Minute1 = Convert.ToInt32(Math.Round(Conversion.Fix(AzimuthDegMin)));
				AzimuthMin = (AzimuthDegMin - Minute1) * 60.0;
				/*'////////////////////////////////////////////////////////////////*/
				ListBoxOutput.Items.Add(PointName.ToString());
				ListBoxOutput2.Items.Add(Degree.ToString());
				ListBoxOutput3.Items.Add(Minutes.ToString());
				ListBoxOutput4.Items.Add(DecimalSeconds.ToString());
				ListBoxOutput5.Items.Add(Degree1.ToString());
				ListBoxOutput6.Items.Add(Minute1.ToString());
				ListBoxOutput7.Items.Add(AzimuthMin.ToString());
				ListBoxOutput8.Items.Add(h.ToString());
				i = checked(i + 1L);
			}
			// The StreamWriter replaces any existing file and gets one line per row: name,
			// latitude degrees, minutes, seconds, longitude degrees, minutes, seconds and height.
			using (System.IO.StreamWriter myFile = new System.IO.StreamWriter(TextBox2.Text))
			{
				num = 0;
				while (num < ListBoxOutput.Items.Count)
				{
					myFile.Write("{0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}\r\n", new object[]
					{
						ListBoxOutput.Items[num],
						ListBoxOutput2.Items[num],
						ListBoxOutput3.Items[num],
						ListBoxOutput4.Items[num],
						ListBoxOutput5.Items[num],
						ListBoxOutput6.Items[num],
						ListBoxOutput7.Items[num],
						ListBoxOutput8.Items[num]
					});
					num = checked(num + 1);
				}
				myFile.Close();
			}
			}
			catch (InvalidCastException formatException)
			{
				// Rows are converted before the file is opened, so a bad cell means no output file
				// is written; the finally block still shuts Excel, and the return skips the done
				// message.
				ProjectData.SetProjectError(formatException);
				MessageBox.Show("Please enter numerical input.", "Input error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				ProjectData.ClearProjectError();
				return;
			}
			finally
			{
				// The workbook is closed without saving, so the input file is left as it was.
				if (excelApplication.ActiveWorkbook != null) ((Microsoft.Office.Interop.Excel._Workbook)excelApplication.ActiveWorkbook).Close(false, TextBox1.Text, Missing.Value);
				excelApplication.Quit();
			}
			// Reached only when no exception occurred; exceptions of other types pass up after the
			// finally block runs.
			Interaction.MsgBox("CONVERSION DONE", MsgBoxStyle.OkOnly, null);
		}

		/// <summary>
		/// RadioButton3 selects latitude/longitude to UTM and RadioButton4 the reverse; with
		/// neither checked nothing happens.
		/// </summary>
		private void ButtonConvert2_Click(object sender, EventArgs e)
		{
		    var b = Operators.ConditionalCompareObjectEqual(ComboBox1.SelectedItem, "", false);
	        string message;
	        if (b)
			{
				message = Conversions.ToString(Interaction.MsgBox("Please choose one of the datum and then try again", MsgBoxStyle.Critical, null));
			}
			else
			{
				if (RadioButton3.Checked)
				{
					LLhToUTM_Interactive();
				}
				else
				{
					if (RadioButton4.Checked)
					{
						UTMtoLLH_Interactive();
					}
				}
			}
		}

		/// <summary>
		/// Reads latitude and longitude as degrees, minutes and seconds, and writes the UTM
		/// northing, easting and zone into the grid boxes.
		/// </summary>
		private void LLhToUTM_Interactive()
		{
			double nu;
			double major = default(double);
			double minor = default(double);
			double f;
			double centralMeridian;
            double k0;
            double lat;
            double lon;
            double Lat_Degree;
            double Lat_Minute;
            double Lat_Second;
            double Lon_Degree;
            double Lon_Minute;
            double Lon_Second;
            double ellipsoidHeight;
			double nuSqd;
			double Tan2;
			double Tan2Sqrd;
            double Zone;
			double LongitudeMinusCentralMeridian;
			double psi;
			double minusTan2;
			double Plus5;
			double Plus5Minus18;
			double nuCosLat4;
			double nuCosLat6;
			double nuCosLat8;
			double easting;
			double arclen;
			double nuCosLat;
			double OutLong;
			double Out_Lat;
			checked
			{
				try
				{
					// Any box that isn't a number, including an empty one, makes double.Parse
					// throw FormatException before any output box changes.
					Lat_Degree = double.Parse(TextBoxLatD.Text);
					Lat_Minute = double.Parse(TextBoxLatM.Text);
					Lat_Second = double.Parse(TextBoxLatS.Text);
					Lon_Degree = double.Parse(TextBoxLonD.Text);
					Lon_Minute = double.Parse(TextBoxLonM.Text);
					Lon_Second = double.Parse(TextBoxLonS.Text);
					ellipsoidHeight = double.Parse(TextBoxHH.Text);
					k0 = 0.9996;
					// The three parts are added, so a southern or western angle needs every part
					// negative. For example, −23, −30, 0 gives −23.5°, while −23, 30, 0 gives
					// −22.5°. The reverse conversion writes its results in this signed form.
					lat = (Lat_Degree + Lat_Minute / 60.0 + Lat_Second / 3600.0) * 0.017453292519943295;
					lon = (Lon_Degree + Lon_Minute / 60.0 + Lon_Second / 3600.0) * 0.017453292519943295;
					// The zone comes from the degree field alone, in 6° bands counted from −180°.
					// For example, 58 gives Int(238/6) + 1 = 40, and −3 gives Int(177/6) + 1 = 30.
					Zone = Conversion.Int((Lon_Degree + 180.0) / 6.0) + 1.0;
					if (Operators.ConditionalCompareObjectEqual(ComboBox1.SelectedItem, "1. WGS84", false))
					{
						major = 6378137.0;
						minor = 6356752.3141;
						f = 0.0033528106647474805;
					}
					else
					{
						if (Operators.ConditionalCompareObjectEqual(ComboBox1.SelectedItem, "2. ONGD14", false))
						{
							major = 6378137.0;
							minor = 6356752.3141;
							f = 0.003352810681182319;
						}
						else
						{
							if (Operators.ConditionalCompareObjectEqual(ComboBox1.SelectedItem, "3. ONGD17", false))
							{
								major = 6378137.0;
								minor = 6356752.3141;
								f = 0.003352810681182319;
							}
							else
							{
								if (Operators.ConditionalCompareObjectEqual(ComboBox1.SelectedItem, "4. Clark1880", false))
								{
									major = 6378249.202;
									minor = 6356514.87;
									f = 0.0034075497672643507;
								}
							}
						}
					}
					// nuSqd is the second eccentricity squared, and psi is that value times
					// cos²lat. nu = a²/(b√(1 + psi)) is the prime-vertical radius of curvature at
					// lat.
					nuSqd = (Math.Pow(major, 2.0) - Math.Pow(minor, 2.0)) / Math.Pow(minor, 2.0);
					psi = nuSqd * Math.Pow(Math.Cos(lat), 2.0);
					nu = Math.Pow(major, 2.0) / (minor * Math.Sqrt(1.0 + psi));
					Tan2 = Math.Tan(lat);
					Tan2Sqrd = Tan2 * Tan2;
					centralMeridian = UTMCentralMeridian(Zone);
					// The series below expands in this longitude offset from the zone's central
					// meridian, with Zone still positive at this point.
					LongitudeMinusCentralMeridian = lon - centralMeridian;
					// These are the transverse Mercator series coefficients in t² = tan²lat and
					// psi. minusTan2, Plus5Minus18 and nuCosLat6 weight the 3rd, 5th and 7th
					// powers of the offset in the easting, while Plus5, nuCosLat4 and nuCosLat8
					// weight the 4th, 6th and 8th powers in the northing.
					minusTan2 = 1.0 - Tan2Sqrd + psi;
					Plus5 = 5.0 - Tan2Sqrd + 9.0 * psi + 4.0 * (psi * psi);
					Plus5Minus18 = 5.0 - 18.0 * Tan2Sqrd + Tan2Sqrd * Tan2Sqrd + 14.0 * psi - 58.0 * Tan2Sqrd * psi;
					nuCosLat4 = 61.0 - 58.0 * Tan2Sqrd + Tan2Sqrd * Tan2Sqrd + 270.0 * psi - 330.0 * Tan2Sqrd * psi;
					nuCosLat6 = 61.0 - 479.0 * Tan2Sqrd + 179.0 * (Tan2Sqrd * Tan2Sqrd) - Tan2Sqrd * Tan2Sqrd * Tan2Sqrd;
					nuCosLat8 = 1385.0 - 3111.0 * Tan2Sqrd + 543.0 * (Tan2Sqrd * Tan2Sqrd) - Tan2Sqrd * Tan2Sqrd * Tan2Sqrd;
					// The unscaled easting is the odd-power series N·cos·l + N/6·cos³·(1 − t² +
					// psi)·l³ + … up to l⁷, measured from the central meridian.
					easting = nu * Math.Cos(lat) * LongitudeMinusCentralMeridian + nu / 6.0 * Math.Pow(Math.Cos(lat), 3.0) * minusTan2 * Math.Pow(LongitudeMinusCentralMeridian, 3.0) + nu / 120.0 * Math.Pow(Math.Cos(lat), 5.0) * Plus5Minus18 * Math.Pow(LongitudeMinusCentralMeridian, 5.0) + nu / 5040.0 * Math.Pow(Math.Cos(lat), 7.0) * nuCosLat6 * Math.Pow(LongitudeMinusCentralMeridian, 7.0);
					arclen = ArcLengthOfMeridian(lat, major, minor);
					// Despite its name, nuCosLat is the unscaled northing: the meridian arc length
					// to lat plus the even-power terms in l up to l⁸.
					nuCosLat = arclen + Tan2 / 2.0 * nu * Math.Pow(Math.Cos(lat), 2.0) * Math.Pow(LongitudeMinusCentralMeridian, 2.0) + Tan2 / 24.0 * nu * Math.Pow(Math.Cos(lat), 4.0) * Plus5 * Math.Pow(LongitudeMinusCentralMeridian, 4.0) + Tan2 / 720.0 * nu * Math.Pow(Math.Cos(lat), 6.0) * nuCosLat4 * Math.Pow(LongitudeMinusCentralMeridian, 6.0) + Tan2 / 40320.0 * nu * Math.Pow(Math.Cos(lat), 8.0) * nuCosLat8 * Math.Pow(LongitudeMinusCentralMeridian, 8.0);
					// The 0.9996 scale applies on the central meridian, and the 500000 m false
					// easting keeps eastings positive. For example, an unscaled −100000 m becomes
					// 500000 − 99960 = 400040 m.
					OutLong = easting * k0 + 500000.0;
					Out_Lat = nuCosLat * k0;
					// South of the equator, a false northing of 10000000 m is added, and the zone is
					// written negative so that the inverse conversion removes it again.
					if (nuCosLat < 0.0)
					{
						Out_Lat = Out_Lat + 10000000.0;
						Zone = -Zone;
					}
					// F3 gives metres to the millimetre.
					TextBoxNorth.Text = Out_Lat.ToString("F3");
					TextBoxEast.Text = OutLong.ToString("F3");
					TextBoxZone.Text = Zone.ToString();
				}
				catch (FormatException formatException)
				{
					ProjectData.SetProjectError(formatException);
					MessageBox.Show("Please enter numerical input.", "Input error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					ProjectData.ClearProjectError();
				}
				return;
			}
		}

		/// <summary>
		/// Reads northing, easting and a signed zone in the form LLhToUTM_Interactive writes them,
		/// and fills the latitude and longitude degree, minute and second boxes.
		/// </summary>
		private void UTMtoLLH_Interactive()
		{
		    double major = default(double);
		    double minor = default(double);
		    double f;
		    double kZero;
		    double centralMeridian;
		    double Zone;
		    double eNorth;
		    double eEast;
		    double llatitudeEst;
		    double ePrimeSquared;
		    double cosLat;
		    double eta2;
		    double nf;
		    double nfPower;
		    double ttangentLat;
		    double tan2;
		    double tan4;
		    double x1frac;
		    double x2frac;
		    double x3frac;
		    double x4frac;
		    double x5frac;
		    double x6frac;
		    double x7frac;
		    double x8frac;
		    double x2poly;
		    double x3poly;
		    double x4poly;
		    double x5poly;
		    double x6poly;
		    double x7poly;
		    double x8poly;
		    double latitude;
		    double longitude;
		    double latitudeDeg;
		    double longitudeDeg;
		    int latDegree;
		    float latMinute;
		    float latSecond;
		    int lonDegree;
		    float lonMinute;
		    float lonSecond;
			try
			  {
			    // Non-numeric or empty boxes throw FormatException, which is reported below, and
			    // no output box changes.
			    eNorth = double.Parse(TextBoxNorth.Text);
			    eEast = double.Parse(TextBoxEast.Text);
			    Zone = double.Parse(TextBoxZone.Text);

			    if (Operators.ConditionalCompareObjectEqual(ComboBox1.SelectedItem, "1. WGS84", false))
			      {
			        major = 6378137.0;
			        minor = 6356752.3141;
			        f = 0.0033528106647474805;
			      }
			    else
			      {
			        if (Operators.ConditionalCompareObjectEqual(ComboBox1.SelectedItem, "2. ONGD14", false))
			          {
			            major = 6378137.0;
			            minor = 6356752.3141;
			            f = 0.003352810681182319;
			          }
			        else
			          {
			            if (Operators.ConditionalCompareObjectEqual(ComboBox1.SelectedItem, "3. ONGD17", false))
			              {
			                major = 6378137.0;
			                minor = 6356752.3141;
			                f = 0.003352810681182319;
			              }
			            else
			              {
			                if (Operators.ConditionalCompareObjectEqual(ComboBox1.SelectedItem, "4. Clark1880", false))
			                  {
			                    major = 6378249.202;
			                    minor = 6356514.87;
			                    f = 0.0034075497672643507;
			                  }
			              }
			          }
			      }
			    kZero = 0.9996;
			    // A negative zone marks a point south of the equator, whose northing carries the
			    // 10000000 m false northing.
			    if (Zone < 0.0)
			      {
			        Zone = -Zone;
			        eNorth = eNorth - 10000000.0;
			      }
			    centralMeridian = UTMCentralMeridian(Zone);
			    // This removes the 500000 m false easting, then undoes the 0.9996 scale. The
			    // northing is then divided by k0.
			    eEast = eEast - 500000.0;
			    eEast = eEast / kZero;
			    eNorth = eNorth / kZero;
			    // llatitudeEst is the latitude taken from the northing alone; the series below
			    // corrects it for the distance eEast from the central meridian.
			    llatitudeEst = FootpointLatitude(eNorth, major, minor);
			    ePrimeSquared = (Math.Pow(major, 2.0) - Math.Pow(minor, 2.0)) / Math.Pow(minor, 2.0);
			    cosLat = Math.Cos(llatitudeEst);
			    eta2 = ePrimeSquared * Math.Pow(cosLat, 2.0);
			    // eta2 and nf are the forward conversion's psi and prime-vertical radius, now
			    // evaluated at that estimate.
			    nf = Math.Pow(major, 2.0) / (minor * Math.Sqrt(1.0 + eta2));
			    // nfPower gains one factor of nf before each next fraction, so x1frac divides by
			    // nf and x8frac by nf⁸. The odd fractions also divide by cos and feed the
			    // longitude, while the even ones carry tan and feed the latitude.
			    nfPower = nf;
			    ttangentLat = Math.Tan(llatitudeEst);
			    tan2 = ttangentLat * ttangentLat;
			    tan4 = tan2 * tan2;
			    x1frac = 1.0 / (nfPower * cosLat);
			    nfPower = nfPower * nf;
			    x2frac = ttangentLat / (2.0 * nfPower);
			    nfPower = nfPower * nf;
			    x3frac = 1.0 / (6.0 * nfPower * cosLat);
			    nfPower = nfPower * nf;
			    x4frac = ttangentLat / (24.0 * nfPower);
			    nfPower = nfPower * nf;
			    x5frac = 1.0 / (120.0 * nfPower * cosLat);
			    nfPower = nfPower * nf;
			    x6frac = ttangentLat / (720.0 * nfPower);
			    nfPower = nfPower * nf;
			    x7frac = 1.0 / (5040.0 * nfPower * cosLat);
			    nfPower = nfPower * nf;
			    x8frac = ttangentLat / (40320.0 * nfPower);
			    // These are the polynomial coefficients in tan² and eta2 that pair with x2frac to
			    // x8frac.
			    x2poly = -1.0 - eta2;
			    x3poly = -1.0 - 2.0 * tan2 - eta2;
			    x4poly = 5.0 + 3.0 * tan2 + 6.0 * eta2 - 6.0 * tan2 * eta2 - 3.0 * (eta2 * eta2) - 9.0 * tan2 * (eta2 * eta2);
			    x5poly = 5.0 + 28.0 * tan2 + 24.0 * tan4 + 6.0 * eta2 + 8.0 * tan2 * eta2;
			    x6poly = -61.0 - 90.0 * tan2 - 45.0 * tan4 - 107.0 * eta2 + 162.0 * tan2 * eta2;
			    x7poly = -61.0 - 662.0 * tan2 - 1320.0 * tan4 - 720.0 * (tan4 * tan2);
			    x8poly = 1385.0 + 3633.0 * tan2 + 4095.0 * tan4 + 1575.0 * (tan4 * tan2);
			    // With eEast = 0, latitude reduces to the estimate and longitude to the central
			    // meridian.
			    latitude = llatitudeEst + x2frac * x2poly * (eEast * eEast) + x4frac * x4poly * Math.Pow(eEast, 4.0) + x6frac * x6poly * Math.Pow(eEast, 6.0) + x8frac * x8poly * Math.Pow(eEast, 8.0);
			    longitude = centralMeridian + x1frac * eEast + x3frac * x3poly * Math.Pow(eEast, 3.0) + x5frac * x5poly * Math.Pow(eEast, 5.0) + x7frac * x7poly * Math.Pow(eEast, 7.0);
			    latitudeDeg = latitude * 180.0 / 3.141592653589793;
			    longitudeDeg = longitude * 180.0 / 3.141592653589793;
			    // Truncation toward zero gives −23, −30, 0 for −23.5°, the signed form
			    // LLhToUTM_Interactive reads back. The minutes and seconds pass through float,
			    // which keeps about seven significant digits.
			    latDegree = checked((int) Math.Round(Conversion.Fix(latitudeDeg)));
			    latMinute = (float) ((latitudeDeg - latDegree) * 60.0);
			    latSecond = (latMinute - Conversion.Fix(latMinute)) * 60f;
			    lonDegree = checked((int) Math.Round(Conversion.Fix(longitudeDeg)));
			    lonMinute = (float) ((longitudeDeg - lonDegree) * 60.0);
			    lonSecond = (lonMinute - Conversion.Fix(lonMinute)) * 60f;
			    TextBoxLatD.Text = latDegree.ToString();
			    TextBoxLatM.Text = Conversion.Fix(latMinute).ToString();
			    TextBoxLatS.Text = latSecond.ToString("F7");
			    TextBoxLonD.Text = lonDegree.ToString();
			    TextBoxLonM.Text = Conversion.Fix(lonMinute).ToString();
			    TextBoxLonS.Text = lonSecond.ToString("F7");
			 }

			catch(FormatException formatException)
			 {
			    ProjectData.SetProjectError(formatException);
			    MessageBox.Show("Please enter numerical input.", "Input error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			    ProjectData.ClearProjectError();
			 }

		}

		/// <summary>
		/// Once the user confirms, the dialog's FileOk handler copies the chosen path into
		/// TextBox3.
		/// </summary>
		private void ButtonBrowse3_Click(object sender, EventArgs e)
		{
			OpenFileDialog2.Title = "Please Select an Input File";
			OpenFileDialog2.InitialDirectory = "C:";
			OpenFileDialog2.Filter = "comma delimited (*.csv)|*.csv|Text files (*.txt)|*.txt|All files (*.*)|*.*";
			OpenFileDialog2.ShowDialog();
		}

		private void OpenFileDialog2_FileOk(object sender, CancelEventArgs e)
		{
			// The file is opened only to be closed at once; the path text in TextBox3 is what
			// ButtonBatchConvert2_Click checks.
			Stream OK = OpenFileDialog2.OpenFile();
			//Write the name as a text into the Textbox
			TextBox3.Text = OpenFileDialog2.FileName.ToString();
			OK.Close();
		}

		/// <summary>
		/// Once the user confirms, the dialog's FileOk handler copies the chosen path into
		/// TextBox4.
		/// </summary>
		private void ButtonBrowse4_Click(object sender, EventArgs e)
		{
			SaveFileDialog2.Title = "Please Specify an Output File";
			SaveFileDialog2.InitialDirectory = "C:";
			SaveFileDialog2.Filter = "comma delimited (*.csv)|*.csv|Text files (*.txt)|*.txt|All files (*.*)|*.*";
			SaveFileDialog2.ShowDialog();
		}

		private void SaveFileDialog2_FileOk(object sender, CancelEventArgs e)
		{
			// Opening through the save dialog creates the file, or empties an existing one, as
			// soon as it is chosen.
			Stream OK = SaveFileDialog2.OpenFile();
            TextBox4.Text = SaveFileDialog2.FileName.ToString();
			OK.Close();
		}

		/// <summary>
		/// The checks run in order: datum first, then both file paths, then the batch conversion
		/// chosen by the radio buttons. Any failed check shows a message and converts nothing.
		/// </summary>
		private void ButtonBatchConvert2_Click(object sender, EventArgs e)
		{
			string message;
		    var o = Operators.ConditionalCompareObjectEqual(ComboBox1.SelectedItem, "", false);
		    if (o)
		    {
		        message = Conversions.ToString(Interaction.MsgBox("Please choose one of the datum and then try again", MsgBoxStyle.Critical, null));
		    }
		    else if (TextBox3.Text == "" || TextBox4.Text == "")
		    {
		        message = Conversions.ToString(Interaction.MsgBox("Please choose the input and output files and then try again", MsgBoxStyle.Critical, null));
		    }
		    else
		    {
		        if (RadioButton3.Checked)
		        {
		            LLhToUTM_Batch();
		        }
		        else
		        {
		            if (RadioButton4.Checked)
		            {
		                UTMtoLLH_Batch();
		            }
		        }
		    }
		}
	}
}
