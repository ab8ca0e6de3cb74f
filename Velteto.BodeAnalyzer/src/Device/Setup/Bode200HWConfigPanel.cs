/*
 * Builds the hardware configuration diagram for the Bode 200 and sets which of its parts are
 * active for each measurement type. The constructor creates the diagram elements and registers
 * each one with the base panel. It then places each element at a fixed pixel position and connects
 * named outputs to named inputs, forming the two receiver chains and the source chain. Elements
 * that take a DeviceSetup also receive string keys at construction. SetDefaultTestConfig later
 * changes the Enabled flags and the receiver switch layers on these same fields.
 * SetDefaultTestConfigForSweep also triggers a status update and a repaint.
 */
using System.Drawing;
using System.Windows.Forms;

using Velteto.BodeAnalyzer;
using Velteto.BodeAnalyzer.Device;
using Velteto.BodeAnalyzer.Device.Setup;
using Velteto.BodeAnalyzer.HWConfig;
using Velteto.BodeAnalyzer.Measurement;

namespace Velteto.BodeAnalyzer.Device.Setup
{
	/// <summary>
	/// The panel is used through IHWConfigPanel as well as directly; the interface's UpdatePanel is
	/// implemented explicitly below.
	/// </summary>
	public class Bode200HWConfigPanel : HWConfigBasePanel, IHWConfigPanel
	{
		#region MyRegion
		/// <summary>
		/// The elements are kept as fields rather than locals because SetDefaultTestConfig changes
		/// their Enabled flags, labels and switch layers after construction.
		/// </summary>
		HWReceiver receiver2;
		HWReceiver receiver1;

		HWAttn     attn2;
		HWAttn     attn1;

		HWACDCSwitch couplingCh2;
		HWACDCSwitch couplingCh1;

		HWSwitchCH switchCH2;
		HWSwitchCH switchCH1;

		/// <summary>
		/// sjOutput and sjResistorOutput each merge two inputs (Input1 on the right, Input2 on the
		/// left) into one output. The four blind joints pass a single input on.
		/// </summary>
		HWSolderJoint sjOutput;
		HWSolderJoint sjCh1;
		HWSolderJoint sjCh2;
		HWSolderJoint sjBlindCh1;
		HWSolderJoint sjBlindCh2;
		HWSolderJoint sjResistorOutput;
		HWSolderJoint sjBlindSource1;
		HWSolderJoint sjBlindSource2;

		HWOutput output;

		HWEndElement channel1;
		HWEndElement channel2;	
		HWImpSwitch impSwitchCh2;
		HWImpSwitch impSwitchCh1;	
		HWResistor resistorOutput;

		// source part
		HWAmplifier amplifier;
		HWMixer mixer;
		HWSource source1;
		HWSource source2;

        HWRecBandwidth bandwidth;

		#endregion

		/// <summary>
		/// Steps run in a fixed order: create the elements, register them with AddElement, then set
		/// locations and connections, and finally call InitConfig.
		/// </summary>
		public Bode200HWConfigPanel(DeviceSetup theSetup, BodeDoc doc )
		{
			Name = "Bode200HWConfigPanel";

			// The element locations set below stay inside this 664 by 358 area; the furthest
			// points are sjCh2 at x 599 and the channel end elements at y 320.
			this.Size = new Size(664, 358);

			receiver2 = new HWReceiver("receiver2");
			attn2     = new HWAttn(theSetup, "AttenuatorCH2", "attn2");

			couplingCh2  = new HWACDCSwitch(theSetup, "CouplingSwitchCH2", "acdc");

			switchCH2    = new HWSwitchCH(theSetup, "SwitchCH2");

			sjOutput       = new HWSolderJoint(true);
			output         = new HWOutput(theSetup, "LeveldBm", "output");
			sjCh2          = new HWSolderJoint(true);

			channel2       = new HWEndElement("CH2");

			// Both impedance switches and resistorOutput are given the same "resistor50Ohm"
			// string.
			impSwitchCh2   = new HWImpSwitch(theSetup, "ImpedanceSwitchCH2", "resistor50Ohm");
			resistorOutput = new HWResistor("resistor50Ohm");
			sjBlindCh1     = new HWSolderJoint(false); //blind
			sjBlindCh2     = new HWSolderJoint(false); //blind
			sjBlindSource1 = new HWSolderJoint(false); //blind
			sjBlindSource2 = new HWSolderJoint(false); //blind
			sjResistorOutput = new HWSolderJoint(true);

			receiver1 = new HWReceiver("receiver1");
			attn1     = new HWAttn(theSetup, "AttenuatorCH1", "attn1");

			couplingCh1  = new HWACDCSwitch(theSetup, "CouplingSwitchCH1", "acdc");

			switchCH1    = new HWSwitchCH(theSetup, "SwitchCH1");

			sjCh1        = new HWSolderJoint(true);
			channel1     = new HWEndElement("CH1");

			impSwitchCh1 = new HWImpSwitch(theSetup, "ImpedanceSwitchCH1", "resistor50Ohm");

			// source part
			amplifier    = new HWAmplifier();
			mixer        = new HWMixer();
			source1      = new HWSource(theSetup, "Source1On", "Source1Frequency", "source1");
			source2      = new HWSource(theSetup, "Source2On", "Source2Frequency", "source2");
			
			bandwidth = new HWRecBandwidth(theSetup, "Bandwidth", "bandwidth");

			// Each AddOutput below names its target element and that target's input by string, so
			// those strings must match the names the target registers with AddInput or
			// AddSwitchOutput.
			AddElement(receiver2);
			AddElement(attn2);
			AddElement(switchCH2);
			AddElement(couplingCh2);
			AddElement(sjOutput);
			AddElement(output);
			AddElement(sjCh2);
			AddElement(channel2);
			AddElement(impSwitchCh2);
			AddElement(resistorOutput);
			AddElement(sjResistorOutput);
			AddElement(sjBlindCh1);
			AddElement(sjBlindCh2);
			AddElement(sjBlindSource1);
			AddElement(sjBlindSource2);
			AddElement(receiver1);
			AddElement(attn1);
			AddElement(switchCH1);
			AddElement(couplingCh1);
			AddElement(sjCh1);
			AddElement(channel1);
			AddElement(impSwitchCh1);
			AddElement(amplifier);
			AddElement(mixer);
			AddElement(source1);
			AddElement(source2);
			AddElement(bandwidth);

			// Receiver 2 chain: receiver2 feeds attn2, then switchCH2. From there one path runs
			// through couplingCh2 and sjCh2 to channel2 and impSwitchCh2. The other path runs
			// through sjBlindCh2 into Input1 of sjOutput.
			receiver2.Location		= new Point(550, 15);
			receiver2.AddOutput("Output", ConnectorLocation.Bottom, attn2, "Input");
			receiver2.ElementStatus = true;

			attn2.Location		= new Point(555, 65);
			attn2.AddInput("Input", ConnectorLocation.Left);
			attn2.AddOutput("Output", ConnectorLocation.Bottom, switchCH2, "Input");

			switchCH2.Location	= new Point(550, 120);
			switchCH2.AddInput("Input", ConnectorLocation.Left);
			// Each switch output is tagged with a ReceiverSwitch2 position name. On CH2, out1 is
			// OutputVoltage and out2 is CH2; the later layer code relies on this pairing.
			switchCH2.AddSwitchOutput("out1", ConnectorLocation.Bottom, sjBlindCh2, "Input", ReceiverSwitch2.OutputVoltage.ToString());
			switchCH2.AddSwitchOutput("out2", ConnectorLocation.Bottom, couplingCh2, "Input", ReceiverSwitch2.CH2.ToString());

			couplingCh2.Location = new Point(577, 180);
			couplingCh2.AddInput("Input", ConnectorLocation.Left);
			couplingCh2.AddOutput("Output", ConnectorLocation.Bottom, sjCh2, "Input");

			// sjOutput merges the receiver 2 tap (Input1) and the resistor path (Input2) into the
			// output element.
			sjOutput.Location	= new Point(102, 257);
			sjOutput.AddInput("Input1", ConnectorLocation.Right);
			sjOutput.AddInput("Input2", ConnectorLocation.Left);
			sjOutput.AddOutput("Output", ConnectorLocation.Bottom, output, "Input");

			output.Location	= new Point(25, 270);
			output.AddInput("Input", ConnectorLocation.Left);

			sjCh2.Location	= new Point(599, 302);
			sjCh2.AddInput("Input", ConnectorLocation.Left);
			sjCh2.AddOutput("Output1", ConnectorLocation.Bottom, channel2, "Input");
			sjCh2.AddOutput("Output2", ConnectorLocation.Top, impSwitchCh2, "Input");

			channel2.Location	= new Point(565, 320);
			channel2.AddInput("Input", ConnectorLocation.Left);

			impSwitchCh2.Location = new Point(510, 280);
			impSwitchCh2.AddInput("Input", ConnectorLocation.Right);

			// Source side after the amplifier: amplifier feeds sjResistorOutput Input2, which
			// feeds resistorOutput, which feeds sjOutput Input2, which feeds output.
			resistorOutput.Location = new Point(71, 220);
			resistorOutput.AddInput("Input", ConnectorLocation.Left);
			resistorOutput.AddOutput("Output", ConnectorLocation.Bottom, sjOutput, "Input2");
			
			sjResistorOutput.Location	= new Point(102, 200);
			sjResistorOutput.AddInput("Input1", ConnectorLocation.Right);
			sjResistorOutput.AddInput("Input2", ConnectorLocation.Left);
			sjResistorOutput.AddOutput("Output", ConnectorLocation.Bottom, resistorOutput, "Input");

			// sjBlindCh1 links switchCH1's SourceVoltage output into Input1 of sjResistorOutput,
			// before the resistor.
			sjBlindCh1.Location = new Point(293, 200);
			sjBlindCh1.AddInput("Input", ConnectorLocation.Left);			
			sjBlindCh1.AddOutput("Output", ConnectorLocation.Top, sjResistorOutput, "Input1");

			sjBlindCh2.Location = new Point(573, 257);
			sjBlindCh2.AddInput("Input", ConnectorLocation.Left);			
			sjBlindCh2.AddOutput("Output", ConnectorLocation.Top, sjOutput, "Input1");

			// Receiver 1 chain follows the same pattern as receiver 2, shifted 280 pixels to the
			// left.
			receiver1.Location		= new Point(270, 15);
			receiver1.AddOutput("Output", ConnectorLocation.Bottom, attn1, "Input");
			receiver1.ElementStatus = true;

			attn1.Location		= new Point(275, 65);
			attn1.AddInput("Input", ConnectorLocation.Left);
			attn1.AddOutput("Output", ConnectorLocation.Bottom, switchCH1, "Input");			

			switchCH1.Location	= new Point( 270, 120);
			switchCH1.AddInput("Input", ConnectorLocation.Left);
			// On CH1 the pairing is reversed compared with CH2: out2 is SourceVoltage and out1 is
			// CH1. The layer code uses out2 as the active ID for CH1.
			switchCH1.AddSwitchOutput("out2", ConnectorLocation.Bottom, sjBlindCh1, "Input", ReceiverSwitch1.SourceVoltage.ToString());
			switchCH1.AddSwitchOutput("out1", ConnectorLocation.Bottom, couplingCh1, "Input", ReceiverSwitch1.CH1.ToString());
			
			couplingCh1.Location = new Point(297, 180);
			couplingCh1.AddInput("Input", ConnectorLocation.Left);
			couplingCh1.AddOutput("Output", ConnectorLocation.Bottom, sjCh1, "Input");

			sjCh1.Location  = new Point(319, 302);
			sjCh1.AddInput("Input", ConnectorLocation.Left);
			sjCh1.AddOutput("Output1", ConnectorLocation.Bottom, channel1, "Input");

			// sjCh1 feeds impSwitchCh1 from its right side, and impSwitchCh1 takes the signal at
			// its top. On CH2 the impedance switch input is on its right.
			sjCh1.AddOutput("Output2", ConnectorLocation.Right, impSwitchCh1, "Input");

			channel1.Location  = new Point(285, 320);
			channel1.AddInput("Input", ConnectorLocation.Left);

			impSwitchCh1.Location = new Point(335, 280);
			impSwitchCh1.AddInput("Input", ConnectorLocation.Top);

			amplifier.Location = new Point(90, 130);
			amplifier.AddInput("Input", ConnectorLocation.Left);
			amplifier.AddOutput("Output", ConnectorLocation.Bottom, sjResistorOutput, "Input2");

			// Two sources enter the mixer through blind joints: source1 from the top into Input1,
			// and source2 from the right into Input2.
			mixer.Location = new Point(95, 90);
			mixer.AddInput("Input1", ConnectorLocation.Top);
			mixer.AddInput("Input2", ConnectorLocation.Right);
			mixer.AddOutput("Output", ConnectorLocation.Bottom, amplifier, "Input");

			source1.Location = new Point(5, 15);
			source1.AddOutput("Output", ConnectorLocation.Bottom, sjBlindSource1, "Input");

			sjBlindSource1.Location = new Point(57, 97);
			sjBlindSource1.AddInput("Input", ConnectorLocation.Left);
			sjBlindSource1.AddOutput("Output", ConnectorLocation.Right, mixer, "Input1");

			source2.Location = new Point(125, 15);
			source2.AddOutput("Output", ConnectorLocation.Bottom, sjBlindSource2, "Input");

			sjBlindSource2.Location = new Point(147, 97);
			sjBlindSource2.AddInput("Input", ConnectorLocation.Left);
			sjBlindSource2.AddOutput("Output", ConnectorLocation.Top, mixer, "Input2");

			// bandwidth is only placed on the panel; it has no connections.
			bandwidth.Location = new Point(410, 20);

			// Called last, so the configuration starts from a fully registered and wired set of
			// elements.
			InitConfig();
		}

		/// <summary>
		/// Only 1 and 2 are mapped; any other number, including 0, returns null.
		/// </summary>
		public HWSource GetSource(int sourceNumber)
		{
			if (sourceNumber == 1) 
				return source1;
			if (sourceNumber == 2) 
				return source2;
			return null;
		}

		/// <summary>
		/// Both switches get the same layer count and active layer. The chosen layer sets which
		/// output of each switch is connected, and the measurement type then sets each element's
		/// Enabled flag. A negative layerNumber matches neither branch, so the switch outputs are
		/// left unchanged.
		/// </summary>
		private void SetDefaultTestConfig(MeasurementType type, int layerNumber, int numberOfLayers)
		{
			switchCH1.NumberOfLayers = numberOfLayers;
			switchCH2.NumberOfLayers = numberOfLayers;

			switchCH1.ActiveLayer = layerNumber;

			switchCH2.ActiveLayer = switchCH1.ActiveLayer;

			// For any layer above 0, a missing layer is created with the SourceVoltage or
			// OutputVoltage position and false. Example: layer 1 gives CH1 out2 (SourceVoltage) on
			// and out1 off, and CH2 out1 (OutputVoltage) on and out2 off.
			if (layerNumber > 0)
			{
				if (switchCH1.OutputLayers[layerNumber] == null)
				{
					switchCH1.OutputLayers[layerNumber] = new SwitchOutputLayer("SourceVoltage", false);
					switchCH1.OutputLayers[layerNumber].ActiveID = "out2";
					switchCH1.OutputLayers[layerNumber].NonActiveID = "out1";
				}

				// These connection states are forced even when the layer already existed, whatever
				// that layer had stored.
				switchCH1.Outputs["out2"].ConPntState = true;
				switchCH1.Outputs["out1"].ConPntState = false;

				if (switchCH2.OutputLayers[layerNumber] == null)
				{
					switchCH2.OutputLayers[layerNumber] = new SwitchOutputLayer("OutputVoltage", false);
					switchCH2.OutputLayers[layerNumber].ActiveID = "out1";
					switchCH2.OutputLayers[layerNumber].NonActiveID = "out2";
				}

				switchCH2.Outputs["out1"].ConPntState = true;
				switchCH2.Outputs["out2"].ConPntState = false;
			}
			else if (layerNumber == 0)
			{
                // Layer 0 records each switch's current position, either in a new layer created
                // with true or by updating the existing one.
                if (switchCH1.OutputLayers[layerNumber] == null)
				{
					switchCH1.OutputLayers[layerNumber] = new SwitchOutputLayer(switchCH1.CurrentSwitchPos, true);
                }
                else
                {
					switchCH1.OutputLayers[layerNumber].CurrentSwitchPos = switchCH1.CurrentSwitchPos;
                }

                if (switchCH2.OutputLayers[layerNumber] == null)
                {
					switchCH2.OutputLayers[layerNumber] = new SwitchOutputLayer(switchCH2.CurrentSwitchPos, true);
                }
                else
                {
					switchCH2.OutputLayers[layerNumber].CurrentSwitchPos = switchCH2.CurrentSwitchPos;
                }

				// The stored layer then decides the connection state of the outputs under its
				// ActiveID and NonActiveID.
				switchCH1.Outputs[switchCH1.OutputLayers[layerNumber].ActiveID].ConPntState = switchCH1.OutputLayers[layerNumber].GetConPntState(switchCH1.OutputLayers[layerNumber].ActiveID);
				switchCH1.Outputs[switchCH1.OutputLayers[layerNumber].NonActiveID].ConPntState = switchCH1.OutputLayers[layerNumber].GetConPntState(switchCH1.OutputLayers[layerNumber].NonActiveID);

				switchCH2.Outputs[switchCH2.OutputLayers[layerNumber].ActiveID].ConPntState = switchCH2.OutputLayers[layerNumber].GetConPntState(switchCH2.OutputLayers[layerNumber].ActiveID);
				switchCH2.Outputs[switchCH2.OutputLayers[layerNumber].NonActiveID].ConPntState = switchCH2.OutputLayers[layerNumber].GetConPntState(switchCH2.OutputLayers[layerNumber].NonActiveID);
			}
			
			// switchCH2 ends up disabled for every measurement type, since no case re-enables it.
			couplingCh2.Enabled = true;
			switchCH2.Enabled   = false;

			// These defaults are reset on every call, so flags disabled by an earlier type do not
			// carry over.
			couplingCh1.Enabled = true;
			switchCH1.Enabled   = true;
			receiver1.Enabled   = true;
			source1.Enabled     = true;
			source2.Enabled     = true;
			channel1.Enabled    = true;

			channel1.TextKey    = "CH1";
			channel2.TextKey    = "CH2";
			
			// Each case only disables elements or renames labels from the defaults above. Example:
			// Impedance leaves receiver1, source1 and switchCH2's chain usable, but disables
			// switchCH1, channel1, source2 and both couplings.
			switch (type)
			{							
				case MeasurementType.SingleFrequency:
					source2.Enabled     = false;
					couplingCh1.Enabled = false;
					couplingCh2.Enabled = false;
					break;
				case MeasurementType.Impedance:
					couplingCh1.Enabled = false;
					couplingCh2.Enabled = false;
					switchCH1.Enabled   = false;
					source2.Enabled     = false;
					channel1.Enabled    = false;
					break;
				case MeasurementType.Sweep:
					couplingCh1.Enabled = false;
					couplingCh2.Enabled = false;
					source2.Enabled     = false;
					break;
				case MeasurementType.Intermodulation:
					switchCH1.Enabled   = false;
					couplingCh1.Enabled = false;
					couplingCh2.Enabled = false;
					receiver1.Enabled   = false;	
					channel1.Enabled    = false;
					break;
				case MeasurementType.Harmonics:
					source2.Enabled     = false;
					switchCH1.Enabled   = false;
					couplingCh1.Enabled = false;
					couplingCh2.Enabled = false;
					receiver1.Enabled   = false;	
					channel1.Enabled    = false;
					break;
				// An external coupler measurement relabels the channel ends as forward and
				// reflected.
				case MeasurementType.SweepExternalCoupler:
					couplingCh1.Enabled = false;
					couplingCh2.Enabled = false;
					switchCH1.Enabled   = false;
					source2.Enabled     = false;
					channel1.TextKey    = "CH1_FWD";
					channel2.TextKey    = "CH2_RFL";
					break;
				// Unlisted types keep everything above enabled except switchCH1.
				default:
					switchCH1.Enabled   = false;
					break;
			}
		}

		/// <summary>
		/// Single-layer configuration on layer 0, which keeps each switch's current position. This
		/// overload does not refresh statuses or repaint.
		/// </summary>
		public void SetDefaultTestConfig(MeasurementType type)
		{
			SetDefaultTestConfig(type, 0, 1);
		}
		
		/// <summary>
		/// With showGain, the SingleFrequency setup is used on layer 0 of 2. Without it, the
		/// Impedance setup is used on layer 1 of 2, which forces CH1 to SourceVoltage and CH2 to
		/// OutputVoltage.
		/// </summary>
		public void SetDefaultTestConfigForSweep(bool showGain)
		{
			if (showGain)
				SetDefaultTestConfig(MeasurementType.SingleFrequency, 0, 2);
			else
				SetDefaultTestConfig(MeasurementType.Impedance, 1, 2);

			switchCH1.ActiveLayer = (showGain) ? 0 : 1;
			switchCH2.ActiveLayer = switchCH1.ActiveLayer;

			// Statuses are propagated through the diagram before the panel is invalidated, so the
			// repaint shows the new states.
			RecursivStatusUpdate();
			this.Invalidate();
		}

		/// <summary>
		/// Reachable only through an IHWConfigPanel reference; it forwards to the base panel's
		/// UpdatePanel unchanged.
		/// </summary>
		void IHWConfigPanel.UpdatePanel(string name, bool state)
		{
			base.UpdatePanel(name, state);
		}
	}
}
