/*
 * Shows one game's results and keeps a high-score list of at most ten entries in a tab-separated
 * text file. The constructor builds the rows of value labels, the name box with its Add button,
 * the list and Close, then fills the list from the file. The public value labels must hold the
 * results before Add is pressed, because ButtonAdd_Click stores their text, and the score label
 * must hold an integer, since entries are sorted by it. Adding rereads the file, inserts the
 * entry, sorts, trims, writes, shows the result and then locks further adds.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Game
{
    /// <summary>
    /// Game-over dialog: shows score, caught DUTs, level and start level, and lets the player add
    /// a name to the high-score list (kept in the user's application data folder).
    /// </summary>
    public class ScoreForm : Form
    {
        /// <summary>
        /// After sorting, entries past the tenth are dropped, so a score below all ten stored ones
        /// is not kept.
        /// </summary>
        private const int MAXENTRIES = 10;

        public TextBox TextBoxName;
        public Button ButtonAdd;
        public Label LabelScore;
        public Label LabelDUTs;
        public Label LabelLevel;
        public Label LabelSLevel;
        /// <summary> true once the score has been added to the list </summary>
        public bool Saved;

        private ListView listViewScores;
        private Button buttonClose;

        public ScoreForm()
        {
            this.Text = "Game over";
            this.ClientSize = new Size(360, 340);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;

            // Each AddRow adds 22 px, so the name box lands at y = 98 and the list at 128, with
            // height 340 − 128 − 40 = 172.
            int y = 10;
            LabelScore = AddRow("Score:", ref y);
            LabelDUTs = AddRow("Catched DUTs:", ref y);
            LabelLevel = AddRow("Level:", ref y);
            LabelSLevel = AddRow("Start level:", ref y);

            TextBoxName = new TextBox();
            TextBoxName.Location = new Point(10, y);
            TextBoxName.Width = 240;
            TextBoxName.MaxLength = 20;
            ButtonAdd = new Button();
            ButtonAdd.Text = "Add";
            // Placed one pixel higher than the box so the two line up.
            ButtonAdd.Location = new Point(260, y - 1);
            ButtonAdd.Click += new EventHandler(ButtonAdd_Click);
            y += 30;

            listViewScores = new ListView();
            listViewScores.View = View.Details;
            listViewScores.FullRowSelect = true;
            listViewScores.Location = new Point(10, y);
            listViewScores.Size = new Size(340, 340 - y - 40);
            listViewScores.Columns.Add("Name", 120);
            listViewScores.Columns.Add("Score", 70);
            listViewScores.Columns.Add("DUTs", 50);
            listViewScores.Columns.Add("Level", 45);
            listViewScores.Columns.Add("Start", 45);

            buttonClose = new Button();
            buttonClose.Text = "Close";
            buttonClose.DialogResult = DialogResult.OK;
            buttonClose.Location = new Point(275, 340 - 32);

            this.Controls.AddRange(new Control[] { TextBoxName, ButtonAdd, listViewScores, buttonClose });
            // Until the score is saved, Enter adds it; ButtonAdd_Click then makes Close the accept
            // button.
            this.AcceptButton = ButtonAdd;
            this.CancelButton = buttonClose;

            // The stored scores are shown as soon as the dialog opens.
            FillList(ReadScores());
        }

        private Label AddRow(string caption, ref int y)
        {
            Label name = new Label();
            name.Text = caption;
            name.Location = new Point(10, y);
            name.AutoSize = true;
            Label value = new Label();
            value.Location = new Point(120, y);
            value.AutoSize = true;
            this.Controls.Add(name);
            this.Controls.Add(value);
            y += 22;
            return value;
        }

        /// <summary> File of the high-score list: one entry a line, tab separated. </summary>
        private static string ScoreFile
        {
            get
            {
                // The folder is created only when ButtonAdd_Click writes the file.
                return Path.Combine(Path.Combine(Environment.GetFolderPath(
                    Environment.SpecialFolder.ApplicationData), "CatchTheDut"), "highscores.txt");
            }
        }

        /// <summary>
        /// A missing file gives an empty list, and so does an IOException, because ReadAllLines
        /// reads the whole file at once.
        /// </summary>
        private static List<string[]> ReadScores()
        {
            List<string[]> entries = new List<string[]>();
            try
            {
                if (File.Exists(ScoreFile))
                {
                    foreach (string line in File.ReadAllLines(ScoreFile))
                    {
                        string[] fields = line.Split('\t');
                        int dummy;
                        // Lines without exactly five fields or without an integer score are
                        // skipped, so the sort in ButtonAdd_Click parses only integers taken from
                        // the file.
                        if (fields.Length == 5 && int.TryParse(fields[1], out dummy))
                        {
                            entries.Add(fields);
                        }
                    }
                }
            }
            catch (IOException)
            {
            }
            return entries;
        }

        private void FillList(List<string[]> entries)
        {
            listViewScores.Items.Clear();
            foreach (string[] fields in entries)
            {
                listViewScores.Items.Add(new ListViewItem(fields));
            }
        }

        private void ButtonAdd_Click(object sender, EventArgs e)
        {
            // Keeps a second click or Enter from adding the same score twice.
            if (Saved)
            {
                return;
            }
            // Tab is the field separator, so tabs in the name become spaces; an empty name is
            // stored as "?".
            string name = TextBoxName.Text.Replace('\t', ' ').Trim();
            if (name.Length == 0)
            {
                name = "?";
            }
            // Rereading the file keeps any entries written to it since the dialog opened.
            List<string[]> entries = ReadScores();
            entries.Add(new string[] { name, LabelScore.Text, LabelDUTs.Text, LabelLevel.Text, LabelSLevel.Text });
            // highest score first
            entries.Sort(delegate(string[] a, string[] b) { return int.Parse(b[1]).CompareTo(int.Parse(a[1])); });
            // Example: 10 stored entries plus the new one make 11 after sorting, and
            // RemoveRange(10, 1) drops the lowest. List.Sort is not stable, so equal scores may
            // come in any order.
            if (entries.Count > MAXENTRIES)
            {
                entries.RemoveRange(MAXENTRIES, entries.Count - MAXENTRIES);
            }
            try
            {
                // The folder may not exist before the first save.
                Directory.CreateDirectory(Path.GetDirectoryName(ScoreFile));
                List<string> lines = new List<string>();
                foreach (string[] fields in entries)
                {
                    lines.Add(string.Join("\t", fields));
                }
                // Write errors are ignored. The list and the Saved flag are still updated, so the
                // dialog shows the new ranking even when the file was not written.
                File.WriteAllLines(ScoreFile, lines.ToArray());
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
            FillList(entries);
            // Disabling the box and button ends editing.
            Saved = true;
            TextBoxName.Enabled = false;
            ButtonAdd.Enabled = false;
            this.AcceptButton = buttonClose;
        }
    }
}
