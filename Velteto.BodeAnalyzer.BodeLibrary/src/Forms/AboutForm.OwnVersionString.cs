using System;
using System.Threading;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using System.IO;

namespace Velteto.BodeAnalyzer.Forms
{
  /// <summary>
  /// A standard form to display an "About" dialog that lists each assembly
  /// Application references
  /// </summary>
  public class AboutForm : System.Windows.Forms.Form
  {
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
    /// <summary>
    /// False while the form is cut off below the Versions button; buttonVersions_Click flips it on
    /// each click.
    /// </summary>
    private bool isExpanded;
    private System.ComponentModel.Container components;

    /// <summary>
    /// Gap in pixels kept between the lowest visible button and the bottom edge of the form.
    /// </summary>
    readonly int borderPadding = 10;

    public AboutForm()
    {
      InitializeComponent();
      this.Text = "About " + Application.ProductName;
      Assembly a = Assembly.GetEntryAssembly();
      // The entry assembly must carry an AssemblyCopyrightAttribute, because clist[0] is read
      // below without a length check.
      Attribute[] clist = (Attribute[])a.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), true);
      labelProductName.Font = new System.Drawing.Font(labelProductName.Font.FontFamily, 12, System.Drawing.FontStyle.Bold);
      labelProductName.Text = Application.ProductName;
      System.Version vrs = a.GetName().Version;
      // Minor is zero-padded to two digits: version 3.5.x gives "Version 3.05".
      string version = "Version " + String.Format("{0:D}.{1:D2}", vrs.Major, vrs.Minor);
      // For minor version 1 with a build number above 99 an "a" is appended; for example 2.1.150
      // gives "Version 2.01a", while 2.1.99 gives "Version 2.01".
      if(vrs.Minor == 1 && vrs.Build > 99)
      {
          version += "a";
      }
      labelProductVersion.Text = version;
      labelCopyright.Text = ((AssemblyCopyrightAttribute)clist[0]).Copyright;
      GetReferencedAssemblyInfo();

      // sort the list by Assembly name
      m_listAssemblies.Sorting = SortOrder.Ascending;
      // Sorting by column 0 orders the list by assembly name.
      m_listAssemblies.ListViewItemSorter = new ListViewItemComparer(0);
      m_listAssemblies.Sort();

      // Collapsed height: 149 + 23 + 10 = 182 pixels, which hides the assembly list starting at y
      // = 210 and the buttons below it.
      ClientSize = new System.Drawing.Size(ClientSize.Width, buttonVersions.Location.Y + buttonVersions.Size.Height + borderPadding);

    }

    /// <summary>
    /// Gathers information about each assembly the Application references
    /// </summary>
    private void GetReferencedAssemblyInfo()
    {
      // get all of the currently loaded assemblies in the current AppDomain
      Assembly[] loadedAssemblies = Thread.GetDomain().GetAssemblies();

      // parse out and view each assembly's name, version, and culture
      AssemblyName assemblyName;
      ListViewItem lvi;
      // Lists every assembly loaded in the AppDomain at this moment, not only those the
      // application references directly.
      foreach (System.Reflection.Assembly assembly in loadedAssemblies)
      {
        assemblyName = assembly.GetName();
        // add the assembly name
        lvi = m_listAssemblies.Items.Add(assemblyName.Name);
        // add the assembly version
        lvi.SubItems.Add(assemblyName.Version.ToString());

        // add the assembly culture
        if (assemblyName.CultureInfo.Name.Length == 0)
        {
          // An empty culture name marks a culture-neutral assembly.
          lvi.SubItems.Add("Neutral");
        }
        else
        {
          lvi.SubItems.Add(assemblyName.CultureInfo.NativeName);
        }
      }
    }

    /// <summary>
    /// Compares two ListView items by the text of one column, so that
    /// the ListView can be sorted by that column.
    /// </summary>
    public class ListViewItemComparer : IComparer
    {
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
        return String.Compare(((ListViewItem)x).SubItems[col].Text, ((ListViewItem)y).SubItems[col].Text);
      }
    }


    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private string GetAssemblyInfoAsString()
    {
      System.Text.StringBuilder sb = new System.Text.StringBuilder();

      foreach (ListViewItem lvi in this.m_listAssemblies.Items)
      {
        foreach (ListViewItem.ListViewSubItem s in lvi.SubItems)
        {
          sb.Append(s.Text + ", ");
        }
        sb.Remove(sb.Length - 2, 2);
        sb.Append(";" + Environment.NewLine);
      }
      return sb.ToString();
    }


    #region Windows Form Designer generated code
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

    private void OnColumnClick(object sender, ColumnClickEventArgs e)
    {
      // Re-sorts by the clicked column with a new comparer; clicking the same column again does
      // not reverse the order.
      m_listAssemblies.ListViewItemSorter = new ListViewItemComparer(e.Column);
      m_listAssemblies.Sort();
      GC.Collect();
    }

    private void buttonVersions_Click(object sender, System.EventArgs e)
    {
      if (isExpanded)
      {
        ClientSize = new System.Drawing.Size(ClientSize.Width, buttonVersions.Location.Y + buttonVersions.Size.Height + borderPadding);
      }
      else
      {
        // Expanded height: 349 + 24 + 10 = 383 pixels, enough to show the list and the Save and
        // Clipboard buttons.
        ClientSize = new System.Drawing.Size(ClientSize.Width, buttonClipboard.Location.Y + buttonClipboard.Size.Height + borderPadding);
      }
      isExpanded = !isExpanded;
    }

    private void buttonSave_Click(object sender, System.EventArgs e)
    {
      // Displays a SaveFileDialog so the user can save the
      // assembly list to a text file.
      if (saveFileDialog.ShowDialog() == DialogResult.OK)
      {
        // OpenFile returns the stream for the chosen file; closing the writer also closes that
        // stream.
        StreamWriter sw = new StreamWriter(saveFileDialog.OpenFile());
        sw.Write(GetAssemblyInfoAsString());
        sw.Close();
      }
    }

    private void buttonClipboard_Click(object sender, System.EventArgs e)
    {
      Clipboard.SetDataObject(GetAssemblyInfoAsString());
    }
  }
}
