/*
 * A WinForms user control that draws a series network of a resistor and either an inductor or a
 * capacitor, using image panels joined by thin wire panels, with value labels above and below. The
 * constructor looks up the R, L, C and Q property descriptors of its EquivalentCircuitData by name
 * once. Each call to InvalidateAndUpdateControl passes a new complex value and frequency into that
 * data, formats each property through its descriptor's TypeConverter, and writes the text into the
 * labels. The formatted strings are also cached, so the getters return what was last shown. Which
 * image the second element shows follows the data's reactance type.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Velteto.BodeAnalyzer.Helper;

namespace Velteto.BodeAnalyzer.Controls
{
    /// <summary>
    /// This simple and dumb control shows a serial equivalent circuit
    /// </summary>
    public class SerialEquivalentCircuit : UserControl
    {
        // members
        private EquivalentCircuitData mData = new EquivalentCircuitData(CircuitType.Serial);
        /// <summary>
        /// Found by name in the constructor; a descriptor stays null when no property of that name
        /// exists.
        /// </summary>
        private PropertyDescriptor mPropDescriptorR;
        private PropertyDescriptor mPropDescriptorL;
        private PropertyDescriptor mPropDescriptorC;
        private PropertyDescriptor mPropDescriptorQ;

        /// <summary>
        /// Last formatted text of each property, returned by the getters; empty until the first
        /// update. L and C are each written only in their own branch, so after a switch from
        /// inductive to capacitive the L string still holds its older value.
        /// </summary>
        private string mPropDescriptorStringR = string.Empty;
        private string mPropDescriptorStringL = string.Empty;
        private string mPropDescriptorStringC = string.Empty;
        private string mPropDescriptorStringQ = string.Empty;

        /// <summary>
        /// Reused on every inductive update, so the culture choice made in the constructor survives
        /// each reset of panelLorC's image.
        /// </summary>
        private Bitmap mInductiveImg = Properties.Resources.InductivityEU;

        /// <summary>
        /// Windows locale ID of en-US; only an exact match counts, so en-GB (2057) keeps the EU
        /// images.
        /// </summary>
        public const int LCID_EN_US = 1033;

        public SerialEquivalentCircuit()
        {
            // init the GUI
            InitializeComponent();

            /**
             * When the language is english change the background image of the Resistor
             */
            if (Application.CurrentCulture.LCID == LCID_EN_US)
            {
                // Must follow InitializeComponent, which sets the EU resistor image this replaces.
                panelResistor.BackgroundImage = Properties.Resources.ResistorUS;
                mInductiveImg = Properties.Resources.InductivityUS;
            }

            if (null != mData)       
            {
                // get the descriptor
                var propertyCollection = mData.GetProperties();

                // run through elements and get the proper PropertyDescriptor
                foreach (PropertyDescriptor propertyDescriptor in propertyCollection)
                {
                    // Names are compared with ordinal, case-sensitive equality, so only properties
                    // named exactly R, L, C or Q are picked up.
                    if (propertyDescriptor.Name == "R")
                        mPropDescriptorR = propertyDescriptor;

                    if (propertyDescriptor.Name == "L")
                        mPropDescriptorL = propertyDescriptor;

                    if (propertyDescriptor.Name == "C")
                        mPropDescriptorC = propertyDescriptor;

                    if (propertyDescriptor.Name == "Q")
                        mPropDescriptorQ = propertyDescriptor;
                }

                // The loop has already stored every descriptor it found; these checks only report.
                // The first missing one is traced and the rest are not checked, so a missing R
                // hides a missing L, C or Q.
                if (null == mPropDescriptorR)
                {
                    Trace.WriteLine("The Property R could not be found !");
                    return;
                }

                if (null == mPropDescriptorL)
                {
                    Trace.WriteLine("The Property L could not be found !");
                    return;
                }

                if (null == mPropDescriptorC)
                {
                    Trace.WriteLine("The Property C could not be found !");
                    return;
                }

                if (null == mPropDescriptorQ)
                {
                    Trace.WriteLine("The Property Q could not be found !");
                }
            }
        }

        /// <summary>
        /// Change the graphical components to reflect current circuit data
        /// </summary>
        public void InvalidateAndUpdateControl(ComplexUI val, double freq)
        {
            // tell our circuit data about the new complex value
            mData.SetNewValue(val, freq);

            /**
             * Set the R value
             */
            TypeDescriptorContext context = new TypeDescriptorContext(mPropDescriptorR);
            // The value is read from mData through the descriptor and turned into text by that
            // property's own converter. A context built on the same descriptor is passed along
            // with it.
            mPropDescriptorStringR = mPropDescriptorR.Converter.ConvertToString(context, mPropDescriptorR.GetValue(mData));
            // The localized resource text is put in front of the converted value to form the label
            // caption.
            string str = Properties.Resources.Rserial + mPropDescriptorStringR;
            labelR.Text = str;

            /**
             * Set the Q value
             */
            context = new TypeDescriptorContext(mPropDescriptorQ);
            mPropDescriptorStringQ = mPropDescriptorQ.Converter.ConvertToString(context, mPropDescriptorQ.GetValue(mData));
            str = Properties.Resources.Qboth + mPropDescriptorStringQ;
            labelQ.Text = str;

            /**
             * Set the L or the C value depending on which one is available
             */
            if (mData.Reactance == ReactanceType.Inductive)
            {
                context = new TypeDescriptorContext(mPropDescriptorL);
                mPropDescriptorStringL = mPropDescriptorL.Converter.ConvertToString(context, mPropDescriptorL.GetValue(mData));
                str = Properties.Resources.Lserial + mPropDescriptorStringL;
                // Uses the cached culture-dependent inductor image rather than reading the
                // resource again.
                panelLorC.BackgroundImage = mInductiveImg;
            }
            else if (mData.Reactance == ReactanceType.Capacitive)
            {
                context = new TypeDescriptorContext(mPropDescriptorC);
                mPropDescriptorStringC = mPropDescriptorC.Converter.ConvertToString(context, mPropDescriptorC.GetValue(mData));
                str = Properties.Resources.Cserial + mPropDescriptorStringC;
                // The capacitor has a single image for every culture.
                panelLorC.BackgroundImage = Properties.Resources.Capacity;
            }

            // Shows the caption built by whichever branch ran above.
            labelLorC.Text = str;
        }

        // return the string of the R property
        public string getPropDescriptorR()
        {
            return mPropDescriptorStringR;
        }

        // return the string of the L property
        public string getPropDescriptorL()
        {
            return mPropDescriptorStringL;
        }

        // return the string of the C property
        public string getPropDescriptorC()
        {
            return mPropDescriptorStringC;
        }

        // return the string of the Q property
        public string getPropDescriptorQ()
        {
            return mPropDescriptorStringQ;
        }

        // return the ReactanceType
        public ReactanceType getReactanceType()
        {
            // Reads the data directly, so this reflects the most recent SetNewValue call.
            return mData.Reactance;
        }

        #region component designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Child components are released only on an explicit Dispose; a finalizer call passes
            // false and skips them.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            panelResistor = new System.Windows.Forms.Panel();
            panelWire1 = new System.Windows.Forms.Panel();
            panel1 = new System.Windows.Forms.Panel();
            panel2 = new System.Windows.Forms.Panel();
            panelLorC = new System.Windows.Forms.Panel();
            labelR = new System.Windows.Forms.Label();
            labelLorC = new System.Windows.Forms.Label();
            labelQ = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // ResistorPanel
            // 
            panelResistor.BackColor = System.Drawing.SystemColors.Control;
            panelResistor.BackgroundImage = Properties.Resources.ResistorEU;
            panelResistor.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            panelResistor.ForeColor = System.Drawing.Color.Black;
            panelResistor.Location = new System.Drawing.Point(20, 32);
            panelResistor.Name = "panelResistor";
            panelResistor.Size = new System.Drawing.Size(24, 12);
            panelResistor.TabIndex = 0;
            // 
            // panelWire1
            // 
            panelWire1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            panelWire1.ForeColor = System.Drawing.Color.Black;
            panelWire1.Location = new System.Drawing.Point(4, 38);
            panelWire1.Name = "panelWire1";
            panelWire1.Size = new System.Drawing.Size(16, 1);
            panelWire1.TabIndex = 1;
            // 
            // panel1
            // 
            panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            panel1.ForeColor = System.Drawing.Color.Black;
            panel1.Location = new System.Drawing.Point(44, 38);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(31, 1);
            panel1.TabIndex = 2;
            // 
            // panel2
            // 
            panel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            panel2.ForeColor = System.Drawing.Color.Black;
            panel2.Location = new System.Drawing.Point(99, 38);
            panel2.Name = "panel2";
            panel2.Size = new System.Drawing.Size(16, 1);
            panel2.TabIndex = 2;
            // 
            // LorCPanel
            // 
            panelLorC.BackColor = System.Drawing.SystemColors.Control;
            panelLorC.BackgroundImage = Properties.Resources.InductivityEU;
            panelLorC.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            panelLorC.ForeColor = System.Drawing.Color.Black;
            panelLorC.Location = new System.Drawing.Point(75, 32);
            panelLorC.Name = "panelLorC";
            panelLorC.Size = new System.Drawing.Size(24, 12);
            panelLorC.TabIndex = 1;
            // 
            // labelR
            // 
            labelR.Location = new System.Drawing.Point(3, 0);
            labelR.Name = "labelR";
            labelR.Size = new System.Drawing.Size(114, 17);
            labelR.TabIndex = 3;
            labelR.Text = "50Ω";
            labelR.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // labelLorC
            // 
            labelLorC.Location = new System.Drawing.Point(4, 57);
            labelLorC.Name = "labelLorC";
            labelLorC.Size = new System.Drawing.Size(114, 17);
            labelLorC.TabIndex = 4;
            labelLorC.Text = "L";
            labelLorC.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // labelQ
            // 
            labelQ.Location = new System.Drawing.Point(0, 77);
            labelQ.Name = "labelQ";
            labelQ.Size = new System.Drawing.Size(120, 17);
            labelQ.TabIndex = 8;
            labelQ.Text = "Q =";
            labelQ.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // SerialEquivalentCircuit
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(labelQ);
            this.Controls.Add(labelLorC);
            this.Controls.Add(labelR);
            this.Controls.Add(panelLorC);
            this.Controls.Add(panel2);
            this.Controls.Add(panel1);
            this.Controls.Add(panelWire1);
            this.Controls.Add(panelResistor);
            this.Name = "SerialEquivalentCircuit";
            this.Size = new System.Drawing.Size(120, 94);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Designer-created child controls, positioned in InitializeComponent on a fixed 120 by 94
        /// pixel layout with autoscaling turned off.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel panelResistor;
        private System.Windows.Forms.Panel panelWire1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panelLorC;
        private System.Windows.Forms.Label labelR;
        private System.Windows.Forms.Label labelLorC;
        private System.Windows.Forms.Label labelQ;
    }
}
