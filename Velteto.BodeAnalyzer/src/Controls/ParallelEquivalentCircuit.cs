/*
 * Shows an admittance as a resistor in parallel with an inductor or capacitor.
 * InvalidateAndUpdateControl feeds a complex value and a frequency into EquivalentCircuitData,
 * then formats R, Q and either L or C through their property descriptors into the labels, keeping
 * the texts for the getter methods. The reactance of the data picks the inductor or capacitor
 * picture. Under the en-US culture, the constructor swaps in US-style symbols.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Velteto.BodeAnalyzer.Helper;

namespace Velteto.BodeAnalyzer.Controls
{
    /// <summary>
    /// Shows the parallel equivalent circuit (Rp parallel to Lp or Cp) of an admittance, the
    /// counterpart of SerialEquivalentCircuit.
    /// </summary>
    public class ParallelEquivalentCircuit : UserControl
    {
        private const string Rparallel = "Rp = ";
        private const string Lparallel = "Lp = ";
        private const string Cparallel = "Cp = ";

        private readonly EquivalentCircuitData mData = new EquivalentCircuitData(CircuitType.Parallel);
        private PropertyDescriptor mPropDescriptorR;
        private PropertyDescriptor mPropDescriptorL;
        private PropertyDescriptor mPropDescriptorC;
        private PropertyDescriptor mPropDescriptorQ;

        private string mPropDescriptorStringR = string.Empty;
        private string mPropDescriptorStringL = string.Empty;
        private string mPropDescriptorStringC = string.Empty;
        private string mPropDescriptorStringQ = string.Empty;

        /// <summary>
        /// Chosen once in the constructor by culture; the capacitor picture is the same for both
        /// cultures.
        /// </summary>
        private Bitmap mInductiveImg = Properties.Resources.InductivityEU;

        private Panel panelResistor;
        private Panel panelLorC;
        private Label labelR;
        private Label labelLorC;
        private Label labelQ;

        public ParallelEquivalentCircuit()
        {
            InitializeComponent();
            if (Application.CurrentCulture.LCID == SerialEquivalentCircuit.LCID_EN_US)
            {
                panelResistor.BackgroundImage = Properties.Resources.ResistorUS;
                mInductiveImg = Properties.Resources.InductivityUS;
            }
            // The descriptors are looked up once by name and read against mData on every update.
            PropertyDescriptorCollection props = mData.GetProperties();
            mPropDescriptorR = props["R"];
            mPropDescriptorL = props["L"];
            mPropDescriptorC = props["C"];
            mPropDescriptorQ = props["Q"];
        }

        private string Format(PropertyDescriptor pd)
        {
            TypeDescriptorContext context = new TypeDescriptorContext(pd);
            // The descriptor goes in the context, so the converter sees which property it formats.
            return pd.Converter.ConvertToString(context, pd.GetValue(mData));
        }

        /// <summary>
        /// Change the graphical components to reflect current circuit data
        /// </summary>
        public void InvalidateAndUpdateControl(ComplexUI val, double freq)
        {
            // The data must be updated first, because every Format call below reads the current
            // value from mData.
            mData.SetNewValue(val, freq);

            mPropDescriptorStringR = Format(mPropDescriptorR);
            labelR.Text = Rparallel + mPropDescriptorStringR;

            mPropDescriptorStringQ = Format(mPropDescriptorQ);
            labelQ.Text = Properties.Resources.Qboth + mPropDescriptorStringQ;

            // Only the current branch's text is refreshed, so the L or C string of the other
            // branch keeps its value from an earlier call; getReactanceType tells which one is
            // current.
            if (mData.Reactance == ReactanceType.Inductive)
            {
                mPropDescriptorStringL = Format(mPropDescriptorL);
                labelLorC.Text = Lparallel + mPropDescriptorStringL;
                panelLorC.BackgroundImage = mInductiveImg;
            }
            else
            {
                mPropDescriptorStringC = Format(mPropDescriptorC);
                labelLorC.Text = Cparallel + mPropDescriptorStringC;
                panelLorC.BackgroundImage = Properties.Resources.Capacity;
            }
        }

        public string getPropDescriptorR() { return mPropDescriptorStringR; }

        public string getPropDescriptorL() { return mPropDescriptorStringL; }

        public string getPropDescriptorC() { return mPropDescriptorStringC; }

        public string getPropDescriptorQ() { return mPropDescriptorStringQ; }

        public ReactanceType getReactanceType() { return mData.Reactance; }

        /// <summary>
        /// A fixed pixel layout of 111 by 103, with AutoScaleMode None so nothing is rescaled. The
        /// R label sits on top, the resistor and L/C panels sit between two wire lines, and the L/C
        /// and Q labels sit below.
        /// </summary>
        private void InitializeComponent()
        {
            panelResistor = new Panel();
            panelLorC = new Panel();
            labelR = new Label();
            labelLorC = new Label();
            labelQ = new Label();
            Panel wireTop = new Panel();
            Panel wireBottom = new Panel();
            SuspendLayout();

            // the two branches side by side between a top and a bottom wire
            wireTop.BorderStyle = BorderStyle.FixedSingle;
            wireTop.Location = new Point(30, 22);
            wireTop.Size = new Size(50, 1);
            wireBottom.BorderStyle = BorderStyle.FixedSingle;
            wireBottom.Location = new Point(30, 58);
            wireBottom.Size = new Size(50, 1);

            panelResistor.BackgroundImage = Properties.Resources.ResistorEU;
            panelResistor.BackgroundImageLayout = ImageLayout.Center;
            panelResistor.Location = new Point(24, 28);
            panelResistor.Size = new Size(12, 24);

            panelLorC.BackgroundImage = Properties.Resources.InductivityEU;
            panelLorC.BackgroundImageLayout = ImageLayout.Center;
            panelLorC.Location = new Point(74, 28);
            panelLorC.Size = new Size(12, 24);

            labelR.Location = new Point(0, 0);
            labelR.Size = new Size(110, 17);
            labelR.TextAlign = ContentAlignment.MiddleCenter;
            labelLorC.Location = new Point(0, 64);
            labelLorC.Size = new Size(110, 17);
            labelLorC.TextAlign = ContentAlignment.MiddleCenter;
            labelQ.Location = new Point(0, 82);
            labelQ.Size = new Size(110, 17);
            labelQ.Text = "Q =";
            labelQ.TextAlign = ContentAlignment.MiddleCenter;

            AutoScaleMode = AutoScaleMode.None;
            Controls.Add(labelQ);
            Controls.Add(labelLorC);
            Controls.Add(labelR);
            Controls.Add(panelLorC);
            Controls.Add(panelResistor);
            Controls.Add(wireTop);
            Controls.Add(wireBottom);
            Name = "ParallelEquivalentCircuit";
            Size = new Size(111, 103);
            ResumeLayout(false);
        }
    }
}
