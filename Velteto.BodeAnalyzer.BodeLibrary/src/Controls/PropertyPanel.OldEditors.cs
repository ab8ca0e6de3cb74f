/*
 * Builds an editing panel for a GlobalizedObject. PropertyPanel reads the object's property
 * descriptors, sorts them by OrderAttribute and creates one GroupBox per non-empty category. Each
 * group gets a label and an editor control, chosen by the type of the property's converter. Every
 * editor class looks up its PropertyDescriptor by name in its constructor, shows the current value
 * through the converter's ConvertToString, and writes user input back through ConvertFromString or
 * ConvertFrom. Editors that commit on Enter walk up their parent chain and call UpdateValues on
 * each enclosing PropertyPanel, so every editor re-reads its property and values changed as a side
 * effect are shown again.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Collections.Specialized;

namespace Velteto.BodeAnalyzer.Controls
{
    /// <summary>
    /// A panel that shows the properties of an object, grouped by category.
    /// </summary>
    public class PropertyPanel : System.Windows.Forms.Panel
    {
        /// <summary>
        /// Assigning SelectedObject here builds the whole layout at construction time.
        /// </summary>
        public PropertyPanel(UI.Globalization.GlobalizedObject obj)
        {
            SelectedObject = obj;
        }

        public PropertyPanel() : base()
        {
        }

        /// <summary>
        /// Write-only property: each assignment discards the current child controls and rebuilds
        /// every group and editor from the new object's descriptors.
        /// </summary>
        public UI.Globalization.GlobalizedObject SelectedObject
        {
            set
            {
                // Removes the groups of any previously selected object so the rebuilt layout
                // starts again at the top.
                this.Controls.Clear();

                PropertyDescriptorCollection props = value.GetProperties();
                StringCollection propertyGroups = new StringCollection();
                int len = 0;
                // orderProps and xorder are parallel arrays of equal length, kept sorted by order
                // value while properties are inserted one by one; len counts how many slots are
                // filled so far.
                System.ComponentModel.PropertyDescriptor[] orderProps = new System.ComponentModel.PropertyDescriptor[props.Count];
                int[] xorder = new Int32[props.Count];

                foreach (System.ComponentModel.PropertyDescriptor prop in props)
                {
                    // A property without an OrderAttribute sorts as if it had order 0.
                    int n_ord = 0;
                    foreach (System.Attribute attr in prop.Attributes)
                    {
                        if (attr is UI.Attributes.OrderAttribute)
                        {
                            n_ord = ((attr as UI.Attributes.OrderAttribute).Order);
                            break;
                        }
                    }

                    // Fr jeden vorhandenen Wert xorder[i]
                    // prfen wir, ob der aktuelle Ordnungswert
                    // kleiner ist. In diesem Fall wird die
                    // Elemente, die in den vordenen Pltzen liegen
                    // um eins nach hinten verschoben.
                    // Sonst der aktuelle Property Descriptor
                    // gesetzt.
                    //
                    // Iteration rckwrts --> lens --> 0

                    int i;
                    // Insertion sort step: walks from the first free slot backwards, shifting
                    // entries with an order not below n_ord one slot right, then drops the
                    // property into the gap. Example with orders arriving as 3, 1, 2: [3] becomes
                    // [1,3], then [1,2,3]. Because the test is a strict less-than, a later
                    // property with the same order lands before earlier ones: A(1) then B(1) gives
                    // [B,A].
                    for (i = len; i >= 0; i--) // for each existing element
                    {
                        // i == 0 means every filled entry was shifted, so the new property becomes
                        // the first element.
                        if (i == 0 || xorder[i - 1] < n_ord)
                        {
                            xorder[i] = n_ord;
                            orderProps[i] = prop;
                            break;
                        }
                        else
                        {
                            xorder[i] = xorder[i - 1];
                            orderProps[i] = orderProps[i - 1];
                        }
                    }

                    // Incremented after each insertion, so the next property may use one more
                    // slot; after the loop len equals props.Count.
                    len++;
                }

                // Collects category names in order of their first appearance in the sorted list,
                // so groups appear in the order of their lowest-ordered member; only
                // GlobalizedPropertyDescriptor entries are considered.
                foreach (System.ComponentModel.PropertyDescriptor prop in orderProps)
                {
                    if (prop is UI.Globalization.GlobalizedPropertyDescriptor)
                    {
                        UI.Globalization.GlobalizedPropertyDescriptor gprop = prop as UI.Globalization.GlobalizedPropertyDescriptor;
                        // A property with an empty category gets no group and therefore no editor
                        // in the loop below.
                        if (gprop.Category == "")
                            continue;

                        bool bCat = false;
                        // Linear duplicate check; StringCollection is searched by hand so each
                        // category is added once.
                        foreach (string propGroup in propertyGroups)
                        {
                            if (gprop.Category == propGroup)
                                bCat = true;
                        }
                        if (!bCat)
                        {
                            propertyGroups.Add(gprop.Category);
                        }
                    }
                }

                // posY is the top of the next GroupBox inside the panel, starting with an 8-pixel
                // margin.
                int posY = 8;
                foreach (string propGroup in propertyGroups)
                {
                    GroupBox group = new GroupBox();
                    group.Text = propGroup;
                    group.Location = new Point(8, posY);

                    // labelTop is the vertical position of the next row inside the group; each
                    // control is placed 6 pixels above it.
                    int labelTop = 30;
                    this.Controls.Add(group);
                    foreach (System.ComponentModel.PropertyDescriptor prop in orderProps)
                    {
                        if (prop is UI.Globalization.GlobalizedPropertyDescriptor)
                        {
                            UI.Globalization.GlobalizedPropertyDescriptor gprop = prop as UI.Globalization.GlobalizedPropertyDescriptor;
                            if (gprop.Category == propGroup)
                            {

                                Label label = new Label();
                                label.Text = gprop.DisplayName;
                                label.Location = new Point(8, labelTop - 6);
                                label.Size = new System.Drawing.Size(126, 21);
                                label.TextAlign = ContentAlignment.MiddleRight;

                                group.Controls.Add(label);

                                // Properties with a ToggleActionConverter get a button that
                                // carries the display name as its text, so the label is hidden and
                                // the button spans the label column as well.
                                if (gprop.Converter is UI.Converter.ToggleActionConverter)
                                {
                                    PropertyButton button = new PropertyButton(value, gprop.Name, gprop.DisplayName);
                                    button.Size = new System.Drawing.Size(200, 21);
                                    button.Location = new Point(38, labelTop - 6);
                                    // UpdateValue enables or disables the button from the
                                    // property's current value.
                                    button.UpdateValue();
                                    group.Controls.Add(button);
                                    label.Visible = false;
                                }
                                else if (gprop.Converter is UI.Converter.SpecialEnumConverter)
                                {
                                    PropertyComboBox combo = new PropertyComboBox(value, gprop.Name);
                                    combo.Size = new System.Drawing.Size(100, 21);
                                    combo.Location = new Point(138, labelTop - 6);
                                    group.Controls.Add(combo);
                                }
                                else if (gprop.Converter is UI.Converter.SpecialIntConverter)
                                {
                                    PropertyTextComboBox combo = new PropertyTextComboBox(value, gprop.Name);
                                    combo.Size = new System.Drawing.Size(100, 21);
                                    combo.Location = new Point(138, labelTop - 6);
                                    group.Controls.Add(combo);
                                }
                                else
                                {
                                    PropertyTextBox text = new PropertyTextBox(value, gprop.Name);
                                    text.Size = new System.Drawing.Size(100, 21);
                                    text.Location = new Point(138, labelTop - 6);
                                    text.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
                                    text.UpdateValue();
                                    group.Controls.Add(text);
                                }

                                // Each row takes 32 pixels.
                                labelTop = labelTop + 32;
                            }
                        }
                    }
                    // The group height is the final labelTop. With two rows, labelTop goes 30 to
                    // 62 to 94, so the group is 94 pixels high.
                    group.Size = new System.Drawing.Size(256, labelTop);
                    // The next group starts 10 pixels below this one; continuing the example from
                    // posY 8, the next group is placed at 8 + 94 + 10 = 112.
                    posY = posY + labelTop + 10;
                }
            }
        }

        /// <summary>
        /// Refreshes every editor in the panel from the current property values, for example after
        /// one of them changed the object.
        /// </summary>
        public void UpdateValues()
        {
            UpdateValues(this.Controls);


        }

        /// <summary>
        /// Recurses depth-first through nested controls such as the GroupBoxes and calls
        /// UpdateValue on every editor type found; other controls are only descended into.
        /// </summary>
        public void UpdateValues(System.Windows.Forms.Control.ControlCollection cc)
        {
            foreach (System.Windows.Forms.Control con in cc)
            {
                UpdateValues(con.Controls);
                if (con is PropertyTextComboBox)
                    (con as PropertyTextComboBox).UpdateValue();
                if (con is PropertyComboBox)
                    (con as PropertyComboBox).UpdateValue();
                if (con is PropertyTextBox)
                    (con as PropertyTextBox).UpdateValue();
                if (con is PropertyButton)
                    (con as PropertyButton).UpdateValue();

            }
        }


    }

    /// <summary>
    /// A text box that edits the value of a property.
    /// </summary>
    public class PropertyTextBox : System.Windows.Forms.TextBox
    {
        /// <summary>
        /// Descriptor of the edited property, or null if the name passed to the constructor was not
        /// found; every method except the base overrides then does nothing.
        /// </summary>
        private System.ComponentModel.PropertyDescriptor m_Prop;
        private System.ComponentModel.ICustomTypeDescriptor m_Obj;
        /// <summary>
        /// Text most recently loaded from the property; OnLeave compares against it to skip writing
        /// when the user changed nothing.
        /// </summary>
        private string m_orgText;

        /// <summary>
        /// Finds the descriptor whose Name matches att exactly and loads its value into the box.
        /// </summary>
        public PropertyTextBox(System.ComponentModel.ICustomTypeDescriptor obj, string att)
            : base()
        {
            this.AcceptsReturn = true;

            m_Obj = obj;

            // Attribute suchen
            m_Prop = null;
            PropertyDescriptorCollection col = m_Obj.GetProperties();
            foreach (System.ComponentModel.PropertyDescriptor prop in col)
            {
                if (prop.Name == att)
                {
                    m_Prop = prop;
                    break;
                }
            }
            if (m_Prop == null) return;

            // Text vervollstndigen
            UpdateValue();

        }

        /// <summary>
        /// Updates the TextBox with current Settings
        /// </summary>
        public void UpdateValue()
        {
            if (m_Prop != null)
            {
                Helper.TypeDescriptorContext context = new Helper.TypeDescriptorContext(m_Prop);
                // The converter formats the value with a TypeDescriptorContext built from the
                // descriptor, the same kind of context used when parsing back.
                string val = m_Prop.Converter.ConvertToString(context, m_Prop.GetValue(m_Obj));
                // Both the visible text and m_orgText are reset, so a later OnLeave only writes if
                // the user edits again.
                this.Text = m_orgText = val;
            }
            this.Update();
        }

        /// <summary>
        /// Commits edited text when focus leaves the box, only if the box is writable and the text
        /// differs from the last loaded value.
        /// </summary>
        protected override void OnLeave(System.EventArgs e)
        {
            if ((m_Prop != null) && (!this.ReadOnly))
            {
                if (this.Text != m_orgText)
                {
                    Helper.TypeDescriptorContext context = new Helper.TypeDescriptorContext(m_Prop);
                    try
                    {
                        // A FormatException from the converter is swallowed; the property keeps
                        // its old value.
                        m_Prop.SetValue(m_Obj, m_Prop.Converter.ConvertFromString(context, this.Text));
                    }
                    catch (System.FormatException)
                    {
                    }

                    // Reloads the text from the property, so after a failed parse the box shows
                    // the stored value again instead of the rejected input.
                    UpdateValue();

                }
            }
            base.OnLeave(e);

        }

        /// <summary>
        /// Enter commits the text immediately and refreshes all editors of the enclosing panels;
        /// other keys pass through to the base TextBox.
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if ((m_Prop != null) && (!this.ReadOnly))
            {
                if (e.KeyChar == '\r')
                {
                    Helper.TypeDescriptorContext context = new Helper.TypeDescriptorContext(m_Prop);
                    try
                    {
                        m_Prop.SetValue(m_Obj, m_Prop.Converter.ConvertFromString(context, this.Text));
                    }
                    catch (FormatException)
                    {
                        // On a parse error the method returns early: base.OnKeyPress is not called
                        // and the typed text stays in the box for correction.
                        return;
                    }
                    UpdateValue();
                    // Walks every ancestor, so every enclosing PropertyPanel, not only the
                    // nearest, refreshes its editors.
                    for (System.Windows.Forms.Control c = this.Parent; c != null; c = c.Parent)
                    {
                        if (c is PropertyPanel)
                        {
                            (c as PropertyPanel).UpdateValues();
                        }
                    }

                    // Marks the carriage return as handled before passing the event on, so the
                    // TextBox does not process it further.
                    e.Handled = true;
                }
            }
            base.OnKeyPress(e);
        }
    }

    /// <summary>
    /// A label that shows the value of a property.
    /// </summary>
    public class PropertyLabel : System.Windows.Forms.Label
    {
        private System.ComponentModel.PropertyDescriptor m_Prop;
        private System.ComponentModel.ICustomTypeDescriptor m_Obj;
       
        /// <summary>
        /// Read-only counterpart of PropertyTextBox: it shows the converted property value and
        /// never writes back.
        /// </summary>
        public PropertyLabel(System.ComponentModel.ICustomTypeDescriptor obj, string att)
            : base()
        {
            m_Obj = obj;

            // Attribute suchen
            m_Prop = null;
            PropertyDescriptorCollection col = m_Obj.GetProperties();
            foreach (System.ComponentModel.PropertyDescriptor prop in col)
            {
                if (prop.Name == att)
                {
                    m_Prop = prop;
                    break;
                }
            }
            if (m_Prop == null) return;

            // Text vervollstndigen
            UpdateValue();

        }

        /// <summary>
        /// Updates the Label with current Settings
        /// </summary>
        public void UpdateValue()
        {
            if (m_Prop != null)
            {
                Helper.TypeDescriptorContext context = new Helper.TypeDescriptorContext(m_Prop);
                string val = m_Prop.Converter.ConvertToString(context, m_Prop.GetValue(m_Obj));
                // Text is refreshed only when UpdateValue is called; the label does not observe
                // the property on its own.
                this.Text = val;
            }
            this.Update();
        }

    }

    /// <summary>
    /// A button that triggers an action property.
    /// </summary>
    public class PropertyButton : System.Windows.Forms.Button
    {
        private System.ComponentModel.PropertyDescriptor m_Prop;
        private System.ComponentModel.ICustomTypeDescriptor m_Obj;

        /// <summary>
        /// txt becomes the button text only when the property is found; otherwise the button keeps
        /// its default text.
        /// </summary>
        public PropertyButton(System.ComponentModel.ICustomTypeDescriptor obj, string att, string txt)
            : base()
        {
            m_Obj = obj;

            // Attribute suchen
            m_Prop = null;
            PropertyDescriptorCollection col = m_Obj.GetProperties();
            foreach (System.ComponentModel.PropertyDescriptor prop in col)
            {
                if (prop.Name == att)
                {
                    m_Prop = prop;
                    break;
                }
            }
            if (m_Prop == null) return;

            this.Text = txt;
            UpdateValue();

        }

        /// <summary>
        /// Enables or disables the Button according to the current Settings
        /// </summary>
        public void UpdateValue()
        {
            if (m_Prop != null)
            {
                Helper.TypeDescriptorContext context = new Helper.TypeDescriptorContext(m_Prop);
                string val = m_Prop.Converter.ConvertToString(context, m_Prop.GetValue(m_Obj));
                // The converter's string form drives the enabled state: the text "Disabled"
                // disables the button, and any other text enables it.
                this.Enabled = (val != "Disabled");
            }
            this.Update();
        }

        /// <summary>
        /// On Click changes the value of the property
        /// </summary> 
        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);

            // A click converts the text "Triggered" through the converter, without a context, and
            // assigns the result to the property.
            object val = m_Prop.Converter.ConvertFrom("Triggered");
            m_Prop.SetValue(m_Obj, val);
            this.Update();
        }
    }

    /// <summary>
    /// A drop-down list that selects the value of a property.
    /// </summary>
    public class PropertyComboBox : System.Windows.Forms.ComboBox
    {
        private System.ComponentModel.PropertyDescriptor m_Prop;
        private System.ComponentModel.ICustomTypeDescriptor m_Obj;

        /// <summary>
        /// Constructor order matters: the list is filled and the current value shown before
        /// SelectedIndexChanged is subscribed, so building the combo writes nothing to the
        /// property.
        /// </summary>
        public PropertyComboBox(System.ComponentModel.ICustomTypeDescriptor obj, string att)
            : base()
        {
            m_Obj = obj;

            // Attribute suchen
            m_Prop = null;
            PropertyDescriptorCollection col = m_Obj.GetProperties();
            foreach (System.ComponentModel.PropertyDescriptor prop in col)
            {
                if (prop.Name == att)
                {
                    m_Prop = prop;
                    break;
                }
            }
            if (m_Prop == null) return;

            // set Style
            this.DropDownStyle = ComboBoxStyle.DropDownList;

            // Fill List with values
            FillList();

            // Text vervollstndigen
            UpdateValue();

            // Listen Events
            this.SelectedIndexChanged += new EventHandler(this.OnIndexChanged);
        }

        /// <summary>
        /// Fills the Combo with data
        /// </summary>
        public void FillList()
        {
            if (m_Prop != null)
            {
                // Standard values are requested without a context and added as their ToString
                // text, which UpdateValue and OnIndexChanged then match and parse.
                TypeConverter.StandardValuesCollection col = m_Prop.Converter.GetStandardValues(null);
                foreach (object o in col)
                {
                    this.Items.Add(o.ToString());
                }
                // Selects the first entry as a starting value; UpdateValue replaces it with the
                // property's actual value right after.
                this.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Updates the Combo with current Settings
        /// </summary>
        public void UpdateValue()
        {
            if (m_Prop != null)
            {
                Helper.TypeDescriptorContext context = new Helper.TypeDescriptorContext(m_Prop);
                string val = m_Prop.Converter.ConvertToString(context, m_Prop.GetValue(m_Obj));
                this.Text = val;
            }
            this.Update();
        }

        /// <summary>
        /// Each selection change writes the chosen text back through ConvertFrom, so picking an
        /// item takes effect immediately.
        /// </summary>
        protected void OnIndexChanged(object sender, EventArgs e)
        {
            object val = m_Prop.Converter.ConvertFrom(this.Text);
            m_Prop.SetValue(m_Obj, val);
            this.Update();
        }

    }

    /// <summary>
    /// Editable combo box: it lists the converter's standard values but also accepts typed text,
    /// which is committed on selection, on Enter or when focus leaves.
    /// </summary>
    public class PropertyTextComboBox : System.Windows.Forms.ComboBox
    {
        private System.ComponentModel.PropertyDescriptor m_Prop;
        private System.ComponentModel.ICustomTypeDescriptor m_Obj;

        public PropertyTextComboBox(System.ComponentModel.ICustomTypeDescriptor obj, string att)
            : base()
        {
            m_Obj = obj;

            // Attribute suchen
            m_Prop = null;
            PropertyDescriptorCollection col = m_Obj.GetProperties();
            foreach (System.ComponentModel.PropertyDescriptor prop in col)
            {
                if (prop.Name == att)
                {
                    m_Prop = prop;
                    break;
                }
            }
            if (m_Prop == null) return;

            // set Style
            this.DropDownStyle = ComboBoxStyle.DropDown;

            // Fill List with values
            FillList();

            // Text vervollstndigen
            UpdateValue();

            // Listen Events
            this.SelectedIndexChanged += new EventHandler(this.OnIndexChanged);
        }
        /// <summary>
        /// Fills the Combo with data
        /// </summary>
        public void FillList()
        {
            if (m_Prop != null)
            {
                // Unlike PropertyComboBox, no item is preselected; UpdateValue sets the text
                // directly from the property.
                TypeConverter.StandardValuesCollection col = m_Prop.Converter.GetStandardValues(null);
                foreach (object o in col)
                {
                    this.Items.Add(o.ToString());
                }
            }
        }

        /// <summary>
        /// Updates the Combo with current Settings
        /// </summary>
        public void UpdateValue()
        {
            if (m_Prop != null)
            {
                Helper.TypeDescriptorContext context = new Helper.TypeDescriptorContext(m_Prop);
                string val = m_Prop.Converter.ConvertToString(context, m_Prop.GetValue(m_Obj));
                this.Text = val;
            }
            this.Update();
        }



        protected void OnIndexChanged(object sender, EventArgs e)
        {
            object val = m_Prop.Converter.ConvertFrom(this.Text);
            m_Prop.SetValue(m_Obj, val);
            this.Update();
        }


        /// <summary>
        /// On leaving, the text is always parsed and written, even if unchanged; a FormatException
        /// is ignored and UpdateValue then shows the stored value again.
        /// </summary>
        protected override void OnLeave(System.EventArgs e)
        {
            if (m_Prop != null)
            {
                Helper.TypeDescriptorContext context = new Helper.TypeDescriptorContext(m_Prop);
                try
                {
                    m_Prop.SetValue(m_Obj, m_Prop.Converter.ConvertFromString(context, this.Text));
                }
                catch (System.FormatException)
                {
                }
                base.OnLeave(e);
                UpdateValue();
            }
        }

        /// <summary>
        /// Same Enter handling as PropertyTextBox: parse and write, reload the text, then refresh
        /// every enclosing PropertyPanel.
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (m_Prop != null)
            {
                if (e.KeyChar == '\r')
                {
                    Helper.TypeDescriptorContext context = new Helper.TypeDescriptorContext(m_Prop);
                    try
                    {
                        m_Prop.SetValue(m_Obj, m_Prop.Converter.ConvertFromString(context, this.Text));
                    }
                    catch (FormatException)
                    {
                        // A parse error ends the handler early without calling the base handler,
                        // so the invalid text stays visible.
                        return;
                    }
                    UpdateValue();
                    for (System.Windows.Forms.Control c = this.Parent; c != null; c = c.Parent)
                    {
                        if (c is PropertyPanel)
                        {
                            (c as PropertyPanel).UpdateValues();
                        }
                    }

                    e.Handled = true;
                }
            }
            base.OnKeyPress(e);
        }

    }
}
