/*
 * Fills a style handler with three default memory-trace styles, binds it to the memory settings
 * control in a shown form, and drives the control the way a user would. Edits go through the
 * control's single table, where column 1 holds the active check box and column 3 holds the title.
 * Each edit is checked against the handler's styles, the button caption and the count of
 * MemoryStyleChanged events. A row's style menu, built by GetStyleMenu, is then clicked through by
 * item text.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Bode.Controls;
using Velteto.BodeAnalyzer.BodeCommon.TraceMemory;
using XPTable.Models;
using Xunit;

namespace Parts.Tests
{
    /// <summary>Bode.Controls: the trace-memory style editor of the sweep window.</summary>
    public class MemorySettingsTests
    {
        [Fact]
        public void ControlListsTracesAndChangesStyles()
        {
            TraceStyleHandler handler = new TraceStyleHandler(0);
            for (int i = 0; i < 3; i++)
                handler.MemoryStyles.Add(MemoryTraceStyleSettings.GetDefaultStyle(i, 0));
            using (Form form = new Form())
            {
                MemorySettingsControl control = new MemorySettingsControl { StyleHandler = handler };
                form.Controls.Add(control);
                form.Show();
                int changes = 0;
                // The event is counted only from here on, so the binding and showing above add
                // nothing to the count.
                control.MemoryStyleChanged += (s, e) => changes++;

                Table table = control.Controls.OfType<Table>().Single();
                Assert.Equal(3, table.TableModel.Rows.Count);
                // Row i shows style i, and column 3 holds its title.
                Assert.Equal(handler.MemoryStyles[1].Title, table.TableModel.Rows[1].Cells[3].Text);

                // Ticking "active" on the third row makes it the only active memory.
                table.TableModel.Rows[2].Cells[1].Checked = true;
                Assert.Same(handler.MemoryStyles[2], handler.ActiveMemoryTrace);
                Assert.False(table.TableModel.Rows[0].Cells[1].Checked);
                Assert.Equal("Data -> " + handler.MemoryStyles[2].Title, control.Controls.OfType<Button>().Single().Text);

                // A blank name falls back to "Memory n".
                table.TableModel.Rows[1].Cells[3].Text = " ";
                Assert.Equal("Memory 2", handler.MemoryStyles[1].Title);
                // The count of 2 expects one event for the activation and one for the rename.
                Assert.Equal(2, changes);

                // The style menu of a row writes colour and weight into the style.
                MemoryTraceStyleSettings style = handler.MemoryStyles[0];
                bool visualChange = false;
                // The second argument is the default style for row 0, and the callback records
                // that a visual change was reported.
                ContextMenuStrip menu = control.GetStyleMenu(style, MemoryTraceStyleSettings.GetDefaultStyle(0, 0), () => visualChange = true);
                Item(Item(menu.Items, "Color").DropDownItems, "Dark Green").PerformClick();
                Item(Item(menu.Items, "Weight").DropDownItems, "3").PerformClick();
                Assert.Equal(Color.DarkGreen, style.Color);
                Assert.Equal(3, style.Weight);
                Assert.True(visualChange);
            }
        }

        /// <summary>
        /// Single throws when no item or more than one item has this text, so menu labels must stay
        /// unique within a level.
        /// </summary>
        static ToolStripMenuItem Item(ToolStripItemCollection items, string text)
        {
            return items.OfType<ToolStripMenuItem>().Single(i => i.Text == text);
        }
    }
}
