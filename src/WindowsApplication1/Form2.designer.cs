namespace WindowsApplication1
{
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public partial class Form2 : global::System.Windows.Forms.Form
    {
        private global::System.ComponentModel.IContainer components;
        private global::System.Windows.Forms.PictureBox _PictureBox1;
        private global::System.Windows.Forms.SplitContainer _SplitContainer1;
        private global::System.Windows.Forms.TabControl _TabControl1;
        private global::System.Windows.Forms.TabPage _TabPage1;
        private global::System.Windows.Forms.TabPage _TabPage2;
        private global::System.Windows.Forms.TabControl _TabControl2;
        private global::System.Windows.Forms.TabPage _TabPage3;
        private global::System.Windows.Forms.TabPage _TabPage4;
        private global::System.Windows.Forms.GroupBox _GroupBox1;
        private global::System.Windows.Forms.Label _Label11;
        private global::System.Windows.Forms.Label _Label6;
        private global::System.Windows.Forms.Label _Label7;
        private global::System.Windows.Forms.Label _Label5;
        private global::System.Windows.Forms.Label _Label1;
        private global::System.Windows.Forms.Label _Label4;
        private global::System.Windows.Forms.Label _Label10;
        private global::System.Windows.Forms.Label _Label9;
        private global::System.Windows.Forms.Label _Label2;
        private global::System.Windows.Forms.Label _Label3;
        private global::System.Windows.Forms.TextBox _TextBoxH;
        private global::System.Windows.Forms.TextBox _TextBoxLonSec;
        private global::System.Windows.Forms.TextBox _TextBoxLonMin;
        private global::System.Windows.Forms.TextBox _TextBoxLonDeg;
        private global::System.Windows.Forms.TextBox _TextBoxLatSec;
        private global::System.Windows.Forms.TextBox _TextBoxLatMin;
        private global::System.Windows.Forms.TextBox _TextBoxLatDeg;
        private global::System.Windows.Forms.GroupBox _GroupBox2;
        private global::System.Windows.Forms.Label _Label8;
        private global::System.Windows.Forms.Label _Label13;
        private global::System.Windows.Forms.TextBox _TextBoxZ;
        private global::System.Windows.Forms.Label _Label12;
        private global::System.Windows.Forms.Label _Label14;
        private global::System.Windows.Forms.Label _Label18;
        private global::System.Windows.Forms.Label _Label19;
        private global::System.Windows.Forms.TextBox _TextBoxY;
        private global::System.Windows.Forms.TextBox _TextBoxX;
        private global::System.Windows.Forms.RadioButton _RadioButton1;
        private global::System.Windows.Forms.RadioButton _RadioButton2;
        private global::System.Windows.Forms.RadioButton _RadioButton3;
        private global::System.Windows.Forms.RadioButton _RadioButton4;
        private global::System.Windows.Forms.GroupBox _GroupBox4;
        private global::System.Windows.Forms.Label _Label17;
        private global::System.Windows.Forms.Label _Label20;
        private global::System.Windows.Forms.Label _Label21;
        private global::System.Windows.Forms.Label _Label22;
        private global::System.Windows.Forms.TextBox _TextBoxEast;
        private global::System.Windows.Forms.TextBox _TextBoxNorth;
        private global::System.Windows.Forms.GroupBox _GroupBox3;
        private global::System.Windows.Forms.Label _Label23;
        private global::System.Windows.Forms.Label _Label24;
        private global::System.Windows.Forms.Label _Label25;
        private global::System.Windows.Forms.Label _Label26;
        private global::System.Windows.Forms.Label _Label27;
        private global::System.Windows.Forms.Label _Label28;
        private global::System.Windows.Forms.Label _Label29;
        private global::System.Windows.Forms.Label _Label30;
        private global::System.Windows.Forms.Label _Label31;
        private global::System.Windows.Forms.Label _Label32;
        private global::System.Windows.Forms.TextBox _TextBoxHH;
        private global::System.Windows.Forms.TextBox _TextBoxLonS;
        private global::System.Windows.Forms.TextBox _TextBoxLonM;
        private global::System.Windows.Forms.TextBox _TextBoxLonD;
        private global::System.Windows.Forms.TextBox _TextBoxLatS;
        private global::System.Windows.Forms.TextBox _TextBoxLatM;
        private global::System.Windows.Forms.TextBox _TextBoxLatD;
        private global::System.Windows.Forms.ComboBox _ComboBox1;
        private global::System.Windows.Forms.RichTextBox _RichTextBox1;
        private global::System.Windows.Forms.Button _ButtonConvert1;
        private global::System.Windows.Forms.Button _ButtonConvert2;
        private global::System.Windows.Forms.Button _ButtonReset1;
        private global::System.Windows.Forms.Button _Button1;
        private global::System.Windows.Forms.Button _ButtonReset2;
        private global::System.Windows.Forms.Button _ButtonReset3;
        private global::System.Windows.Forms.Button _ButtonBatchConvert1;
        private global::System.Windows.Forms.GroupBox _GroupBox6;
        private global::System.Windows.Forms.GroupBox _GroupBox5;
        private global::System.Windows.Forms.Button _ButtonBrowse1;
        private global::System.Windows.Forms.TextBox _TextBox1;
        private global::System.Windows.Forms.Label _Label16;
        private global::System.Windows.Forms.RichTextBox _RichTextBox3;
        private global::System.Windows.Forms.TextBox _TextBox2;
        private global::System.Windows.Forms.Button _ButtonBrowse2;
        private global::System.Windows.Forms.Label _Label15;
        private global::System.Windows.Forms.RichTextBox _RichTextBox2;
        private global::System.Windows.Forms.OpenFileDialog _OpenFileDialog1;
        private global::System.Windows.Forms.SaveFileDialog _SaveFileDialog1;
        private global::System.Windows.Forms.ListBox _ListBoxOutput44;
        private global::System.Windows.Forms.ListBox _ListBoxOutput33;
        private global::System.Windows.Forms.ListBox _ListBoxOutput22;
        private global::System.Windows.Forms.ListBox _ListBoxOutput11;
        private global::System.Windows.Forms.ListBox _ListBoxOutput7;
        private global::System.Windows.Forms.ListBox _ListBoxOutput8;
        private global::System.Windows.Forms.ListBox _ListBoxOutput6;
        private global::System.Windows.Forms.ListBox _ListBoxOutput;
        private global::System.Windows.Forms.ListBox _ListBoxOutput2;
        private global::System.Windows.Forms.ListBox _ListBoxOutput5;
        private global::System.Windows.Forms.ListBox _ListBoxOutput3;
        private global::System.Windows.Forms.ListBox _ListBoxOutput4;
        private global::System.Windows.Forms.Label _Label33;
        private global::System.Windows.Forms.TextBox _TextBoxZone;
        private global::System.Windows.Forms.GroupBox _GroupBox8;
        private global::System.Windows.Forms.ListBox _ListBox700;
        private global::System.Windows.Forms.ListBox _ListBox800;
        private global::System.Windows.Forms.Label _Label35;
        private global::System.Windows.Forms.RichTextBox _RichTextBox5;
        private global::System.Windows.Forms.TextBox _TextBox4;
        private global::System.Windows.Forms.Button _ButtonBrowse4;
        private global::System.Windows.Forms.ListBox _ListBox600;
        private global::System.Windows.Forms.ListBox _ListBox200;
        private global::System.Windows.Forms.ListBox _ListBox500;
        private global::System.Windows.Forms.ListBox _ListBox300;
        private global::System.Windows.Forms.ListBox _ListBox400;
        private global::System.Windows.Forms.GroupBox _GroupBox7;
        private global::System.Windows.Forms.ListBox _ListBox444;
        private global::System.Windows.Forms.Label _Label34;
        private global::System.Windows.Forms.ListBox _ListBox333;
        private global::System.Windows.Forms.RichTextBox _RichTextBox4;
        private global::System.Windows.Forms.ListBox _ListBox222;
        private global::System.Windows.Forms.TextBox _TextBox3;
        private global::System.Windows.Forms.Button _ButtonBrowse3;
        private global::System.Windows.Forms.ListBox _ListBox100;
        private global::System.Windows.Forms.ListBox _ListBox111;
        private global::System.Windows.Forms.Button _ButtonReset4;
        private global::System.Windows.Forms.Button _ButtonBatchConvert2;
        private global::System.Windows.Forms.OpenFileDialog _OpenFileDialog2;
        private global::System.Windows.Forms.SaveFileDialog _SaveFileDialog2;

        [global::System.Diagnostics.DebuggerNonUserCode()]
        public Form2()
        {
            InitializeComponent();
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components != null)
                {
                    components.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }
    }
}
