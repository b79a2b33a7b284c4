/*
 * Exposes the form's controls as internal virtual properties over backing fields. Each getter
 * returns its field, and each setter stores into it while holding the form instance's lock through
 * MethodImplOptions.Synchronized. Most setters only store the control. The setters for the four
 * radio buttons, the combo box and the six buttons also move an event handler: they detach it from
 * the control being replaced and attach it to the new one, so the form's handler follows whichever
 * control the property currently holds. The order of steps in those setters matters, because the
 * detach needs the old field value before it is overwritten.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace WindowsApplication1
{
	public partial class Form2 : Form
	{
		/// <summary>
		/// This is the plain pattern used by most properties here. No event is wired, so replacing
		/// the control through this setter leaves handlers on the old control untouched and adds
		/// none to the new one.
		/// </summary>
		internal virtual PictureBox PictureBox1 { [DebuggerNonUserCode()] get { return _PictureBox1; } [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()] set { _PictureBox1 = value; } }
		internal virtual SplitContainer SplitContainer1 { [DebuggerNonUserCode()] get { return _SplitContainer1; } [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()] set { _SplitContainer1 = value; } }
		/// <summary>
		/// DebuggerNonUserCode on both accessors makes the debugger step over them. Synchronized on
		/// the setter locks the form instance, so concurrent assignments to any synchronized setter
		/// of the same form run one at a time.
		/// </summary>
		internal virtual TabControl TabControl1 { [DebuggerNonUserCode()] get { return _TabControl1; } [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()] set { _TabControl1 = value; } }
		internal virtual TabPage TabPage1 { [DebuggerNonUserCode()] get { return _TabPage1; } [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()] set { _TabPage1 = value; } }
		internal virtual TabPage TabPage2 { [DebuggerNonUserCode()] get { return _TabPage2; } [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()] set { _TabPage2 = value; } }
		internal virtual TabControl TabControl2 { [DebuggerNonUserCode()] get { return _TabControl2; } [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()] set { _TabControl2 = value; } }
		internal virtual TabPage TabPage3 { [DebuggerNonUserCode()] get { return _TabPage3; } [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()] set { _TabPage3 = value; } }
		internal virtual TabPage TabPage4 { [DebuggerNonUserCode()] get { return _TabPage4; } [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()] set { _TabPage4 = value; } }
		internal virtual GroupBox GroupBox1 { [DebuggerNonUserCode()] get { return _GroupBox1; } [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()] set { _GroupBox1 = value; } }
		/// <summary>
		/// Because each property is virtual, a subclass can override it and decide for itself
		/// whether to store into the backing field.
		/// </summary>
		internal virtual Label Label11 { [DebuggerNonUserCode()] get { return _Label11; } [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()] set { _Label11 = value; } }
		internal virtual Label Label6 { [DebuggerNonUserCode()] get { return _Label6; } [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()] set { _Label6 = value; } }
		internal virtual Label Label7 { [DebuggerNonUserCode()] get { return _Label7; } [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()] set { _Label7 = value; } }
		internal virtual Label Label5 { [DebuggerNonUserCode()] get { return _Label5; } [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()] set { _Label5 = value; } }
		internal virtual Label Label1 { [DebuggerNonUserCode()] get { return _Label1; } [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()] set { _Label1 = value; } }
		internal virtual Label Label4 { [DebuggerNonUserCode()] get { return _Label4; } [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()] set { _Label4 = value; } }
		internal virtual Label Label10 { [DebuggerNonUserCode()] get { return _Label10; } [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()] set { _Label10 = value; } }
		internal virtual Label Label9 { [DebuggerNonUserCode()] get { return _Label9; } [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()] set { _Label9 = value; } }
		internal virtual Label Label2 { [DebuggerNonUserCode()] get { return _Label2; } [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()] set { _Label2 = value; } }
		internal virtual Label Label3 { [DebuggerNonUserCode()] get { return _Label3; } [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()] set { _Label3 = value; } }
		/// <summary>
		/// Like the labels above, these text boxes are stored without any handler, so assigning one
		/// wires no event to the form.
		/// </summary>
		internal virtual TextBox TextBoxH { [DebuggerNonUserCode()] get { return _TextBoxH; } [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()] set { _TextBoxH = value; } }
		internal virtual TextBox TextBoxLonSec { [DebuggerNonUserCode()] get { return _TextBoxLonSec; } [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()] set { _TextBoxLonSec = value; } }
		internal virtual TextBox TextBoxLonMin { [DebuggerNonUserCode()] get { return _TextBoxLonMin; } [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()] set { _TextBoxLonMin = value; } }
		internal virtual TextBox TextBoxLonDeg { [DebuggerNonUserCode()] get { return _TextBoxLonDeg; } [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()] set { _TextBoxLonDeg = value; } }
		internal virtual TextBox TextBoxLatSec { [DebuggerNonUserCode()] get { return _TextBoxLatSec; } [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()] set { _TextBoxLatSec = value; } }
		internal virtual TextBox TextBoxLatMin { [DebuggerNonUserCode()] get { return _TextBoxLatMin; } [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()] set { _TextBoxLatMin = value; } }
		internal virtual TextBox TextBoxLatDeg { [DebuggerNonUserCode()] get { return _TextBoxLatDeg; } [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()] set { _TextBoxLatDeg = value; } }
		/// <summary>
		/// A group box assigned here is only stored. This setter neither adds it to a Controls
		/// collection nor removes the previous one.
		/// </summary>
		internal virtual GroupBox GroupBox2 { [DebuggerNonUserCode()] get { return _GroupBox2; } [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()] set { _GroupBox2 = value; } }
		internal virtual Label Label8 { [DebuggerNonUserCode()] get { return _Label8; } [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()] set { _Label8 = value; } }
		internal virtual Label Label13 { [DebuggerNonUserCode()] get { return _Label13; } [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()] set { _Label13 = value; } }
		internal virtual TextBox TextBoxZ { [DebuggerNonUserCode()] get { return _TextBoxZ; } [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()] set { _TextBoxZ = value; } }
		internal virtual Label Label12 { [DebuggerNonUserCode()] get { return _Label12; } [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()] set { _Label12 = value; } }
		internal virtual Label Label14 { [DebuggerNonUserCode()] get { return _Label14; } [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()] set { _Label14 = value; } }
		internal virtual Label Label18 { [DebuggerNonUserCode()] get { return _Label18; } [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()] set { _Label18 = value; } }
		internal virtual Label Label19 { [DebuggerNonUserCode()] get { return _Label19; } [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()] set { _Label19 = value; } }
		internal virtual TextBox TextBoxY { [DebuggerNonUserCode()] get { return _TextBoxY; } [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()] set { _TextBoxY = value; } }
		internal virtual TextBox TextBoxX { [DebuggerNonUserCode()] get { return _TextBoxX; } [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()] set { _TextBoxX = value; } }
		/// <summary>
		/// This is the first property that wires an event: the setter keeps
		/// RadioButton1_CheckedChanged subscribed to exactly the control currently stored.
		/// </summary>
		internal virtual RadioButton RadioButton1 {
			[DebuggerNonUserCode()]
			get { return _RadioButton1; }
			// Synchronized makes the detach, store and attach run as one step under the form's
			// lock, so two threads assigning at once cannot leave the handler on both controls or
			// on neither.
			[MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()]
			set {
				// On the first assignment the field is still null, so nothing is detached. On
				// later assignments the handler is removed from the outgoing control, so that
				// control's CheckedChanged no longer runs it.
				if (_RadioButton1 != null) {
					_RadioButton1.CheckedChanged -= RadioButton1_CheckedChanged;
				}

				// The field may be overwritten only after the detach above, because that step
				// needs the old reference.
				_RadioButton1 = value;
				// Assigning null stores null and attaches nothing, which unhooks the handler
				// entirely. Assigning the control already stored removes and then re-adds the
				// handler, so it stays subscribed once rather than twice.
				if (_RadioButton1 != null) {
					_RadioButton1.CheckedChanged += RadioButton1_CheckedChanged;
				}
			}
		}
		/// <summary>
		/// This uses the same detach, store and attach sequence as RadioButton1, with
		/// RadioButton2_CheckedChanged. Each radio button property wires its own handler, so no
		/// handler is shared between them.
		/// </summary>
		internal virtual RadioButton RadioButton2 {
			[DebuggerNonUserCode()]
			get { return _RadioButton2; }
			[MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()]
			set {
				if (_RadioButton2 != null) {
					_RadioButton2.CheckedChanged -= RadioButton2_CheckedChanged;
				}

				_RadioButton2 = value;
				if (_RadioButton2 != null) {
					_RadioButton2.CheckedChanged += RadioButton2_CheckedChanged;
				}
			}
		}
		/// <summary>
		/// Example: assigning control A and then control B leaves RadioButton3_CheckedChanged
		/// attached to B only, so toggling A afterwards runs no handler through this property's
		/// wiring.
		/// </summary>
		internal virtual RadioButton RadioButton3 {
			[DebuggerNonUserCode()]
			get { return _RadioButton3; }
			[MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()]
			set {
				if (_RadioButton3 != null) {
					_RadioButton3.CheckedChanged -= RadioButton3_CheckedChanged;
				}

				_RadioButton3 = value;
				if (_RadioButton3 != null) {
					_RadioButton3.CheckedChanged += RadioButton3_CheckedChanged;
				}
			}
		}
		/// <summary>
		/// RadioButton4_CheckedChanged is moved the same way. CheckedChanged is raised both on
		/// checking and on unchecking, so the handler runs when this button loses the selection as
		/// well as when it gains it.
		/// </summary>
		internal virtual RadioButton RadioButton4 {
			[DebuggerNonUserCode()]
			get { return _RadioButton4; }
			[MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()]
			set {
				if (_RadioButton4 != null) {
					_RadioButton4.CheckedChanged -= RadioButton4_CheckedChanged;
				}

				_RadioButton4 = value;
				if (_RadioButton4 != null) {
					_RadioButton4.CheckedChanged += RadioButton4_CheckedChanged;
				}
			}
		}
		/// <summary>
		/// The group boxes, labels and text boxes from here on are plain properties again, stored
		/// without event wiring.
		/// </summary>
		internal virtual GroupBox GroupBox4 { [DebuggerNonUserCode()] get { return _GroupBox4; } [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()] set { _GroupBox4 = value; } }
		internal virtual Label Label17 { [DebuggerNonUserCode()] get { return _Label17; } [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()] set { _Label17 = value; } }
		internal virtual Label Label20 { [DebuggerNonUserCode()] get { return _Label20; } [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()] set { _Label20 = value; } }
		internal virtual Label Label21 { [DebuggerNonUserCode()] get { return _Label21; } [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()] set { _Label21 = value; } }
		internal virtual Label Label22 { [DebuggerNonUserCode()] get { return _Label22; } [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()] set { _Label22 = value; } }
		internal virtual TextBox TextBoxEast { [DebuggerNonUserCode()] get { return _TextBoxEast; } [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()] set { _TextBoxEast = value; } }
		internal virtual TextBox TextBoxNorth { [DebuggerNonUserCode()] get { return _TextBoxNorth; } [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()] set { _TextBoxNorth = value; } }
		internal virtual GroupBox GroupBox3 { [DebuggerNonUserCode()] get { return _GroupBox3; } [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()] set { _GroupBox3 = value; } }
		internal virtual Label Label23 { [DebuggerNonUserCode()] get { return _Label23; } [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()] set { _Label23 = value; } }
		internal virtual Label Label24 { [DebuggerNonUserCode()] get { return _Label24; } [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()] set { _Label24 = value; } }
		internal virtual Label Label25 { [DebuggerNonUserCode()] get { return _Label25; } [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()] set { _Label25 = value; } }
		internal virtual Label Label26 { [DebuggerNonUserCode()] get { return _Label26; } [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()] set { _Label26 = value; } }
		internal virtual Label Label27 { [DebuggerNonUserCode()] get { return _Label27; } [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()] set { _Label27 = value; } }
		internal virtual Label Label28 { [DebuggerNonUserCode()] get { return _Label28; } [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()] set { _Label28 = value; } }
		internal virtual Label Label29 { [DebuggerNonUserCode()] get { return _Label29; } [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()] set { _Label29 = value; } }
		internal virtual Label Label30 { [DebuggerNonUserCode()] get { return _Label30; } [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()] set { _Label30 = value; } }
		internal virtual Label Label31 { [DebuggerNonUserCode()] get { return _Label31; } [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()] set { _Label31 = value; } }
		internal virtual Label Label32 { [DebuggerNonUserCode()] get { return _Label32; } [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()] set { _Label32 = value; } }
		/// <summary>
		/// These text boxes are separate controls from the similarly named ones above (for example
		/// TextBoxLatD versus TextBoxLatDeg), and each has its own backing field.
		/// </summary>
		internal virtual TextBox TextBoxHH { [DebuggerNonUserCode()] get { return _TextBoxHH; } [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()] set { _TextBoxHH = value; } }
		internal virtual TextBox TextBoxLonS { [DebuggerNonUserCode()] get { return _TextBoxLonS; } [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()] set { _TextBoxLonS = value; } }
		internal virtual TextBox TextBoxLonM { [DebuggerNonUserCode()] get { return _TextBoxLonM; } [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()] set { _TextBoxLonM = value; } }
		internal virtual TextBox TextBoxLonD { [DebuggerNonUserCode()] get { return _TextBoxLonD; } [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()] set { _TextBoxLonD = value; } }
		internal virtual TextBox TextBoxLatS { [DebuggerNonUserCode()] get { return _TextBoxLatS; } [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()] set { _TextBoxLatS = value; } }
		internal virtual TextBox TextBoxLatM { [DebuggerNonUserCode()] get { return _TextBoxLatM; } [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()] set { _TextBoxLatM = value; } }
		internal virtual TextBox TextBoxLatD { [DebuggerNonUserCode()] get { return _TextBoxLatD; } [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()] set { _TextBoxLatD = value; } }
		/// <summary>
		/// This moves ComboBox1_SelectedIndexChanged to the stored combo box, in the same order as
		/// the radio button setters.
		/// </summary>
		internal virtual ComboBox ComboBox1 {
			[DebuggerNonUserCode()]
			get { return _ComboBox1; }
			[MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()]
			set {
				// The handler must be detached from the old combo box here; otherwise changing the
				// selection in a replaced combo box would still run the form's handler.
				if (_ComboBox1 != null) {
					_ComboBox1.SelectedIndexChanged -= ComboBox1_SelectedIndexChanged;
				}

				// If the value is null, the field becomes null and the handler runs for no combo
				// box until one is assigned again.
				_ComboBox1 = value;
				if (_ComboBox1 != null) {
					_ComboBox1.SelectedIndexChanged += ComboBox1_SelectedIndexChanged;
				}
			}
		}
		/// <summary>
		/// This is a plain property; the setter wires no handler to the rich text box.
		/// </summary>
		internal virtual RichTextBox RichTextBox1 { [DebuggerNonUserCode()] get { return _RichTextBox1; } [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()] set { _RichTextBox1 = value; } }
		/// <summary>
		/// This moves ButtonConvert1_Click onto whichever button is stored, so clicks on a button
		/// that has been replaced no longer run it.
		/// </summary>
		internal virtual Button ButtonConvert1 {
			[DebuggerNonUserCode()]
			get { return _ButtonConvert1; }
			[MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()]
			set {
				// Removing a delegate that was never added to a .NET event does nothing, so this
				// detach is harmless even if the handler is already gone.
				if (_ButtonConvert1 != null) {
					_ButtonConvert1.Click -= ButtonConvert1_Click;
				}

				_ButtonConvert1 = value;
				// Without the detach above, assigning the same button twice would add a second
				// subscription, and the handler would then run twice per click.
				if (_ButtonConvert1 != null) {
					_ButtonConvert1.Click += ButtonConvert1_Click;
				}
			}
		}
		/// <summary>
		/// ButtonConvert2_Click is wired the same way. Each Convert and Reset button property has
		/// its own handler, and none is shared.
		/// </summary>
		internal virtual Button ButtonConvert2 {
			[DebuggerNonUserCode()]
			get { return _ButtonConvert2; }
			[MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()]
			set {
				if (_ButtonConvert2 != null) {
					_ButtonConvert2.Click -= ButtonConvert2_Click;
				}

				_ButtonConvert2 = value;
				if (_ButtonConvert2 != null) {
					_ButtonConvert2.Click += ButtonConvert2_Click;
				}
			}
		}
		/// <summary>
		/// ButtonReset1_Click follows the button to whatever ButtonReset1 currently holds.
		/// </summary>
		internal virtual Button ButtonReset1 {
			[DebuggerNonUserCode()]
			get { return _ButtonReset1; }
			[MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()]
			set {
				if (_ButtonReset1 != null) {
					_ButtonReset1.Click -= ButtonReset1_Click;
				}

				_ButtonReset1 = value;
				if (_ButtonReset1 != null) {
					_ButtonReset1.Click += ButtonReset1_Click;
				}
			}
		}
		/// <summary>
		/// Example: assigning button P, then null, then button Q means only clicks on Q run
		/// ButtonReset2_Click. Between the second and third assignments, no button runs it through
		/// this property.
		/// </summary>
		internal virtual Button ButtonReset2 {
			[DebuggerNonUserCode()]
			get { return _ButtonReset2; }
			[MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()]
			set {
				if (_ButtonReset2 != null) {
					_ButtonReset2.Click -= ButtonReset2_Click;
				}

				_ButtonReset2 = value;
				if (_ButtonReset2 != null) {
					_ButtonReset2.Click += ButtonReset2_Click;
				}
			}
		}
		/// <summary>
		/// ButtonReset3_Click is moved the same way. The getters carry no Synchronized attribute,
		/// so a read on another thread is not blocked while this setter holds the lock.
		/// </summary>
		internal virtual Button ButtonReset3 {
			[DebuggerNonUserCode()]
			get { return _ButtonReset3; }
			[MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()]
			set {
				if (_ButtonReset3 != null) {
					_ButtonReset3.Click -= ButtonReset3_Click;
				}

				_ButtonReset3 = value;
				if (_ButtonReset3 != null) {
					_ButtonReset3.Click += ButtonReset3_Click;
				}
			}
		}
		/// <summary>
		/// ButtonBatchConvert1_Click is attached only while its button is stored in this property,
		/// like the other wired handlers.
		/// </summary>
		internal virtual Button ButtonBatchConvert1 {
			[DebuggerNonUserCode()]
			get { return _ButtonBatchConvert1; }
			[MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()]
			set {
				if (_ButtonBatchConvert1 != null) {
					_ButtonBatchConvert1.Click -= ButtonBatchConvert1_Click;
				}

				_ButtonBatchConvert1 = value;
				if (_ButtonBatchConvert1 != null) {
					_ButtonBatchConvert1.Click += ButtonBatchConvert1_Click;
				}
			}
		}
		/// <summary>
		/// This is a plain property like the other group boxes: assigning it wires no event and
		/// only replaces the stored reference.
		/// </summary>
		internal virtual GroupBox GroupBox6 { [DebuggerNonUserCode()] get { return _GroupBox6; } [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()] set { _GroupBox6 = value; } }
	}
}
