/*
 * Lets the user send the saved file and a problem description to the support address as a mail
 * with the file attached. The constructor lays out the dialog top to bottom, Show runs it modally,
 * and the Send button calls Send. Send takes the server, port and recipient from Settings.Default
 * at the moment of sending. When the mail goes out, the dialog closes with OK and Show returns
 * true. When it fails, the reason appears in the status label and the dialog stays open, so the
 * user can try again or cancel.
 */
using System;
using System.IO;
using System.Net.Mail;
using System.Windows.Forms;
using Bode.Controls.Properties;

namespace Bode.Controls
{
    /// <summary>
    /// Help › Send file to support: the user adds a reply address and a description, and the saved
    /// Bode file goes as an attachment, with the device serial number, to the support mail address
    /// over the SMTP server named in the settings.
    /// </summary>
    public class SendMailForm : Form
    {
        /// <summary>
        /// Path of the attached file; it is read only when Send builds the attachment.
        /// </summary>
        private readonly string file;
        private readonly string serialNumber;
        private readonly TextBox textBoxName = new TextBox { Name = "textBoxName" };
        private readonly TextBox textBoxEmail = new TextBox { Name = "textBoxEmail" };
        private readonly TextBox textBoxMessage = new TextBox { Name = "textBoxMessage", Multiline = true, ScrollBars = ScrollBars.Vertical };
        private readonly Label labelStatus = new Label { Name = "labelStatus", AutoSize = false };
        private readonly Button buttonSend = new Button { Name = "buttonSend", Text = "Send" };
        /// <summary>
        /// Its DialogResult closes the modal dialog without any handler code, and Show then returns
        /// false.
        /// </summary>
        private readonly Button buttonCancel = new Button { Name = "buttonCancel", Text = "Cancel", DialogResult = DialogResult.Cancel };

        private SendMailForm(string file, string serialNumber)
        {
            this.file = file;
            this.serialNumber = serialNumber;
            Text = "Send Bode File to Support";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = MaximizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new System.Drawing.Size(400, 300);

            // y is the top of the next row. The two AddRow calls bring it to 66, and the
            // description adds 20 and then 125, which gives 211. The file label sits at 211 and
            // the status at 231, ending above the buttons at 265.
            int y = 10;
            AddRow("Your name:", textBoxName, ref y);
            AddRow("Your e-mail:", textBoxEmail, ref y);
            Controls.Add(new Label { Text = "Description of the problem:", Left = 10, Top = y, AutoSize = true });
            y += 20;
            textBoxMessage.SetBounds(10, y, 380, 120);
            Controls.Add(textBoxMessage);
            y += 125;
            Controls.Add(new Label { Text = "File: " + Path.GetFileName(file) + "   Device: " + serialNumber, Left = 10, Top = y, Width = 380 });
            labelStatus.SetBounds(10, y + 20, 380, 20);
            Controls.Add(labelStatus);
            buttonSend.SetBounds(230, 265, 75, 25);
            buttonCancel.SetBounds(315, 265, 75, 25);
            buttonSend.Click += (s, e) => Send();
            Controls.Add(buttonSend);
            Controls.Add(buttonCancel);
            // Enter runs Send and Esc cancels.
            AcceptButton = buttonSend;
            CancelButton = buttonCancel;
        }

        /// <summary>
        /// The label is set 3 px lower so it lines up with the text of the 20 px box; each row uses
        /// 28 px.
        /// </summary>
        private void AddRow(string caption, TextBox box, ref int y)
        {
            Controls.Add(new Label { Text = caption, Left = 10, Top = y + 3, AutoSize = true });
            box.SetBounds(100, y, 290, 20);
            Controls.Add(box);
            y += 28;
        }

        /// <summary>
        /// Shows the dialog for the file; true when the mail was sent.
        /// </summary>
        public static bool Show(IWin32Window owner, string file, string serialNumber)
        {
            // The using block disposes the form after the modal loop ends. Only Send sets OK, so
            // Cancel, Esc or closing the window return false.
            using (SendMailForm form = new SendMailForm(file, serialNumber))
                return form.ShowDialog(owner) == DialogResult.OK;
        }

        private void Send()
        {
            Settings settings = Settings.Default;
            // A blank e-mail box falls back to the support address as sender, so MailMessage
            // always gets a sender. The typed text still goes into the body as it is.
            string from = textBoxEmail.Text.Trim().Length > 0 ? textBoxEmail.Text.Trim() : settings.SupportMailAddress;
            try
            {
                // The nested usings dispose the attachment, client and message even when something
                // throws, which also releases the attached file.
                using (MailMessage mail = new MailMessage(from, settings.SupportMailAddress))
                using (SmtpClient client = new SmtpClient(settings.SupportMailServer, settings.SupportMailPort))
                using (Attachment attachment = new Attachment(file))
                {
                    mail.Subject = "Bode file from device " + serialNumber;
                    mail.Body = "Name: " + textBoxName.Text + Environment.NewLine
                        + "E-mail: " + textBoxEmail.Text + Environment.NewLine
                        + "Serial number: " + serialNumber + Environment.NewLine + Environment.NewLine
                        + textBoxMessage.Text;
                    mail.Attachments.Add(attachment);
                    client.Send(mail);
                }
                // Setting DialogResult on a modal form closes it, so Show returns true.
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                // Any failure from building or sending the mail lands here, and the dialog stays
                // open so the user can change the entries and press Send again.
                labelStatus.Text = "Sending failed: " + ex.Message;
            }
        }
    }
}
