/*
 * Shows the memory trace styles of a TraceStyleHandler in an XPTable, one row per style, with
 * number, active tick, visible checkbox and editable name. Setting StyleHandler rebuilds the rows
 * through CreateStyleRow, which also subscribes to each style's PropertyChanged so later changes
 * to the style update its row. Cell edits go through tableStyles_CellPropertyChanged back into the
 * style objects and raise MemoryStyleChanged, while right-click menus from GetStyleMenu and
 * AddMemoryItems edit line looks and add or remove traces. The shared changing flag marks updates
 * made by the control itself so the handlers do not react to them as user input.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Velteto.BodeAnalyzer.BodeCommon.TraceMemory;
using System.Drawing.Drawing2D;
using Velteto.BodeAnalyzer.BodeCommon;
using Bode.Controls.Properties;
using XPTable.Events;
using XPTable.Models;
using System.Linq;
using System.Text;
using XPTable.Editors;

namespace Bode.Controls
{
  public partial class MemorySettingsControl : UserControl
  {
    protected TraceStyleHandler styleHandler;
    /// <summary>
    /// True while the control writes cells or style properties itself; handlers check it to skip
    /// re-entrant work or to hold back MemoryStyleChanged, and each writer sets it back to false.
    /// </summary>
    private bool changing;

    public TraceStyleHandler StyleHandler
    {
      get { return styleHandler; }
      // Reassigning the same handler does nothing; otherwise all rows are dropped and rebuilt, and
      // null leaves the table empty. The button text changes only when there is an active trace,
      // so it otherwise keeps its previous text.
      set
      {
        if (styleHandler == value)
          return;

        styleHandler = value;
        tableStyles.TableModel.Rows.Clear();
        if (styleHandler != null)
          foreach (MemoryTraceStyleSettings traceStyle in styleHandler.MemoryStyles)
            tableStyles.TableModel.Rows.Add(CreateStyleRow(traceStyle));

        if (StyleHandler != null && StyleHandler.ActiveMemoryTrace != null)
          buttonDataMem.Text = String.Format("Data -> {0}", StyleHandler.ActiveMemoryTrace.Title);
      }
    }

    public TraceStyleHandler DefaultStyleHandler { get; set; }
    /// <summary>
    /// Write-only; the Data -&gt; Memory button is usable only while this is true.
    /// </summary>
    public bool SweepComplete { set { buttonDataMem.Enabled = value; } }

    public event EventHandler MemoryStyleChanged;
    public event EventHandler MemoryVisualStyleChanged;
    protected virtual void OnMemoryStyleChanged(EventArgs e)
    {
      if (MemoryStyleChanged != null)
        MemoryStyleChanged(this, e);
    }
    protected virtual void OnMemoryVisualStyleChanged(EventArgs e)
    {
      if (MemoryVisualStyleChanged != null)
        MemoryVisualStyleChanged(this, e);
    }

    public event EventHandler DataToMemoryClicked;
    /// <summary>
    /// Subscribers run with changing set to true, so cell updates they trigger synchronously count
    /// as internal ones.
    /// </summary>
    protected virtual void OnDataToMemoryClicked(EventArgs e)
    {
      changing = true;
      if (DataToMemoryClicked != null)
        DataToMemoryClicked(this, e);
      changing = false;
    }


    /// <summary>
    /// Builds an optional Color submenu, then Line Style, Weight and Reset items. In each submenu
    /// the entry matching styleToEdit is checked and the entry matching defaultStyle is bold. A
    /// click only writes into styleToEdit and then calls changeCallback; redrawing is up to the
    /// caller.
    /// </summary>
    public ContextMenuStrip GetStyleMenu(LineStyleSettings styleToEdit, LineStyleSettings defaultStyle, System.Action changeCallback, bool includeColor = true)
    {
      var strip = new ContextMenuStrip();

      if (includeColor)
      {
        var colorItem = new ToolStripMenuItem("Color");
        strip.Items.Add(colorItem);
        colorItem.Image = Resources.ColorOverview;

        foreach (Color defaultColor in GetDefaultColors())
        {
          var item = new ToolStripMenuItem(defaultColor.Name.InsertSpaces()) { Tag = defaultColor };
          item.Click += (s, e) => { styleToEdit.Color = (Color)item.Tag; changeCallback(); };
          if (styleToEdit.Color == defaultColor)
            item.Checked = true;
          if (defaultStyle.Color == defaultColor)
            item.Font = new Font(item.Font, FontStyle.Bold);
          item.Image = GetColorIcon(defaultColor);
          colorItem.DropDownItems.Add(item);
        }
        var colorOtherItem = new ToolStripMenuItem("Custom...");
        colorOtherItem.Click += (s, e) => { styleToEdit.Color = OpenMoreColorsDialog(styleToEdit.Color); changeCallback(); };
        colorItem.DropDownItems.Add(colorOtherItem);
        colorOtherItem.Image = Resources.ColorCustom;
      }
      var styleItem = new ToolStripMenuItem("Line Style");
      strip.Items.Add(styleItem);
      styleItem.Image = Resources.StyleOverview;

      // Custom is left out; each icon is looked up by the resource name "Style" plus the dash
      // name, and a missing resource leaves the item without an image.
      foreach (DashStyle dash in Enum.GetValues(typeof(DashStyle)))
      {
        if (dash == DashStyle.Custom)
          continue;

        var item = new ToolStripMenuItem(dash.ToString().InsertSpaces()) { Tag = dash };
        item.Click += (s, e) => { styleToEdit.Style = (DashStyle)item.Tag; changeCallback(); };
        if (styleToEdit.Style == dash)
          item.Checked = true;
        if (defaultStyle.Style == dash)
          item.Font = new Font(item.Font, FontStyle.Bold);
        item.Image = Resources.ResourceManager.GetObject("Style" + dash.ToString()) as Bitmap;
        styleItem.DropDownItems.Add(item);
      }

      var weightItem = new ToolStripMenuItem("Weight");
      strip.Items.Add(weightItem);
      weightItem.Image = Resources.WeightOverview;

      // Only weights 1 to 6 are offered, so a style with any other weight has no checked entry.
      for (int weight = 1; weight <= 6; ++weight)
      {
        var item = new ToolStripMenuItem(weight.ToString()) { Tag = weight };
        item.Click += (s, e) => { styleToEdit.Weight = (int)item.Tag; changeCallback(); };
        if (styleToEdit.Weight == weight)
          item.Checked = true;
        if (defaultStyle.Weight == weight)
          item.Font = new Font(item.Font, FontStyle.Bold);
        item.Image = Resources.ResourceManager.GetObject("Weight" + weight.ToString()) as Bitmap;
        weightItem.DropDownItems.Add(item);
      }

      var resetItem = new ToolStripMenuItem("Reset to Default");
      resetItem.Click += (s, e) => { styleToEdit.Color = defaultStyle.Color; styleToEdit.Style = defaultStyle.Style; styleToEdit.Weight = defaultStyle.Weight; changeCallback(); };
      strip.Items.Add(resetItem);
      resetItem.Image = Resources.ResetIcon;
      return strip;
    }

    protected Color OpenMoreColorsDialog(Color baseColor)
    {
      var diag = new ColorDialog();
      diag.CustomColors = CommonSettings.Instance.CustomColors;
      diag.Color = baseColor;
      // The dialog's custom palette is saved back to the common settings only when the user
      // confirms with OK.
      if (diag.ShowDialog(this) == DialogResult.OK)
        CommonSettings.Instance.CustomColors = diag.CustomColors;
      return diag.Color;
    }

    protected Image GetColorIcon(Color color)
    {
      int size = 16;
      // The bitmap is one pixel larger than the square because DrawRectangle with width 16 puts
      // the right and bottom border on pixel 16.
      Image img = new Bitmap(size + 1, size + 1);
      Graphics g = Graphics.FromImage(img);

      g.FillRectangle(new SolidBrush(color), 0, 0, size, size);
      g.DrawRectangle(Pens.Black, 0, 0, size, size);

      return img;
    }

    protected List<Color> GetDefaultColors()
    {
      return new List<Color> {
        Color.Red, Color.Blue, Color.Black,
        Color.DarkRed, Color.DarkGreen, Color.DarkBlue, 
        Color.DarkMagenta, Color.DarkCyan, Color.SkyBlue, Color.Orange, 
        Color.Green, Color.Yellow, Color.Magenta, Color.Cyan
        };
    }

    private void UpdateMemoryButtonText(MemoryTraceStyleSettings style)
    {
      // Only the active style names the button; null or inactive styles leave the text unchanged.
      if (style == null || !style.IsActive)
        return;
      buttonDataMem.Text = String.Format("Data -> {0}", style.Title);
    }

    /// <summary>
    /// Cell order is number, active, visible, name; the event handlers address cells by these
    /// indexes 0 to 3. The number shown is MemoryId + 1, so id 0 appears as "1". The visible
    /// checkbox is enabled only once the trace holds data.
    /// </summary>
    private Row CreateStyleRow(MemoryTraceStyleSettings style)
    {
      string toolTip = style.DateTimeCreated != null ? "Data stored at " + style.DateTimeCreated.Value.ToString() : "No data in this trace";
      Row row = new Row();
      row.Tag = style;
      row.Cells.Add(new Cell((style.MemoryId + 1).ToString()) { ToolTipText = toolTip });
      row.Cells.Add(new Cell(style.IsActive) { Checked = style.IsActive, ToolTipText = toolTip });
      row.Cells.Add(new Cell(style.IsVisible) { Checked = style.IsVisible, ToolTipText = toolTip, Enabled = style.DateTimeCreated != null });
      row.Cells.Add(new Cell(style.Title) { ToolTipText = toolTip });
      style.PropertyChanged += (s, e) =>
      {
        changing = true;
        switch (e.PropertyName)
        {
          // IsActive needs no handling here, because the active tick is managed in
          // tableStyles_CellPropertyChanged.
          case "IsActive":
            break;
          case "IsVisible":
            if (row.Cells[2].Checked != style.IsVisible)
              row.Cells[2].Checked = style.IsVisible;
            
            OnMemoryStyleChanged(EventArgs.Empty);
            break;
          // New or cleared data refreshes every tooltip and makes the trace visible exactly when
          // data exists.
          case "DateTimeCreated":
            toolTip = style.DateTimeCreated != null ? "Data stored at " + style.DateTimeCreated.Value.ToString() : "No data in this trace";
            row.Cells[0].ToolTipText = toolTip;
            row.Cells[1].ToolTipText = toolTip;
            row.Cells[2].ToolTipText = toolTip;
            row.Cells[3].ToolTipText = toolTip;
            row.Cells[2].Enabled = style.DateTimeCreated != null;
            row.Cells[2].Checked = style.DateTimeCreated != null;
            (tableStyles.TableModel.Rows[row.Index].Tag as TraceStyleSettings).IsVisible = style.DateTimeCreated != null;
            break;

        }
        changing = false;
      };
      UpdateMemoryButtonText(row.Tag as MemoryTraceStyleSettings);
      return row;
    }

    public MemorySettingsControl()
    {
      InitializeComponent();

      TableModel model = new TableModel();
      tableStyles.TableModel = model;

      // The name column gets a TextCellEditorASCIIOnly editor built with 15; a right-button press
      // on a cell is handled by tableStyles_CellMouseClick.
      textColumnName.Editor = new TextCellEditorASCIIOnly(15);
      tableStyles.CellPropertyChanged += tableStyles_CellPropertyChanged;
      tableStyles.CellMouseDown += tableStyles_CellMouseClick;
    }


    private void tableStyles_CellMouseClick(object sender, CellMouseEventArgs e)
    {
      if (e.Button != MouseButtons.Right)
        return;

      // The menu edits this row's style, using GetDefaultStyle for its memory and trace id as the
      // bold defaults, and every change raises MemoryVisualStyleChanged.
      MemoryTraceStyleSettings trace = tableStyles.TableModel.Rows[e.Row].Tag as MemoryTraceStyleSettings;
      var styleMenu = GetStyleMenu(trace, MemoryTraceStyleSettings.GetDefaultStyle(trace.MemoryId, trace.TraceId), () => OnMemoryVisualStyleChanged(EventArgs.Empty));
      AddMemoryItems(styleMenu);

      styleMenu.Show(Cursor.Position);
    }
    /// <summary>
    /// Puts Add and Remove at positions 0 and 1 of the menu, followed by a separator unless the
    /// menu holds nothing else.
    /// </summary>
    private void AddMemoryItems(ContextMenuStrip menu, bool standAlone = false)
    {
      var itemAdd = new ToolStripMenuItem("More Memory Traces");
      itemAdd.Image = Resources.Plus1.ToBitmap();
      itemAdd.Click += (e, s) =>
      {
        // Takes a clone of the entry at the next index in DefaultStyleHandler when one exists,
        // otherwise a generated default. For example, with 2 styles and 4 defaults it clones
        // default index 2.
        var style = DefaultStyleHandler.MemoryStyles.Count > StyleHandler.MemoryStyles.Count ? DefaultStyleHandler.MemoryStyles[StyleHandler.MemoryStyles.Count].Clone() : MemoryTraceStyleSettings.GetDefaultStyle(StyleHandler.MemoryStyles.Count, StyleHandler.TraceStyle.TraceId);
        StyleHandler.MemoryStyles.Add(style);
        tableStyles.TableModel.Rows.Add(CreateStyleRow(style));

        OnMemoryStyleChanged(EventArgs.Empty);
      };
      // Adding is possible only while the count is below MaxMemoryStyles.
      itemAdd.Enabled = StyleHandler.MemoryStyles.Count < MemoryTraceStyleSettings.MaxMemoryStyles;
      menu.Items.Insert(0, itemAdd);

      var itemRemove = new ToolStripMenuItem("Less Memory Traces");
      itemRemove.Image = Resources.Minus1.ToBitmap();
      itemRemove.Click += (e, s) =>
      {
        StyleHandler.MemoryStyles.Remove(StyleHandler.MemoryStyles.Last());
        tableStyles.TableModel.Rows.RemoveAt(tableStyles.TableModel.Rows.Count - 1);
        if (StyleHandler.ActiveMemoryTrace == null) // reset style in case the the selected trace is removed
        {
          changing = true;
          // The last remaining trace becomes active, and its tick is set under changing so the
          // active-column handler skips it.
          StyleHandler.ActiveMemoryTrace = StyleHandler.MemoryStyles.Last();
          tableStyles.TableModel.Rows[tableStyles.TableModel.Rows.Count - 1].Cells[1].Checked = true;
          changing = false;
        }
        OnMemoryStyleChanged(EventArgs.Empty);
      };
      // Removal is offered only while more than one style exists, so the list never becomes empty.
      itemRemove.Enabled = StyleHandler.MemoryStyles.Count > 1;
      menu.Items.Insert(1, itemRemove);

      if (!standAlone)
        menu.Items.Insert(2, new ToolStripSeparator());
    }

    private void tableStyles_CellPropertyChanged(object sender, CellEventArgs e)
    {
      // The active column works like radio buttons: every tick is cleared, the clicked one is set,
      // and that row's style becomes ActiveMemoryTrace. The cell writes come back through this
      // handler while changing is true and return at once.
      if (e.Column == 1) // active checkbox changed
      {
        if (changing)
          return;

        changing = true;
        foreach (Row row in tableStyles.TableModel.Rows)
        {
          row.Cells[1].Checked = false;
        }
        e.Cell.Checked = true;
        StyleHandler.ActiveMemoryTrace = tableStyles.TableModel.Rows[e.Row].Tag as MemoryTraceStyleSettings;
        changing = false;
      }
      else if (e.Column == 2) // visible check box toggled
      {
        // For user clicks, pending window messages are processed before the visibility is written
        // to the style.
        if (!changing)
          Application.DoEvents();
        (tableStyles.TableModel.Rows[e.Row].Tag as TraceStyleSettings).IsVisible = e.Cell.Checked;
      }
      else // memory trace name changed
      {
        if (changing) // happens when IsVisible is changed
          return;

        changing = true;
        string newText = e.Cell.Text;
        // A blank or whitespace-only name is replaced with the row position, e.g. row 2 becomes
        // "Memory 3", and the cell shows the new text.
        if (String.IsNullOrEmpty(newText.TrimEnd()))
        {
          newText = String.Format("Memory {0}", e.Row + 1);
          e.Cell.Text = newText;
        }
        (tableStyles.TableModel.Rows[e.Row].Tag as MemoryTraceStyleSettings).Title = newText;
        changing = false;
      }
      // Runs after visible or name edits, even internal ones, while MemoryStyleChanged goes out
      // only for user edits.
      buttonDataMem.Text = String.Format("Data -> {0}", StyleHandler.ActiveMemoryTrace.Title);
      if (!changing)
        OnMemoryStyleChanged(EventArgs.Empty);
    }

    private void buttonDataMem_Click(object sender, EventArgs e)
    {
      OnDataToMemoryClicked(e);
    }

    private void tableStyles_MouseDown(object sender, MouseEventArgs e)
    {
      // A right-press anywhere on the table offers only the add and remove items, without a
      // separator.
      if (e.Button != MouseButtons.Right)
        return;
      var strip = new ContextMenuStrip();
      AddMemoryItems(strip, true);
      strip.Show(Cursor.Position);
    }
  }
}
