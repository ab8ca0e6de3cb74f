using System;
using System.Drawing;
using System.Collections;
using System.Threading;
using System.Reflection;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text;
using Velteto.BodeAnalyzer.BodeCommon;

namespace Velteto.BodeAnalyzer.Forms
{
    public class AboutForm : System.Windows.Forms.Form
    {
        #region Controls
        /// <summary>
        /// Its DialogResult is OK, so pressing it closes the form when the form is shown with
        /// ShowDialog.
        /// </summary>
        private System.Windows.Forms.Button m_ButtonOK;
        private System.Windows.Forms.ListView m_listAssemblies;
		private System.Windows.Forms.Label m_labelReferences;
		private System.Windows.Forms.ColumnHeader m_columnName;
		private System.Windows.Forms.ColumnHeader m_columnVersion;
		private System.Windows.Forms.ColumnHeader m_columnCulture;
		private System.Windows.Forms.Label labelProductName;
		private System.Windows.Forms.Label labelProductVersion;
		private System.Windows.Forms.Label labelCopyright;
		private System.Windows.Forms.Button buttonVersions;
		private System.Windows.Forms.SaveFileDialog saveFileDialog;
		private System.Windows.Forms.Button buttonSave;
		private System.Windows.Forms.Button buttonClipboard;
        private System.Windows.Forms.PictureBox pictureBoxAppIcon;

        #endregion

        private System.ComponentModel.Container components;


        /// <summary>
        /// Added below whichever button ends the visible area, in both the collapsed and the
        /// expanded height.
        /// </summary>
        readonly int borderPadding = 10; // selected to align with logo box
        /// <summary>
        /// Starts false, which matches the collapsed height set at the end of the constructor;
        /// buttonVersions_Click flips it after each resize.
        /// </summary>
        private bool isExpanded;

        #region Constructor, Destructor
        public AboutForm()
        {
            this.InitializeComponent();

            // Set the title of the form
            this.Text = "About " + Application.ProductName;


            Assembly assemblyExe = Assembly.GetEntryAssembly();

            // check assembly stuff
            Attribute[] attributes = (Attribute[])assemblyExe.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), true);


            // Set the application name
            labelProductName.Font = new Font(labelProductName.Font.FontFamily, 12, FontStyle.Bold);
            labelProductName.Text = Application.ProductName;

            // Set the program version
            
            string version = "Version " + BodeVersion.AssemblyVersionEXESimple();
            labelProductVersion.Text = version;


            // Set the copyright string
            labelCopyright.Text =  BodeVersion.AssemblyCopyrightEXE();


            // Get Referenced Assemblies and their information
            GetReferencedAssemblyInfo();

            // Sort the list by Name
            m_listAssemblies.Sorting = SortOrder.Ascending; 
            // The comparer decides the order; column 0 sorts by assembly name.
            m_listAssemblies.ListViewItemSorter = new ListViewItemComparer(0);
            m_listAssemblies.Sort();

            // shrink box          
            this.ClientSize = new Size(this.ClientSize.Width, buttonVersions.Location.Y + buttonVersions.Size.Height + borderPadding);

        }

        // get all loaded assemblies in application and view their information
        private void GetReferencedAssemblyInfo()
        {
            // Takes a snapshot of the assemblies loaded when the form is built, so an assembly
            // loaded later does not appear until a new form is created.
            Assembly[] arrayAssemblies = Thread.GetDomain().GetAssemblies();
            foreach (Assembly objAssembly in arrayAssemblies )
            {

                AssemblyName objAssemblyName = objAssembly.GetName();
                ListViewItem lvitem = m_listAssemblies.Items.Add(objAssemblyName.Name);
                lvitem.SubItems.Add(objAssemblyName.Version.ToString());
                // An empty culture name marks the invariant culture, shown as "Neutral"; any other
                // culture shows its native-language name.
                if (objAssemblyName.CultureInfo.Name.Length == 0)
                    lvitem.SubItems.Add("Neutral");
                else
                    lvitem.SubItems.Add(objAssemblyName.CultureInfo.NativeName);
         
            }
        
        }


        /// <summary>
        /// IComparer for ListViewItems in the ListView
        /// </summary>
        public class ListViewItemComparer : IComparer 
        {
            /// <summary>
            /// Index into SubItems; every row has three entries (name, version, culture), so
            /// indexes 0 to 2 are valid.
            /// </summary>
            private int col;
            public ListViewItemComparer() 
            {
                col=0;
            }
            public ListViewItemComparer(int column) 
            {
                col=column;
            }
            public int Compare(object x, object y) 
            {
                ListViewItem item_x = (ListViewItem) x;
                ListViewItem item_y = (ListViewItem) y;


                return String.Compare(item_x.SubItems[col].Text, item_y.SubItems[col].Text);
            }
        }


        /// <summary>
        /// Disposes the designer container if one exists, then lets the base form release its
        /// controls.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
        #endregion

        #region Windows Form Designer generated code
        private string GetAssemblyInfoAsString()
        {
            StringBuilder sb = new StringBuilder();
            foreach (ListViewItem lvItem in m_listAssemblies.Items)
            {
                foreach (ListViewItem.ListViewSubItem subItem in lvItem.SubItems)
                {
                    sb.Append(subItem.Text + ", ");
                }
                // Each row has at least its name cell, so there is always a trailing ", " to cut
                // here.
                sb.Remove(sb.Length - 2, 2);
                sb.Append(";" + Environment.NewLine);
            }
            return sb.ToString();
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
            this.labelProductVersion = new System.Windows.Forms.Label();
            this.labelCopyright = new System.Windows.Forms.Label();
            this.buttonVersions = new System.Windows.Forms.Button();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.buttonSave = new System.Windows.Forms.Button();
            this.buttonClipboard = new System.Windows.Forms.Button();
            this.pictureBoxAppIcon = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxAppIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // m_ButtonOK
            // 
            this.m_ButtonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_ButtonOK.Location = new System.Drawing.Point(306, 16);
            this.m_ButtonOK.Name = "m_ButtonOK";
            this.m_ButtonOK.Size = new System.Drawing.Size(75, 24);
            this.m_ButtonOK.TabIndex = 0;
            this.m_ButtonOK.Text = "&OK";
            // 
            // m_listAssemblies
            // 
            this.m_listAssemblies.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.m_columnName,
            this.m_columnVersion,
            this.m_columnCulture});
            this.m_listAssemblies.Location = new System.Drawing.Point(8, 210);
            this.m_listAssemblies.MultiSelect = false;
            this.m_listAssemblies.Name = "m_listAssemblies";
            this.m_listAssemblies.Size = new System.Drawing.Size(378, 133);
            this.m_listAssemblies.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.m_listAssemblies.TabIndex = 2;
            this.m_listAssemblies.UseCompatibleStateImageBehavior = false;
            this.m_listAssemblies.View = System.Windows.Forms.View.Details;
            this.m_listAssemblies.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.OnColumnClick);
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
            this.m_labelReferences.Location = new System.Drawing.Point(10, 191);
            this.m_labelReferences.Name = "m_labelReferences";
            this.m_labelReferences.Size = new System.Drawing.Size(378, 14);
            this.m_labelReferences.TabIndex = 3;
            this.m_labelReferences.Text = "Referenced Assemblies";
            // 
            // labelProductName
            // 
            this.labelProductName.Location = new System.Drawing.Point(52, 105);
            this.labelProductName.Name = "labelProductName";
            this.labelProductName.Size = new System.Drawing.Size(198, 23);
            this.labelProductName.TabIndex = 4;
            this.labelProductName.Text = "label1";
            // 
            // labelProductVersion
            // 
            this.labelProductVersion.Location = new System.Drawing.Point(52, 131);
            this.labelProductVersion.Name = "labelProductVersion";
            this.labelProductVersion.Size = new System.Drawing.Size(198, 23);
            this.labelProductVersion.TabIndex = 5;
            this.labelProductVersion.Text = "label2";
            // 
            // labelCopyright
            // 
            this.labelCopyright.Location = new System.Drawing.Point(52, 157);
            this.labelCopyright.Name = "labelCopyright";
            this.labelCopyright.Size = new System.Drawing.Size(198, 23);
            this.labelCopyright.TabIndex = 7;
            this.labelCopyright.Text = "label1";
            // 
            // buttonVersions
            // 
            this.buttonVersions.Location = new System.Drawing.Point(306, 149);
            this.buttonVersions.Name = "buttonVersions";
            this.buttonVersions.Size = new System.Drawing.Size(75, 23);
            this.buttonVersions.TabIndex = 9;
            this.buttonVersions.Text = "Versions >>";
            this.buttonVersions.Click += new System.EventHandler(this.buttonVersions_Click);
            // 
            // saveFileDialog
            // 
            this.saveFileDialog.DefaultExt = "txt";
            this.saveFileDialog.FileName = "AssemblyVersions.txt";
            this.saveFileDialog.Filter = "Text files|*.txt";
            this.saveFileDialog.Title = "Save As";
            // 
            // buttonSave
            // 
            this.buttonSave.Location = new System.Drawing.Point(159, 349);
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.Size = new System.Drawing.Size(106, 24);
            this.buttonSave.TabIndex = 10;
            this.buttonSave.Text = "Save to File...";
            this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
            // 
            // buttonClipboard
            // 
            this.buttonClipboard.Location = new System.Drawing.Point(275, 349);
            this.buttonClipboard.Name = "buttonClipboard";
            this.buttonClipboard.Size = new System.Drawing.Size(106, 24);
            this.buttonClipboard.TabIndex = 11;
            this.buttonClipboard.Text = "Copy to Clipboard";
            this.buttonClipboard.Click += new System.EventHandler(this.buttonClipboard_Click);
            // 
            // pictureBoxAppIcon
            // 
            this.pictureBoxAppIcon.Image = global::Velteto.BodeAnalyzer.BodeLibrary.Properties.Resources.VELTETOLabTagLine;
            this.pictureBoxAppIcon.Location = new System.Drawing.Point(70, 10);
            this.pictureBoxAppIcon.Name = "pictureBoxAppIcon";
            this.pictureBoxAppIcon.Size = new System.Drawing.Size(160, 71);
            this.pictureBoxAppIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBoxAppIcon.TabIndex = 12;
            this.pictureBoxAppIcon.TabStop = false;
            // 
            // AboutForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(394, 379);
            this.Controls.Add(this.pictureBoxAppIcon);
            this.Controls.Add(this.buttonClipboard);
            this.Controls.Add(this.buttonSave);
            this.Controls.Add(this.buttonVersions);
            this.Controls.Add(this.labelCopyright);
            this.Controls.Add(this.labelProductVersion);
            this.Controls.Add(this.labelProductName);
            this.Controls.Add(this.m_labelReferences);
            this.Controls.Add(this.m_listAssemblies);
            this.Controls.Add(this.m_ButtonOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutForm";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Info";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxAppIcon)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion


        /// <summary>
        /// Re-sorts by the clicked column, replacing the comparer that the constructor set up.
        /// </summary>
        void OnColumnClick(object sender, ColumnClickEventArgs e) 
        {

            m_listAssemblies.ListViewItemSorter = new ListViewItemComparer(e.Column);
            m_listAssemblies.Sort();

            // Explicitly call garbage collector in .NET so the listbox renders properly
            System.GC.Collect();
        }

        private void buttonVersions_Click(object sender, EventArgs e)
        {
            // Collapsed height is 149 + 23 + 10 = 182, ending under the Versions button. Expanded
            // height is 349 + 24 + 10 = 383, which reveals the list and the Save and Clipboard
            // buttons.
            if (isExpanded) 
            {
                this.ClientSize = new Size(this.ClientSize.Width, buttonVersions.Location.Y + buttonVersions.Size.Height + borderPadding);
            } 
            else 
            {
                this.ClientSize = new Size(this.ClientSize.Width, buttonClipboard.Location.Y + buttonClipboard.Size.Height + borderPadding);
            }
            isExpanded = !isExpanded;
        }

        private void buttonSave_Click(object sender, EventArgs e)
        {
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                // Writes to the stream that the dialog opens for the chosen file, then closes the
                // writer to flush it.
                System.IO.StreamWriter sw = new System.IO.StreamWriter(saveFileDialog.OpenFile());
                sw.Write(GetAssemblyInfoAsString());
                sw.Close();
            }
        }

        private void buttonClipboard_Click(object sender, EventArgs e)
        {
            string clipboardData = GetAssemblyInfoAsString();
            // Copies the same text that Save writes to a file.
            Clipboard.SetDataObject(clipboardData);
        }
    }
}
