/*
 * Part of a Windows Forms class: properties that hold the form's batch-conversion controls, four
 * handlers that rearrange the form for one of four conversion directions, and a Reset routine that
 * empties the coordinate, zone and TextBox1–TextBox4 boxes. When a new control is assigned to a
 * property whose control raises events, the handler is detached from the old control and attached
 * to the new one, so the wiring follows whichever instance is stored. Each direction handler calls
 * Reset first. It then enables the relevant text boxes, colours and relabels the group boxes as
 * input or output, enables one tab control and disables the other, and writes the expected column
 * layouts into rich text boxes. The four reset handlers share the same Reset routine.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace WindowsApplication1
{
	public partial class Form2 : Form
	{
		/// <summary>
		/// Plain control holder: the getter returns the backing field and the setter stores it.
		/// MethodImplOptions.Synchronized makes the setter hold a lock on the form instance while
		/// it runs, and the same pattern repeats for every property below.
		/// </summary>
		internal virtual GroupBox GroupBox5 {
			[DebuggerNonUserCode()]
			get { return _GroupBox5; }
			[MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()]
			set { _GroupBox5 = value; }
		}

		/// <summary>
		/// Assigning a button moves the Click subscription. ButtonBrowse1_Click is removed from the
		/// previous button before the field changes and added to the new one afterwards.
		/// Reassigning the same button therefore leaves one subscription, not two, and assigning
		/// null only detaches.
		/// </summary>
		internal virtual Button ButtonBrowse1 {
			[DebuggerNonUserCode()]
			get { return _ButtonBrowse1; }
			[MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()]
			set {
				// The field is null on the first assignment, so there is nothing to detach yet.
				if (_ButtonBrowse1 != null) {
					_ButtonBrowse1.Click -= ButtonBrowse1_Click;
				}

				_ButtonBrowse1 = value;
				// The new value is checked too, so storing null leaves no handler attached
				// anywhere.
				if (_ButtonBrowse1 != null) {
					_ButtonBrowse1.Click += ButtonBrowse1_Click;
				}
			}
		}
		internal virtual TextBox TextBox1 {
			[DebuggerNonUserCode()]
			get { return _TextBox1; }
			[MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()]
			set { _TextBox1 = value; }
		}
		internal virtual Label Label16 {
			[DebuggerNonUserCode()]
			get { return _Label16; }
			[MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()]
			set { _Label16 = value; }
		}
		internal virtual RichTextBox RichTextBox3 {
			[DebuggerNonUserCode()]
			get { return _RichTextBox3; }
			[MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()]
			set { _RichTextBox3 = value; }
		}
		internal virtual TextBox TextBox2 {
			[DebuggerNonUserCode()]
			get { return _TextBox2; }
			[MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()]
			set { _TextBox2 = value; }
		}
		/// <summary>
		/// Same detach-then-attach pattern, routing the button's Click to ButtonBrowse2_Click.
		/// </summary>
		internal virtual Button ButtonBrowse2 {
			[DebuggerNonUserCode()]
			get { return _ButtonBrowse2; }
			[MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()]
			set {
				if (_ButtonBrowse2 != null) {
					_ButtonBrowse2.Click -= ButtonBrowse2_Click;
				}

				_ButtonBrowse2 = value;
				if (_ButtonBrowse2 != null) {
					_ButtonBrowse2.Click += ButtonBrowse2_Click;
				}
			}
		}
		internal virtual Label Label15 {
			[DebuggerNonUserCode()]
			get { return _Label15; }
			[MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()]
			set { _Label15 = value; }
		}
		internal virtual RichTextBox RichTextBox2 {
			[DebuggerNonUserCode()]
			get { return _RichTextBox2; }
			[MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()]
			set { _RichTextBox2 = value; }
		}
		/// <summary>
		/// FileOk is raised when the user accepts a file in the dialog. The setter moves the
		/// OpenFileDialog1_FileOk subscription to the newly assigned dialog in the same
		/// detach-then-attach order.
		/// </summary>
		internal virtual OpenFileDialog OpenFileDialog1 {
			[DebuggerNonUserCode()]
			get { return _OpenFileDialog1; }
			[MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()]
			set {
				if (_OpenFileDialog1 != null) {
					_OpenFileDialog1.FileOk -= OpenFileDialog1_FileOk;
				}

				_OpenFileDialog1 = value;
				if (_OpenFileDialog1 != null) {
					_OpenFileDialog1.FileOk += OpenFileDialog1_FileOk;
				}
			}
		}

		/// <summary>
		/// Same rewiring for the save dialog: SaveFileDialog1_FileOk follows whichever
		/// SaveFileDialog instance is stored.
		/// </summary>
		internal virtual SaveFileDialog SaveFileDialog1 {
			[DebuggerNonUserCode()]
			get { return _SaveFileDialog1; }
			[MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()]
			set {
				if (_SaveFileDialog1 != null) {
					_SaveFileDialog1.FileOk -= SaveFileDialog1_FileOk;
				}

				_SaveFileDialog1 = value;
				if (_SaveFileDialog1 != null) {
					_SaveFileDialog1.FileOk += SaveFileDialog1_FileOk;
				}
			}
		}

		/// <summary>
		/// The list box properties here attach no handlers, so replacing one of them changes only
		/// the stored reference.
		/// </summary>
		internal virtual ListBox ListBoxOutput44 {
			[DebuggerNonUserCode()]
			get { return _ListBoxOutput44; }
			[MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()]
			set { _ListBoxOutput44 = value; }
		}
		internal virtual ListBox ListBoxOutput33 {
			[DebuggerNonUserCode()]
			get { return _ListBoxOutput33; }
			[MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()]
			set { _ListBoxOutput33 = value; }
		}
		internal virtual ListBox ListBoxOutput22 {
			[DebuggerNonUserCode()]
			get { return _ListBoxOutput22; }
			[MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()]
			set { _ListBoxOutput22 = value; }
		}
		internal virtual ListBox ListBoxOutput11 {
			[DebuggerNonUserCode()]
			get { return _ListBoxOutput11; }
			[MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()]
			set { _ListBoxOutput11 = value; }
		}
		internal virtual ListBox ListBoxOutput7 {
			[DebuggerNonUserCode()]
			get { return _ListBoxOutput7; }
			[MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()]
			set { _ListBoxOutput7 = value; }
		}
		internal virtual ListBox ListBoxOutput8 {
			[DebuggerNonUserCode()]
			get { return _ListBoxOutput8; }
			[MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()]
			set { _ListBoxOutput8 = value; }
		}
		internal virtual ListBox ListBoxOutput6 {
			[DebuggerNonUserCode()]
			get { return _ListBoxOutput6; }
			[MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()]
			set { _ListBoxOutput6 = value; }
		}
		internal virtual ListBox ListBoxOutput {
			[DebuggerNonUserCode()]
			get { return _ListBoxOutput; }
			[MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()]
			set { _ListBoxOutput = value; }
		}
		internal virtual ListBox ListBoxOutput2 {
			[DebuggerNonUserCode()]
			get { return _ListBoxOutput2; }
			[MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()]
			set { _ListBoxOutput2 = value; }
		}
		internal virtual ListBox ListBoxOutput5 {
			[DebuggerNonUserCode()]
			get { return _ListBoxOutput5; }
			[MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()]
			set { _ListBoxOutput5 = value; }
		}
		internal virtual ListBox ListBoxOutput3 {
			[DebuggerNonUserCode()]
			get { return _ListBoxOutput3; }
			[MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()]
			set { _ListBoxOutput3 = value; }
		}
		internal virtual ListBox ListBoxOutput4 {
			[DebuggerNonUserCode()]
			get { return _ListBoxOutput4; }
			[MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()]
			set { _ListBoxOutput4 = value; }
		}
		internal virtual Label Label33 {
			[DebuggerNonUserCode()]
			get { return _Label33; }
			[MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()]
			set { _Label33 = value; }
		}
		/// <summary>
		/// Reset clears TextBoxZone, but none of the direction handlers in this file change its
		/// Enabled state.
		/// </summary>
		internal virtual TextBox TextBoxZone {
			[DebuggerNonUserCode()]
			get { return _TextBoxZone; }
			[MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()]
			set { _TextBoxZone = value; }
		}
		internal virtual GroupBox GroupBox8 {
			[DebuggerNonUserCode()]
			get { return _GroupBox8; }
			[MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()]
			set { _GroupBox8 = value; }
		}
		internal virtual ListBox ListBox700 {
			[DebuggerNonUserCode()]
			get { return _ListBox700; }
			[MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()]
			set { _ListBox700 = value; }
		}
		internal virtual ListBox ListBox800 {
			[DebuggerNonUserCode()]
			get { return _ListBox800; }
			[MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()]
			set { _ListBox800 = value; }
		}
		internal virtual Label Label35 {
			[DebuggerNonUserCode()]
			get { return _Label35; }
			[MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()]
			set { _Label35 = value; }
		}
		internal virtual RichTextBox RichTextBox5 {
			[DebuggerNonUserCode()]
			get { return _RichTextBox5; }
			[MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()]
			set { _RichTextBox5 = value; }
		}
		internal virtual TextBox TextBox4 {
			[DebuggerNonUserCode()]
			get { return _TextBox4; }
			[MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()]
			set { _TextBox4 = value; }
		}
		/// <summary>
		/// Routes Click to ButtonBrowse4_Click, detaching from any previous button first.
		/// </summary>
		internal virtual Button ButtonBrowse4 {
			[DebuggerNonUserCode()]
			get { return _ButtonBrowse4; }
			[MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()]
			set {
				if (_ButtonBrowse4 != null) {
					_ButtonBrowse4.Click -= ButtonBrowse4_Click;
				}

				_ButtonBrowse4 = value;
				if (_ButtonBrowse4 != null) {
					_ButtonBrowse4.Click += ButtonBrowse4_Click;
				}
			}
		}
		internal virtual ListBox ListBox600 {
			[DebuggerNonUserCode()]
			get { return _ListBox600; }
			[MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()]
			set { _ListBox600 = value; }
		}
		internal virtual ListBox ListBox200 {
			[DebuggerNonUserCode()]
			get { return _ListBox200; }
			[MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()]
			set { _ListBox200 = value; }
		}
		internal virtual ListBox ListBox500 {
			[DebuggerNonUserCode()]
			get { return _ListBox500; }
			[MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()]
			set { _ListBox500 = value; }
		}
		internal virtual ListBox ListBox300 {
			[DebuggerNonUserCode()]
			get { return _ListBox300; }
			[MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()]
			set { _ListBox300 = value; }
		}
		internal virtual ListBox ListBox400 {
			[DebuggerNonUserCode()]
			get { return _ListBox400; }
			[MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()]
			set { _ListBox400 = value; }
		}
		internal virtual GroupBox GroupBox7 {
			[DebuggerNonUserCode()]
			get { return _GroupBox7; }
			[MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()]
			set { _GroupBox7 = value; }
		}
		internal virtual ListBox ListBox444 {
			[DebuggerNonUserCode()]
			get { return _ListBox444; }
			[MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()]
			set { _ListBox444 = value; }
		}
		internal virtual Label Label34 {
			[DebuggerNonUserCode()]
			get { return _Label34; }
			[MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()]
			set { _Label34 = value; }
		}
		internal virtual ListBox ListBox333 {
			[DebuggerNonUserCode()]
			get { return _ListBox333; }
			[MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()]
			set { _ListBox333 = value; }
		}
		internal virtual RichTextBox RichTextBox4 {
			[DebuggerNonUserCode()]
			get { return _RichTextBox4; }
			[MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()]
			set { _RichTextBox4 = value; }
		}
		internal virtual ListBox ListBox222 {
			[DebuggerNonUserCode()]
			get { return _ListBox222; }
			[MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()]
			set { _ListBox222 = value; }
		}
		internal virtual TextBox TextBox3 {
			[DebuggerNonUserCode()]
			get { return _TextBox3; }
			[MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()]
			set { _TextBox3 = value; }
		}
		/// <summary>
		/// Routes Click to ButtonBrowse3_Click with the same detach-then-attach order.
		/// </summary>
		internal virtual Button ButtonBrowse3 {
			[DebuggerNonUserCode()]
			get { return _ButtonBrowse3; }
			[MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()]
			set {
				if (_ButtonBrowse3 != null) {
					_ButtonBrowse3.Click -= ButtonBrowse3_Click;
				}

				_ButtonBrowse3 = value;
				if (_ButtonBrowse3 != null) {
					_ButtonBrowse3.Click += ButtonBrowse3_Click;
				}
			}
		}
		internal virtual ListBox ListBox100 {
			[DebuggerNonUserCode()]
			get { return _ListBox100; }
			[MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()]
			set { _ListBox100 = value; }
		}
		internal virtual ListBox ListBox111 {
			[DebuggerNonUserCode()]
			get { return _ListBox111; }
			[MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()]
			set { _ListBox111 = value; }
		}

		/// <summary>
		/// Routes Click to ButtonReset4_Click, which calls Reset.
		/// </summary>
		internal virtual Button ButtonReset4 {
			[DebuggerNonUserCode()]
			get { return _ButtonReset4; }
			[MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()]
			set {
				if (_ButtonReset4 != null) {
					_ButtonReset4.Click -= ButtonReset4_Click;
				}

				_ButtonReset4 = value;
				if (_ButtonReset4 != null) {
					_ButtonReset4.Click += ButtonReset4_Click;
				}
			}
		}

		/// <summary>
		/// Routes Click to ButtonBatchConvert2_Click. As with the other buttons, the subscription
		/// moves with the stored instance.
		/// </summary>
		internal virtual Button ButtonBatchConvert2 {
			[DebuggerNonUserCode()]
			get { return _ButtonBatchConvert2; }
			[MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()]
			set {
				if (_ButtonBatchConvert2 != null) {
					_ButtonBatchConvert2.Click -= ButtonBatchConvert2_Click;
				}

				_ButtonBatchConvert2 = value;
				if (_ButtonBatchConvert2 != null) {
					_ButtonBatchConvert2.Click += ButtonBatchConvert2_Click;
				}
			}
		}

		/// <summary>
		/// Keeps OpenFileDialog2_FileOk attached to whichever OpenFileDialog is stored in this
		/// property.
		/// </summary>
		internal virtual OpenFileDialog OpenFileDialog2 {
			[DebuggerNonUserCode()]
			get { return _OpenFileDialog2; }
			[MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()]
			set {
				if (_OpenFileDialog2 != null) {
					_OpenFileDialog2.FileOk -= OpenFileDialog2_FileOk;
				}

				_OpenFileDialog2 = value;
				if (_OpenFileDialog2 != null) {
					_OpenFileDialog2.FileOk += OpenFileDialog2_FileOk;
				}
			}
		}

		/// <summary>
		/// Keeps SaveFileDialog2_FileOk attached to whichever SaveFileDialog is stored in this
		/// property.
		/// </summary>
		internal virtual SaveFileDialog SaveFileDialog2 {
			[DebuggerNonUserCode()]
			get { return _SaveFileDialog2; }
			[MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()]
			set {
				if (_SaveFileDialog2 != null) {
					_SaveFileDialog2.FileOk -= SaveFileDialog2_FileOk;
				}

				_SaveFileDialog2 = value;
				if (_SaveFileDialog2 != null) {
					_SaveFileDialog2.FileOk += SaveFileDialog2_FileOk;
				}
			}
		}


#region "CONV3"
		/// <summary>
		/// Arranges the form for lat/lon/height input with X/Y/Z output. The handler does not read
		/// the sender's Checked value, so it runs both when its radio button becomes checked and
		/// when it becomes unchecked. The layout left on screen is the one set by whichever handler
		/// runs last.
		/// </summary>
		private void RadioButton1_CheckedChanged(System.Object sender, System.EventArgs e)
		{
			// Reset runs before any Enabled or label change, so values typed for the previous
			// direction do not remain in boxes whose role is about to swap.
			this.Reset();
			// All ten boxes of this conversion are enabled in both directions; only the group
			// labels and colours show which side is input.
			TextBoxLatDeg.Enabled = true;
			TextBoxLatMin.Enabled = true;
			TextBoxLatSec.Enabled = true;
			TextBoxLonDeg.Enabled = true;
			TextBoxLonMin.Enabled = true;
			TextBoxLonSec.Enabled = true;
			TextBoxH.Enabled = true;
			TextBoxX.Enabled = true;
			TextBoxY.Enabled = true;
			TextBoxZ.Enabled = true;
			// Lavender marks the input side and LemonChiffon the output side. The group boxes of
			// the other conversion (3, 4, 7, 8) are made transparent so they do not look active.
			GroupBox1.BackColor = Color.Lavender;
			GroupBox1.Text = "Input";
			GroupBox2.BackColor = Color.LemonChiffon;
			GroupBox2.Text = "Output";
			GroupBox3.BackColor = Color.Transparent;
			GroupBox4.BackColor = Color.Transparent;
			GroupBox7.BackColor = Color.Transparent;
			GroupBox8.BackColor = Color.Transparent;
			GroupBox5.BackColor = Color.Lavender;
			GroupBox5.Text = "Input";
			GroupBox6.BackColor = Color.LemonChiffon;
			GroupBox6.Text = "Output";
			// Only TabControl1 is usable in this direction; TabControl2 is disabled.
			TabControl1.Enabled = true;
			TabControl2.Enabled = false;
			Label15.Text = "Format Input";
			Label16.Text = "Format Output";
			// The rich text boxes show the column order of a batch line: name, latitude and
			// longitude in DMS, then ellipsoidal height in metres for input, and name plus X, Y, Z
			// in metres for output.
			RichTextBox2.Text = "Point Name, Lat (DMS), Lon (DMS), Ell Hgt (m)";
			RichTextBox3.Text = "Point Name, X (m), Y (m), Z (m)";
		}
		/// <summary>
		/// Mirror of RadioButton1_CheckedChanged: GroupBox1 becomes output and GroupBox2 input, and
		/// the two format strings swap. GroupBox5 and GroupBox6 keep the labels "Input" and
		/// "Output" unchanged.
		/// </summary>
		private void RadioButton2_CheckedChanged(System.Object sender, System.EventArgs e)
		{
			this.Reset();
			TextBoxLatDeg.Enabled = true;
			TextBoxLatMin.Enabled = true;
			TextBoxLatSec.Enabled = true;
			TextBoxLonDeg.Enabled = true;
			TextBoxLonMin.Enabled = true;
			TextBoxLonSec.Enabled = true;
			TextBoxH.Enabled = true;
			TextBoxX.Enabled = true;
			TextBoxY.Enabled = true;
			TextBoxZ.Enabled = true;
			GroupBox1.BackColor = Color.LemonChiffon;
			GroupBox1.Text = "Output";
			GroupBox2.BackColor = Color.Lavender;
			GroupBox2.Text = "Input";
			GroupBox3.BackColor = Color.Transparent;
			GroupBox4.BackColor = Color.Transparent;
			GroupBox7.BackColor = Color.Transparent;
			GroupBox8.BackColor = Color.Transparent;
			GroupBox5.BackColor = Color.Lavender;
			GroupBox5.Text = "Input";
			GroupBox6.BackColor = Color.LemonChiffon;
			GroupBox6.Text = "Output";
			TabControl1.Enabled = true;
			TabControl2.Enabled = false;
			Label15.Text = "Format Input";
			Label16.Text = "Format Output";
			// The input layout is now name, X, Y, Z, and the output layout is the geographic one,
			// the reverse of the RadioButton1 case.
			RichTextBox2.Text = "Point Name, X (m), Y (m), Z (m)";
			RichTextBox3.Text = "Point Name, Lat (DMS), Lon (DMS), Ell Hgt (m)";
		}
#endregion


#region "CONV2"
		/// <summary>
		/// Arranges the form for lat/lon/height input with north/east/zone output. It enables the
		/// nine boxes of this conversion, highlights GroupBox3, 4, 7 and 8, and makes TabControl2
		/// the usable tab control.
		/// </summary>
		private void RadioButton3_CheckedChanged(System.Object sender, System.EventArgs e)
		{
			this.Reset();
			TextBoxLatD.Enabled = true;
			TextBoxLatM.Enabled = true;
			TextBoxLatS.Enabled = true;
			TextBoxLonD.Enabled = true;
			TextBoxLonM.Enabled = true;
			TextBoxLonS.Enabled = true;
			TextBoxHH.Enabled = true;
			TextBoxNorth.Enabled = true;
			TextBoxEast.Enabled = true;
			// GroupBox3 takes the input colour and GroupBox4 the output colour. GroupBoxes 1, 2, 5
			// and 6 of the other conversion go transparent.
			GroupBox3.BackColor = Color.Lavender;
			GroupBox3.Text = "Input";
			GroupBox4.BackColor = Color.LemonChiffon;
			GroupBox4.Text = "Output";
			GroupBox1.BackColor = Color.Transparent;
			GroupBox2.BackColor = Color.Transparent;
			GroupBox5.BackColor = Color.Transparent;
			GroupBox6.BackColor = Color.Transparent;
			GroupBox7.BackColor = Color.Lavender;
			GroupBox7.Text = "Input";
			GroupBox8.BackColor = Color.LemonChiffon;
			GroupBox8.Text = "Output";
			// TabControl1 is disabled and TabControl2 enabled, the opposite of the two Cartesian
			// directions.
			TabControl1.Enabled = false;
			TabControl2.Enabled = true;
			Label34.Text = "Format Input";
			Label35.Text = "Format Output";
			RichTextBox4.Text = "Point Name, Lat (DMS), Lon (DMS), Ell Hgt (m)";
			// The output layout ends with a Zone column after North and East in metres.
			RichTextBox5.Text = "Point Name, North (m), East (m), Zone";
		}
		/// <summary>
		/// Reverse of RadioButton3_CheckedChanged: north/east/zone lines are the input and
		/// geographic lines the output. GroupBox4 becomes the input side and GroupBox3 the output
		/// side.
		/// </summary>
		private void RadioButton4_CheckedChanged(System.Object sender, System.EventArgs e)
		{
			this.Reset();
			TextBoxLatD.Enabled = true;
			TextBoxLatM.Enabled = true;
			TextBoxLatS.Enabled = true;
			TextBoxLonD.Enabled = true;
			TextBoxLonM.Enabled = true;
			TextBoxLonS.Enabled = true;
			// TextBoxHH is left disabled in this direction. Reset has already emptied it, so it
			// stays blank.
			TextBoxHH.Enabled = false;
			TextBoxNorth.Enabled = true;
			TextBoxEast.Enabled = true;
			GroupBox3.BackColor = Color.LemonChiffon;
			GroupBox3.Text = "Output";
			GroupBox4.BackColor = Color.Lavender;
			GroupBox4.Text = "Input";
			GroupBox1.BackColor = Color.Transparent;
			GroupBox2.BackColor = Color.Transparent;
			GroupBox5.BackColor = Color.Transparent;
			GroupBox6.BackColor = Color.Transparent;
			GroupBox7.BackColor = Color.Lavender;
			GroupBox7.Text = "Input";
			GroupBox8.BackColor = Color.LemonChiffon;
			GroupBox8.Text = "Output";
			// TabControl1 is assigned twice. The later false wins, so it ends disabled, the same
			// final state as in RadioButton3_CheckedChanged.
			TabControl1.Enabled = true;
			TabControl1.Enabled = false;
			TabControl2.Enabled = true;
			Label34.Text = "Format Input";
			Label35.Text = "Format Output";
			// The format strings are swapped relative to RadioButton3_CheckedChanged: the input
			// layout is name, North, East, Zone.
			RichTextBox4.Text = "Point Name, North (m), East (m), Zone";
			RichTextBox5.Text = "Point Name, Lat (DMS), Lon (DMS), Ell Hgt (m)";
		}
#endregion


#region "RESET"
		/// <summary>
		/// Empties 24 text boxes in a fixed order, calling Focus on the form after each Clear. It
		/// does not touch list boxes, rich text boxes or any Enabled state. Every direction handler
		/// calls it first, so switching direction always blanks these boxes.
		/// </summary>
		private void Reset()
		{
			// The first ten boxes belong to the lat/lon/height and X/Y/Z conversion.
			TextBoxLatDeg.Clear();
			this.Focus();
			TextBoxLatMin.Clear();
			this.Focus();
			TextBoxLatSec.Clear();
			this.Focus();
			TextBoxLonDeg.Clear();
			this.Focus();
			TextBoxLonMin.Clear();
			this.Focus();
			TextBoxLonSec.Clear();
			this.Focus();
			TextBoxH.Clear();
			this.Focus();
			TextBoxX.Clear();
			this.Focus();
			TextBoxY.Clear();
			this.Focus();
			TextBoxZ.Clear();
			this.Focus();
			// From here the boxes of the north/east conversion are cleared, ending with
			// TextBoxZone.
			TextBoxLatD.Clear();
			this.Focus();
			TextBoxLatM.Clear();
			this.Focus();
			TextBoxLatS.Clear();
			this.Focus();
			TextBoxLonD.Clear();
			this.Focus();
			TextBoxLonM.Clear();
			this.Focus();
			TextBoxLonS.Clear();
			this.Focus();
			TextBoxHH.Clear();
			this.Focus();
			TextBoxNorth.Clear();
			this.Focus();
			TextBoxEast.Clear();
			this.Focus();
			TextBoxZone.Clear();
			this.Focus();
			// TextBox1 to TextBox4 are cleared last, so a direction switch or any reset button
			// also empties them.
			TextBox1.Clear();
			this.Focus();
			TextBox2.Clear();
			this.Focus();
			TextBox3.Clear();
			this.Focus();
			TextBox4.Clear();
			this.Focus();
		}
		/// <summary>
		/// The four reset handlers only delegate to Reset, so they behave identically. A change to
		/// Reset affects all four buttons and every direction switch.
		/// </summary>
		private void ButtonReset1_Click(System.Object sender, System.EventArgs e)
		{
			Reset();
		}
		/// <summary>
		/// Same as ButtonReset1_Click: one call to Reset, ignoring sender and event data.
		/// </summary>
		private void ButtonReset2_Click(System.Object sender, System.EventArgs e)
		{
			Reset();
		}
		/// <summary>
		/// Same single call to Reset as the other reset handlers.
		/// </summary>
		private void ButtonReset3_Click(System.Object sender, System.EventArgs e)
		{
			Reset();
		}
		/// <summary>
		/// This is the handler that the ButtonReset4 property attaches to its button's Click event.
		/// </summary>
		private void ButtonReset4_Click(System.Object sender, System.EventArgs e)
		{
			Reset();
		}
#endregion

	}
}
