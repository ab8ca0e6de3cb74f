/*
 * Builds the hardware-configuration diagram for a two-channel analyzer panel from measurement
 * settings and switches its elements to match a measurement type. The constructor creates every
 * element, registers it with the base panel, places it and wires named connectors into two chains.
 * One chain runs from the signal source through the amplifier and output resistor to the output.
 * The other runs from each receiver through an attenuator, a channel switch and a coupling switch
 * to its input jack. The default-test-config methods then set switch layers and connection states
 * and enable, disable, show or hide elements. A source value change also refreshes the receiver
 * bandwidth element.
 */
using Velteto.BodeAnalyzer.HWConfig;
using Velteto.BodeAnalyzer.Measurement;

namespace Velteto.BodeAnalyzer.Device.Setup
{
    /// <summary>
    /// Summary description for Bode100HWConfigPanel.
    /// </summary>
    public class Bode100HWConfigPanel : HWConfigBasePanel, IHWConfigPanel
    {
        #region variables
        /// <summary>
        /// Diagram elements for the receiver side, one per channel where a name ends in 1 or 2; all
        /// are created and wired in the constructor.
        /// </summary>
        private Velteto.BodeAnalyzer.HWConfig.HWReceiver receiver2 = null;
        private Velteto.BodeAnalyzer.HWConfig.HWReceiver receiver1 = null;
        private Velteto.BodeAnalyzer.HWConfig.HWAttn attn2 = null;
        private Velteto.BodeAnalyzer.HWConfig.HWAttn attn1 = null;
        /// <summary>
        /// Second attenuators for each channel, bound to the impedance settings instead of the gain
        /// settings; they share a position with attn1/attn2 and are toggled against them by
        /// setAttenuators.
        /// </summary>
        private Velteto.BodeAnalyzer.HWConfig.HWAttn attn2Imp = null;
        private Velteto.BodeAnalyzer.HWConfig.HWAttn attn1Imp = null;
        private Velteto.BodeAnalyzer.HWConfig.HWACDCSwitch couplingCh2 = null;
        private Velteto.BodeAnalyzer.HWConfig.HWACDCSwitch couplingCh1 = null;
        private Velteto.BodeAnalyzer.HWConfig.HWSwitchCH switchCH2 = null;
        private Velteto.BodeAnalyzer.HWConfig.HWSwitchCH switchCH1 = null;
        private Velteto.BodeAnalyzer.HWConfig.HWSolderJoint sjOutput = null;
        private Velteto.BodeAnalyzer.HWConfig.HWSolderJoint sjCh1 = null;
        private Velteto.BodeAnalyzer.HWConfig.HWSolderJoint sjCh2 = null;
        /// <summary>
        /// Junctions where each channel switch can tap the source path instead of the input jack;
        /// constructed with false, unlike the other solder joints.
        /// </summary>
        private Velteto.BodeAnalyzer.HWConfig.HWSolderJoint sjBlindCh1 = null;
        private Velteto.BodeAnalyzer.HWConfig.HWSolderJoint sjBlindCh2 = null;
        private Velteto.BodeAnalyzer.HWConfig.HWSolderJoint sjResistorOutput = null;
        private Velteto.BodeAnalyzer.HWConfig.HWOutput output = null;
        private Velteto.BodeAnalyzer.HWConfig.HWEndElement channel2 = null;
        private Velteto.BodeAnalyzer.HWConfig.HWEndElement channel1 = null;
        private Velteto.BodeAnalyzer.HWConfig.HWImpSwitch impSwitchCh2 = null;
        private Velteto.BodeAnalyzer.HWConfig.HWImpSwitch impSwitchCh1 = null;
        private Velteto.BodeAnalyzer.HWConfig.HWResistor resistorOutput = null;
        private Velteto.BodeAnalyzer.HWConfig.HWAmplifier amplifier = null;
        private Velteto.BodeAnalyzer.HWConfig.HWSource source = null;
        private Velteto.BodeAnalyzer.HWConfig.HWRecBandwidth bandwidth = null;
        /// <summary>
        /// Settings object handed to the constructor; its gain, impedance and common sections are
        /// bound to the individual elements.
        /// </summary>
        private MeasurementDeviceSettings measurementDeviceSettings;
        #endregion
        #region constructors

        /// <summary>
        /// Creates, registers, positions and wires all diagram elements, then calls InitConfig and
        /// enables a fixed set of elements afterwards.
        /// </summary>
        public Bode100HWConfigPanel(MeasurementDeviceSettings measurementDeviceSettings, BodeDoc doc)
        {
            this.measurementDeviceSettings = measurementDeviceSettings;

            //Name of the instance of Hw-Config Panel
            this.Name = "Bode100HWConfigPanel";
            //HW-Config Panel size
            this.Size = new System.Drawing.Size(664, 358);

            //Create components
            receiver2 = new HWReceiver("receiver2");
            // Both attenuators for a channel take the same key and id and differ only in which
            // settings section they bind to, so exactly one of each pair should be visible and
            // enabled at a time.
            attn2 = new HWAttn(measurementDeviceSettings.GainSettings, "AttenuatorCH2", "attn2");
            attn2Imp = new HWAttn(measurementDeviceSettings.ImpedanceSettings, "AttenuatorCH2", "attn2");
            
            couplingCh2 = new HWACDCSwitch(measurementDeviceSettings.GainSettings, "CouplingSwitchCH2", "acdc");

            // The channel switch binds to gain settings when they exist and otherwise falls back
            // to impedance settings, so it works for devices that have only impedance settings.
            if (measurementDeviceSettings.hasGainSettings)
            {
                switchCH2 = new HWSwitchCH(measurementDeviceSettings.GainSettings, "SwitchCH2");
            }
            else
            {
                switchCH2 = new HWSwitchCH(measurementDeviceSettings.ImpedanceSettings, "SwitchCH2");
            }
            

            sjOutput = new HWSolderJoint(true);

            output = new HWOutput(measurementDeviceSettings.CommonSettings, "LeveldBm", "output");

            sjCh2 = new HWSolderJoint(true);
            channel2 = new HWEndElement("CH2");

            impSwitchCh2 = new HWImpSwitch(measurementDeviceSettings.GainSettings, "ImpedanceSwitchCH2", "resistor50Ohm" );

            resistorOutput = new HWResistor("resistor50Ohm");
            sjBlindCh1 = new HWSolderJoint(false);

            sjBlindCh2 = new HWSolderJoint(false);
            sjResistorOutput = new HWSolderJoint(true);
            
            receiver1 = new HWReceiver("receiver1");
            attn1 = new HWAttn(measurementDeviceSettings.GainSettings, "AttenuatorCH1", "attn1");
            attn1Imp = new HWAttn(measurementDeviceSettings.ImpedanceSettings, "AttenuatorCH1", "attn1");

            couplingCh1 = new HWACDCSwitch(measurementDeviceSettings.GainSettings, "CouplingSwitchCH1", "acdc");
            
            if (measurementDeviceSettings.hasGainSettings)
            {
                switchCH1 = new HWSwitchCH(measurementDeviceSettings.GainSettings, "SwitchCH1");
            }
            else
            {
                switchCH1 = new HWSwitchCH(measurementDeviceSettings.ImpedanceSettings, "SwitchCH1");
            }
            
            sjCh1 = new HWSolderJoint(true);
            channel1 = new HWEndElement("CH1");

            impSwitchCh1 = new HWImpSwitch(measurementDeviceSettings.GainSettings, "ImpedanceSwitchCH1", "resistor50Ohm");
            
            amplifier = new HWAmplifier();
            source = new HWSource(measurementDeviceSettings.CommonSettings, "Source1On", "Source1Frequency", "Source");
            // Changes to the source value trigger source_OnUpdateValue, which refreshes the
            // bandwidth element.
            source.OnUpdateValuePerformed += new HWSource.OnUpdateValuePerformedDelegate(source_OnUpdateValue);

            bandwidth = new HWRecBandwidth(measurementDeviceSettings.CommonSettings, "Bandwidth", "Bandwidth");

            // add elements
            this.AddElement(receiver2);
            // Elements are registered before any connector is declared, so every connector below
            // names a target element that is already part of the panel.
            this.AddElement(attn2);
            this.AddElement(attn2Imp);
            this.AddElement(switchCH2);
            this.AddElement(couplingCh2);
            this.AddElement(sjOutput);
            this.AddElement(output);
            this.AddElement(sjCh2);
            this.AddElement(channel2);
            this.AddElement(impSwitchCh2);
            this.AddElement(resistorOutput);
            this.AddElement(sjResistorOutput);
            this.AddElement(sjBlindCh1);
            this.AddElement(sjBlindCh2);
            
            this.AddElement(receiver1);
            this.AddElement(attn1);
            this.AddElement(attn1Imp);
            this.AddElement(switchCH1);
            this.AddElement(couplingCh1);
            this.AddElement(sjCh1);
            this.AddElement(channel1);
            this.AddElement(impSwitchCh1);
            
            this.AddElement(amplifier);
            this.AddElement(source );
            this.AddElement(bandwidth);


            // set locations
            receiver2.Location = new System.Drawing.Point( 550, 15 );
            // connectors
            receiver2.AddOutput("Output", ConnectorLocation.Below, attn2, "Input");
            // Both receivers are marked with ElementStatus true right after their output is wired;
            // no other element sets this flag here.
            receiver2.ElementStatus = true;

            attn2.Location = new System.Drawing.Point( 555,65);
            // connectors
            attn2.AddInput("Input", ConnectorLocation.Above);
            attn2.AddOutput("Output", ConnectorLocation.Below, switchCH2, "Input");

            // Placed at exactly the same point as attn2 and wired to the same switch input; it
            // starts hidden and disabled so only the gain attenuator is drawn until setAttenuators
            // swaps them.
            attn2Imp.Location = new System.Drawing.Point(555, 65);
            // connectors
            attn2Imp.AddInput("Input", ConnectorLocation.Above);
            attn2Imp.AddOutput("Output", ConnectorLocation.Below, switchCH2, "Input");
            attn2Imp.Enabled = false;
            attn2Imp.Visible = false;

            switchCH2.Location = new System.Drawing.Point( 550, 120 );
            switchCH2.AddInput("Input", ConnectorLocation.Above );
            // Each switch output carries the name of a ReceiverSwitch2 value as its position tag.
            // out1 leads to the blind joint that taps the output path, and out2 leads through the
            // coupling switch to the CH2 jack.
            switchCH2.AddSwitchOutput("out1", ConnectorLocation.Below, sjBlindCh2, "Input", ReceiverSwitch2.OutputVoltage.ToString());
            switchCH2.AddSwitchOutput( "out2", ConnectorLocation.Below, couplingCh2, "Input", ReceiverSwitch2.CH2.ToString() );

            couplingCh2.Location = new System.Drawing.Point( 577, 180 );
            couplingCh2.AddInput("Input", ConnectorLocation.Above);
            couplingCh2.AddOutput("Output", ConnectorLocation.Below, sjCh2, "Input" );
            
            // Output junction: Input1 comes from sjBlindCh2 and Input2 from resistorOutput, so
            // receiver 2 can tap the signal after the resistor.
            sjOutput.Location = new System.Drawing.Point( 102, 257 );
            sjOutput.AddInput("Input1", ConnectorLocation.Right);
            sjOutput.AddInput("Input2", ConnectorLocation.Above);
            sjOutput.AddOutput("Output", ConnectorLocation.Below, output, "Input");

            output.Location = new System.Drawing.Point( 25, 270 );
            output.AddInput("Input",ConnectorLocation.Above );

            // Input-jack junction for channel 2, feeding both the CH2 end element and the
            // impedance switch placed to its left.
            sjCh2.Location = new System.Drawing.Point( 599, 302 );
            sjCh2.AddInput("Input", ConnectorLocation.Above);
            sjCh2.AddOutput("Output1", ConnectorLocation.Below, channel2, "Input" );
            sjCh2.AddOutput("Output2", ConnectorLocation.Left, impSwitchCh2, "Input");

            channel2.Location = new System.Drawing.Point( 565, 320 );
            channel2.AddInput("Input", ConnectorLocation.Above );

            impSwitchCh2.Location = new System.Drawing.Point( 510, 280 );
            impSwitchCh2.AddInput( "Input", ConnectorLocation.Right  );

            resistorOutput.Location = new System.Drawing.Point( 71, 220 );
            resistorOutput.AddInput("Input", ConnectorLocation.Above);
            resistorOutput.AddOutput( "Output", ConnectorLocation.Below, sjOutput, "Input2" );

            // Junction ahead of the resistor: Input1 comes from sjBlindCh1 and Input2 from the
            // amplifier, so receiver 1 can tap the source voltage before the resistor.
            sjResistorOutput.Location = new System.Drawing.Point( 102, 200 );
            sjResistorOutput.AddInput("Input1", ConnectorLocation.Right );
            sjResistorOutput.AddInput("Input2", ConnectorLocation.Above );
            sjResistorOutput.AddOutput( "Output", ConnectorLocation.Below, resistorOutput,"Input" );
            
            sjBlindCh1.Location = new System.Drawing.Point( 293, 200 );
            sjBlindCh1.AddInput( "Input", ConnectorLocation.Above );
            sjBlindCh1.AddOutput( "Output", ConnectorLocation.Left, sjResistorOutput, "Input1" );

            sjBlindCh2.Location = new System.Drawing.Point( 573, 257 );
            sjBlindCh2.AddInput("Input", ConnectorLocation.Above);
            sjBlindCh2.AddOutput("Output", ConnectorLocation.Left, sjOutput, "Input1");

            //receiver1
            receiver1.Location = new System.Drawing.Point( 270, 15 );
            receiver1.AddOutput("Output", ConnectorLocation.Below, attn1, "Input");
            receiver1.ElementStatus = true;
            
            attn1.Location = new System.Drawing.Point( 275, 65 );
            attn1.AddInput("Input", ConnectorLocation.Above);
            attn1.AddOutput("Output", ConnectorLocation.Below, switchCH1, "Input");
            
            attn1Imp.Location = new System.Drawing.Point( 275, 65 );
            attn1Imp.AddInput("Input", ConnectorLocation.Above);
            attn1Imp.AddOutput("Output", ConnectorLocation.Below, switchCH1, "Input");
            attn1Imp.Enabled = false;
            attn1Imp.Visible = false; 

            switchCH1.Location = new System.Drawing.Point( 270, 120 );
            switchCH1.AddInput("Input", ConnectorLocation.Above);
            // For channel 1 the ids are the other way round from channel 2: out2 is the
            // source-voltage tap and out1 goes to CH1. SetDefaultTestConfig relies on this when it
            // picks out2 for CH1 and out1 for CH2.
            switchCH1.AddSwitchOutput("out2", ConnectorLocation.Below, sjBlindCh1, "Input", ReceiverSwitch1.SourceVoltage.ToString());
            switchCH1.AddSwitchOutput("out1", ConnectorLocation.Below, couplingCh1, "Input", ReceiverSwitch1.CH1.ToString());

            couplingCh1.Location = new System.Drawing.Point( 297, 180 );
            couplingCh1.AddInput("Input", ConnectorLocation.Above);
            couplingCh1.AddOutput("Output", ConnectorLocation.Below, sjCh1, "Input" );

            sjCh1.Location = new System.Drawing.Point( 319, 302 );
            sjCh1.AddInput("Input", ConnectorLocation.Above);
            sjCh1.AddOutput("Output1", ConnectorLocation.Below, channel1, "Input" );
            sjCh1.AddOutput("Output2", ConnectorLocation.Right, impSwitchCh1, "Input");

            channel1.Location = new System.Drawing.Point( 285, 320 );
            channel1.AddInput("Input", ConnectorLocation.Above );

            impSwitchCh1.Location = new System.Drawing.Point( 335, 280 );
            impSwitchCh1.AddInput("Input", ConnectorLocation.Left );

            // Start of the source path: source feeds amplifier, which feeds sjResistorOutput, then
            // resistorOutput, then sjOutput, then output.
            amplifier.Location = new System.Drawing.Point( 90 , 100 );
            amplifier.AddInput("Input", ConnectorLocation.Above );
            amplifier.AddOutput("Output", ConnectorLocation.Below, sjResistorOutput, "Input2");

            source.Location = new System.Drawing.Point(35, 15);
            source.AddOutput("Output", ConnectorLocation.Below , amplifier, "Input");

            bandwidth.Location = new System.Drawing.Point( 410, 20 );

            // InitConfig runs only after every element is wired; the Enabled assignments that
            // follow come after it, so they apply on top of whatever InitConfig sets.
            this.InitConfig();   

            receiver2.Enabled = true;
            output.Enabled = true;
            channel2.Enabled = true;
            impSwitchCh2.Enabled = true;
            resistorOutput.Enabled = true;
            amplifier.Enabled = true;
            bandwidth.Enabled = true;

        }
       

        #endregion
        #region HW-Config Panel methods

        /// <summary>
        /// Called on each source value update so the bandwidth element can recompute; the null
        /// check covers updates that arrive before bandwidth is assigned in the constructor.
        /// </summary>
        private void source_OnUpdateValue(object sender)
        {
            if( bandwidth != null )
            {
                bandwidth.UpdateValue();
            }
        }

        #endregion
        #region IHWConfigPanel Members
        /// <summary>
        /// Returns the single source only for number 1; any other number, including 0, gives null.
        /// </summary>
        public HWSource GetSource(int sourceNumber)
        {
            if (sourceNumber == 1)
            {
                return this.source;
            }
            else
                return null;
        }

        /// <summary>
        /// Explicit interface implementation that just forwards the element name and state to the
        /// base panel.
        /// </summary>
        void IHWConfigPanel.UpdatePanel(string name, bool state)
        {
            base.UpdatePanel(name, state);
        }
        
        #endregion

        /// <summary>
        /// Sets up both channel switches for one layer of a layered configuration, then enables or
        /// disables elements for the measurement type. Layer 0 keeps the switch position the user
        /// chose, while higher layers force each receiver onto its source-side tap. A negative
        /// layerNumber skips both layer branches and only the enable rules run.
        /// </summary>
        private void SetDefaultTestConfig(MeasurementType type, int layerNumber, int numberOfLayers)
        {
            // Both switches always get the same layer count and active layer, with CH2 copying
            // CH1.
            switchCH1.NumberOfLayers = numberOfLayers;
            switchCH2.NumberOfLayers = numberOfLayers;
            
            switchCH1.ActiveLayer = layerNumber;
            switchCH2.ActiveLayer = switchCH1.ActiveLayer;

            // A layer above 0 is created once, with a fixed position and false, and is reused on
            // later calls. CH1 is tied to the source voltage (out2 active) and CH2 to the output
            // voltage (out1 active).
            if (layerNumber > 0)
            {
                if (this.switchCH1.OutputLayers[layerNumber] == null)
                {
                    this.switchCH1.OutputLayers[layerNumber] =
                        new SwitchOutputLayer("SourceVoltage", false);
                    this.switchCH1.OutputLayers[layerNumber].ActiveID = "out2";
                    this.switchCH1.OutputLayers[layerNumber].NonActiveID = "out1";
                }
                // The connection states are forced on every call, even when the layer already
                // existed.
                switchCH1.Outputs["out2"].ConPntState = true;
                switchCH1.Outputs["out1"].ConPntState = false;

                if (this.switchCH2.OutputLayers[layerNumber] == null)
                {
                    this.switchCH2.OutputLayers[layerNumber] =
                        new SwitchOutputLayer("OutputVoltage", false);
                    this.switchCH2.OutputLayers[layerNumber].ActiveID = "out1";
                    this.switchCH2.OutputLayers[layerNumber].NonActiveID = "out2";
                }
                switchCH2.Outputs["out1"].ConPntState = true;
                switchCH2.Outputs["out2"].ConPntState = false;
            }
            else if (layerNumber == 0)
            {
                // Layer 0 is built from or refreshed with the switch's current position and true,
                // so it follows the user's selection instead of a fixed tap.
                if (this.switchCH1.OutputLayers[layerNumber] == null)
                {

                    this.switchCH1.OutputLayers[layerNumber] =
                        new SwitchOutputLayer(this.switchCH1.CurrentSwitchPos, true);
                }
                else
                {
                    this.switchCH1.OutputLayers[layerNumber].CurrentSwitchPos = this.switchCH1.CurrentSwitchPos;
                }

                if (this.switchCH2.OutputLayers[layerNumber] == null)
                {
                    this.switchCH2.OutputLayers[layerNumber] =
                        new SwitchOutputLayer(this.switchCH2.CurrentSwitchPos, true);
                }
                else
                {
                    this.switchCH2.OutputLayers[layerNumber].CurrentSwitchPos = this.switchCH2.CurrentSwitchPos;
                }

                // The connection states for the active and inactive outputs are read back from the
                // layer, so the drawn connections match the stored position.
                switchCH1.Outputs[switchCH1.OutputLayers[layerNumber].ActiveID].ConPntState =
                    this.switchCH1.OutputLayers[layerNumber].GetConPntState(switchCH1.OutputLayers[layerNumber].ActiveID);
                switchCH1.Outputs[switchCH1.OutputLayers[layerNumber].NonActiveID].ConPntState =
                    this.switchCH1.OutputLayers[layerNumber].GetConPntState(switchCH1.OutputLayers[layerNumber].NonActiveID);

                switchCH2.Outputs[switchCH2.OutputLayers[layerNumber].ActiveID].ConPntState =
                   this.switchCH2.OutputLayers[layerNumber].GetConPntState(switchCH2.OutputLayers[layerNumber].ActiveID);
                switchCH2.Outputs[switchCH2.OutputLayers[layerNumber].NonActiveID].ConPntState =
                    this.switchCH2.OutputLayers[layerNumber].GetConPntState(switchCH2.OutputLayers[layerNumber].NonActiveID);

            }
            // Baseline for every type: CH2 switch locked, CH1 switch and jack enabled, coupling
            // switches off, default jack labels and both impedance switches on; the cases below
            // only override this.
            switchCH2.Enabled = false;
            switchCH1.Enabled = true;
            channel1.Enabled = true;

            couplingCh1.Enabled = false;
            couplingCh2.Enabled = false;
            channel1.TextKey = "CH1";
            channel2.TextKey = "CH2";

            impSwitchCh1.Enabled = true;
            impSwitchCh2.Enabled = true;

            // Example: Impedance disables the CH1 switch and jack and shows the impedance
            // attenuators. Sweep keeps the baseline unchanged.
            switch (type)
            {
                case MeasurementType.SingleFrequency:
                    setAttenuators(type);
                    break;
                case MeasurementType.Impedance:
                    switchCH1.Enabled = false;
                    channel1.Enabled = false;
                    setAttenuators(type);
                    break;
                // No setAttenuators call here or for Sweep or other types, so the attenuator pair
                // keeps whatever visibility the last call left.
                case MeasurementType.SweepImpAdapters:
                    couplingCh1.Enabled = false;
                    couplingCh2.Enabled = false;
                    switchCH1.Enabled = false;
                    channel1.TextKey = "CH1";
                    channel2.TextKey = "CH2";
                    impSwitchCh1.Enabled = false;
                    impSwitchCh2.Enabled = false;
                    break;
                case MeasurementType.SweepExternalCoupler:
                    couplingCh1.Enabled = false;
                    couplingCh2.Enabled = false;
                    switchCH1.Enabled = false;
                    // An external coupler relabels the jacks as forward (CH1) and reflected (CH2).
                    channel1.TextKey = "CH1_FWD";
                    channel2.TextKey = "CH2_RFL";
                    setAttenuators(type);
                    break;
                case MeasurementType.Sweep:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Shows and enables exactly one attenuator of each channel pair. Impedance and
        /// SweepExternalCoupler use the impedance-bound pair, and every other type uses the
        /// gain-bound pair.
        /// </summary>
        private void setAttenuators(MeasurementType type)
        {
            switch (type)
            {
                case MeasurementType.Impedance:
                case MeasurementType.SweepExternalCoupler:
                    attn1Imp.Visible = true;
                    attn2Imp.Visible = true;
                    attn1Imp.Enabled = true;
                    attn2Imp.Enabled = true;

                    attn1.Visible = false;
                    attn2.Visible = false;
                    attn1.Enabled = false;
                    attn2.Enabled = false;
                    break;
                default:
                    attn1Imp.Visible = false;
                    attn2Imp.Visible = false;
                    attn1Imp.Enabled = false;
                    attn2Imp.Enabled = false;
                    
                    attn1.Visible = true;
                    attn2.Visible = true;
                    attn1.Enabled = true;
                    attn2.Enabled = true;
                    break;
            }
        }

        /// <summary>
        /// Single-layer setup: layer 0 of 1, so the switches keep their current positions.
        /// </summary>
        public void SetDefaultTestConfig(MeasurementType type)
        {
            this.SetDefaultTestConfig(type,0,1);
        }

        /// <summary>
        /// Two-layer setup for a sweep. With gain shown, layer 0 uses SingleFrequency rules and
        /// keeps the user's switch positions. Otherwise layer 1 uses Impedance rules and the forced
        /// source and output taps.
        /// </summary>
        public void SetDefaultTestConfigForSweep(bool showGain)
        {
            if (showGain)
            {
                this.SetDefaultTestConfig(MeasurementType.SingleFrequency, 0, 2);
            }
            else
            {
                this.SetDefaultTestConfig(MeasurementType.Impedance, 1, 2);
            }
            // Sets the active layer on both switches again, with the same value the call above
            // already used (0 with gain, 1 without).
            switchCH1.ActiveLayer = showGain ? 0 : 1;
            switchCH2.ActiveLayer = switchCH1.ActiveLayer;

            // Propagates the new element states through the diagram and then asks for a repaint.
            RecursivStatusUpdate();
            this.Invalidate();
        }

        
    }
}
