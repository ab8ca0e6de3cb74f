/*
 * Builds an editing form for a GlobalizedObject. Setting SelectedObject disposes the old controls
 * and sorts the property descriptors by OrderAttribute. It then creates one GroupBox per category,
 * each holding a name control and a value control for every globalized property in that category.
 * The value control's type depends on the property's converter. Text boxes whose description type
 * is AdvancedLabel get a PropertyAdvancedLabel, whose button and menu events the panel raises
 * again as its own. The recursive UpdateValues overloads refresh controls from the object,
 * UpdateValuesFromControl writes text box edits back, and PerformChanges commits the focused text
 * box by sending Enter.
 */
using Velteto.BodeAnalyzer.Helper;
using Velteto.BodeAnalyzer.UI.Attributes;
using Velteto.BodeAnalyzer.UI.Converter;
using Velteto.BodeAnalyzer.UI.Globalization;
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Velteto.BodeAnalyzer.Controls
{
    public class PropertyPanel : Panel
    {
        #region Defines
        /// <summary>
        /// The tab index counter. It is reset to 0 on every layout and incremented once per value
        /// control, and once more for each advanced label.
        /// </summary>
        int mLastTabIndex = 0;

        public int LastTabIndex
        {
            get { return mLastTabIndex; }
        }
        #endregion
        #region Constructor
        /// <summary>
        /// Lays the panel out at once. A null object throws when its properties are read.
        /// </summary>
        public PropertyPanel(GlobalizedObject obj)
        {
            SelectedObject = obj;
        }

        /// <summary>
        /// Leaves the panel empty until SelectedObject is assigned.
        /// </summary>
        public PropertyPanel()
        {
        }
        #endregion

        #region Delegates and Events

        /// <summary>
        /// Provides data for context menue entry clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void OnContextMenueStripClickDelegate(object sender, AdvancedLabel.AdvancedToolStripItemClickedEventArgs e);
        public delegate void OnShapedLevelClickedDelegate(object sender, EventArgs e);
        public event OnShapedLevelClickedDelegate OnShapedLevelClickedEvent;
        /// <summary>
        /// The sender passed on is the originating AdvancedLabel, not the panel. Nothing is raised
        /// when no handler is attached.
        /// </summary>
        private void FireOnShapedLevelClicked(object sender, System.EventArgs e)
        {
            if (OnShapedLevelClickedEvent != null)
                OnShapedLevelClickedEvent(sender, e);
        }

        public event OnContextMenueStripClickDelegate OnContextMenueStripClickEvent;
        private void FireOnContextMenueStripClicked(object sender, AdvancedLabel.AdvancedToolStripItemClickedEventArgs e)
        {
            if (OnContextMenueStripClickEvent != null)
                OnContextMenueStripClickEvent(sender, e);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Write-only: each assignment rebuilds every child control from scratch for the new
        /// object.
        /// </summary>
        public GlobalizedObject SelectedObject
        {
            set
            {
                // The children are copied out before Clear, because Clear only detaches them; each
                // one is then disposed explicitly.
                Control[] oldControls = new Control[this.Controls.Count];
                this.Controls.CopyTo(oldControls, 0);
                this.Controls.Clear();
                foreach (Control oldControl in oldControls)
                    oldControl.Dispose();

                PropertyDescriptorCollection pdc = value.GetProperties();

                // A horizontal offset added to the x positions and widths of labels, value
                // controls and group boxes.
                int aligment = 10;

                //GET CATEGORIES:

                StringCollection categories = new StringCollection();
                int lastAddedProperty = 0;
                // These parallel arrays are indexed by sorted position and are kept in step by the
                // insertion sort below. Every descriptor fills one slot, so all pdc.Count entries
                // end up set.
                PropertyDescriptor[] propertyDescriptors = new PropertyDescriptor[pdc.Count];
                bool[] propertyVisibilities = new bool[pdc.Count];
                int[] propertyOrders = new int[pdc.Count];
                Type[] propertyDescriptionTypes = new Type[pdc.Count];
                int[] propertyDescriptionIndices = new int[pdc.Count];
                for (int i = 0; i < pdc.Count; i++)
                {
                    propertyDescriptionTypes[i] = typeof(Label);
                    propertyDescriptionIndices[i] = 0;
                }
                mLastTabIndex = 0;
                foreach (PropertyDescriptor propertyDescriptor in pdc)
                {
                    bool propVisible = true;
                    int propOrder = 0;
                    Type propDescriptionType = typeof(Label);
                    int propDescriptionIndex = 0;
                    int prop = 0;
                    foreach (Attribute attribute in propertyDescriptor.Attributes)
                    {
                        if (attribute is OrderAttribute)
                        {
                            propOrder = (int)(attribute as OrderAttribute).Order;
                            prop++;
                        }
                        if (attribute is PropertyDescriptionAttribute)
                        {
                            propDescriptionType = (Type)(attribute as PropertyDescriptionAttribute).DescriptionType;
                            propDescriptionIndex = (int)(attribute as PropertyDescriptionAttribute).DescriptionIndex;
                            prop++;
                        }
                        if (attribute is VisibleAttribute)
                        {
                            // When no VisibleAttribute is present, the property counts as visible.
                            propVisible = (attribute as VisibleAttribute).Visible;
                            prop++;
                        }
                        if (prop >= 4)
                            break;
                    }
                    // An insertion sort by order. Entries whose order is not smaller than
                    // propOrder are shifted one slot right, then the new entry is placed in the
                    // gap. Equal orders therefore end up in reverse arrival order. For example,
                    // orders 5, 3, 5 (call them A, B, C) give B(3) at slot 0, C(5) at slot 1 and
                    // A(5) at slot 2.
                    for (int i = lastAddedProperty; i >= 0; i--)
                    {
                        if (i == 0 || propertyOrders[i - 1] < propOrder)
                        {
                            propertyOrders[i] = propOrder;
                            propertyVisibilities[i] = propVisible;
                            propertyDescriptors[i] = propertyDescriptor;
                            propertyDescriptionTypes[i] = propDescriptionType;
                            propertyDescriptionIndices[i] = propDescriptionIndex;
                            break;
                        }
                        else
                        {
                            propertyOrders[i] = propertyOrders[i - 1];
                            propertyVisibilities[i] = propertyVisibilities[i - 1];
                            propertyDescriptors[i] = propertyDescriptors[i - 1];
                            propertyDescriptionTypes[i] = propertyDescriptionTypes[i - 1];
                            propertyDescriptionIndices[i] = propertyDescriptionIndices[i - 1];
                        }
                    }
                    lastAddedProperty++;
                }
                // Collects the distinct, non-empty categories in sorted property order. Group
                // boxes are therefore ordered by their lowest-ordered property. Descriptors that
                // are not globalized never appear in any group.
                foreach (PropertyDescriptor propertyDescriptor in propertyDescriptors)
                {
                    string propName = propertyDescriptor.Name;

                    if (propertyDescriptor is GlobalizedPropertyDescriptor)
                    {
                        GlobalizedPropertyDescriptor groupDescriptor = propertyDescriptor as GlobalizedPropertyDescriptor;
                        // A property with an empty category gets no group, so it is never shown.
                        if (groupDescriptor.Category != "")
                        {
                            bool alreadyIn = false;
                            foreach (string cat in categories)
                                if (groupDescriptor.Category == cat)
                                    alreadyIn = true;
                            if (!alreadyIn)
                                categories.Add(groupDescriptor.Category);
                        }
                    }

                }
                // Despite its name, xpos is the vertical position of each group box. The boxes are
                // stacked top to bottom with a 10-pixel gap between them.
                int xpos = 8;
                foreach (string cat in categories)
                {
                    GroupBox currentGroup = new GroupBox();
                    currentGroup.Text = cat;
                    currentGroup.Location = new Point(8, xpos);

                    // The row cursor inside the group. It starts at 30 to clear the caption, and
                    // controls are placed a few pixels above it.
                    int ypos = 30;
                    this.Controls.Add(currentGroup);

                    int count = 0;

                    for (int i = 0; i < propertyDescriptors.GetLength(0); i++)
                    {
                        PropertyDescriptor propertyDescriptor = propertyDescriptors[i];
                        if (propertyDescriptor is GlobalizedPropertyDescriptor)
                        {
                            GlobalizedPropertyDescriptor groupDescriptor = propertyDescriptor as GlobalizedPropertyDescriptor;
                            if (groupDescriptor.Category == cat)
                            {
                                Control name = null;
                                Control valueControl = null;
                                // The converter type selects the editor. ToggleActionConverter
                                // gives a button, SpecialEnumConverter a combo box,
                                // SpecialIntConverter a text combo box, and any other converter a
                                // text box. The checks run in that order, so the first match wins.
                                if (groupDescriptor.Converter is ToggleActionConverter)
                                {
                                    mLastTabIndex++;
                                    // The button shows the display name itself and is 200 wide,
                                    // starting inside the label column. Its separate name label is
                                    // hidden further down.
                                    valueControl = new PropertyButton(value, groupDescriptor.Name, groupDescriptor.DisplayName);
                                    valueControl.Size = new Size(200, valueControl.PreferredSize.Height);
                                    valueControl.Location = new Point(38 + aligment, ypos - 6);
                                    (valueControl as PropertyButton).UpdateValue();
                                    valueControl.TabIndex = mLastTabIndex;
                                    // Hidden properties still get controls and tab indexes, so
                                    // UpdateValues keeps them current, but they take no row.
                                    valueControl.Visible = propertyVisibilities[i];
                                    currentGroup.Controls.Add(valueControl);

                                }
                                else if (groupDescriptor.Converter is SpecialEnumConverter)
                                {
                                    mLastTabIndex++;
                                    valueControl = new PropertyComboBox(value, groupDescriptor.Name);
                                    valueControl.Name = groupDescriptor.Name;
                                    valueControl.Size = new Size(100, 21);
                                    valueControl.Location = new Point(138 + aligment, ypos - 6);
                                    valueControl.TabIndex = mLastTabIndex;
                                    valueControl.Visible = propertyVisibilities[i];
                                    currentGroup.Controls.Add(valueControl);
                                }
                                else if (groupDescriptor.Converter is SpecialIntConverter)
                                {
                                    mLastTabIndex++;
                                    valueControl = new PropertyTextComboBox(value, groupDescriptor.Name);
                                    valueControl.Name = groupDescriptor.Name;
                                    valueControl.Size = new Size(100, 21);
                                    valueControl.Location = new Point(138 + aligment, ypos - 6);
                                    valueControl.TabIndex = mLastTabIndex;
                                    valueControl.Visible = propertyVisibilities[i];
                                    currentGroup.Controls.Add(valueControl);
                                }
                                else
                                {
                                    mLastTabIndex++;
                                    valueControl = new PropertyTextBox(value, groupDescriptor.Name);
                                    valueControl.Name = groupDescriptor.Name;
                                    valueControl.Size = new Size(100, 21);
                                    valueControl.TabIndex = mLastTabIndex;
                                    valueControl.Location = new Point(138 + aligment, ypos - 6);
                                    (valueControl as PropertyTextBox).TextAlign = HorizontalAlignment.Right;
                                    (valueControl as PropertyTextBox).UpdateValue();
                                    valueControl.Visible = propertyVisibilities[i];
                                    currentGroup.Controls.Add(valueControl);
                                }



                                // This is an exact type check, so subclasses of PropertyTextBox
                                // never get an advanced label. DescriptionType is the one the text
                                // box read from its PropertyDescriptionAttribute, and it is Label
                                // when that attribute is absent.
                                if (valueControl != null && valueControl.GetType() == typeof(PropertyTextBox) && (valueControl as PropertyTextBox).DescriptionType == typeof(AdvancedLabel))
                                {
                                    mLastTabIndex++;
                                    // The label binds to a companion boolean property named
                                    // "UseShaped" followed by this property's name, and that value
                                    // selects its index. If no such property exists, the label
                                    // stays unbound.
                                    name = new PropertyAdvancedLabel(value, "UseShaped" + groupDescriptor.Name);
                                    // The label takes the text box's earlier index and the text
                                    // box moves one up, so tabbing reaches the label first. For
                                    // example, a text box given 4 ends at 5 and its label at 4.
                                    name.TabIndex = mLastTabIndex - 1;
                                    valueControl.TabIndex = mLastTabIndex;
                                    name.Name = groupDescriptor.Name;
                                    (name as PropertyAdvancedLabel).TextAlign = ContentAlignment.MiddleRight;
                                    (name as PropertyAdvancedLabel).ButtonTextAlign = ContentAlignment.TopCenter;
                                    (name as PropertyAdvancedLabel).Location = new Point(4, ypos - 7);
                                    (name as PropertyAdvancedLabel).Size = new Size(126 + aligment, 25);
                                    (name as PropertyAdvancedLabel).SelectionEntries.Add(new MenueItem(groupDescriptor.DisplayName, MenueItem.MenueEntryType.Label));
                                    (name as PropertyAdvancedLabel).SelectionEntries.Add(new MenueItem(groupDescriptor.DisplayName2, MenueItem.MenueEntryType.Button));
                                    (name as PropertyAdvancedLabel).SelectionEntryDefaultIndex = (valueControl as PropertyTextBox).DescriptionIndex;
                                    (name as PropertyAdvancedLabel).OnLabelButtonClickEvent += new AdvancedLabel.OnLabelButtonClickDelegate(OnShapedLevelButtonClicked);
                                    (name as PropertyAdvancedLabel).OnContextMenueStripClickEvent += new AdvancedLabel.OnContextMenueStripClickDelegate(OnContextMenueStripClick);
                                }
                                else
                                {
                                    // A plain right-aligned label is used for buttons, combo boxes
                                    // and text boxes without the AdvancedLabel description type.
                                    name = new Label();
                                    (name as Label).Text = groupDescriptor.DisplayName;
                                    (name as Label).Location = new Point(8, ypos - 6);
                                    (name as Label).Size = new Size(126 + aligment, 21);
                                    (name as Label).TextAlign = ContentAlignment.MiddleRight;
                                }
                                if (name != null)
                                {
                                    // Buttons already carry their own text, and a hidden value
                                    // control must not leave its label showing, so both cases hide
                                    // the name.
                                    if (valueControl != null && valueControl.GetType() == typeof(PropertyButton))
                                        name.Visible = false;
                                    if (valueControl != null && !valueControl.Visible)
                                        name.Visible = false;
                                    currentGroup.Controls.Add(name);
                                }

                                // Only visible rows move the cursor 32 pixels down. Hidden rows
                                // share a position with the next row but are not shown.
                                if (valueControl != null && valueControl.Visible)
                                    ypos += 32;
                            }
                            count++;
                        }
                    }

                    // The width is 16*16+10 = 266. The height is the final cursor: 30 for a group
                    // with no visible rows, 94 for two visible rows.
                    currentGroup.Size = new Size(16 * 16 + aligment, ypos);

                    // For example, a first group at 8 with height 94 puts the next group at 8 + 94
                    // + 10 = 112.
                    xpos += ypos + 10;
                }
            }
        }

        public void PerformChanges()
        {
            PerformChanges(this.Controls);
        }

        private void PerformChanges(Control.ControlCollection cc)
        {
            foreach (Control control in cc)
            {
                PerformChanges(control.Controls);
                // Children are searched first. A text box is committed only if it is focused and
                // its text differs from the text it had when it gained focus. The Enter key sent
                // to it runs the Return handling in PropertyTextBox.OnKeyPress. The break ends the
                // scan of this collection only.
                if ((control is PropertyTextBox) && control.Focused && (control as PropertyTextBox).OriginalText != (control as PropertyTextBox).Text)
                {
                    SendKeys.SendWait("{ENTER}");
                    break;
                }
            }
        }

        #endregion

        /// <summary>
        /// Forwards "OnShapedLevelClick" event generated by the AdvancedLabel to the parent
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnShapedLevelButtonClicked(object sender, EventArgs e)
        {
            FireOnShapedLevelClicked(sender, e);
        }

        /// <summary>
        /// Forwards "OnContextMenueStripClick" generated by the AdvancedLabel to the parent
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnContextMenueStripClick(object sender, AdvancedLabel.AdvancedToolStripItemClickedEventArgs e)
        {
            FireOnContextMenueStripClicked(sender, e);
        }


        /// <summary>
        /// Calls UpdateValueFromControl for all controls
        /// </summary>
        public void UpdateValuesFromControl()
        {
            UpdateValuesFromControl(this.Controls);
        }

        /// <summary>
        /// Walks the whole control tree. Each text box writes back only if it is editable and its
        /// text differs from the text it last loaded.
        /// </summary>
        public void UpdateValuesFromControl(Control.ControlCollection cc)
        {
            foreach (Control control in cc)
            {
                UpdateValuesFromControl(control.Controls);
                if (control is PropertyTextBox)
                {
                    (control as PropertyTextBox).UpdateValueFromControl();
                }
            }
        }

        /// <summary>
        /// Calls UpdateValue for all controls
        /// </summary>
        public void UpdateValues()
        {
            UpdateValues(this.Controls);
        }

        /// <summary>
        /// A call with no arguments binds to the parameterless overload. This overload refreshes
        /// everything only when it is passed an explicitly empty array.
        /// </summary>
        public void UpdateValues(params string[] names)
        {
            if (names.Length == 0)
                UpdateValues(this.Controls);
            else
                UpdateValues(this.Controls, names);
        }

        /// <summary>
        /// Each type check is independent. PropertyAdvancedLabel is refreshed here, but plain
        /// labels are never refreshed after layout.
        /// </summary>
        public void UpdateValues(Control.ControlCollection cc)
        {
            foreach (Control control in cc)
            {
                UpdateValues(control.Controls);

                if (control is PropertyTextComboBox)
                    (control as PropertyTextComboBox).UpdateValue();
                if (control is PropertyComboBox)
                    (control as PropertyComboBox).UpdateValue();
                if (control is PropertyTextBox)
                    (control as PropertyTextBox).UpdateValue();
                if (control is PropertyButton)
                    (control as PropertyButton).UpdateValue();
                if (control is PropertyAdvancedLabel)
                    (control as PropertyAdvancedLabel).UpdateValue();
            }
        }

        public void UpdateValues(Control.ControlCollection cc, params string[] names)
        {
            foreach (Control control in cc)
            {
                // Children are always searched with the same names, so a container such as a
                // GroupBox does not need to match. Matching compares control.Name. Advanced labels
                // share their text box's name but are not refreshed in this overload.
                UpdateValues(control.Controls, names);

                bool updateThisCC = false;
                if (names.Length > 0)
                {

                    for (int i = 0; i < names.Length; i++)
                    {
                        if (names[i] == control.Name)
                        {
                            updateThisCC = true;
                            break;
                        }
                    }

                }
                else
                {
                    updateThisCC = true;
                }
                if (updateThisCC)
                {
                    if (control is PropertyTextComboBox)
                        (control as PropertyTextComboBox).UpdateValue();
                    if (control is PropertyComboBox)
                        (control as PropertyComboBox).UpdateValue();
                    if (control is PropertyTextBox)
                        (control as PropertyTextBox).UpdateValue();
                    if (control is PropertyButton)
                        (control as PropertyButton).UpdateValue();
                }
            }
        }

        public void SetValue(string controlName, object value)
        {
        }

    }
}
