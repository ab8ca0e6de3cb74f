/*
 * Builds a fixed dialog with an icon, the message and three buttons, shows it modally and returns
 * which button closed it. Each button records its ButtonPressed in mPressed and sets DialogResult,
 * which closes the modal dialog. ShowBox reads mPressed before the using block disposes the form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Velteto.BodeAnalyzer.UI
{
    /// <summary>
    /// Message box for a measurement that needs a calibration: it offers the user calibration, the
    /// probe calibration or cancel, and tells which the user chose.
    /// </summary>
    public class formCalError : Form
    {
        public enum ErrorType
        {
            Calibration
        }

        public enum DialogIcon
        {
            Information,
            Warning,
            Error
        }

        public enum ButtonPressed
        {
            UserCal,
            ProbeCal,
            Cancel
        }

        /// <summary>
        /// Stays Cancel when the dialog closes without a button, for example by the title bar's
        /// close box.
        /// </summary>
        private ButtonPressed mPressed = ButtonPressed.Cancel;

        private formCalError(ErrorType type, DialogIcon icon, string message)
        {
            // The title is the enum name, e.g. "Calibration".
            Text = type.ToString();
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(420, 130);

            PictureBox picture = new PictureBox { Location = new Point(12, 12), Size = new Size(32, 32) };
            // Any icon value other than Error or Warning shows the information icon.
            picture.Image = (icon == DialogIcon.Error ? SystemIcons.Error : icon == DialogIcon.Warning ? SystemIcons.Warning : SystemIcons.Information).ToBitmap();
            Label label = new Label { Location = new Point(56, 12), Size = new Size(352, 64), Text = message };

            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 40, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(6) };
            // With right-to-left flow the first button added sits rightmost, so the order on
            // screen is User Calibration, Probe Calibration, Cancel.
            buttons.Controls.Add(MakeButton("Cancel", ButtonPressed.Cancel));
            buttons.Controls.Add(MakeButton("Probe Calibration...", ButtonPressed.ProbeCal));
            buttons.Controls.Add(MakeButton("User Calibration...", ButtonPressed.UserCal));

            Controls.Add(picture);
            Controls.Add(label);
            Controls.Add(buttons);
        }

        private Button MakeButton(string text, ButtonPressed result)
        {
            Button button = new Button { Text = text, AutoSize = true };
            // Only Cancel maps to DialogResult.Cancel; both calibration choices give OK, so
            // callers tell them apart by the returned ButtonPressed.
            button.Click += (s, e) => { mPressed = result; DialogResult = result == ButtonPressed.Cancel ? DialogResult.Cancel : DialogResult.OK; };
            if (result == ButtonPressed.Cancel)
            {
                // Makes Esc press Cancel.
                CancelButton = button;
            }
            return button;
        }

        /// <summary>Shows the box modally and returns the button the user pressed.</summary>
        public static ButtonPressed ShowBox(ErrorType type, DialogIcon icon, string message)
        {
            using (formCalError box = new formCalError(type, icon, message))
            {
                box.ShowDialog(Form.ActiveForm);
                return box.mPressed;
            }
        }
    }
}
