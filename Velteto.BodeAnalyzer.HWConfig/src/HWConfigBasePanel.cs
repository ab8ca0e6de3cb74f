/*
 * Hosts the diagram elements, draws connector lines between their outputs and target inputs, and
 * shows two reference labels. Subclasses add elements with AddElement and then call InitConfig,
 * which builds one connector per output and propagates status from the start elements. UpdatePanel
 * switches every element to a measurement mode, rebuilds the connectors and re-reads values.
 * OnPaint repaints the children, sets the labels from the channel switch and draws the connectors.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace Velteto.BodeAnalyzer.HWConfig
{
    public abstract class HWConfigBasePanel : Panel
    {
        private System.Windows.Forms.Label labelExternalRef;
        private System.Windows.Forms.Label labelInternalRef;

        /// <summary>
        /// Elements in the order they were added; status propagation and value refresh go through
        /// this list.
        /// </summary>
        protected List<HWBaseElement> mElements;
        protected List<HWConnector> mConnectors;
        protected string mSweepGainSwitchKeyCH1;

        public HWConfigBasePanel()
        {

            mElements = new List<HWBaseElement>();
            mConnectors = new List<HWConnector>();

            //
            // labelExternalRef
            //

            this.labelExternalRef = new Label();
            this.labelExternalRef.Location = new System.Drawing.Point(340, 150);
            this.labelExternalRef.Name = "labelExternalRef";
            this.labelExternalRef.Size = new System.Drawing.Size(65, 30);
            this.labelExternalRef.AutoSize = true;
            this.labelExternalRef.AutoEllipsis = true;
            this.labelExternalRef.TabIndex = 0;
            this.labelExternalRef.Text = HWConfigRes.ExternalRef2;
            this.labelExternalRef.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.Controls.Add(this.labelExternalRef);

            //
            // labelInternalRef
            //

            this.labelInternalRef = new Label();
            this.labelInternalRef.Location = new System.Drawing.Point(215, 150);
            this.labelInternalRef.Name = "labelInternalRef";
            this.labelInternalRef.Size = new System.Drawing.Size(65, 30);
            this.labelInternalRef.AutoSize = true;
            this.labelInternalRef.AutoEllipsis = true;
            this.labelInternalRef.TabIndex = 1;
            this.labelInternalRef.Text = HWConfigRes.InternalRef2;
            this.labelInternalRef.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.Controls.Add(this.labelInternalRef);

        }

        protected void AddElement(HWBaseElement theElement)
        {
            // The element goes into mElements for status and value updates and into Controls so it
            // is shown.
            mElements.Add(theElement);
            this.Controls.Add(theElement);
        }

        protected void InitConfig()
        {
            HWBaseElement element;
            for (int i = 0; i < mElements.Count; i++)
            {
                element = mElements[i];

                if (element != null)
                {                    
                    if (element.Outputs != null)
                    {
                        if (element.Outputs.Count > 0)
                        {
                            foreach (ConnectionPointOUT conout in element.Outputs.Values)
                            {
                                Point outp = conout.Position;
                                Point inp = conout.TargetPosition;

                                // Each connector runs from the output's position to its target's
                                // position with the output's current state. It is stored on the
                                // connection point so UpdateStatus can change its status later.
                                // UpdatePanel clears mConnectors before calling this again.
                                HWConnector connector = new HWConnector(outp, inp, conout.ConPntState);
                                conout.Connector = connector;

                                mConnectors.Add(connector);
                            }
                        }
                    }

                }
            }

            RecursivStatusUpdate();
        }

        public void RecursivStatusUpdate()
        {
            foreach (HWBaseElement element in mElements)
            {
                // Only start elements are triggered; UpdateStatus recurses through their outputs
                // to reach the rest.
                if (element.StartElement)
                {
                    element.UpdateStatus();
                }
            }
        }

        public void UpdateValues()
        {            
            foreach (HWBaseElement element in mElements)
            {
                element.UpdateValue();
            }
        }

        public void UpdatePanel(string type, bool useShapedLevel)
        {
            bool sweepType = false;
            bool externalCoupler = false;
            bool impAdapters = false;

            // The type is compared in lower case. Only "sweep", "sweepexternalcoupler" and
            // "sweepimpadapters" set a flag; any other value leaves all three false and so forces
            // UseShapedLevel to false.
            if (type.ToLower() == "sweep")
            {
                sweepType = true;
            }
            
            if (type.ToLower() == "sweepexternalcoupler")
            {
                externalCoupler = true;
            }

            if (type.ToLower() == "sweepimpadapters")
            {
                impAdapters = true;
            }

            // The flags are set before UseShapedLevel because its setter keeps true only while a
            // sweep flag is set. Positions are then recomputed so the rebuilt connectors use them.
            foreach (Control control in this.Controls)
            {
                if (control is HWBaseElement)
                {
                    (control as HWBaseElement).IsSweep = sweepType;
                    (control as HWBaseElement).IsSweepExternalCoupler = externalCoupler;
                    (control as HWBaseElement).IsSweepImpAdapters = impAdapters;
                    (control as HWBaseElement).UseShapedLevel = useShapedLevel;

                    (control as HWBaseElement).ReassignConnectionPositions();
                }
            }

            // Old connectors are dropped because InitConfig creates a new one for every output.
            mConnectors.Clear();

            InitConfig();
            // Values are re-read after the mode change, since an attenuator shows Auto while
            // IsSweepImpAdapters is set, and then status is propagated again.
            UpdateValues();
            RecursivStatusUpdate();

            this.Invalidate();
            this.Update();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Each child is repainted at once, before the connectors are drawn on the panel's own
            // surface.
            foreach (Control c in this.Controls)
            {
                c.Invalidate();
                c.Update();

                // Only the switch element named SwitchCH1 drives the labels: position CH1 enables
                // the external-reference label, and any other position enables the internal one.
                if (c is HWSwitchCH)
                {
                    if (c.Name == "SwitchCH1")
                    {
                        if ((c as HWSwitchCH).CurrentSwitchPos == "CH1")
                        {
                            labelExternalRef.Enabled = true;
                            labelInternalRef.Enabled = false;
                        }
                        else
                        {
                            labelExternalRef.Enabled = false;
                            labelInternalRef.Enabled = true;
                        }
                    }
                }
            }

            foreach (HWConnector c in mConnectors)
            {
                c.DrawConnector(e.Graphics);
            }
        }

    }
}
