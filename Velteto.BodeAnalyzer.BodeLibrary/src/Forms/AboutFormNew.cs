using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Configuration;
using Velteto.BodeAnalyzer.BodeCommon;
using Velteto.BodeAnalyzer.BodeLibrary;


namespace Velteto.BodeAnalyzer.Forms
{
    public class AboutFormNew : System.Windows.Forms.Form
    {
        #region Controls
        private System.Windows.Forms.Button m_ButtonOK;
        private System.Windows.Forms.ListView m_listAssemblies;
        private System.Windows.Forms.Label m_labelReferences;
        private System.Windows.Forms.ColumnHeader m_columnName;
        private System.Windows.Forms.ColumnHeader m_columnVersion;
        private System.Windows.Forms.ColumnHeader m_columnCulture;
        private System.Windows.Forms.Label labelProductName;
        private System.Windows.Forms.Label labelCopyright;
        private System.Windows.Forms.Button buttonVersions;
        private System.Windows.Forms.SaveFileDialog saveFileDialog;
        private System.Windows.Forms.Button buttonSave;
        private System.Windows.Forms.Button buttonClipboard;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBoxConfigFilePath;

        #endregion

        private System.ComponentModel.Container components;


        /// <summary>
        /// Space kept below the last visible button in both the collapsed and the expanded heights.
        /// </summary>
        readonly int borderPadding = 10; // selected to align with logo box
        private bool isExpanded = false;
        /// <summary>
        /// While true, pictureBox1_Paint outlines hiddenFeatureArea in red. In the code shown, only
        /// its false initializer sets it.
        /// </summary>
        private bool showHiddenFeatureRegion = false;
        /// <summary>
        /// Given in pictureBox1 client coordinates. That box is docked to fill the form from (0,0),
        /// so these are also form client coordinates: x 136–150, y 68–79.
        /// </summary>
        private Rectangle hiddenFeatureArea = new Rectangle(136, 68, 15, 12);
        /// <summary>
        /// Checked by the click, paint and mouse-move handlers; callers can switch it through
        /// HiddenFeatureActivated.
        /// </summary>
        private bool hiddenFeatureActivated = true;

        #region Constructor, Destructor
        public AboutFormNew()
        {
            this.InitializeComponent();

            // Set the title of the form
            this.Text = "About " + Application.ProductName;


            Assembly assemblyExe = Assembly.GetEntryAssembly();

            // check assembly stuff
            Attribute[] attributes = (Attribute[])assemblyExe.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), true);


            // Set the application name
            labelProductName.Font = new Font(labelProductName.Font.FontFamily, 10, FontStyle.Bold);
            labelProductName.Text = Application.ProductName;

            // Set the program version
            Version verNET = assemblyExe.GetName().Version;
            string verEXE = "Version " + BodeVersion.AssemblyVersionEXESimple();
            verEXE = verEXE != null ? verEXE : "";
            // The label ends up as product name, a space, then "Version " followed by the simple
            // EXE version.
            labelProductName.Text += " " + verEXE;

            // Set the copyright string
            labelCopyright.Text = ((AssemblyCopyrightAttribute)attributes[0]).Copyright;


            // Get Referenced Assemblies and their information
            GetReferencedAssemblyInfo();

            // Sort the list by Name
            m_listAssemblies.Sorting = SortOrder.Ascending;
            m_listAssemblies.ListViewItemSorter = new ListViewItemComparer(0);
            // Sorts by the Name column; clicking a column header later swaps in a comparer for
            // that column.
            m_listAssemblies.Sort();

            // Configuration File
            textBoxConfigFilePath.Text = GetConfigPathAsString();

            // shrink box          
            this.ClientSize = new Size(this.ClientSize.Width, buttonVersions.Location.Y + buttonVersions.Size.Height + borderPadding);
        }

        // get all loaded assemblies in application and view their information
        private void GetReferencedAssemblyInfo()
        {
            Assembly[] arrayAssemblies = Thread.GetDomain().GetAssemblies();
            foreach (Assembly objAssembly in arrayAssemblies)
            {
                // Lists only assemblies with a non-empty public key token (strong-named ones);
                // others are skipped entirely.
                byte[] arrPublicKeyToken = objAssembly.GetName().GetPublicKeyToken();
                if (arrPublicKeyToken.Length > 0)
                {
                    AssemblyName objAssemblyName = objAssembly.GetName();
                    ListViewItem lvitem = m_listAssemblies.Items.Add(objAssemblyName.Name);
                    lvitem.SubItems.Add(objAssemblyName.Version.ToString());
                    if (objAssemblyName.CultureInfo.Name.Length == 0)
                        lvitem.SubItems.Add("Neutral");
                    else
                        lvitem.SubItems.Add(objAssemblyName.CultureInfo.NativeName);
                }
            }

        }


        /// <summary>
        /// IComparer for ListViewItems in the ListView
        /// </summary>
        public class ListViewItemComparer : IComparer
        {
            /// <summary>
            /// Column index into SubItems; each row has three entries, so 0 to 2 are valid.
            /// </summary>
            private int col;
            public ListViewItemComparer()
            {
                col = 0;
            }
            public ListViewItemComparer(int column)
            {
                col = column;
            }
            public int Compare(object x, object y)
            {
                ListViewItem item_x = (ListViewItem)x;
                ListViewItem item_y = (ListViewItem)y;


                // Compares cell text, so version strings sort by characters rather than
                // numerically.
                return String.Compare(item_x.SubItems[col].Text, item_y.SubItems[col].Text);
            }
        }


        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Windows Form Designer generated code
        private string GetConfigPathAsString()
        {
            try
            {
                // With PerUserRoamingAndLocal the path is that of the per-user, per-machine user
                // configuration file.
                System.Configuration.Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal);
                return config.FilePath;
            }
            catch
            {
                // Any failure yields an empty string, so the text box and both exports show no
                // path instead of throwing.
                return string.Empty;
            }
        }

        /// <summary>
        /// Emits one line per row: the cells joined by ", " and ended by ";" and a newline. Before
        /// each ";" the last ", " is removed, which always exists because every row has its name
        /// cell.
        /// </summary>
        private string GetAssemblyInfoAsString()
        {
            StringBuilder sb = new StringBuilder();
            foreach (ListViewItem lvItem in m_listAssemblies.Items)
            {
                foreach (ListViewItem.ListViewSubItem subItem in lvItem.SubItems)
                {
                    sb.Append(subItem.Text + ", ");
                }
                sb.Remove(sb.Length - 2, 2);
                sb.Append(";" + Environment.NewLine);
            }
            return sb.ToString();
        }

        
        /// <summary>
        /// Lets the owner enable or disable the clickable rectangle before showing the form; the
        /// default is true.
        /// </summary>
        public bool HiddenFeatureActivated
        {
	        get { return hiddenFeatureActivated;}
	        set { hiddenFeatureActivated = value;}
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_ButtonOK = new System.Windows.Forms.Button();
            this.m_listAssemblies = new System.Windows.Forms.ListView();
            this.m_columnName = new System.Windows.Forms.ColumnHeader();
            this.m_columnVersion = new System.Windows.Forms.ColumnHeader();
            this.m_columnCulture = new System.Windows.Forms.ColumnHeader();
            this.m_labelReferences = new System.Windows.Forms.Label();
            this.labelProductName = new System.Windows.Forms.Label();
            this.labelCopyright = new System.Windows.Forms.Label();
            this.buttonVersions = new System.Windows.Forms.Button();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.buttonSave = new System.Windows.Forms.Button();
            this.buttonClipboard = new System.Windows.Forms.Button();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.label1 = new System.Windows.Forms.Label();
            this.textBoxConfigFilePath = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // m_ButtonOK
            // 
            this.m_ButtonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_ButtonOK.Location = new System.Drawing.Point(313, 190);
            this.m_ButtonOK.Name = "m_ButtonOK";
            this.m_ButtonOK.Size = new System.Drawing.Size(75, 24);
            this.m_ButtonOK.TabIndex = 0;
            this.m_ButtonOK.Text = "&OK";
            this.m_ButtonOK.Click += new System.EventHandler(this.m_ButtonOK_Click);
            // 
            // m_listAssemblies
            // 
            this.m_listAssemblies.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.m_columnName,
            this.m_columnVersion,
            this.m_columnCulture});
            this.m_listAssemblies.Location = new System.Drawing.Point(9, 274);
            this.m_listAssemblies.MultiSelect = false;
            this.m_listAssemblies.Name = "m_listAssemblies";
            this.m_listAssemblies.Size = new System.Drawing.Size(378, 133);
            this.m_listAssemblies.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.m_listAssemblies.TabIndex = 2;
            this.m_listAssemblies.UseCompatibleStateImageBehavior = false;
            this.m_listAssemblies.View = System.Windows.Forms.View.Details;
            this.m_listAssemblies.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.OnColumnClick);
            this.m_listAssemblies.SelectedIndexChanged += new System.EventHandler(this.m_listAssemblies_SelectedIndexChanged);
            // 
            // m_columnName
            // 
            this.m_columnName.Text = "Name";
            this.m_columnName.Width = 200;
            // 
            // m_columnVersion
            // 
            this.m_columnVersion.Text = "Version";
            this.m_columnVersion.Width = 85;
            // 
            // m_columnCulture
            // 
            this.m_columnCulture.Text = "Culture";
            // 
            // m_labelReferences
            // 
            this.m_labelReferences.Location = new System.Drawing.Point(6, 257);
            this.m_labelReferences.Name = "m_labelReferences";
            this.m_labelReferences.Size = new System.Drawing.Size(378, 14);
            this.m_labelReferences.TabIndex = 3;
            this.m_labelReferences.Text = "Referenced Assemblies:";
            // 
            // labelProductName
            // 
            this.labelProductName.Location = new System.Drawing.Point(6, 141);
            this.labelProductName.Name = "labelProductName";
            this.labelProductName.Size = new System.Drawing.Size(376, 23);
            this.labelProductName.TabIndex = 4;
            this.labelProductName.Text = "label1";
            // 
            // labelCopyright
            // 
            this.labelCopyright.Location = new System.Drawing.Point(6, 164);
            this.labelCopyright.Name = "labelCopyright";
            this.labelCopyright.Size = new System.Drawing.Size(372, 23);
            this.labelCopyright.TabIndex = 7;
            this.labelCopyright.Text = "label1";
            // 
            // buttonVersions
            // 
            this.buttonVersions.Location = new System.Drawing.Point(313, 220);
            this.buttonVersions.Name = "buttonVersions";
            this.buttonVersions.Size = new System.Drawing.Size(75, 23);
            this.buttonVersions.TabIndex = 9;
            this.buttonVersions.Text = "More >>";
            this.buttonVersions.Click += new System.EventHandler(this.buttonVersions_Click);
            // 
            // saveFileDialog
            // 
            this.saveFileDialog.DefaultExt = "txt";
            this.saveFileDialog.FileName = "AssemblyVersionsAndConfig.txt";
            this.saveFileDialog.Filter = "Text files|*.txt";
            this.saveFileDialog.Title = "Save As";
            // 
            // buttonSave
            // 
            this.buttonSave.Location = new System.Drawing.Point(169, 499);
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.Size = new System.Drawing.Size(106, 24);
            this.buttonSave.TabIndex = 10;
            this.buttonSave.Text = "Save to File...";
            this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
            // 
            // buttonClipboard
            // 
            this.buttonClipboard.Location = new System.Drawing.Point(281, 499);
            this.buttonClipboard.Name = "buttonClipboard";
            this.buttonClipboard.Size = new System.Drawing.Size(106, 24);
            this.buttonClipboard.TabIndex = 11;
            this.buttonClipboard.Text = "Copy to Clipboard";
            this.buttonClipboard.Click += new System.EventHandler(this.buttonClipboard_Click);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBox1.Image = global::Velteto.BodeAnalyzer.BodeLibrary.Properties.Resources.about2;
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(394, 530);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox1.TabIndex = 13;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBox1_Paint);
            this.pictureBox1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseClick);
            this.pictureBox1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseMove);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(9, 426);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(378, 14);
            this.label1.TabIndex = 15;
            this.label1.Text = "Configuration File:";
            // 
            // textBoxConfigFilePath
            // 
            this.textBoxConfigFilePath.Location = new System.Drawing.Point(9, 443);
            this.textBoxConfigFilePath.Multiline = true;
            this.textBoxConfigFilePath.Name = "textBoxConfigFilePath";
            this.textBoxConfigFilePath.ReadOnly = true;
            this.textBoxConfigFilePath.Size = new System.Drawing.Size(378, 50);
            this.textBoxConfigFilePath.TabIndex = 16;
            // 
            // AboutFormNew
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(394, 530);
            this.Controls.Add(this.textBoxConfigFilePath);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.buttonClipboard);
            this.Controls.Add(this.buttonSave);
            this.Controls.Add(this.buttonVersions);
            this.Controls.Add(this.labelCopyright);
            this.Controls.Add(this.labelProductName);
            this.Controls.Add(this.m_labelReferences);
            this.Controls.Add(this.m_listAssemblies);
            this.Controls.Add(this.m_ButtonOK);
            this.Controls.Add(this.pictureBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutFormNew";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Info";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion


        void OnColumnClick(object sender, ColumnClickEventArgs e)
        {

            // Re-sorts by the clicked column index, which matches the SubItems index the comparer
            // uses.
            m_listAssemblies.ListViewItemSorter = new ListViewItemComparer(e.Column);
            m_listAssemblies.Sort();

            // Explicitly call garbage collector in .NET so the listbox renders properly
            System.GC.Collect();
        }

        /// <summary>
        /// Collapsed height is 220 + 23 + 10 = 253. Expanded height is 499 + 24 + 10 = 533, which
        /// shows the list, the config path and the export buttons. The button caption follows the
        /// state.
        /// </summary>
        private void buttonVersions_Click(object sender, EventArgs e)
        {
            if (isExpanded)
            {
                // closed
                this.buttonVersions.Text = "More >>";
                this.ClientSize = new Size(this.ClientSize.Width, buttonVersions.Location.Y + buttonVersions.Size.Height + borderPadding);
            }
            else
            {
                // opened
                this.buttonVersions.Text = "Less <<";
                this.ClientSize = new Size(this.ClientSize.Width, buttonClipboard.Location.Y + buttonClipboard.Size.Height + borderPadding);
            }
            isExpanded = !isExpanded;
        }

        private void buttonSave_Click(object sender, EventArgs e)
        {
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                // The file gets the assembly lines, one more newline, then the config path (empty
                // if it could not be read).
                System.IO.StreamWriter sw = new System.IO.StreamWriter(saveFileDialog.OpenFile());
                sw.Write(GetAssemblyInfoAsString());
                sw.Write(Environment.NewLine);
                sw.Write(GetConfigPathAsString());
                sw.Close();
            }
        }

        private void buttonClipboard_Click(object sender, EventArgs e)
        {
            // Same layout as the saved file, so the clipboard and the file match.
            string clipboardData = GetAssemblyInfoAsString() + Environment.NewLine + GetConfigPathAsString();
            Clipboard.SetDataObject(clipboardData);
        }


        private void m_listAssemblies_SelectedIndexChanged(object sender, System.EventArgs e)
        {

        }

        private void m_ButtonOK_Click(object sender, System.EventArgs e)
        {
            // Closes explicitly, so the button also works when the form is shown without
            // ShowDialog.
            this.Close();
        }

        private void pictureBox1_MouseClick(object sender, MouseEventArgs e)
        {
            try
            {
                System.Drawing.Point pt = new Point(e.X, e.Y);
                // Opens the dialog only when the click falls inside hiddenFeatureArea and the
                // feature is activated.
                if (hiddenFeatureArea.Contains(pt) && hiddenFeatureActivated)
                {
                    // Shown modally over this form; any exception from creating or showing it is
                    // caught and ignored.
                    Game.MainForm form = new Game.MainForm();
                    form.StartPosition = FormStartPosition.CenterParent;
                    form.ShowDialog();
                }
            }
            catch (System.Exception)
            {
            }
        }
        private void pictureBox1_Paint(object sender, PaintEventArgs e)
        {
            // Draws the outline on every repaint of the picture while both flags are set.
            if (showHiddenFeatureRegion && hiddenFeatureActivated)
            {
                Graphics g = e.Graphics;
                Pen penRed = new Pen(Color.Red);
                g.DrawRectangle(penRed, hiddenFeatureArea);
            }
        }

        /// <summary>
        /// Shows a hand cursor only over the active rectangle; everywhere else, or when the feature
        /// is off, the cursor is reset to the default.
        /// </summary>
        private void pictureBox1_MouseMove(object sender, MouseEventArgs e)
        {
            if (hiddenFeatureActivated)
            {
                System.Drawing.Point pt = new Point(e.X, e.Y);
                if (hiddenFeatureArea.Contains(pt) && hiddenFeatureActivated)
                {
                    this.Cursor = Cursors.Hand;
                }
                else
                {
                    this.Cursor = Cursors.Default;
                }
            }
            else
            {
                this.Cursor = Cursors.Default;
            }
        }

        private void buttonConfigClipboard_Click(object sender, EventArgs e)
        {
            // Reads the same per-user config path as GetConfigPathAsString, but without its
            // try/catch, and copies it alone to the clipboard.
            System.Configuration.Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal);
            string clipboardData = config.FilePath;
            Clipboard.SetDataObject(clipboardData);
        }



    }

}
