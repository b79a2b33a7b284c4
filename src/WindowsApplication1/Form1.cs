/*
 * Converts geodetic coordinates between datums with a seven-parameter Bursa-Wolf transformation. A
 * point given as latitude, longitude and ellipsoidal height becomes Cartesian X, Y, Z on the
 * source ellipsoid, is rotated, scaled and shifted, then goes back to latitude, longitude and
 * height on the target ellipsoid. The Interactive tab reads one point from text boxes and writes
 * one result. The Batch tab reads rows from a spreadsheet through Excel interop, buffers the
 * results in hidden list boxes and writes them as comma-separated lines. Both paths pick the
 * ellipsoids and parameters by comparing ComboBox1.SelectedItem with the exact item strings added
 * in InitializeComponent, so those strings must stay in step. Event handlers are attached in the
 * control property setters, so InitializeComponent must assign each control through its property.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace WindowsApplication1
{
	/// <summary>
	/// Main window: the designer part builds the controls, and the handlers below run the
	/// single-point and batch datum transformations.
	/// </summary>
	[DesignerGenerated]
	public class Form1 : Form
	{
		/// <summary>
		/// Container disposed together with the form; Dispose skips it when it is null.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Each control is stored in a private field and reached through a same-named property; for
		/// the properties with handlers, the setter moves event subscriptions from the old control
		/// to the new one.
		/// </summary>
		[AccessedThroughProperty("TabControl1")]
		private TabControl _TabControl1;

		[AccessedThroughProperty("TabPage1")]
		private TabPage _TabPage1;

		[AccessedThroughProperty("TabPage2")]
		private TabPage _TabPage2;

		[AccessedThroughProperty("PictureBox1")]
		private PictureBox _PictureBox1;

		/// <summary>
		/// Free-text name box placed above the tabs; none of the handlers here read it.
		/// </summary>
		[AccessedThroughProperty("TextBoxNAME")]
		private TextBox _TextBoxNAME;

		/// <summary>
		/// Model selector: its selected item string is the only key both transformation paths use
		/// to choose ellipsoids and parameters.
		/// </summary>
		[AccessedThroughProperty("ComboBox1")]
		private ComboBox _ComboBox1;

		[AccessedThroughProperty("GroupBox1")]
		private GroupBox _GroupBox1;

		/// <summary>
		/// Latitude input as separate degree, minute and second boxes; each must parse as a double
		/// or the interactive transform stops with an input error.
		/// </summary>
		[AccessedThroughProperty("TextBoxLatDeg")]
		private TextBox _TextBoxLatDeg;

		[AccessedThroughProperty("Label11")]
		private Label _Label11;

		[AccessedThroughProperty("Label6")]
		private Label _Label6;

		[AccessedThroughProperty("Label7")]
		private Label _Label7;

		[AccessedThroughProperty("Label5")]
		private Label _Label5;

		[AccessedThroughProperty("Label1")]
		private Label _Label1;

		[AccessedThroughProperty("Label4")]
		private Label _Label4;

		[AccessedThroughProperty("Label10")]
		private Label _Label10;

		[AccessedThroughProperty("Label9")]
		private Label _Label9;

		[AccessedThroughProperty("Label2")]
		private Label _Label2;

		[AccessedThroughProperty("Label3")]
		private Label _Label3;

		/// <summary>
		/// Ellipsoidal height input in metres, added to the prime vertical radius when the point is
		/// converted to Cartesian coordinates.
		/// </summary>
		[AccessedThroughProperty("TextBoxH")]
		private TextBox _TextBoxH;

		[AccessedThroughProperty("TextBoxLonSec")]
		private TextBox _TextBoxLonSec;

		[AccessedThroughProperty("TextBoxLonMin")]
		private TextBox _TextBoxLonMin;

		[AccessedThroughProperty("TextBoxLonDeg")]
		private TextBox _TextBoxLonDeg;

		[AccessedThroughProperty("TextBoxLatSec")]
		private TextBox _TextBoxLatSec;

		[AccessedThroughProperty("TextBoxLatMin")]
		private TextBox _TextBoxLatMin;

		[AccessedThroughProperty("GroupBox2")]
		private GroupBox _GroupBox2;

		[AccessedThroughProperty("Label8")]
		private Label _Label8;

		[AccessedThroughProperty("Label12")]
		private Label _Label12;

		[AccessedThroughProperty("Label13")]
		private Label _Label13;

		[AccessedThroughProperty("Label14")]
		private Label _Label14;

		[AccessedThroughProperty("Label15")]
		private Label _Label15;

		[AccessedThroughProperty("Label16")]
		private Label _Label16;

		[AccessedThroughProperty("Label17")]
		private Label _Label17;

		[AccessedThroughProperty("Label18")]
		private Label _Label18;

		[AccessedThroughProperty("Label19")]
		private Label _Label19;

		[AccessedThroughProperty("Label20")]
		private Label _Label20;

		/// <summary>
		/// Output boxes mirror the input layout: integer degrees and minutes, seconds to seven
		/// decimals, height to three.
		/// </summary>
		[AccessedThroughProperty("TextBoxOutH")]
		private TextBox _TextBoxOutH;

		[AccessedThroughProperty("TextBoxOutLonSec")]
		private TextBox _TextBoxOutLonSec;

		[AccessedThroughProperty("TextBoxOutLonMin")]
		private TextBox _TextBoxOutLonMin;

		[AccessedThroughProperty("TextBoxOutLonDeg")]
		private TextBox _TextBoxOutLonDeg;

		[AccessedThroughProperty("TextBoxOutLatSec")]
		private TextBox _TextBoxOutLatSec;

		[AccessedThroughProperty("TextBoxOutLatMin")]
		private TextBox _TextBoxOutLatMin;

		[AccessedThroughProperty("TextBoxOutLatDeg")]
		private TextBox _TextBoxOutLatDeg;

		[AccessedThroughProperty("ButtonReset")]
		private Button _ButtonReset;

		[AccessedThroughProperty("ButtonTransform")]
		private Button _ButtonTransform;

		/// <summary>
		/// Read-only style banner that ComboBox1_SelectedIndexChanged fills with a description of
		/// the chosen model.
		/// </summary>
		[AccessedThroughProperty("RichTextBox1")]
		private RichTextBox _RichTextBox1;

		[AccessedThroughProperty("GroupBoxBatchOut")]
		private GroupBox _GroupBoxBatchOut;

		[AccessedThroughProperty("Label23")]
		private Label _Label23;

		[AccessedThroughProperty("RichTextBox3")]
		private RichTextBox _RichTextBox3;

		/// <summary>
		/// Output file path, filled by the save dialog's FileOk handler and opened for writing at
		/// the end of a batch run.
		/// </summary>
		[AccessedThroughProperty("TextBox2")]
		private TextBox _TextBox2;

		[AccessedThroughProperty("ButtonBrowseOutput")]
		private Button _ButtonBrowseOutput;

		[AccessedThroughProperty("GroupBoxBatchInput")]
		private GroupBox _GroupBoxBatchInput;

		[AccessedThroughProperty("Label22")]
		private Label _Label22;

		[AccessedThroughProperty("RichTextBox2")]
		private RichTextBox _RichTextBox2;

		/// <summary>
		/// Input spreadsheet path, filled by the open dialog's FileOk handler and passed to Excel's
		/// Workbooks.Open.
		/// </summary>
		[AccessedThroughProperty("TextBox1")]
		private TextBox _TextBox1;

		[AccessedThroughProperty("ButtonBrowseInput")]
		private Button _ButtonBrowseInput;

		[AccessedThroughProperty("ButtonBatchReset")]
		private Button _ButtonBatchReset;

		[AccessedThroughProperty("ButtonBatchTrans")]
		private Button _ButtonBatchTrans;

		/// <summary>
		/// Hidden list boxes used as column buffers during a batch run: Output holds point names, 2
		/// to 4 latitude degrees, minutes and seconds, 5 to 7 longitude degrees, minutes and
		/// seconds, and 8 the height.
		/// </summary>
		[AccessedThroughProperty("ListBoxOutput7")]
		private ListBox _ListBoxOutput7;

		[AccessedThroughProperty("ListBoxOutput8")]
		private ListBox _ListBoxOutput8;

		[AccessedThroughProperty("ListBoxOutput6")]
		private ListBox _ListBoxOutput6;

		[AccessedThroughProperty("ListBoxOutput5")]
		private ListBox _ListBoxOutput5;

		[AccessedThroughProperty("ListBoxOutput4")]
		private ListBox _ListBoxOutput4;

		[AccessedThroughProperty("ListBoxOutput3")]
		private ListBox _ListBoxOutput3;

		[AccessedThroughProperty("ListBoxOutput2")]
		private ListBox _ListBoxOutput2;

		[AccessedThroughProperty("ListBoxOutput")]
		private ListBox _ListBoxOutput;

		/// <summary>
		/// Its FileOk handler copies the chosen input path into TextBox1.
		/// </summary>
		[AccessedThroughProperty("OpenFileDialog1")]
		private OpenFileDialog _OpenFileDialog1;

		/// <summary>
		/// Its FileOk handler creates the chosen output file and copies its path into TextBox2.
		/// </summary>
		[AccessedThroughProperty("SaveFileDialog1")]
		private SaveFileDialog _SaveFileDialog1;

		[AccessedThroughProperty("ButtonFurther")]
		private Button _ButtonFurther;

		/// <summary>
		/// Builds the controls; because each control is assigned through its property, this also
		/// attaches all click, selection and FileOk handlers.
		/// </summary>
		[DebuggerNonUserCode]
		public Form1()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// The finally block makes sure base.Dispose runs even if disposing the component container
		/// throws.
		/// </summary>
		[DebuggerNonUserCode]
		protected override void Dispose(bool disposing)
		{
			try
			{
				if (disposing && this.components != null)
				{
					this.components.Dispose();
				}
			}
			finally
			{
				base.Dispose(disposing);
			}
		}

		/// <summary>
		/// Designer layout: creates every control, suspends layout while nesting the input and
		/// output group boxes in the two tab pages, fills ComboBox1 with the eight model strings
		/// the handlers compare against, and hides the eight batch list boxes. ComboBox1 starts
		/// with placeholder text but no selected item.
		/// </summary>
		[DebuggerStepThrough]
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
			this.TabControl1 = new TabControl();
			this.TabPage1 = new TabPage();
			this.ButtonReset = new Button();
			this.ButtonTransform = new Button();
			this.GroupBox2 = new GroupBox();
			this.Label8 = new Label();
			this.Label12 = new Label();
			this.Label13 = new Label();
			this.Label14 = new Label();
			this.Label15 = new Label();
			this.Label16 = new Label();
			this.Label17 = new Label();
			this.Label18 = new Label();
			this.Label19 = new Label();
			this.Label20 = new Label();
			this.TextBoxOutH = new TextBox();
			this.TextBoxOutLonSec = new TextBox();
			this.TextBoxOutLonMin = new TextBox();
			this.TextBoxOutLonDeg = new TextBox();
			this.TextBoxOutLatSec = new TextBox();
			this.TextBoxOutLatMin = new TextBox();
			this.TextBoxOutLatDeg = new TextBox();
			this.GroupBox1 = new GroupBox();
			this.Label11 = new Label();
			this.Label6 = new Label();
			this.Label7 = new Label();
			this.Label5 = new Label();
			this.Label1 = new Label();
			this.Label4 = new Label();
			this.Label10 = new Label();
			this.Label9 = new Label();
			this.Label2 = new Label();
			this.Label3 = new Label();
			this.TextBoxH = new TextBox();
			this.TextBoxLonSec = new TextBox();
			this.TextBoxLonMin = new TextBox();
			this.TextBoxLonDeg = new TextBox();
			this.TextBoxLatSec = new TextBox();
			this.TextBoxLatMin = new TextBox();
			this.TextBoxLatDeg = new TextBox();
			this.TabPage2 = new TabPage();
			this.ListBoxOutput7 = new ListBox();
			this.ListBoxOutput8 = new ListBox();
			this.ListBoxOutput6 = new ListBox();
			this.ListBoxOutput5 = new ListBox();
			this.ListBoxOutput4 = new ListBox();
			this.ListBoxOutput3 = new ListBox();
			this.ListBoxOutput2 = new ListBox();
			this.ListBoxOutput = new ListBox();
			this.ButtonBatchReset = new Button();
			this.ButtonBatchTrans = new Button();
			this.GroupBoxBatchOut = new GroupBox();
			this.Label23 = new Label();
			this.RichTextBox3 = new RichTextBox();
			this.TextBox2 = new TextBox();
			this.ButtonBrowseOutput = new Button();
			this.GroupBoxBatchInput = new GroupBox();
			this.Label22 = new Label();
			this.RichTextBox2 = new RichTextBox();
			this.TextBox1 = new TextBox();
			this.ButtonBrowseInput = new Button();
			this.TextBoxNAME = new TextBox();
			this.ComboBox1 = new ComboBox();
			this.RichTextBox1 = new RichTextBox();
			this.OpenFileDialog1 = new OpenFileDialog();
			this.SaveFileDialog1 = new SaveFileDialog();
			this.PictureBox1 = new PictureBox();
			this.ButtonFurther = new Button();
			this.TabControl1.SuspendLayout();
			this.TabPage1.SuspendLayout();
			this.GroupBox2.SuspendLayout();
			this.GroupBox1.SuspendLayout();
			this.TabPage2.SuspendLayout();
			this.GroupBoxBatchOut.SuspendLayout();
			this.GroupBoxBatchInput.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this.PictureBox1).BeginInit();
			base.SuspendLayout();
			this.TabControl1.Controls.Add(this.TabPage1);
			this.TabControl1.Controls.Add(this.TabPage2);
			this.TabControl1.Location = new System.Drawing.Point(30, 206);
			this.TabControl1.Name = "TabControl1";
			this.TabControl1.SelectedIndex = 0;
			this.TabControl1.Size = new System.Drawing.Size(713, 305);
			this.TabControl1.TabIndex = 0;
			this.TabPage1.Controls.Add(this.ButtonReset);
			this.TabPage1.Controls.Add(this.ButtonTransform);
			this.TabPage1.Controls.Add(this.GroupBox2);
			this.TabPage1.Controls.Add(this.GroupBox1);
			this.TabPage1.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.TabPage1.Location = new System.Drawing.Point(4, 22);
			this.TabPage1.Name = "TabPage1";
			this.TabPage1.Padding = new System.Windows.Forms.Padding(3);
			this.TabPage1.Size = new System.Drawing.Size(705, 279);
			this.TabPage1.TabIndex = 0;
			this.TabPage1.Text = "Interactive";
			this.TabPage1.UseVisualStyleBackColor = true;
			this.ButtonReset.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.ButtonReset.ForeColor = System.Drawing.Color.Black;
			this.ButtonReset.Location = new System.Drawing.Point(17, 246);
			this.ButtonReset.Name = "ButtonReset";
			this.ButtonReset.Size = new System.Drawing.Size(74, 25);
			this.ButtonReset.TabIndex = 18;
			this.ButtonReset.Text = "Reset";
			this.ButtonReset.UseVisualStyleBackColor = true;
			this.ButtonTransform.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.ButtonTransform.ForeColor = System.Drawing.Color.Black;
			this.ButtonTransform.Location = new System.Drawing.Point(308, 246);
			this.ButtonTransform.Name = "ButtonTransform";
			this.ButtonTransform.Size = new System.Drawing.Size(99, 25);
			this.ButtonTransform.TabIndex = 17;
			this.ButtonTransform.Text = "Transform";
			this.ButtonTransform.UseVisualStyleBackColor = true;
			this.GroupBox2.BackColor = System.Drawing.Color.LemonChiffon;
			this.GroupBox2.Controls.Add(this.Label8);
			this.GroupBox2.Controls.Add(this.Label12);
			this.GroupBox2.Controls.Add(this.Label13);
			this.GroupBox2.Controls.Add(this.Label14);
			this.GroupBox2.Controls.Add(this.Label15);
			this.GroupBox2.Controls.Add(this.Label16);
			this.GroupBox2.Controls.Add(this.Label17);
			this.GroupBox2.Controls.Add(this.Label18);
			this.GroupBox2.Controls.Add(this.Label19);
			this.GroupBox2.Controls.Add(this.Label20);
			this.GroupBox2.Controls.Add(this.TextBoxOutH);
			this.GroupBox2.Controls.Add(this.TextBoxOutLonSec);
			this.GroupBox2.Controls.Add(this.TextBoxOutLonMin);
			this.GroupBox2.Controls.Add(this.TextBoxOutLonDeg);
			this.GroupBox2.Controls.Add(this.TextBoxOutLatSec);
			this.GroupBox2.Controls.Add(this.TextBoxOutLatMin);
			this.GroupBox2.Controls.Add(this.TextBoxOutLatDeg);
			this.GroupBox2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.GroupBox2.Location = new System.Drawing.Point(379, 17);
			this.GroupBox2.Name = "GroupBox2";
			this.GroupBox2.Size = new System.Drawing.Size(309, 208);
			this.GroupBox2.TabIndex = 1;
			this.GroupBox2.TabStop = false;
			this.GroupBox2.Text = "Output";
			this.Label8.AutoSize = true;
			this.Label8.Location = new System.Drawing.Point(176, 176);
			this.Label8.Name = "Label8";
			this.Label8.Size = new System.Drawing.Size(19, 16);
			this.Label8.TabIndex = 18;
			this.Label8.Text = "m";
			this.Label12.AutoSize = true;
			this.Label12.Location = new System.Drawing.Point(258, 108);
			this.Label12.Name = "Label12";
			this.Label12.Size = new System.Drawing.Size(30, 16);
			this.Label12.TabIndex = 16;
			this.Label12.Text = "sec";
			this.Label13.AutoSize = true;
			this.Label13.Location = new System.Drawing.Point(137, 109);
			this.Label13.Name = "Label13";
			this.Label13.Size = new System.Drawing.Size(29, 16);
			this.Label13.TabIndex = 15;
			this.Label13.Text = "min";
			this.Label14.AutoSize = true;
			this.Label14.Location = new System.Drawing.Point(258, 40);
			this.Label14.Name = "Label14";
			this.Label14.Size = new System.Drawing.Size(30, 16);
			this.Label14.TabIndex = 15;
			this.Label14.Text = "sec";
			this.Label15.AutoSize = true;
			this.Label15.Location = new System.Drawing.Point(55, 108);
			this.Label15.Name = "Label15";
			this.Label15.Size = new System.Drawing.Size(32, 16);
			this.Label15.TabIndex = 17;
			this.Label15.Text = "deg";
			this.Label16.AutoSize = true;
			this.Label16.Location = new System.Drawing.Point(137, 40);
			this.Label16.Name = "Label16";
			this.Label16.Size = new System.Drawing.Size(29, 16);
			this.Label16.TabIndex = 14;
			this.Label16.Text = "min";
			this.Label17.AutoSize = true;
			this.Label17.Font = new System.Drawing.Font("Microsoft Sans Serif", 9f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.Label17.Location = new System.Drawing.Point(94, 154);
			this.Label17.Name = "Label17";
			this.Label17.Size = new System.Drawing.Size(121, 15);
			this.Label17.TabIndex = 16;
			this.Label17.Text = "Ellipsoidal Height";
			this.Label18.AutoSize = true;
			this.Label18.Font = new System.Drawing.Font("Microsoft Sans Serif", 9f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.Label18.Location = new System.Drawing.Point(94, 86);
			this.Label18.Name = "Label18";
			this.Label18.Size = new System.Drawing.Size(94, 15);
			this.Label18.TabIndex = 12;
			this.Label18.Text = "Longitude (E)";
			this.Label19.AutoSize = true;
			this.Label19.BackColor = System.Drawing.Color.Transparent;
			this.Label19.Font = new System.Drawing.Font("Microsoft Sans Serif", 9f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.Label19.Location = new System.Drawing.Point(94, 18);
			this.Label19.Name = "Label19";
			this.Label19.Size = new System.Drawing.Size(83, 15);
			this.Label19.TabIndex = 4;
			this.Label19.Text = "Latitude (N)";
			this.Label20.AutoSize = true;
			this.Label20.Location = new System.Drawing.Point(55, 40);
			this.Label20.Name = "Label20";
			this.Label20.Size = new System.Drawing.Size(32, 16);
			this.Label20.TabIndex = 5;
			this.Label20.Text = "deg";
			this.TextBoxOutH.Location = new System.Drawing.Point(97, 173);
			this.TextBoxOutH.Name = "TextBoxOutH";
			this.TextBoxOutH.Size = new System.Drawing.Size(73, 22);
			this.TextBoxOutH.TabIndex = 6;
			this.TextBoxOutLonSec.Location = new System.Drawing.Point(179, 105);
			this.TextBoxOutLonSec.Name = "TextBoxOutLonSec";
			this.TextBoxOutLonSec.Size = new System.Drawing.Size(73, 22);
			this.TextBoxOutLonSec.TabIndex = 5;
			this.TextBoxOutLonMin.Location = new System.Drawing.Point(97, 105);
			this.TextBoxOutLonMin.Name = "TextBoxOutLonMin";
			this.TextBoxOutLonMin.Size = new System.Drawing.Size(34, 22);
			this.TextBoxOutLonMin.TabIndex = 4;
			this.TextBoxOutLonDeg.Location = new System.Drawing.Point(15, 105);
			this.TextBoxOutLonDeg.Name = "TextBoxOutLonDeg";
			this.TextBoxOutLonDeg.Size = new System.Drawing.Size(34, 22);
			this.TextBoxOutLonDeg.TabIndex = 3;
			this.TextBoxOutLatSec.Location = new System.Drawing.Point(179, 37);
			this.TextBoxOutLatSec.Name = "TextBoxOutLatSec";
			this.TextBoxOutLatSec.Size = new System.Drawing.Size(73, 22);
			this.TextBoxOutLatSec.TabIndex = 2;
			this.TextBoxOutLatMin.Location = new System.Drawing.Point(97, 37);
			this.TextBoxOutLatMin.Name = "TextBoxOutLatMin";
			this.TextBoxOutLatMin.Size = new System.Drawing.Size(34, 22);
			this.TextBoxOutLatMin.TabIndex = 1;
			this.TextBoxOutLatDeg.Location = new System.Drawing.Point(15, 37);
			this.TextBoxOutLatDeg.Name = "TextBoxOutLatDeg";
			this.TextBoxOutLatDeg.Size = new System.Drawing.Size(34, 22);
			this.TextBoxOutLatDeg.TabIndex = 0;
			this.GroupBox1.BackColor = System.Drawing.Color.Lavender;
			this.GroupBox1.Controls.Add(this.Label11);
			this.GroupBox1.Controls.Add(this.Label6);
			this.GroupBox1.Controls.Add(this.Label7);
			this.GroupBox1.Controls.Add(this.Label5);
			this.GroupBox1.Controls.Add(this.Label1);
			this.GroupBox1.Controls.Add(this.Label4);
			this.GroupBox1.Controls.Add(this.Label10);
			this.GroupBox1.Controls.Add(this.Label9);
			this.GroupBox1.Controls.Add(this.Label2);
			this.GroupBox1.Controls.Add(this.Label3);
			this.GroupBox1.Controls.Add(this.TextBoxH);
			this.GroupBox1.Controls.Add(this.TextBoxLonSec);
			this.GroupBox1.Controls.Add(this.TextBoxLonMin);
			this.GroupBox1.Controls.Add(this.TextBoxLonDeg);
			this.GroupBox1.Controls.Add(this.TextBoxLatSec);
			this.GroupBox1.Controls.Add(this.TextBoxLatMin);
			this.GroupBox1.Controls.Add(this.TextBoxLatDeg);
			this.GroupBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.GroupBox1.Location = new System.Drawing.Point(17, 17);
			this.GroupBox1.Name = "GroupBox1";
			this.GroupBox1.Size = new System.Drawing.Size(309, 208);
			this.GroupBox1.TabIndex = 0;
			this.GroupBox1.TabStop = false;
			this.GroupBox1.Text = "Input";
			this.Label11.AutoSize = true;
			this.Label11.Location = new System.Drawing.Point(176, 176);
			this.Label11.Name = "Label11";
			this.Label11.Size = new System.Drawing.Size(19, 16);
			this.Label11.TabIndex = 18;
			this.Label11.Text = "m";
			this.Label6.AutoSize = true;
			this.Label6.Location = new System.Drawing.Point(258, 105);
			this.Label6.Name = "Label6";
			this.Label6.Size = new System.Drawing.Size(30, 16);
			this.Label6.TabIndex = 16;
			this.Label6.Text = "sec";
			this.Label7.AutoSize = true;
			this.Label7.Location = new System.Drawing.Point(137, 109);
			this.Label7.Name = "Label7";
			this.Label7.Size = new System.Drawing.Size(29, 16);
			this.Label7.TabIndex = 15;
			this.Label7.Text = "min";
			this.Label5.AutoSize = true;
			this.Label5.Location = new System.Drawing.Point(258, 40);
			this.Label5.Name = "Label5";
			this.Label5.Size = new System.Drawing.Size(30, 16);
			this.Label5.TabIndex = 15;
			this.Label5.Text = "sec";
			this.Label1.AutoSize = true;
			this.Label1.Location = new System.Drawing.Point(55, 108);
			this.Label1.Name = "Label1";
			this.Label1.Size = new System.Drawing.Size(32, 16);
			this.Label1.TabIndex = 17;
			this.Label1.Text = "deg";
			this.Label4.AutoSize = true;
			this.Label4.Location = new System.Drawing.Point(137, 40);
			this.Label4.Name = "Label4";
			this.Label4.Size = new System.Drawing.Size(29, 16);
			this.Label4.TabIndex = 14;
			this.Label4.Text = "min";
			this.Label10.AutoSize = true;
			this.Label10.Font = new System.Drawing.Font("Microsoft Sans Serif", 9f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.Label10.Location = new System.Drawing.Point(94, 154);
			this.Label10.Name = "Label10";
			this.Label10.Size = new System.Drawing.Size(121, 15);
			this.Label10.TabIndex = 16;
			this.Label10.Text = "Ellipsoidal Height";
			this.Label9.AutoSize = true;
			this.Label9.Font = new System.Drawing.Font("Microsoft Sans Serif", 9f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.Label9.Location = new System.Drawing.Point(94, 86);
			this.Label9.Name = "Label9";
			this.Label9.Size = new System.Drawing.Size(94, 15);
			this.Label9.TabIndex = 12;
			this.Label9.Text = "Longitude (E)";
			this.Label2.AutoSize = true;
			this.Label2.BackColor = System.Drawing.Color.Transparent;
			this.Label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.Label2.Location = new System.Drawing.Point(94, 18);
			this.Label2.Name = "Label2";
			this.Label2.Size = new System.Drawing.Size(83, 15);
			this.Label2.TabIndex = 4;
			this.Label2.Text = "Latitude (N)";
			this.Label3.AutoSize = true;
			this.Label3.Location = new System.Drawing.Point(55, 40);
			this.Label3.Name = "Label3";
			this.Label3.Size = new System.Drawing.Size(32, 16);
			this.Label3.TabIndex = 5;
			this.Label3.Text = "deg";
			this.TextBoxH.Location = new System.Drawing.Point(97, 173);
			this.TextBoxH.Name = "TextBoxH";
			this.TextBoxH.Size = new System.Drawing.Size(73, 22);
			this.TextBoxH.TabIndex = 6;
			this.TextBoxLonSec.Location = new System.Drawing.Point(179, 105);
			this.TextBoxLonSec.Name = "TextBoxLonSec";
			this.TextBoxLonSec.Size = new System.Drawing.Size(73, 22);
			this.TextBoxLonSec.TabIndex = 5;
			this.TextBoxLonMin.Location = new System.Drawing.Point(97, 105);
			this.TextBoxLonMin.Name = "TextBoxLonMin";
			this.TextBoxLonMin.Size = new System.Drawing.Size(34, 22);
			this.TextBoxLonMin.TabIndex = 4;
			this.TextBoxLonDeg.Location = new System.Drawing.Point(15, 105);
			this.TextBoxLonDeg.Name = "TextBoxLonDeg";
			this.TextBoxLonDeg.Size = new System.Drawing.Size(34, 22);
			this.TextBoxLonDeg.TabIndex = 3;
			this.TextBoxLatSec.Location = new System.Drawing.Point(179, 37);
			this.TextBoxLatSec.Name = "TextBoxLatSec";
			this.TextBoxLatSec.Size = new System.Drawing.Size(73, 22);
			this.TextBoxLatSec.TabIndex = 2;
			this.TextBoxLatMin.Location = new System.Drawing.Point(97, 37);
			this.TextBoxLatMin.Name = "TextBoxLatMin";
			this.TextBoxLatMin.Size = new System.Drawing.Size(34, 22);
			this.TextBoxLatMin.TabIndex = 1;
			this.TextBoxLatDeg.Location = new System.Drawing.Point(15, 37);
			this.TextBoxLatDeg.Name = "TextBoxLatDeg";
			this.TextBoxLatDeg.Size = new System.Drawing.Size(34, 22);
			this.TextBoxLatDeg.TabIndex = 0;
			this.TextBoxLatDeg.Tag = "";
			this.TabPage2.Controls.Add(this.ListBoxOutput7);
			this.TabPage2.Controls.Add(this.ListBoxOutput8);
			this.TabPage2.Controls.Add(this.ListBoxOutput6);
			this.TabPage2.Controls.Add(this.ListBoxOutput5);
			this.TabPage2.Controls.Add(this.ListBoxOutput4);
			this.TabPage2.Controls.Add(this.ListBoxOutput3);
			this.TabPage2.Controls.Add(this.ListBoxOutput2);
			this.TabPage2.Controls.Add(this.ListBoxOutput);
			this.TabPage2.Controls.Add(this.ButtonBatchReset);
			this.TabPage2.Controls.Add(this.ButtonBatchTrans);
			this.TabPage2.Controls.Add(this.GroupBoxBatchOut);
			this.TabPage2.Controls.Add(this.GroupBoxBatchInput);
			this.TabPage2.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.TabPage2.Location = new System.Drawing.Point(4, 22);
			this.TabPage2.Name = "TabPage2";
			this.TabPage2.Padding = new System.Windows.Forms.Padding(3);
			this.TabPage2.Size = new System.Drawing.Size(705, 279);
			this.TabPage2.TabIndex = 1;
			this.TabPage2.Text = "Batch Processing";
			this.TabPage2.UseVisualStyleBackColor = true;
			this.ListBoxOutput7.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.ListBoxOutput7.FormattingEnabled = true;
			this.ListBoxOutput7.Location = new System.Drawing.Point(510, 262);
			this.ListBoxOutput7.Name = "ListBoxOutput7";
			this.ListBoxOutput7.Size = new System.Drawing.Size(67, 17);
			this.ListBoxOutput7.TabIndex = 29;
			this.ListBoxOutput7.Visible = false;
			this.ListBoxOutput8.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.ListBoxOutput8.FormattingEnabled = true;
			this.ListBoxOutput8.Location = new System.Drawing.Point(605, 262);
			this.ListBoxOutput8.Name = "ListBoxOutput8";
			this.ListBoxOutput8.Size = new System.Drawing.Size(67, 17);
			this.ListBoxOutput8.TabIndex = 22;
			this.ListBoxOutput8.Visible = false;
			this.ListBoxOutput6.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.ListBoxOutput6.FormattingEnabled = true;
			this.ListBoxOutput6.Location = new System.Drawing.Point(437, 262);
			this.ListBoxOutput6.Name = "ListBoxOutput6";
			this.ListBoxOutput6.Size = new System.Drawing.Size(46, 17);
			this.ListBoxOutput6.TabIndex = 23;
			this.ListBoxOutput6.Visible = false;
			this.ListBoxOutput5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.ListBoxOutput5.FormattingEnabled = true;
			this.ListBoxOutput5.Location = new System.Drawing.Point(354, 262);
			this.ListBoxOutput5.Name = "ListBoxOutput5";
			this.ListBoxOutput5.Size = new System.Drawing.Size(46, 17);
			this.ListBoxOutput5.TabIndex = 24;
			this.ListBoxOutput5.Visible = false;
			this.ListBoxOutput4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.ListBoxOutput4.FormattingEnabled = true;
			this.ListBoxOutput4.Location = new System.Drawing.Point(259, 262);
			this.ListBoxOutput4.Name = "ListBoxOutput4";
			this.ListBoxOutput4.Size = new System.Drawing.Size(67, 17);
			this.ListBoxOutput4.TabIndex = 25;
			this.ListBoxOutput4.Visible = false;
			this.ListBoxOutput3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.ListBoxOutput3.FormattingEnabled = true;
			this.ListBoxOutput3.Location = new System.Drawing.Point(188, 262);
			this.ListBoxOutput3.Name = "ListBoxOutput3";
			this.ListBoxOutput3.Size = new System.Drawing.Size(46, 17);
			this.ListBoxOutput3.TabIndex = 26;
			this.ListBoxOutput3.Visible = false;
			this.ListBoxOutput2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.ListBoxOutput2.FormattingEnabled = true;
			this.ListBoxOutput2.Location = new System.Drawing.Point(125, 262);
			this.ListBoxOutput2.Name = "ListBoxOutput2";
			this.ListBoxOutput2.Size = new System.Drawing.Size(46, 17);
			this.ListBoxOutput2.TabIndex = 27;
			this.ListBoxOutput2.Visible = false;
			this.ListBoxOutput.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.ListBoxOutput.FormattingEnabled = true;
			this.ListBoxOutput.Location = new System.Drawing.Point(26, 262);
			this.ListBoxOutput.Name = "ListBoxOutput";
			this.ListBoxOutput.Size = new System.Drawing.Size(74, 17);
			this.ListBoxOutput.TabIndex = 28;
			this.ListBoxOutput.Visible = false;
			this.ButtonBatchReset.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.ButtonBatchReset.ForeColor = System.Drawing.Color.Black;
			this.ButtonBatchReset.Location = new System.Drawing.Point(26, 233);
			this.ButtonBatchReset.Name = "ButtonBatchReset";
			this.ButtonBatchReset.Size = new System.Drawing.Size(74, 25);
			this.ButtonBatchReset.TabIndex = 21;
			this.ButtonBatchReset.Text = "Reset";
			this.ButtonBatchReset.UseVisualStyleBackColor = true;
			this.ButtonBatchTrans.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.ButtonBatchTrans.ForeColor = System.Drawing.Color.Black;
			this.ButtonBatchTrans.Location = new System.Drawing.Point(301, 233);
			this.ButtonBatchTrans.Name = "ButtonBatchTrans";
			this.ButtonBatchTrans.Size = new System.Drawing.Size(99, 25);
			this.ButtonBatchTrans.TabIndex = 20;
			this.ButtonBatchTrans.Text = "Transform";
			this.ButtonBatchTrans.UseVisualStyleBackColor = true;
			this.GroupBoxBatchOut.BackColor = System.Drawing.Color.LemonChiffon;
			this.GroupBoxBatchOut.Controls.Add(this.Label23);
			this.GroupBoxBatchOut.Controls.Add(this.RichTextBox3);
			this.GroupBoxBatchOut.Controls.Add(this.TextBox2);
			this.GroupBoxBatchOut.Controls.Add(this.ButtonBrowseOutput);
			this.GroupBoxBatchOut.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.GroupBoxBatchOut.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.GroupBoxBatchOut.Location = new System.Drawing.Point(26, 141);
			this.GroupBoxBatchOut.Name = "GroupBoxBatchOut";
			this.GroupBoxBatchOut.Size = new System.Drawing.Size(646, 61);
			this.GroupBoxBatchOut.TabIndex = 2;
			this.GroupBoxBatchOut.TabStop = false;
			this.GroupBoxBatchOut.Text = "Output";
			this.Label23.AutoSize = true;
			this.Label23.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.Label23.Location = new System.Drawing.Point(424, 0);
			this.Label23.Name = "Label23";
			this.Label23.Size = new System.Drawing.Size(91, 16);
			this.Label23.TabIndex = 21;
			this.Label23.Text = "Output Format";
			this.RichTextBox3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.RichTextBox3.Location = new System.Drawing.Point(359, 22);
			this.RichTextBox3.Name = "RichTextBox3";
			this.RichTextBox3.Size = new System.Drawing.Size(270, 21);
			this.RichTextBox3.TabIndex = 21;
			this.RichTextBox3.Text = "Point Name, Lat (DMS), Lon (DMS), Ell Hgt (m)";
			this.TextBox2.Location = new System.Drawing.Point(99, 22);
			this.TextBox2.Name = "TextBox2";
			this.TextBox2.Size = new System.Drawing.Size(250, 22);
			this.TextBox2.TabIndex = 20;
			this.ButtonBrowseOutput.Location = new System.Drawing.Point(11, 20);
			this.ButtonBrowseOutput.Name = "ButtonBrowseOutput";
			this.ButtonBrowseOutput.Size = new System.Drawing.Size(72, 25);
			this.ButtonBrowseOutput.TabIndex = 1;
			this.ButtonBrowseOutput.Text = "Browse";
			this.ButtonBrowseOutput.UseVisualStyleBackColor = true;
			this.GroupBoxBatchInput.BackColor = System.Drawing.Color.Lavender;
			this.GroupBoxBatchInput.Controls.Add(this.Label22);
			this.GroupBoxBatchInput.Controls.Add(this.RichTextBox2);
			this.GroupBoxBatchInput.Controls.Add(this.TextBox1);
			this.GroupBoxBatchInput.Controls.Add(this.ButtonBrowseInput);
			this.GroupBoxBatchInput.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.GroupBoxBatchInput.Location = new System.Drawing.Point(26, 37);
			this.GroupBoxBatchInput.Name = "GroupBoxBatchInput";
			this.GroupBoxBatchInput.Size = new System.Drawing.Size(646, 61);
			this.GroupBoxBatchInput.TabIndex = 1;
			this.GroupBoxBatchInput.TabStop = false;
			this.GroupBoxBatchInput.Text = "Input";
			this.Label22.AutoSize = true;
			this.Label22.Location = new System.Drawing.Point(424, 0);
			this.Label22.Name = "Label22";
			this.Label22.Size = new System.Drawing.Size(81, 16);
			this.Label22.TabIndex = 20;
			this.Label22.Text = "Input Format";
			this.RichTextBox2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.RichTextBox2.Location = new System.Drawing.Point(359, 24);
			this.RichTextBox2.Name = "RichTextBox2";
			this.RichTextBox2.Size = new System.Drawing.Size(271, 21);
			this.RichTextBox2.TabIndex = 2;
			this.RichTextBox2.Text = "Point Name, Lat (DMS), Lon (DMS), Ell Hgt (m)";
			this.TextBox1.Location = new System.Drawing.Point(99, 24);
			this.TextBox1.Name = "TextBox1";
			this.TextBox1.Size = new System.Drawing.Size(250, 22);
			this.TextBox1.TabIndex = 1;
			this.ButtonBrowseInput.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.ButtonBrowseInput.Location = new System.Drawing.Point(11, 21);
			this.ButtonBrowseInput.Name = "ButtonBrowseInput";
			this.ButtonBrowseInput.Size = new System.Drawing.Size(72, 25);
			this.ButtonBrowseInput.TabIndex = 0;
			this.ButtonBrowseInput.Text = "Browse";
			this.ButtonBrowseInput.UseVisualStyleBackColor = true;
			this.TextBoxNAME.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.TextBoxNAME.Location = new System.Drawing.Point(75, 147);
			this.TextBoxNAME.Name = "TextBoxNAME";
			this.TextBoxNAME.Size = new System.Drawing.Size(155, 22);
			this.TextBoxNAME.TabIndex = 3;
			this.TextBoxNAME.Text = "Datum Transformation";
			this.ComboBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.ComboBox1.FormattingEnabled = true;
			this.ComboBox1.Items.AddRange(new object[]
			{
				"1. WGS84 to ONGD14",
				"2. ONGD14 to WGS84",
				"3. ONGD14 to ONGD17",
				"4. ONGD17 to ONGD14",
				"5. WGS84 to ONGD17",
				"6. ONGD17 to WGS84",
				"7. WGS84 to Clark1880",
				"8. Clark1880 to WGS84"
			});
			this.ComboBox1.Location = new System.Drawing.Point(269, 147);
			this.ComboBox1.Name = "ComboBox1";
			this.ComboBox1.Size = new System.Drawing.Size(416, 24);
			this.ComboBox1.TabIndex = 4;
			this.ComboBox1.Text = "Click for Selection";
			this.RichTextBox1.BackColor = System.Drawing.SystemColors.Info;
			this.RichTextBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.RichTextBox1.ForeColor = System.Drawing.Color.DarkGreen;
			this.RichTextBox1.Location = new System.Drawing.Point(269, 181);
			this.RichTextBox1.Name = "RichTextBox1";
			this.RichTextBox1.Size = new System.Drawing.Size(417, 30);
			this.RichTextBox1.TabIndex = 15;
			this.RichTextBox1.Text = "";
			this.OpenFileDialog1.FileName = "OpenFileDialog1";
			this.PictureBox1.Image = WindowsApplication1.My.Resources.Resources.GEODETIC_TRANSFORMATION_SOFTWARE;
			this.PictureBox1.Location = new System.Drawing.Point(-2, -3);
			this.PictureBox1.Name = "PictureBox1";
			this.PictureBox1.Size = new System.Drawing.Size(778, 118);
			this.PictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.PictureBox1.TabIndex = 1;
			this.PictureBox1.TabStop = false;
			this.ButtonFurther.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75f, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, 0);
			this.ButtonFurther.ForeColor = System.Drawing.Color.Crimson;
			this.ButtonFurther.Location = new System.Drawing.Point(539, 513);
			this.ButtonFurther.Name = "ButtonFurther";
			this.ButtonFurther.Size = new System.Drawing.Size(204, 35);
			this.ButtonFurther.TabIndex = 19;
			this.ButtonFurther.Text = "Further Conversion";
			this.ButtonFurther.UseVisualStyleBackColor = true;
			base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			base.ClientSize = new System.Drawing.Size(775, 554);
			base.Controls.Add(this.ButtonFurther);
			base.Controls.Add(this.RichTextBox1);
			base.Controls.Add(this.ComboBox1);
			base.Controls.Add(this.TextBoxNAME);
			base.Controls.Add(this.PictureBox1);
			base.Controls.Add(this.TabControl1);
			base.Icon = (System.Drawing.Icon)componentResourceManager.GetObject("$this.Icon");
			base.MaximizeBox = false;
			base.Name = "Form1";
			this.Text = "Geodetic Transformation Software";
			this.TabControl1.ResumeLayout(false);
			this.TabPage1.ResumeLayout(false);
			this.GroupBox2.ResumeLayout(false);
			this.GroupBox2.PerformLayout();
			this.GroupBox1.ResumeLayout(false);
			this.GroupBox1.PerformLayout();
			this.TabPage2.ResumeLayout(false);
			this.GroupBoxBatchOut.ResumeLayout(false);
			this.GroupBoxBatchOut.PerformLayout();
			this.GroupBoxBatchInput.ResumeLayout(false);
			this.GroupBoxBatchInput.PerformLayout();
			((System.ComponentModel.ISupportInitialize)this.PictureBox1).EndInit();
			base.ResumeLayout(false);
			base.PerformLayout();
		}

		/// <summary>
		/// Plain control property: the getter returns the field and the setter, marked
		/// Synchronized, locks on the form instance while storing it.
		/// </summary>
		internal virtual TabControl TabControl1
		{
			[CompilerGenerated, DebuggerNonUserCode]
			get
			{
				return this._TabControl1;
			}
			[CompilerGenerated, DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._TabControl1 = value;
			}
		}

		internal virtual TabPage TabPage1
		{
			[CompilerGenerated, DebuggerNonUserCode]
			get
			{
				return this._TabPage1;
			}
			[CompilerGenerated, DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._TabPage1 = value;
			}
		}

		internal virtual TabPage TabPage2
		{
			[CompilerGenerated, DebuggerNonUserCode]
			get
			{
				return this._TabPage2;
			}
			[CompilerGenerated, DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._TabPage2 = value;
			}
		}

		internal virtual PictureBox PictureBox1
		{
			[CompilerGenerated, DebuggerNonUserCode]
			get
			{
				return this._PictureBox1;
			}
			[CompilerGenerated, DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._PictureBox1 = value;
			}
		}

		internal virtual TextBox TextBoxNAME
		{
			[CompilerGenerated, DebuggerNonUserCode]
			get
			{
				return this._TextBoxNAME;
			}
			[CompilerGenerated, DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._TextBoxNAME = value;
			}
		}

		/// <summary>
		/// The setter wires SelectedIndexChanged so that any ComboBox assigned here updates the
		/// description banner.
		/// </summary>
		internal virtual ComboBox ComboBox1
		{
			[CompilerGenerated, DebuggerNonUserCode]
			get
			{
				return this._ComboBox1;
			}
			[CompilerGenerated, DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				// A fresh delegate is created each time, but delegate removal compares target and
				// method, so it still detaches the handler added in an earlier assignment.
				EventHandler handler = new EventHandler(this.ComboBox1_SelectedIndexChanged);
				// Unsubscribe from the old control first so a replaced combo box no longer calls
				// back into this form.
				if (this._ComboBox1 != null)
				{
					this._ComboBox1.SelectedIndexChanged -= handler;
				}
				this._ComboBox1 = value;
				// Assigning null leaves the field empty and subscribes nothing.
				if (this._ComboBox1 != null)
				{
					this._ComboBox1.SelectedIndexChanged += handler;
				}
			}
		}

		internal virtual GroupBox GroupBox1
		{
			[CompilerGenerated, DebuggerNonUserCode]
			get
			{
				return this._GroupBox1;
			}
			[CompilerGenerated, DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._GroupBox1 = value;
			}
		}

		internal virtual TextBox TextBoxLatDeg
		{
			[CompilerGenerated, DebuggerNonUserCode]
			get
			{
				return this._TextBoxLatDeg;
			}
			[CompilerGenerated, DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._TextBoxLatDeg = value;
			}
		}

		internal virtual Label Label11
		{
			[CompilerGenerated, DebuggerNonUserCode]
			get
			{
				return this._Label11;
			}
			[CompilerGenerated, DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._Label11 = value;
			}
		}

		internal virtual Label Label6
		{
			[CompilerGenerated, DebuggerNonUserCode]
			get
			{
				return this._Label6;
			}
			[CompilerGenerated, DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._Label6 = value;
			}
		}

		internal virtual Label Label7
		{
			[CompilerGenerated, DebuggerNonUserCode]
			get
			{
				return this._Label7;
			}
			[CompilerGenerated, DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._Label7 = value;
			}
		}

		internal virtual Label Label5
		{
			[CompilerGenerated, DebuggerNonUserCode]
			get
			{
				return this._Label5;
			}
			[CompilerGenerated, DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._Label5 = value;
			}
		}

		internal virtual Label Label1
		{
			[CompilerGenerated, DebuggerNonUserCode]
			get
			{
				return this._Label1;
			}
			[CompilerGenerated, DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._Label1 = value;
			}
		}

		internal virtual Label Label4
		{
			[CompilerGenerated, DebuggerNonUserCode]
			get
			{
				return this._Label4;
			}
			[CompilerGenerated, DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._Label4 = value;
			}
		}

		internal virtual Label Label10
		{
			[CompilerGenerated, DebuggerNonUserCode]
			get
			{
				return this._Label10;
			}
			[CompilerGenerated, DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._Label10 = value;
			}
		}

		internal virtual Label Label9
		{
			[CompilerGenerated, DebuggerNonUserCode]
			get
			{
				return this._Label9;
			}
			[CompilerGenerated, DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._Label9 = value;
			}
		}

		internal virtual Label Label2
		{
			[CompilerGenerated, DebuggerNonUserCode]
			get
			{
				return this._Label2;
			}
			[CompilerGenerated, DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._Label2 = value;
			}
		}

		internal virtual Label Label3
		{
			[CompilerGenerated, DebuggerNonUserCode]
			get
			{
				return this._Label3;
			}
			[CompilerGenerated, DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._Label3 = value;
			}
		}

		internal virtual TextBox TextBoxH
		{
			[CompilerGenerated, DebuggerNonUserCode]
			get
			{
				return this._TextBoxH;
			}
			[CompilerGenerated, DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._TextBoxH = value;
			}
		}

		internal virtual TextBox TextBoxLonSec
		{
			[CompilerGenerated, DebuggerNonUserCode]
			get
			{
				return this._TextBoxLonSec;
			}
			[CompilerGenerated, DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._TextBoxLonSec = value;
			}
		}

		internal virtual TextBox TextBoxLonMin
		{
			[CompilerGenerated, DebuggerNonUserCode]
			get
			{
				return this._TextBoxLonMin;
			}
			[CompilerGenerated, DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._TextBoxLonMin = value;
			}
		}

		internal virtual TextBox TextBoxLonDeg
		{
			[CompilerGenerated, DebuggerNonUserCode]
			get
			{
				return this._TextBoxLonDeg;
			}
			[CompilerGenerated, DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._TextBoxLonDeg = value;
			}
		}

		internal virtual TextBox TextBoxLatSec
		{
			[CompilerGenerated, DebuggerNonUserCode]
			get
			{
				return this._TextBoxLatSec;
			}
			[CompilerGenerated, DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._TextBoxLatSec = value;
			}
		}

		internal virtual TextBox TextBoxLatMin
		{
			[CompilerGenerated, DebuggerNonUserCode]
			get
			{
				return this._TextBoxLatMin;
			}
			[CompilerGenerated, DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._TextBoxLatMin = value;
			}
		}

		internal virtual GroupBox GroupBox2
		{
			[CompilerGenerated, DebuggerNonUserCode]
			get
			{
				return this._GroupBox2;
			}
			[CompilerGenerated, DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._GroupBox2 = value;
			}
		}

		internal virtual Label Label8
		{
			[CompilerGenerated, DebuggerNonUserCode]
			get
			{
				return this._Label8;
			}
			[CompilerGenerated, DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._Label8 = value;
			}
		}

		internal virtual Label Label12
		{
			[CompilerGenerated, DebuggerNonUserCode]
			get
			{
				return this._Label12;
			}
			[CompilerGenerated, DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._Label12 = value;
			}
		}

		internal virtual Label Label13
		{
			[CompilerGenerated, DebuggerNonUserCode]
			get
			{
				return this._Label13;
			}
			[CompilerGenerated, DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._Label13 = value;
			}
		}

		internal virtual Label Label14
		{
			[CompilerGenerated, DebuggerNonUserCode]
			get
			{
				return this._Label14;
			}
			[CompilerGenerated, DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._Label14 = value;
			}
		}

		internal virtual Label Label15
		{
			[CompilerGenerated, DebuggerNonUserCode]
			get
			{
				return this._Label15;
			}
			[CompilerGenerated, DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._Label15 = value;
			}
		}

		internal virtual Label Label16
		{
			[CompilerGenerated, DebuggerNonUserCode]
			get
			{
				return this._Label16;
			}
			[CompilerGenerated, DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._Label16 = value;
			}
		}

		internal virtual Label Label17
		{
			[CompilerGenerated, DebuggerNonUserCode]
			get
			{
				return this._Label17;
			}
			[CompilerGenerated, DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._Label17 = value;
			}
		}

		internal virtual Label Label18
		{
			[CompilerGenerated, DebuggerNonUserCode]
			get
			{
				return this._Label18;
			}
			[CompilerGenerated, DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._Label18 = value;
			}
		}

		internal virtual Label Label19
		{
			[CompilerGenerated, DebuggerNonUserCode]
			get
			{
				return this._Label19;
			}
			[CompilerGenerated, DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._Label19 = value;
			}
		}

		internal virtual Label Label20
		{
			[CompilerGenerated, DebuggerNonUserCode]
			get
			{
				return this._Label20;
			}
			[CompilerGenerated, DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._Label20 = value;
			}
		}

		internal virtual TextBox TextBoxOutH
		{
			[CompilerGenerated, DebuggerNonUserCode]
			get
			{
				return this._TextBoxOutH;
			}
			[CompilerGenerated, DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._TextBoxOutH = value;
			}
		}

		internal virtual TextBox TextBoxOutLonSec
		{
			[CompilerGenerated, DebuggerNonUserCode]
			get
			{
				return this._TextBoxOutLonSec;
			}
			[CompilerGenerated, DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._TextBoxOutLonSec = value;
			}
		}

		internal virtual TextBox TextBoxOutLonMin
		{
			[CompilerGenerated, DebuggerNonUserCode]
			get
			{
				return this._TextBoxOutLonMin;
			}
			[CompilerGenerated, DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._TextBoxOutLonMin = value;
			}
		}

		internal virtual TextBox TextBoxOutLonDeg
		{
			[CompilerGenerated, DebuggerNonUserCode]
			get
			{
				return this._TextBoxOutLonDeg;
			}
			[CompilerGenerated, DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._TextBoxOutLonDeg = value;
			}
		}

		internal virtual TextBox TextBoxOutLatSec
		{
			[CompilerGenerated, DebuggerNonUserCode]
			get
			{
				return this._TextBoxOutLatSec;
			}
			[CompilerGenerated, DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._TextBoxOutLatSec = value;
			}
		}

		internal virtual TextBox TextBoxOutLatMin
		{
			[CompilerGenerated, DebuggerNonUserCode]
			get
			{
				return this._TextBoxOutLatMin;
			}
			[CompilerGenerated, DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._TextBoxOutLatMin = value;
			}
		}

		internal virtual TextBox TextBoxOutLatDeg
		{
			[CompilerGenerated, DebuggerNonUserCode]
			get
			{
				return this._TextBoxOutLatDeg;
			}
			[CompilerGenerated, DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._TextBoxOutLatDeg = value;
			}
		}

		/// <summary>
		/// Setter attaches ButtonReset_Click, which clears the interactive input and output boxes.
		/// </summary>
		internal virtual Button ButtonReset
		{
			[CompilerGenerated, DebuggerNonUserCode]
			get
			{
				return this._ButtonReset;
			}
			[CompilerGenerated, DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler handler = new EventHandler(this.ButtonReset_Click);
				if (this._ButtonReset != null)
				{
					this._ButtonReset.Click -= handler;
				}
				this._ButtonReset = value;
				if (this._ButtonReset != null)
				{
					this._ButtonReset.Click += handler;
				}
			}
		}

		/// <summary>
		/// Setter attaches ButtonTransform_Click, the entry point of the single-point
		/// transformation.
		/// </summary>
		internal virtual Button ButtonTransform
		{
			[CompilerGenerated, DebuggerNonUserCode]
			get
			{
				return this._ButtonTransform;
			}
			[CompilerGenerated, DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler handler = new EventHandler(this.ButtonTransform_Click);
				if (this._ButtonTransform != null)
				{
					this._ButtonTransform.Click -= handler;
				}
				this._ButtonTransform = value;
				if (this._ButtonTransform != null)
				{
					this._ButtonTransform.Click += handler;
				}
			}
		}

		internal virtual RichTextBox RichTextBox1
		{
			[CompilerGenerated, DebuggerNonUserCode]
			get
			{
				return this._RichTextBox1;
			}
			[CompilerGenerated, DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._RichTextBox1 = value;
			}
		}

		internal virtual GroupBox GroupBoxBatchOut
		{
			[CompilerGenerated, DebuggerNonUserCode]
			get
			{
				return this._GroupBoxBatchOut;
			}
			[CompilerGenerated, DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._GroupBoxBatchOut = value;
			}
		}

		internal virtual Label Label23
		{
			[CompilerGenerated, DebuggerNonUserCode]
			get
			{
				return this._Label23;
			}
			[CompilerGenerated, DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._Label23 = value;
			}
		}

		internal virtual RichTextBox RichTextBox3
		{
			[CompilerGenerated, DebuggerNonUserCode]
			get
			{
				return this._RichTextBox3;
			}
			[CompilerGenerated, DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._RichTextBox3 = value;
			}
		}

		internal virtual TextBox TextBox2
		{
			[CompilerGenerated, DebuggerNonUserCode]
			get
			{
				return this._TextBox2;
			}
			[CompilerGenerated, DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._TextBox2 = value;
			}
		}

		/// <summary>
		/// Setter attaches ButtonBrowseOutput_Click, which only shows the save dialog; the path
		/// arrives later through SaveFileDialog1_FileOk.
		/// </summary>
		internal virtual Button ButtonBrowseOutput
		{
			[CompilerGenerated, DebuggerNonUserCode]
			get
			{
				return this._ButtonBrowseOutput;
			}
			[CompilerGenerated, DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler handler = new EventHandler(this.ButtonBrowseOutput_Click);
				if (this._ButtonBrowseOutput != null)
				{
					this._ButtonBrowseOutput.Click -= handler;
				}
				this._ButtonBrowseOutput = value;
				if (this._ButtonBrowseOutput != null)
				{
					this._ButtonBrowseOutput.Click += handler;
				}
			}
		}

		internal virtual GroupBox GroupBoxBatchInput
		{
			[CompilerGenerated, DebuggerNonUserCode]
			get
			{
				return this._GroupBoxBatchInput;
			}
			[CompilerGenerated, DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._GroupBoxBatchInput = value;
			}
		}

		internal virtual Label Label22
		{
			[CompilerGenerated, DebuggerNonUserCode]
			get
			{
				return this._Label22;
			}
			[CompilerGenerated, DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._Label22 = value;
			}
		}

		internal virtual RichTextBox RichTextBox2
		{
			[CompilerGenerated, DebuggerNonUserCode]
			get
			{
				return this._RichTextBox2;
			}
			[CompilerGenerated, DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._RichTextBox2 = value;
			}
		}

		internal virtual TextBox TextBox1
		{
			[CompilerGenerated, DebuggerNonUserCode]
			get
			{
				return this._TextBox1;
			}
			[CompilerGenerated, DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._TextBox1 = value;
			}
		}

		/// <summary>
		/// Setter attaches ButtonBrowseInput_Click, which only shows the open dialog; the path
		/// arrives later through OpenFileDialog1_FileOk.
		/// </summary>
		internal virtual Button ButtonBrowseInput
		{
			[CompilerGenerated, DebuggerNonUserCode]
			get
			{
				return this._ButtonBrowseInput;
			}
			[CompilerGenerated, DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler handler = new EventHandler(this.ButtonBrowseInput_Click);
				if (this._ButtonBrowseInput != null)
				{
					this._ButtonBrowseInput.Click -= handler;
				}
				this._ButtonBrowseInput = value;
				if (this._ButtonBrowseInput != null)
				{
					this._ButtonBrowseInput.Click += handler;
				}
			}
		}

		/// <summary>
		/// Setter attaches ButtonBatchReset_Click, which clears both file paths.
		/// </summary>
		internal virtual Button ButtonBatchReset
		{
			[CompilerGenerated, DebuggerNonUserCode]
			get
			{
				return this._ButtonBatchReset;
			}
			[CompilerGenerated, DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler handler = new EventHandler(this.ButtonBatchReset_Click);
				if (this._ButtonBatchReset != null)
				{
					this._ButtonBatchReset.Click -= handler;
				}
				this._ButtonBatchReset = value;
				if (this._ButtonBatchReset != null)
				{
					this._ButtonBatchReset.Click += handler;
				}
			}
		}

		/// <summary>
		/// Setter attaches ButtonBatchTrans_Click, which validates the model and paths before
		/// starting Bursa_Wolf_Batch.
		/// </summary>
		internal virtual Button ButtonBatchTrans
		{
			[CompilerGenerated, DebuggerNonUserCode]
			get
			{
				return this._ButtonBatchTrans;
			}
			[CompilerGenerated, DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler handler = new EventHandler(this.ButtonBatchTrans_Click);
				if (this._ButtonBatchTrans != null)
				{
					this._ButtonBatchTrans.Click -= handler;
				}
				this._ButtonBatchTrans = value;
				if (this._ButtonBatchTrans != null)
				{
					this._ButtonBatchTrans.Click += handler;
				}
			}
		}

		/// <summary>
		/// Longitude-seconds buffer for the batch output; it must receive exactly one item per
		/// processed row to stay aligned with the other seven buffers.
		/// </summary>
		internal virtual ListBox ListBoxOutput7
		{
			[CompilerGenerated, DebuggerNonUserCode]
			get
			{
				return this._ListBoxOutput7;
			}
			[CompilerGenerated, DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._ListBoxOutput7 = value;
			}
		}

		internal virtual ListBox ListBoxOutput8
		{
			[CompilerGenerated, DebuggerNonUserCode]
			get
			{
				return this._ListBoxOutput8;
			}
			[CompilerGenerated, DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._ListBoxOutput8 = value;
			}
		}

		internal virtual ListBox ListBoxOutput6
		{
			[CompilerGenerated, DebuggerNonUserCode]
			get
			{
				return this._ListBoxOutput6;
			}
			[CompilerGenerated, DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._ListBoxOutput6 = value;
			}
		}

		internal virtual ListBox ListBoxOutput5
		{
			[CompilerGenerated, DebuggerNonUserCode]
			get
			{
				return this._ListBoxOutput5;
			}
			[CompilerGenerated, DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._ListBoxOutput5 = value;
			}
		}

		internal virtual ListBox ListBoxOutput4
		{
			[CompilerGenerated, DebuggerNonUserCode]
			get
			{
				return this._ListBoxOutput4;
			}
			[CompilerGenerated, DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._ListBoxOutput4 = value;
			}
		}

		internal virtual ListBox ListBoxOutput3
		{
			[CompilerGenerated, DebuggerNonUserCode]
			get
			{
				return this._ListBoxOutput3;
			}
			[CompilerGenerated, DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._ListBoxOutput3 = value;
			}
		}

		internal virtual ListBox ListBoxOutput2
		{
			[CompilerGenerated, DebuggerNonUserCode]
			get
			{
				return this._ListBoxOutput2;
			}
			[CompilerGenerated, DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._ListBoxOutput2 = value;
			}
		}

		internal virtual ListBox ListBoxOutput
		{
			[CompilerGenerated, DebuggerNonUserCode]
			get
			{
				return this._ListBoxOutput;
			}
			[CompilerGenerated, DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._ListBoxOutput = value;
			}
		}

		/// <summary>
		/// FileOk is a cancelable event raised only when the user confirms a file, so TextBox1 is
		/// not touched when the dialog is cancelled.
		/// </summary>
		internal virtual OpenFileDialog OpenFileDialog1
		{
			[CompilerGenerated, DebuggerNonUserCode]
			get
			{
				return this._OpenFileDialog1;
			}
			[CompilerGenerated, DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				System.ComponentModel.CancelEventHandler handler = new System.ComponentModel.CancelEventHandler(this.OpenFileDialog1_FileOk);
				if (this._OpenFileDialog1 != null)
				{
					this._OpenFileDialog1.FileOk -= handler;
				}
				this._OpenFileDialog1 = value;
				if (this._OpenFileDialog1 != null)
				{
					this._OpenFileDialog1.FileOk += handler;
				}
			}
		}

		/// <summary>
		/// Same wiring as the open dialog: TextBox2 changes only when the user confirms a file
		/// name.
		/// </summary>
		internal virtual SaveFileDialog SaveFileDialog1
		{
			[CompilerGenerated, DebuggerNonUserCode]
			get
			{
				return this._SaveFileDialog1;
			}
			[CompilerGenerated, DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				System.ComponentModel.CancelEventHandler handler = new System.ComponentModel.CancelEventHandler(this.SaveFileDialog1_FileOk);
				if (this._SaveFileDialog1 != null)
				{
					this._SaveFileDialog1.FileOk -= handler;
				}
				this._SaveFileDialog1 = value;
				if (this._SaveFileDialog1 != null)
				{
					this._SaveFileDialog1.FileOk += handler;
				}
			}
		}

		/// <summary>
		/// Setter attaches ButtonFurther_Click, which opens the second form.
		/// </summary>
		internal virtual Button ButtonFurther
		{
			[CompilerGenerated, DebuggerNonUserCode]
			get
			{
				return this._ButtonFurther;
			}
			[CompilerGenerated, DebuggerNonUserCode, MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler handler = new EventHandler(this.ButtonFurther_Click);
				if (this._ButtonFurther != null)
				{
					this._ButtonFurther.Click -= handler;
				}
				this._ButtonFurther = value;
				if (this._ButtonFurther != null)
				{
					this._ButtonFurther.Click += handler;
				}
			}
		}

		/// <summary>
		/// Shows a one-line description of the chosen model. The comparisons are binary and
		/// case-sensitive, so an item string edited in InitializeComponent but not here leaves the
		/// banner unchanged.
		/// </summary>
		private void ComboBox1_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(this.ComboBox1.SelectedItem, "1. WGS84 to ONGD14", false)))
			{
				this.RichTextBox1.Text = "Transformation from WGS84 to ONGD14";
			}
			else if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(this.ComboBox1.SelectedItem, "2. ONGD14 to WGS84", false)))
			{
				this.RichTextBox1.Text = "Transformation from ONGD14 to WGS84";
			}
			else if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(this.ComboBox1.SelectedItem, "3. ONGD14 to ONGD17", false)))
			{
				this.RichTextBox1.Text = "Transformation from ONGD14 to ONGD17";
			}
			else if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(this.ComboBox1.SelectedItem, "4. ONGD17 to ONGD14", false)))
			{
				this.RichTextBox1.Text = "Transformation from ONGD17 to ONGD14";
			}
			else if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(this.ComboBox1.SelectedItem, "5. WGS84 to ONGD17", false)))
			{
				this.RichTextBox1.Text = "Transformation from WGS84 to ONGD17";
			}
			else if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(this.ComboBox1.SelectedItem, "6. ONGD17 to WGS84", false)))
			{
				this.RichTextBox1.Text = "Transformation from ONGD17 to WGS84";
			}
			else if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(this.ComboBox1.SelectedItem, "7. WGS84 to Clark1880", false)))
			{
				this.RichTextBox1.Text = "Transformation from WGS84 to Clark1880";
			}
			else if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(this.ComboBox1.SelectedItem, "8. Clark1880 to WGS84", false)))
			{
				this.RichTextBox1.Text = "Transformation from Clark1880 to WGS84";
			}
		}

		/// <summary>
		/// Single-point entry: with no selection SelectedItem is null, which the Visual Basic
		/// comparison treats as an empty string, so the first branch shows the error; a selection
		/// matching none of the eight strings does nothing.
		/// </summary>
		private void ButtonTransform_Click(object sender, EventArgs e)
		{
			if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(this.ComboBox1.SelectedItem, "", false)))
			{
				Interaction.MsgBox("Please choose one of the transformation model and then try again", MsgBoxStyle.Critical, null);
			}
			else if (Operators.ConditionalCompareObjectEqual(this.ComboBox1.SelectedItem, "1. WGS84 to ONGD14", false)
				|| Operators.ConditionalCompareObjectEqual(this.ComboBox1.SelectedItem, "2. ONGD14 to WGS84", false)
				|| Operators.ConditionalCompareObjectEqual(this.ComboBox1.SelectedItem, "3. ONGD14 to ONGD17", false)
				|| Operators.ConditionalCompareObjectEqual(this.ComboBox1.SelectedItem, "4. ONGD17 to ONGD14", false)
				|| Operators.ConditionalCompareObjectEqual(this.ComboBox1.SelectedItem, "5. WGS84 to ONGD17", false)
				|| Operators.ConditionalCompareObjectEqual(this.ComboBox1.SelectedItem, "6. ONGD17 to WGS84", false)
				|| Operators.ConditionalCompareObjectEqual(this.ComboBox1.SelectedItem, "7. WGS84 to Clark1880", false)
				|| Operators.ConditionalCompareObjectEqual(this.ComboBox1.SelectedItem, "8. Clark1880 to WGS84", false))
			{
				// Reached only for one of the eight known models, so the parameter lookups inside
				// always find a match.
				this.Bursa_Wolf_Interactive();
			}
		}

		/// <summary>
		/// Transforms one point from the Interactive tab: parse DMS input, convert to radians,
		/// build Cartesian coordinates on the source ellipsoid, apply rotation, scale and shift,
		/// convert back on the target ellipsoid, split into DMS and fill the output boxes. Each of
		/// the three lookups repeats the same eight-way string test on ComboBox1.SelectedItem.
		/// </summary>
		private void Bursa_Wolf_Interactive()
		{
			// Ellipsoid and Helmert parameters default to zero; the caller only calls this for a
			// recognised model, so every one is set below.
			double sourceA = default(double);
			double sourceF = default(double);
			double targetA = default(double);
			double targetF = default(double);
			double rotX = default(double);
			double rotY = default(double);
			double rotZ = default(double);
			double shiftX = default(double);
			double shiftY = default(double);
			double shiftZ = default(double);
			double scale = default(double);
			// Indexed from 1 to match the usual matrix notation; only the entries [1..3, 1..3] are
			// filled and read, and row and column 0 stay zero.
			double[,] Rotation = new double[101, 101];
			// In this checked block the casts to int below throw OverflowException instead of
			// wrapping; only FormatException is caught here.
			checked
			{
				// Any empty or non-numeric box makes double.Parse throw FormatException, which
				// skips all output and shows the input error, so the output boxes keep their
				// previous values.
				try
				{
					// double.Parse uses the current culture, so the decimal separator typed must
					// match the system settings.
					double latDeg = double.Parse(this.TextBoxLatDeg.Text);
					double latMin = double.Parse(this.TextBoxLatMin.Text);
					double latSec = double.Parse(this.TextBoxLatSec.Text);
					double lonDeg = double.Parse(this.TextBoxLonDeg.Text);
					double lonMin = double.Parse(this.TextBoxLonMin.Text);
					double lonSec = double.Parse(this.TextBoxLonSec.Text);
					double height = double.Parse(this.TextBoxH.Text);
					// Minutes and seconds are added to the degrees before converting with pi/180;
					// for example 23, 35, 24 gives 23.59 degrees and about 0.411723 rad. A
					// southern or western value therefore needs all three parts negative.
					double lat = (latDeg + latMin / 60.0 + latSec / 3600.0) * 0.017453292519943295;
					double lon = (lonDeg + lonMin / 60.0 + lonSec / 3600.0) * 0.017453292519943295;
					// Source ellipsoid choice: cases starting from WGS84 share one flattening,
					// cases starting from ONGD14 or ONGD17 share another with the same semi-major
					// axis, and the Clark1880 case uses its own axis and flattening.
					if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(this.ComboBox1.SelectedItem, "1. WGS84 to ONGD14", false)))
					{
						sourceA = 6378137.0;
						sourceF = 0.0033528106647474805;
					}
					else if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(this.ComboBox1.SelectedItem, "2. ONGD14 to WGS84", false)))
					{
						sourceA = 6378137.0;
						sourceF = 0.003352810681182319;
					}
					else if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(this.ComboBox1.SelectedItem, "3. ONGD14 to ONGD17", false)))
					{
						sourceA = 6378137.0;
						sourceF = 0.003352810681182319;
					}
					else if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(this.ComboBox1.SelectedItem, "4. ONGD17 to ONGD14", false)))
					{
						sourceA = 6378137.0;
						sourceF = 0.003352810681182319;
					}
					else if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(this.ComboBox1.SelectedItem, "5. WGS84 to ONGD17", false)))
					{
						sourceA = 6378137.0;
						sourceF = 0.0033528106647474805;
					}
					else if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(this.ComboBox1.SelectedItem, "6. ONGD17 to WGS84", false)))
					{
						sourceA = 6378137.0;
						sourceF = 0.003352810681182319;
					}
					else if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(this.ComboBox1.SelectedItem, "7. WGS84 to Clark1880", false)))
					{
						sourceA = 6378137.0;
						sourceF = 0.0033528106647474805;
					}
					else if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(this.ComboBox1.SelectedItem, "8. Clark1880 to WGS84", false)))
					{
						sourceA = 6378249.202;
						sourceF = 0.0034075497672643507;
					}
					// First eccentricity squared from flattening, e2 = 2f - f^2; for f of about
					// 0.0033528 this gives about 0.0066944.
					double sourceE2 = 2.0 * sourceF - Math.Pow(sourceF, 2.0);
					// Prime vertical radius of curvature N = a / sqrt(1 - e2 sin^2 lat); at the
					// equator it equals a, 6378137 m.
					double radius = sourceA / Math.Sqrt(1.0 - sourceE2 * Math.Pow(Math.Sin(lat), 2.0));
					// Geodetic to Cartesian: for lat 0, lon 0, h 0 this gives X = 6378137, Y = 0,
					// Z = 0.
					double x = (radius + height) * Math.Cos(lat) * Math.Cos(lon);
					double y = (radius + height) * Math.Cos(lat) * Math.Sin(lon);
					// Z uses N(1 - e2) rather than N because the point lies on an ellipsoid, not a
					// sphere.
					double z = (radius * (1.0 - sourceE2) + height) * Math.Sin(lat);
					// Helmert parameters: shifts in metres (same unit as the coordinates),
					// rotations in radians and scale as a multiplier. Each reverse model uses the
					// negated shifts and rotations of its forward model, and its scale mirrors the
					// forward one about 1, such as 0.9999999307 against 1.0000000693.
					if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(this.ComboBox1.SelectedItem, "1. WGS84 to ONGD14", false)))
					{
						shiftX = -0.819;
						shiftY = 0.5762;
						shiftZ = 1.6446;
						rotX = -1.832595714594046E-08;
						rotY = -1.6081269802403307E-07;
						rotZ = 1.5417075059283246E-08;
						scale = 0.9999999307;
					}
					else if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(this.ComboBox1.SelectedItem, "2. ONGD14 to WGS84", false)))
					{
						shiftX = 0.819;
						shiftY = -0.5762;
						shiftZ = -1.6446;
						rotX = 1.832595714594046E-08;
						rotY = 1.6081269802403307E-07;
						rotZ = -1.5417075059283246E-08;
						scale = 1.0000000693;
					}
					else if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(this.ComboBox1.SelectedItem, "3. ONGD14 to ONGD17", false)))
					{
						shiftX = -2.1846;
						shiftY = 1.499;
						shiftZ = 0.08878;
						rotX = -9.594462749157716E-08;
						rotY = -1.3977178426387924E-07;
						rotZ = 3.686523231156911E-07;
						scale = 0.99999992885;
					}
					else if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(this.ComboBox1.SelectedItem, "4. ONGD17 to ONGD14", false)))
					{
						shiftX = 2.1846;
						shiftY = -1.499;
						shiftZ = -0.08878;
						rotX = 9.594462749157716E-08;
						rotY = 1.3977178426387924E-07;
						rotZ = -3.686523231156911E-07;
						scale = 1.00000007115;
					}
					else if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(this.ComboBox1.SelectedItem, "5. WGS84 to ONGD17", false)))
					{
						shiftX = -1.16835;
						shiftY = 1.42001;
						shiftZ = 2.24431;
						rotX = -3.9754721850981955E-08;
						rotY = -2.670353755551324E-07;
						rotZ = 8.813912722571365E-08;
						scale = 0.99999976612;
					}
					else if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(this.ComboBox1.SelectedItem, "6. ONGD17 to WGS84", false)))
					{
						shiftX = 1.16835;
						shiftY = -1.42001;
						shiftZ = -2.24431;
						rotX = 3.9754721850981955E-08;
						rotY = 2.670353755551324E-07;
						rotZ = -8.813912722571365E-08;
						scale = 1.00000023388;
					}
					else if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(this.ComboBox1.SelectedItem, "7. WGS84 to Clark1880", false)))
					{
						shiftX = 333.102;
						shiftY = 11.02;
						shiftZ = -230.692;
						rotX = 0.0;
						rotY = 0.0;
						rotZ = -2.6858677933468294E-06;
						scale = 0.9999997737;
					}
					else if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(this.ComboBox1.SelectedItem, "8. Clark1880 to WGS84", false)))
					{
						shiftX = -333.102;
						shiftY = -11.02;
						shiftZ = 230.692;
						rotX = 0.0;
						rotY = 0.0;
						rotZ = 2.6858677933468294E-06;
						scale = 1.0000002263;
					}
					// Full rotation matrix built from all three angles with exact sines and
					// cosines rather than a small-angle form; with all angles zero it is the
					// identity. For the Clark1880 cases rotX and rotY are zero, so only the X-Y
					// block changes: [cos z, sin z; -sin z, cos z].
					Rotation[1, 1] = Math.Cos(rotZ) * Math.Cos(rotY);
					Rotation[1, 2] = Math.Sin(rotZ) * Math.Cos(rotX) + Math.Cos(rotZ) * Math.Sin(rotY) * Math.Sin(rotX);
					Rotation[1, 3] = Math.Sin(rotX) * Math.Sin(rotZ) - Math.Cos(rotX) * Math.Cos(rotZ) * Math.Sin(rotY);
					Rotation[2, 1] = -Math.Sin(rotZ) * Math.Cos(rotY);
					Rotation[2, 2] = Math.Cos(rotZ) * Math.Cos(rotX) - Math.Sin(rotX) * Math.Sin(rotZ) * Math.Sin(rotY);
					Rotation[2, 3] = Math.Sin(rotX) * Math.Cos(rotZ) + Math.Cos(rotX) * Math.Sin(rotZ) * Math.Sin(rotY);
					Rotation[3, 1] = Math.Sin(rotY);
					Rotation[3, 2] = -Math.Cos(rotY) * Math.Sin(rotX);
					Rotation[3, 3] = Math.Cos(rotY) * Math.Cos(rotX);
					// out = scale * R * X + T: the rotation comes first, then scaling, then the
					// shift. For the WGS84-to-Clark1880 case and X = 6378137, Y = Z = 0, outX is
					// about 6378468.659 and outY about 28.151.
					double outX = (Rotation[1, 1] * x + Rotation[1, 2] * y + Rotation[1, 3] * z) * scale + shiftX;
					double outY = (Rotation[2, 1] * x + Rotation[2, 2] * y + Rotation[2, 3] * z) * scale + shiftY;
					double outZ = (Rotation[3, 1] * x + Rotation[3, 2] * y + Rotation[3, 3] * z) * scale + shiftZ;
					// Target ellipsoid choice, mirroring the source table: ONGD targets use the
					// shared ONGD flattening, the Clark1880 target its own axis and flattening,
					// and WGS84 targets the WGS84 values.
					if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(this.ComboBox1.SelectedItem, "1. WGS84 to ONGD14", false)))
					{
						targetA = 6378137.0;
						targetF = 0.003352810681182319;
					}
					else if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(this.ComboBox1.SelectedItem, "2. ONGD14 to WGS84", false)))
					{
						targetA = 6378137.0;
						targetF = 0.0033528106647474805;
					}
					else if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(this.ComboBox1.SelectedItem, "3. ONGD14 to ONGD17", false)))
					{
						targetA = 6378137.0;
						targetF = 0.003352810681182319;
					}
					else if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(this.ComboBox1.SelectedItem, "4. ONGD17 to ONGD14", false)))
					{
						targetA = 6378137.0;
						targetF = 0.003352810681182319;
					}
					else if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(this.ComboBox1.SelectedItem, "5. WGS84 to ONGD17", false)))
					{
						targetA = 6378137.0;
						targetF = 0.003352810681182319;
					}
					else if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(this.ComboBox1.SelectedItem, "6. ONGD17 to WGS84", false)))
					{
						targetA = 6378137.0;
						targetF = 0.0033528106647474805;
					}
					else if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(this.ComboBox1.SelectedItem, "7. WGS84 to Clark1880", false)))
					{
						targetA = 6378249.202;
						targetF = 0.0034075497672643507;
					}
					else if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(this.ComboBox1.SelectedItem, "8. Clark1880 to WGS84", false)))
					{
						targetA = 6378137.0;
						targetF = 0.0033528106643315515;
					}
					// Semi-minor axis b and second eccentricity squared e'2 = (a^2 - b^2) / b^2
					// feed the closed-form latitude formula below.
					double targetB = (1.0 - targetF) * targetA;
					double targetE2 = 2.0 * targetF - Math.Pow(targetF, 2.0);
					double secondE2 = (Math.Pow(targetA, 2.0) - Math.Pow(targetB, 2.0)) / Math.Pow(targetB, 2.0);
					// Distance from the Z axis; at a pole it is 0, so the ratio for theta becomes
					// plus or minus infinity and Atan returns plus or minus pi/2.
					double p = Math.Sqrt(Math.Pow(outX, 2.0) + Math.Pow(outY, 2.0));
					double thetaNumerator = outZ * targetA;
					double thetaDenominator = p * targetB;
					// Auxiliary angle for Bowring's non-iterative latitude: a single evaluation
					// with no loop.
					double theta = Math.Atan(thetaNumerator / thetaDenominator);
					double latNumerator = outZ + secondE2 * targetB * Math.Pow(Math.Sin(theta), 3.0);
					double latDenominator = p - targetE2 * targetA * Math.Pow(Math.Cos(theta), 3.0);
					// Geodetic latitude from the Bowring expression; atan keeps it within plus or
					// minus 90 degrees, which is valid because the denominator stays positive for
					// points away from the axis.
					double outLat = Math.Atan(latNumerator / latDenominator);
					// atan(Y/X) alone only covers -90 to 90 degrees; the quadrant corrections
					// below place the longitude in the 0 to 360 degree range.
					double outLon = Math.Atan(outY / outX);
					// Height above the target ellipsoid: h = p cos lat + Z sin lat - a sqrt(1 - e2
					// sin^2 lat), which avoids dividing by cos lat near the poles.
					double outHeight = p * Math.Cos(outLat) + outZ * Math.Sin(outLat) - targetA * Math.Sqrt(1.0 - targetE2 * Math.Pow(Math.Sin(outLat), 2.0));
					// Radians to degrees with 180/pi, then split into DMS by truncating toward
					// zero: 23.59 gives 23 degrees, 35.4 minutes truncated to 35, and 24.0
					// seconds. A negative value gives negative degrees, minutes and seconds.
					double latDegrees = outLat * 57.29577951308232;
					int outLatDeg = (int)Math.Round(Conversion.Fix(latDegrees));
					double latMinutes = (latDegrees - ((double)outLatDeg)) * 60.0;
					int outLatMin = (int)Math.Round(Conversion.Fix(latMinutes));
					double outLatSec = (latMinutes - ((double)outLatMin)) * 60.0;
					double lonDegrees = outLon * 57.29577951308232;
					// Quadrant fix: X < 0 and Y > 0 turns a negative atan into 90 to 180 degrees;
					// X < 0 and Y < 0 turns, for example, atan(1) = 45 into 225; X > 0 and Y < 0
					// turns a negative atan into 270 to 360. Longitude is therefore reported as
					// degrees east from 0 to 360.
					if (outX < 0.0 & outY > 0.0)
					{
						lonDegrees += 180.0;
					}
					if (outX < 0.0 & outY < 0.0)
					{
						lonDegrees += 180.0;
					}
					if (outX > 0.0 & outY < 0.0)
					{
						lonDegrees += 360.0;
					}
					int outLonDeg = (int)Math.Round(Conversion.Fix(lonDegrees));
					double lonMinutes = (lonDegrees - (double)outLonDeg) * 60.0;
					int outLonMin = (int)Math.Round(Conversion.Fix(lonMinutes));
					double outLonSec = (lonMinutes - (double)outLonMin) * 60.0;
					// Degrees and minutes are printed as integers; "N7" and "N3" round seconds and
					// height and add the culture's group separators, so a height of 1234.5678
					// shows as 1,234.568 in an English culture.
					this.TextBoxOutLatDeg.Text = outLatDeg.ToString();
					this.TextBoxOutLatMin.Text = outLatMin.ToString();
					this.TextBoxOutLatSec.Text = outLatSec.ToString("N7");
					this.TextBoxOutLonDeg.Text = outLonDeg.ToString();
					this.TextBoxOutLonMin.Text = outLonMin.ToString();
					this.TextBoxOutLonSec.Text = outLonSec.ToString("N7");
					this.TextBoxOutH.Text = outHeight.ToString("N3");
				}
				catch (FormatException ex)
				{
					// Records and then clears the Visual Basic Err state around the message, so a
					// later Err check does not see this exception.
					ProjectData.SetProjectError(ex);
					MessageBox.Show("Please enter numerical input.", "Input error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					ProjectData.ClearProjectError();
				}
			}
		}

		/// <summary>
		/// Clears only the 14 interactive input and output boxes; the model selection and banner
		/// stay, so the next Transform uses the same model.
		/// </summary>
		private void ButtonReset_Click(object sender, EventArgs e)
		{
			this.TextBoxLatDeg.Clear();
			this.Focus();
			this.TextBoxLatMin.Clear();
			this.Focus();
			this.TextBoxLatSec.Clear();
			this.Focus();
			this.TextBoxLonDeg.Clear();
			this.Focus();
			this.TextBoxLonMin.Clear();
			this.Focus();
			this.TextBoxLonSec.Clear();
			this.Focus();
			this.TextBoxH.Clear();
			this.Focus();
			this.TextBoxOutLatDeg.Clear();
			this.Focus();
			this.TextBoxOutLatMin.Clear();
			this.Focus();
			this.TextBoxOutLatSec.Clear();
			this.Focus();
			this.TextBoxOutLonDeg.Clear();
			this.Focus();
			this.TextBoxOutLonMin.Clear();
			this.Focus();
			this.TextBoxOutLonSec.Clear();
			this.Focus();
			this.TextBoxOutH.Clear();
			this.Focus();
		}

		/// <summary>
		/// Only configures and shows the dialog; the dialog result is ignored because the path is
		/// captured in OpenFileDialog1_FileOk, which fires only on confirmation.
		/// </summary>
		private void ButtonBrowseInput_Click(object sender, EventArgs e)
		{
			this.OpenFileDialog1.Title = "Please Select an Input File";
			this.OpenFileDialog1.InitialDirectory = "C:";
			// Filter order makes CSV the default type shown, with text and all files selectable.
			this.OpenFileDialog1.Filter = "comma delimited (*.csv)|*.csv|Text files (*.txt)|*.txt|All files (*.*)|*.*";
			this.OpenFileDialog1.ShowDialog();
		}

		/// <summary>
		/// Opening and immediately closing the file makes a file that cannot be read raise here,
		/// before TextBox1 is updated.
		/// </summary>
		private void OpenFileDialog1_FileOk(object sender, CancelEventArgs e)
		{
			Stream stream = this.OpenFileDialog1.OpenFile();
			this.TextBox1.Text = this.OpenFileDialog1.FileName.ToString();
			stream.Close();
		}

		/// <summary>
		/// Mirrors the input browse button; the path is stored in SaveFileDialog1_FileOk.
		/// </summary>
		private void ButtonBrowseOutput_Click(object sender, EventArgs e)
		{
			this.SaveFileDialog1.Title = "Please Specify an Output File";
			this.SaveFileDialog1.InitialDirectory = "C:";
			this.SaveFileDialog1.Filter = "comma delimited (*.csv)|*.csv|Text files (*.txt)|*.txt|All files (*.*)|*.*";
			this.SaveFileDialog1.ShowDialog();
		}

		/// <summary>
		/// SaveFileDialog.OpenFile creates the chosen file, or empties an existing one, as soon as
		/// the user confirms, before any batch run.
		/// </summary>
		private void SaveFileDialog1_FileOk(object sender, CancelEventArgs e)
		{
			Stream stream = this.SaveFileDialog1.OpenFile();
			this.TextBox2.Text = this.SaveFileDialog1.FileName.ToString();
			stream.Close();
		}

		/// <summary>
		/// Batch entry, checked in order: a model must be chosen, both paths must be non-empty, and
		/// the selection must be one of the eight known strings.
		/// </summary>
		private void ButtonBatchTrans_Click(object sender, EventArgs e)
		{
			if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(this.ComboBox1.SelectedItem, "", false)))
			{
				Interaction.MsgBox("Please chose one of the transformation model and then try again", MsgBoxStyle.Critical, "Chose Transformation Model");
			}
			else if (this.TextBox1.Text == "" || this.TextBox2.Text == "")
			{
				Interaction.MsgBox("Please choose the input and output files and then try again", MsgBoxStyle.Critical, "Choose Files");
			}
			else if (Operators.ConditionalCompareObjectEqual(this.ComboBox1.SelectedItem, "1. WGS84 to ONGD14", false)
				|| Operators.ConditionalCompareObjectEqual(this.ComboBox1.SelectedItem, "2. ONGD14 to WGS84", false)
				|| Operators.ConditionalCompareObjectEqual(this.ComboBox1.SelectedItem, "3. ONGD14 to ONGD17", false)
				|| Operators.ConditionalCompareObjectEqual(this.ComboBox1.SelectedItem, "4. ONGD17 to ONGD14", false)
				|| Operators.ConditionalCompareObjectEqual(this.ComboBox1.SelectedItem, "5. WGS84 to ONGD17", false)
				|| Operators.ConditionalCompareObjectEqual(this.ComboBox1.SelectedItem, "6. ONGD17 to WGS84", false)
				|| Operators.ConditionalCompareObjectEqual(this.ComboBox1.SelectedItem, "7. WGS84 to Clark1880", false)
				|| Operators.ConditionalCompareObjectEqual(this.ComboBox1.SelectedItem, "8. Clark1880 to WGS84", false))
			{
				// File existence is not checked here; a missing input file surfaces from Excel
				// inside Bursa_Wolf_Batch.
				this.Bursa_Wolf_Batch();
			}
		}

		/// <summary>
		/// Batch transformation: opens the input in a new Excel instance, reads the first sheet's
		/// used range, transforms each row with the same formulas and parameters as
		/// Bursa_Wolf_Interactive, buffers the results in the eight hidden list boxes, writes them
		/// to the output path and always quits Excel.
		/// </summary>
		private void Bursa_Wolf_Batch()
		{
			// Clearing the buffers first keeps rows from an earlier run out of this run's output
			// file.
			foreach (ListBox box in new[] { this.ListBoxOutput, this.ListBoxOutput2, this.ListBoxOutput3, this.ListBoxOutput4, this.ListBoxOutput5, this.ListBoxOutput6, this.ListBoxOutput7, this.ListBoxOutput8 }) box.Items.Clear();
			// A new Excel process is started on every run; the outer finally closes the workbook
			// and quits it whether the run succeeds or fails.
			Microsoft.Office.Interop.Excel.Application application = new Microsoft.Office.Interop.Excel.Application();
			try
			{
			// Excel opens the path with its own parsing, so CSV, text or workbook files are all
			// accepted; all optional arguments are left as Type.Missing.
			Microsoft.Office.Interop.Excel.Workbook workbook = application.Workbooks.Open(this.TextBox1.Text, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
			// Sheets are 1-based in Excel interop, so this is the first sheet.
			Microsoft.Office.Interop.Excel.Worksheet worksheet = (Microsoft.Office.Interop.Excel.Worksheet)workbook.Sheets[1];
			// For a multi-cell range Value2 is a 1-based two-dimensional object array; for a
			// single cell it is a scalar, so the cast to Array below throws InvalidCastException,
			// which the catch reports as an input error.
			object value = RuntimeHelpers.GetObjectValue(worksheet.UsedRange.Value2);
			checked
			{
				long rowCount = Information.UBound((Array)value, 1);
				// Row layout is fixed: column 1 name, 2 to 4 latitude DMS, 5 to 7 longitude DMS, 8
				// height in metres; further columns are ignored.
				for (long i = 1L; i <= rowCount; i += 1L)
				{
					string pointName = Conversions.ToString(NewLateBinding.LateIndexGet(value, new object[]
					{
						i,
						1
					}, null));
					double latDeg = Conversions.ToDouble(NewLateBinding.LateIndexGet(value, new object[]
					{
						i,
						2
					}, null));
					double latMin = Conversions.ToDouble(NewLateBinding.LateIndexGet(value, new object[]
					{
						i,
						3
					}, null));
					double latSec = Conversions.ToDouble(NewLateBinding.LateIndexGet(value, new object[]
					{
						i,
						4
					}, null));
					double lonDeg = Conversions.ToDouble(NewLateBinding.LateIndexGet(value, new object[]
					{
						i,
						5
					}, null));
					double lonMin = Conversions.ToDouble(NewLateBinding.LateIndexGet(value, new object[]
					{
						i,
						6
					}, null));
					double lonSec = Conversions.ToDouble(NewLateBinding.LateIndexGet(value, new object[]
					{
						i,
						7
					}, null));
					double height = Conversions.ToDouble(NewLateBinding.LateIndexGet(value, new object[]
					{
						i,
						8
					}, null));
					// Same DMS-to-radians rule as the interactive path: minutes and seconds are
					// added to the degrees.
					double lat = (latDeg + latMin / 60.0 + latSec / 3600.0) * 0.017453292519943295;
					double lon = (lonDeg + lonMin / 60.0 + lonSec / 3600.0) * 0.017453292519943295;
					// Declared inside the loop, so each row starts from zero before the model
					// lookup sets them.
					double sourceA = default(double);
					double sourceF = default(double);
					if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(this.ComboBox1.SelectedItem, "1. WGS84 to ONGD14", false)))
					{
						sourceA = 6378137.0;
						sourceF = 0.0033528106647474805;
					}
					else if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(this.ComboBox1.SelectedItem, "2. ONGD14 to WGS84", false)))
					{
						sourceA = 6378137.0;
						sourceF = 0.003352810681182319;
					}
					else if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(this.ComboBox1.SelectedItem, "3. ONGD14 to ONGD17", false)))
					{
						sourceA = 6378137.0;
						sourceF = 0.003352810681182319;
					}
					else if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(this.ComboBox1.SelectedItem, "4. ONGD17 to ONGD14", false)))
					{
						sourceA = 6378137.0;
						sourceF = 0.003352810681182319;
					}
					else if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(this.ComboBox1.SelectedItem, "5. WGS84 to ONGD17", false)))
					{
						sourceA = 6378137.0;
						sourceF = 0.0033528106647474805;
					}
					else if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(this.ComboBox1.SelectedItem, "6. ONGD17 to WGS84", false)))
					{
						sourceA = 6378137.0;
						sourceF = 0.003352810681182319;
					}
					else if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(this.ComboBox1.SelectedItem, "7. WGS84 to Clark1880", false)))
					{
						sourceA = 6378137.0;
						sourceF = 0.0033528106647474805;
					}
					else if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(this.ComboBox1.SelectedItem, "8. Clark1880 to WGS84", false)))
					{
						sourceA = 6378249.202;
						sourceF = 0.0034075497672643507;
					}
					// Geodetic to Cartesian on the source ellipsoid, identical to the interactive
					// formulas.
					double sourceE2 = 2.0 * sourceF - Math.Pow(sourceF, 2.0);
					double radius = sourceA / Math.Sqrt(1.0 - sourceE2 * Math.Pow(Math.Sin(lat), 2.0));
					double x = (radius + height) * Math.Cos(lat) * Math.Cos(lon);
					double y = (radius + height) * Math.Cos(lat) * Math.Sin(lon);
					double z = (radius * (1.0 - sourceE2) + height) * Math.Sin(lat);
					// Allocated per row and used only at indices 1 to 3, like Rotation in the
					// interactive method.
					double[,] array = new double[101, 101];
					double shiftX = default(double);
					double shiftY = default(double);
					double shiftZ = default(double);
					double rotX = default(double);
					double rotY = default(double);
					double rotZ = default(double);
					double scale = default(double);
					// Same parameter table as the interactive method; a change to one model's
					// values must be made in both places or the two tabs will disagree.
					if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(this.ComboBox1.SelectedItem, "1. WGS84 to ONGD14", false)))
					{
						shiftX = -0.819;
						shiftY = 0.5762;
						shiftZ = 1.6446;
						rotX = -1.832595714594046E-08;
						rotY = -1.6081269802403307E-07;
						rotZ = 1.5417075059283246E-08;
						scale = 0.9999999307;
					}
					else if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(this.ComboBox1.SelectedItem, "2. ONGD14 to WGS84", false)))
					{
						shiftX = 0.819;
						shiftY = -0.5762;
						shiftZ = -1.6446;
						rotX = 1.832595714594046E-08;
						rotY = 1.6081269802403307E-07;
						rotZ = -1.5417075059283246E-08;
						scale = 1.0000000693;
					}
					else if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(this.ComboBox1.SelectedItem, "3. ONGD14 to ONGD17", false)))
					{
						shiftX = -2.1846;
						shiftY = 1.499;
						shiftZ = 0.08878;
						rotX = -9.594462749157716E-08;
						rotY = -1.3977178426387924E-07;
						rotZ = 3.686523231156911E-07;
						scale = 0.99999992885;
					}
					else if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(this.ComboBox1.SelectedItem, "4. ONGD17 to ONGD14", false)))
					{
						shiftX = 2.1846;
						shiftY = -1.499;
						shiftZ = -0.08878;
						rotX = 9.594462749157716E-08;
						rotY = 1.3977178426387924E-07;
						rotZ = -3.686523231156911E-07;
						scale = 1.00000007115;
					}
					else if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(this.ComboBox1.SelectedItem, "5. WGS84 to ONGD17", false)))
					{
						shiftX = -1.16835;
						shiftY = 1.42001;
						shiftZ = 2.24431;
						rotX = -3.9754721850981955E-08;
						rotY = -2.670353755551324E-07;
						rotZ = 8.813912722571365E-08;
						scale = 0.99999976612;
					}
					else if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(this.ComboBox1.SelectedItem, "6. ONGD17 to WGS84", false)))
					{
						shiftX = 1.16835;
						shiftY = -1.42001;
						shiftZ = -2.24431;
						rotX = 3.9754721850981955E-08;
						rotY = 2.670353755551324E-07;
						rotZ = -8.813912722571365E-08;
						scale = 1.00000023388;
					}
					else if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(this.ComboBox1.SelectedItem, "7. WGS84 to Clark1880", false)))
					{
						shiftX = 333.102;
						shiftY = 11.02;
						shiftZ = -230.692;
						rotX = 0.0;
						rotY = 0.0;
						rotZ = -2.6858677933468294E-06;
						scale = 0.9999997737;
					}
					else if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(this.ComboBox1.SelectedItem, "8. Clark1880 to WGS84", false)))
					{
						shiftX = -333.102;
						shiftY = -11.02;
						shiftZ = 230.692;
						rotX = 0.0;
						rotY = 0.0;
						rotZ = 2.6858677933468294E-06;
						scale = 1.0000002263;
					}
					array[1, 1] = Math.Cos(rotZ) * Math.Cos(rotY);
					array[1, 2] = Math.Sin(rotZ) * Math.Cos(rotX) + Math.Cos(rotZ) * Math.Sin(rotY) * Math.Sin(rotX);
					array[1, 3] = Math.Sin(rotX) * Math.Sin(rotZ) - Math.Cos(rotX) * Math.Cos(rotZ) * Math.Sin(rotY);
					array[2, 1] = -Math.Sin(rotZ) * Math.Cos(rotY);
					array[2, 2] = Math.Cos(rotZ) * Math.Cos(rotX) - Math.Sin(rotX) * Math.Sin(rotZ) * Math.Sin(rotY);
					array[2, 3] = Math.Sin(rotX) * Math.Cos(rotZ) + Math.Cos(rotX) * Math.Sin(rotZ) * Math.Sin(rotY);
					array[3, 1] = Math.Sin(rotY);
					array[3, 2] = -Math.Cos(rotY) * Math.Sin(rotX);
					array[3, 3] = Math.Cos(rotY) * Math.Cos(rotX);
					// Rotation, scale and shift, in the same order as the interactive path.
					double outX = (array[1, 1] * x + array[1, 2] * y + array[1, 3] * z) * scale + shiftX;
					double outY = (array[2, 1] * x + array[2, 2] * y + array[2, 3] * z) * scale + shiftY;
					double outZ = (array[3, 1] * x + array[3, 2] * y + array[3, 3] * z) * scale + shiftZ;
					double targetA = default(double);
					double targetF = default(double);
					// Target ellipsoid table; it must match the one in Bursa_Wolf_Interactive.
					if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(this.ComboBox1.SelectedItem, "1. WGS84 to ONGD14", false)))
					{
						targetA = 6378137.0;
						targetF = 0.003352810681182319;
					}
					else if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(this.ComboBox1.SelectedItem, "2. ONGD14 to WGS84", false)))
					{
						targetA = 6378137.0;
						targetF = 0.0033528106647474805;
					}
					else if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(this.ComboBox1.SelectedItem, "3. ONGD14 to ONGD17", false)))
					{
						targetA = 6378137.0;
						targetF = 0.003352810681182319;
					}
					else if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(this.ComboBox1.SelectedItem, "4. ONGD17 to ONGD14", false)))
					{
						targetA = 6378137.0;
						targetF = 0.003352810681182319;
					}
					else if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(this.ComboBox1.SelectedItem, "5. WGS84 to ONGD17", false)))
					{
						targetA = 6378137.0;
						targetF = 0.003352810681182319;
					}
					else if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(this.ComboBox1.SelectedItem, "6. ONGD17 to WGS84", false)))
					{
						targetA = 6378137.0;
						targetF = 0.0033528106647474805;
					}
					else if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(this.ComboBox1.SelectedItem, "7. WGS84 to Clark1880", false)))
					{
						targetA = 6378249.202;
						targetF = 0.0034075497672643507;
					}
					else if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(this.ComboBox1.SelectedItem, "8. Clark1880 to WGS84", false)))
					{
						targetA = 6378137.0;
						targetF = 0.0033528106643315515;
					}
					// Back to geodetic with the same closed-form latitude, quadrant-corrected
					// longitude and height formulas as the interactive path.
					double targetB = (1.0 - targetF) * targetA;
					double targetE2 = 2.0 * targetF - Math.Pow(targetF, 2.0);
					double secondE2 = (Math.Pow(targetA, 2.0) - Math.Pow(targetB, 2.0)) / Math.Pow(targetB, 2.0);
					double p = Math.Sqrt(Math.Pow(outX, 2.0) + Math.Pow(outY, 2.0));
					double thetaNumerator = outZ * targetA;
					double thetaDenominator = p * targetB;
					double theta = Math.Atan(thetaNumerator / thetaDenominator);
					double latNumerator = outZ + secondE2 * targetB * Math.Pow(Math.Sin(theta), 3.0);
					double latDenominator = p - targetE2 * targetA * Math.Pow(Math.Cos(theta), 3.0);
					double outLat = Math.Atan(latNumerator / latDenominator);
					double outLon = Math.Atan(outY / outX);
					double outHeight = p * Math.Cos(outLat) + outZ * Math.Sin(outLat) - targetA * Math.Sqrt(1.0 - targetE2 * Math.Pow(Math.Sin(outLat), 2.0));
					double latDegrees = outLat * 57.29577951308232;
					// DMS split by truncation toward zero, as in the interactive path.
					int outLatDeg = (int)Math.Round(Conversion.Fix(latDegrees));
					double latMinutes = (latDegrees - (double)outLatDeg) * 60.0;
					int outLatMin = (int)Math.Round(Conversion.Fix(latMinutes));
					double outLatSec = (latMinutes - (double)outLatMin) * 60.0;
					double lonDegrees = outLon * 57.29577951308232;
					if (outX < 0.0 & outY > 0.0)
					{
						lonDegrees += 180.0;
					}
					if (outX < 0.0 & outY < 0.0)
					{
						lonDegrees += 180.0;
					}
					if (outX > 0.0 & outY < 0.0)
					{
						lonDegrees += 360.0;
					}
					int outLonDeg = (int)Math.Round(Conversion.Fix(lonDegrees));
					double lonMinutes = (lonDegrees - (double)outLonDeg) * 60.0;
					int outLonMin = (int)Math.Round(Conversion.Fix(lonMinutes));
					double outLonSec = (lonMinutes - (double)outLonMin) * 60.0;
					// One item per buffer per row keeps the eight lists index-aligned. Seconds and
					// height use default ToString, so unlike the Interactive tab they keep full
					// precision with no "N" rounding or group separators.
					this.ListBoxOutput.Items.Add(pointName.ToString());
					this.ListBoxOutput2.Items.Add(outLatDeg.ToString());
					this.ListBoxOutput3.Items.Add(outLatMin.ToString());
					this.ListBoxOutput4.Items.Add(outLatSec.ToString());
					this.ListBoxOutput5.Items.Add(outLonDeg.ToString());
					this.ListBoxOutput6.Items.Add(outLonMin.ToString());
					this.ListBoxOutput7.Items.Add(outLonSec.ToString());
					this.ListBoxOutput8.Items.Add(outHeight.ToString());
				}
				// The StreamWriter overwrites the output path, which the save dialog has already
				// created, and writes UTF-8 text.
				StreamWriter streamWriter = new StreamWriter(this.TextBox2.Text);
				try
				{
					// Rows are read back by index from all eight buffers; their counts are equal
					// because each loop iteration added one item to each.
					for (int row = 0; row < this.ListBoxOutput.Items.Count; row++)
					{
						// Each output line is name, lat deg, lat min, lat sec, lon deg, lon min,
						// lon sec, height, separated by comma and space and ended by CRLF.
						streamWriter.Write(string.Format("{0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}\r\n", new object[]
						{
							RuntimeHelpers.GetObjectValue(this.ListBoxOutput.Items[row]),
							RuntimeHelpers.GetObjectValue(this.ListBoxOutput2.Items[row]),
							RuntimeHelpers.GetObjectValue(this.ListBoxOutput3.Items[row]),
							RuntimeHelpers.GetObjectValue(this.ListBoxOutput4.Items[row]),
							RuntimeHelpers.GetObjectValue(this.ListBoxOutput5.Items[row]),
							RuntimeHelpers.GetObjectValue(this.ListBoxOutput6.Items[row]),
							RuntimeHelpers.GetObjectValue(this.ListBoxOutput7.Items[row]),
							RuntimeHelpers.GetObjectValue(this.ListBoxOutput8.Items[row])
						}));
					}
					streamWriter.Close();
				}
				finally
				{
					// Disposing in finally releases the output file even if a write throws.
					if (streamWriter != null)
					{
						((IDisposable)streamWriter).Dispose();
					}
				}
			}
			}
			catch (InvalidCastException ex)
			{
				// Only cast failures from reading the sheet are handled here; any other exception
				// propagates after the finally below has quit Excel.
				ProjectData.SetProjectError(ex);
				MessageBox.Show("Please enter numerical input.", "Input error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				ProjectData.ClearProjectError();
				// The early return skips the completion message, so it appears only after the
				// output file was written.
				return;
			}
			finally
			{
				// Closes the input workbook without saving so the source file is never modified,
				// then quits the Excel process started above; this runs on success and on failure.
				if (application.ActiveWorkbook != null) ((Microsoft.Office.Interop.Excel._Workbook)application.ActiveWorkbook).Close(false, this.TextBox1.Text, Type.Missing);
				((Microsoft.Office.Interop.Excel._Application)application).Quit();
			}
			// Reached only when every row was read and the output file was written.
			Interaction.MsgBox("TRANSFORMATION DONE", MsgBoxStyle.OkOnly, null);
		}

		/// <summary>
		/// Clears only the two path boxes; the hidden buffers keep their last contents until the
		/// next batch run clears them.
		/// </summary>
		private void ButtonBatchReset_Click(object sender, EventArgs e)
		{
			this.TextBox1.Clear();
			this.Focus();
			this.TextBox2.Clear();
			this.Focus();
		}

		/// <summary>
		/// Shows the project's default Form2 instance via My.MyProject.Forms; this form stays open
		/// alongside it.
		/// </summary>
		private void ButtonFurther_Click(object sender, EventArgs e)
		{
			My.MyProject.Forms.Form2.Show();
		}
	}
}
