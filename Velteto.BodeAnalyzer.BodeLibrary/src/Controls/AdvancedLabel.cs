/*
 * Implements a composite control that shows either a text label or a push button to the left of a
 * drop-down arrow button. The arrow opens a context menu built from a MenueItemCollection whose
 * entries pair a display text with a type name matched against MenueItem.MenueEntryType. Picking
 * an entry swaps which of the two controls is visible and raises OnContextMenueStripClickEvent
 * with the entry's position, while clicking the push button raises OnLabelButtonClickEvent. On
 * Load, InitializeControl replaces the designer's label with a freshly built label and button, and
 * the default entry is shown. The flag mContextVisible tracks whether the menu is open across the
 * arrow's Click handler and the menu's Closing and Closed handlers.
 */
namespace Velteto.BodeAnalyzer.Controls
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    /// <summary>
    /// If you Plan to Validate that a certain item is selected by the user in the Designer
    /// use the function SetIndex after All components are initialized.
    /// At runtime the entry with the defaultIndex is displayed
    /// </summary>
    public partial class AdvancedLabel : UserControl
    {
        /// <summary>
        /// Carries the position of the clicked item within the context menu's Items, so subscribers
        /// do not have to search for it; the value is -1 when no item matched.
        /// </summary>
        public class AdvancedToolStripItemClickedEventArgs : ToolStripItemClickedEventArgs
        {
            private int mSelectedIndex;

            public AdvancedToolStripItemClickedEventArgs(ToolStripItem ClickedItem , int selectedIndex) : base(ClickedItem)
            {
                this.mSelectedIndex = selectedIndex;
            }

            public int SelectedIndex
            {
                get { return this.mSelectedIndex; }
            }
        }

        public delegate void OnLabelButtonClickDelegate(object sender, EventArgs e);
        public delegate void OnContextMenueStripClickDelegate(object sender, AdvancedToolStripItemClickedEventArgs e);
        
        #region control names
        private const string labelName = "label";
        private const string buttonName = "button";
        #endregion

        /// <summary>
        /// Entry shown at Load; a value past the last entry makes Load fall back to entry 0.
        /// </summary>
        private int mDefaultIndex = 0;
        /// <summary>
        /// Push button created by SetButton; it stays null until InitializeControl runs, which
        /// SetIndex checks to decide whether the controls must be built first.
        /// </summary>
        private Button button;

        public AdvancedLabel()
        {
            InitializeComponent();
        }


        #region properties

        [Description("Event for the clicked Label Button")]
        [Category("Action")]
        [DefaultValue("")]
        public event OnLabelButtonClickDelegate OnLabelButtonClickEvent;

        /// <summary>
        /// Raises the event only when a handler is attached; the sender is the clicked push button.
        /// </summary>
        private void FireOnLabelButtonClick(object sender, EventArgs e)
        {
            if (OnLabelButtonClickEvent != null)
                OnLabelButtonClickEvent(sender, e);
        }

        [DefaultValue("")]
        [Category("Action")]
        [Description("Event for the selected Toolstrip Item")]
        public event OnContextMenueStripClickDelegate OnContextMenueStripClickEvent;

        private void FireOnContextMenueStripClick(object sender, AdvancedToolStripItemClickedEventArgs e)
        {
            if (OnContextMenueStripClickEvent != null)
                OnContextMenueStripClickEvent(sender, e);
        }


        /// <summary>
        /// Backing store for SelectionEntries; the menu's items are rebuilt from it each time the
        /// arrow opens the menu.
        /// </summary>
        private MenueItemCollection mItemCollection = new MenueItemCollection();
        /// <summary>
        /// True while the menu counts as open, so the next arrow click hides it instead of
        /// rebuilding and reopening it.
        /// </summary>
        private bool mContextVisible = false;
        /// <summary>
        /// The label text
        /// </summary>
        [DefaultValue("")]
        [Category("Appearance")]
        [Description("The label text")]
        public string Caption
        {
            get { return this.label.Text; }
            set { this.label.Text = value; }
        }

        /// <summary>
        /// Read only when SetLabel creates the label, so a change takes effect the next time
        /// InitializeControl runs.
        /// </summary>
        private ContentAlignment mTextAlignment;
        [Description("Text Alignment")]
        [Category("Appearance")]
        [DefaultValue("")]
        public ContentAlignment TextAlign
        {
            get { return mTextAlignment; }
            set { mTextAlignment = value; }
        }

        /// <summary>
        /// Read only when SetButton creates the button; ShowButton keeps whatever alignment the
        /// button already has.
        /// </summary>
        private ContentAlignment mButtonTextAlignment;
        [DefaultValue("")]
        [Category("Appearance")]
        [Description("Button Text Alignment")]
        public ContentAlignment ButtonTextAlign
        {
            get { return mButtonTextAlignment; }
            set { mButtonTextAlignment = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Description("The Entries in the Selection Button and the Text/Type in/of the Label")]
        [Category("Appearance")]
        [DefaultValue(null)]
        public MenueItemCollection SelectionEntries
        {
            get
            {
                // When the collection is empty it is filled from the items the menu already holds,
                // taking each item's Text as the entry text and its Tag string as the type name.
                if (mItemCollection.Count == 0)
                {
                    for (int i = 0; i < this.contextMenuStrip.Items.Count; i++)
                    {
                        mItemCollection.Add(new MenueItem(this.contextMenuStrip.Items[i].Text,this.contextMenuStrip.Items[i].Tag.ToString()));
                    }
                }
                    
                return mItemCollection;
            }
            set
            {
                // Each given entry is appended to the menu as an item tagged with its type name,
                // and the given collection then becomes the backing store.
                for (int i = 0; i < value.Count; i++)
                {
                    this.contextMenuStrip.Items.Add(value[i].MenueText);
                    this.contextMenuStrip.Items[this.contextMenuStrip.Items.Count - 1].Tag = (object)value[i].MenueTypeName;
                }
                
                this.mItemCollection = value;


            }
        }

        [DefaultValue("")]
        [Category("Appearance")]
        [Description("The Default Index of the Selection Entries Collection")]
        public int SelectionEntryDefaultIndex
        {
            get { return mDefaultIndex; }
            set { mDefaultIndex = value; }
        }
        #endregion

        private void buttonContext_Click(object sender, EventArgs e)
        {
            // The arrow acts as a toggle: it hides the open menu, or otherwise rebuilds and shows
            // it.
            if (this.mContextVisible)
            {
                this.contextMenuStrip.Hide();
            }
            else
            {
                // Clearing and refilling keeps the menu order identical to mItemCollection, which
                // the index search in contextMenuStrip_ItemClicked relies on.
                this.contextMenuStrip.Items.Clear();
                for (int i = 0; i < this.mItemCollection.Count; i++)
                {
                    this.contextMenuStrip.Items.Add(this.mItemCollection[i].MenueText);
                    this.contextMenuStrip.Items[this.contextMenuStrip.Items.Count - 1].Tag = (object)this.mItemCollection[i].MenueTypeName;
                }
                
                // The menu is made as wide as the control, and x aligns the menu's right edge with
                // the arrow's right edge; for example, an arrow at X=105 with width 19 in a
                // 124-pixel control gives x = 105 + 19 - 124 = 0, and y is the arrow height plus
                // 1, just below it.
                this.contextMenuStrip.Width = this.Width;
                this.contextMenuStrip.Show(this, this.buttonContext.Location.X + this.buttonContext.Width - this.contextMenuStrip.Width , this.buttonContext.Height + 1);
            }
            // Flipped after either branch, so the flag matches the state the click produced.
            this.mContextVisible = !this.mContextVisible;
        }

        private void initControls()
        {
            // Find searches by Name through nested controls; the name "label" matches both the
            // designer's label and the one SetLabel creates, while "button" matches only
            // SetButton's button.
            Control[] tempC = this.Controls.Find(labelName, true);
            Control[] tempL = this.Controls.Find(buttonName, true);
            if (tempC.GetLength(0)>0)
            {
                Controls.Remove(this.label);      
            }
            if (tempL.GetLength(0) > 0)
            {
                Controls.Remove(this.button);
            }

        }

        /// <summary>
        /// remove all extra controls 
        /// </summary>
        private void RemoveControls()
        {
            // Used by InitializeControl to take the current label and button out of Controls
            // before replacements are created.
            Control[] tempC = Controls.Find(labelName, true);
            Control[] tempL = Controls.Find(buttonName, true);

            if (tempC.GetLength(0) > 0)
            {
                Controls.Remove(this.label);

            }
            if (tempL.GetLength(0) > 0)
            {
                Controls.Remove(this.button);
            }
        }

        #region setControls
        
        /// <summary>
        /// initializes the Label
        /// </summary>
        private void SetLabel(string text)
        {
            // The new label is anchored on all four sides so it stretches with the control; its
            // width leaves room for the arrow plus the gap, e.g. 124 - 19 - 3 = 102.
            this.label = new Label();
            this.label.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.label.Name = labelName;
            this.label.TabIndex = 0;
            this.label.Text = text;
            this.label.Size = new Size(this.Size.Width - this.buttonContext.Width - mSpaceBetweenControl, this.Size.Height);
            this.label.TextAlign = mTextAlignment;
            this.Controls.Add(this.label);
        }

        /// <summary>
        /// Gap in pixels between the label or push button and the arrow.
        /// </summary>
        int mSpaceBetweenControl = 3;
        
        /// <summary>
        /// Initializes the button
        /// </summary>
        private void SetButton(string text)
        {


            int y, x;
            y = 0;
            x = 0;
            this.button = new Button();
            this.button.Name = buttonName;
            this.button.TabIndex = 2;
            this.button.Text = text;
            // The width comes from PreferredSize so the button fits its text, and the height
            // matches the control; x puts the button's right edge mSpaceBetweenControl pixels left
            // of the arrow, e.g. an arrow at X=105 and a 40-pixel button give x = 62.
            this.button.Size = new Size(this.button.PreferredSize.Width, this.Size.Height);
            x = this.buttonContext.Location.X - this.button.Size.Width - mSpaceBetweenControl;

            this.button.Location = new Point(x, y);
            this.button.TextAlign = mButtonTextAlignment;
            this.button.UseVisualStyleBackColor = true;
            this.button.Click += new EventHandler(button_Click);
            this.Controls.Add(this.button);
            
        }

        private void DisplayControl(string menueEntryType, string text)
        {
            // The type string is compared with the enum member names; a string matching neither
            // leaves the display as it was.
            if (menueEntryType == MenueItem.MenueEntryType.Label.ToString())
            {
                ShowLabel(text);
            }

            if (menueEntryType == MenueItem.MenueEntryType.Button.ToString())
            {
                ShowButton(text);                
            }
        }

        private void SetControl(string menueEntryType, string text)
        {
            this.initControls();
            DisplayControl(menueEntryType, text);

        }
        #endregion


        private void contextMenuStrip_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // Tag holds the type name stored when the menu was built.
            string s = e.ClickedItem.Tag.ToString();
                
            int index = -1;

            this.DisplayControl(s, e.ClickedItem.Text);
            
            this.contextMenuStrip.Visible = false;

            // Each menu item is compared with the clicked one; because buttonContext_Click builds
            // the items in collection order, the found index is the entry's position in
            // SelectionEntries.
            for (int i = 0; i < this.contextMenuStrip.Items.Count; i++)
            {
                if (this.contextMenuStrip.Items[i].Equals(e.ClickedItem))
                {
                    index = i;
                }
            }

            FireOnContextMenueStripClick(sender, new AdvancedToolStripItemClickedEventArgs(e.ClickedItem, index));
        }

        private void label_Click(object sender, EventArgs e)
        {
           
        }

        private void button_Click(object sender, EventArgs e)
        {
            FireOnLabelButtonClick(sender,e);
            
        }

        /// <summary>
        /// Indexes past the last entry and an empty or null collection leave the display unchanged.
        /// ShowLabel and ShowButton use the button that SetButton creates during Load, or here if Load has not run yet.
        /// </summary>
        public void SetIndex(int index)
        {
            if (this.mItemCollection != null && this.mItemCollection.Count > 0 && (this.mItemCollection.Count -1) >= index)
            {
                // ShowLabel and ShowButton dereference both the label and the button, so the
                // controls must exist before DisplayControl is called.
                if (this.button == null)
                {
                    this.InitializeControl();
                }
                string s = this.mItemCollection[index].MenueTypeName;
                string t = this.mItemCollection[index].MenueText;

                this.DisplayControl(s, t);

            }
        }

        private void AdvancedLabel_Load(object sender, EventArgs e)
        {
            // Load always rebuilds both controls and then shows the default entry, which replaces
            // anything an earlier SetIndex call displayed.
            this.InitializeControl();
            if (this.mItemCollection != null && this.mItemCollection.Count > 0)
            {
                int i = 0;
                
                // For example, with 3 entries and a default index of 5, entry 0 is shown.
                if (this.mDefaultIndex <= (this.mItemCollection.Count - 1))
                {
                        i = this.mDefaultIndex;
                }

                string s = this.mItemCollection[i].MenueTypeName;
                string t = this.mItemCollection[i].MenueText;

                this.DisplayControl(s, t);
                    
            }
            else
            {
                 // With no entries, the control's own Name is shown as label text.
                 this.Caption = this.Name;
                 string type = MenueItem.MenueEntryType.Label.ToString();
                 DisplayControl(type, this.Caption);
            
            }



        }

       
        #region show and hide
        
        private void ShowButton(string text)
        {

            this.button.Visible = true;
            this.label.Visible = false;
            this.button.Text = text;
            // The button is resized and moved on each text change so its right edge stays beside
            // the arrow whatever the text length.
            this.button.Size = new Size(this.button.PreferredSize.Width, this.Size.Height);
            
            int x = this.buttonContext.Location.X - this.button.Size.Width - mSpaceBetweenControl;

            this.button.Location = new Point(x, 0);
        }

        private void ShowLabel(string text)
        {
            this.button.Visible = false;

            this.label.Visible = true;
            this.label.Text = text;
            
        }
        #endregion
        

        private void AdvancedLabel_Resize(object sender, EventArgs e)
        {
            // Only the height follows the control; the arrow keeps its width.
            this.buttonContext.Size = new Size(this.buttonContext.Size.Width, this.Size.Height);
        }

        private void InitializeControl()
        {
            // Removal comes first so the old controls do not remain beside the new ones; SetLabel
            // and SetButton both size themselves from the arrow button.
            this.RemoveControls();
            SetLabel("");
            SetButton("");
        }

        private void contextMenuStrip_Closing(object sender, ToolStripDropDownClosingEventArgs e)
        {
            // Cancelling keeps the menu open while the right mouse button is held down.
            if (Control.MouseButtons == MouseButtons.Right)
            {
                e.Cancel = true;
            }

        }

        private void contextMenuStrip_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            // An item click or a keyboard dismissal always means the menu is closed.
            if (e.CloseReason == ToolStripDropDownCloseReason.ItemClicked)
            {
                this.mContextVisible = false;
            }
            else if (e.CloseReason == ToolStripDropDownCloseReason.Keyboard)
            {
                this.mContextVisible = false;
            }
            else
            {
                // For other close reasons, the flag is left true when the pointer is inside the
                // arrow's bounds, so the arrow's Click handler toggles it to false instead of
                // reopening the menu.
                Point p = Control.MousePosition;
                Point p2 = this.PointToClient(p);
                bool change = true;

                if (p2.X >= this.buttonContext.Location.X)
                {
                    if (p2.X <= this.buttonContext.Location.X + this.buttonContext.Width)
                    {
                        if (p2.Y >= this.buttonContext.Location.Y)
                        {
                            if (p2.Y <= this.buttonContext.Location.Y + this.buttonContext.Height)
                            {
                                change = false;
                            }
                        }

                 
                    }
                }

                if (change)
                {
                    this.mContextVisible = false;
                }
            }

        }

  
    }

    /// <summary>
    /// Typed wrapper over CollectionBase holding the entries the designer serialises through
    /// SelectionEntries.
    /// </summary>
    public class MenueItemCollection : System.Collections.CollectionBase
    {
        /// <summary>
        /// Returns the index at which the item was stored.
        /// </summary>
        public int Add(MenueItem item)
        {
            return List.Add(item);
        }

        public void Insert(MenueItem item)
        {
            List.Add(item);
        }

        public void Remove(MenueItem item)
        {
            List.Remove(item);
        }

        public bool Contains(MenueItem item)
        {
            return List.Contains(item);
        }

        public int IndexOf(MenueItem item)
        {
            return List.IndexOf(item);
        }

        public void CopyTo(MenueItem[] array, int index)
        {
            List.CopyTo(array, index);
        }

        /// <summary>
        /// The cast expects every stored element to be a MenueItem.
        /// </summary>
        public MenueItem this[int index]
        {
            get { return (MenueItem)List[index]; }
            set { List[index] = value; }
        }
    }

}
