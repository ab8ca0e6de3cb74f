/*
 * Draws the receiver path of a hardware-configuration diagram bound to a settings object, then
 * checks that the drawing follows the settings and that clicks write back into them. DeviceConfig
 * exposes its public properties through CustomTypeDescriptor, and the diagram elements bind to
 * them by property name strings. Ch1Panel adds a source, a channel switch and two end elements,
 * places and wires their connectors, and calls InitConfig last. The test shows the panel in a
 * form, checks the initial state, clicks the switch and the source's Off button, and rechecks both
 * the config and each element's status.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Velteto.BodeAnalyzer.Device.Setup;
using Velteto.BodeAnalyzer.HWConfig;
using Xunit;

namespace Parts.Tests
{
    /// <summary>
    /// The member names double as switch-output keys through ToString in Ch1Panel, so renaming one
    /// changes which output it selects.
    /// </summary>
    public enum ReceiverSwitch1 { CH1, OutputVoltage }

    /// <summary>Device settings as the diagram sees them: an ICustomTypeDescriptor with the bound properties.</summary>
    public class DeviceConfig : CustomTypeDescriptor
    {
        /// <summary>
        /// These defaults are the state the first assertions expect: source on at 1000, state Auto,
        /// and the switch on CH1.
        /// </summary>
        public bool Source1On { get; set; } = true;
        public double Source1Frequency { get; set; } = 1000;
        public SourceState Source1State { get; set; } = SourceState.Auto;
        public ReceiverSwitch1 SwitchCH1 { get; set; } = ReceiverSwitch1.CH1;
        /// <summary>
        /// The descriptor lists the properties of the runtime type, so the diagram can find any
        /// public property declared here by name.
        /// </summary>
        public override PropertyDescriptorCollection GetProperties() { return TypeDescriptor.GetProperties(GetType()); }
        /// <summary>
        /// Returning this makes every property descriptor read and write this object.
        /// </summary>
        public override object GetPropertyOwner(PropertyDescriptor pd) { return this; }
    }

    /// <summary>The CH1 path of the Bode 100 diagram: source, channel switch, and its two ends.</summary>
    class Ch1Panel : HWConfigBasePanel
    {
        public readonly HWSource Source;
        public readonly HWSwitchCH Switch;
        public readonly HWEndElement Input, Output;

        public Ch1Panel(DeviceConfig config)
        {
            Size = new System.Drawing.Size(400, 250);
            // The property names are plain strings, so a misspelling is not caught at compile time
            // and must match DeviceConfig exactly.
            Source = new HWSource(config, "Source1On", "Source1Frequency", "Source");
            Switch = new HWSwitchCH(config, "SwitchCH1");
            Input = new HWEndElement("CH1");
            Output = new HWEndElement("output");
            foreach (HWBaseElement e in new HWBaseElement[] { Source, Switch, Input, Output })
                AddElement(e);
            Source.Location = new System.Drawing.Point(10, 10);
            Source.AddOutput("Output", ConnectorLocation.Below, Switch, "Input");
            Switch.Location = new System.Drawing.Point(40, 110);
            Switch.AddInput("Input", ConnectorLocation.Above);
            // The last argument is the switch value at which this output is live: CH1 routes to
            // the Input end, and OutputVoltage routes to the Output end.
            Switch.AddSwitchOutput("out1", ConnectorLocation.Below, Input, "Input", ReceiverSwitch1.CH1.ToString());
            Switch.AddSwitchOutput("out2", ConnectorLocation.Below, Output, "Input", ReceiverSwitch1.OutputVoltage.ToString());
            Input.Location = new System.Drawing.Point(10, 200);
            Input.AddInput("Input", ConnectorLocation.Above);
            Output.Location = new System.Drawing.Point(90, 200);
            Output.AddInput("Input", ConnectorLocation.Above);
            // Runs once every element and connector has been added.
            InitConfig();
        }
    }

    public class HWConfigTests
    {
        [Fact]
        public void DiagramDrawsTheConfigurationAndFollowsTheSwitch()
        {
            DeviceConfig config = new DeviceConfig();
            using (Form form = new Form())
            {
                Ch1Panel panel = new Ch1Panel(config);
                form.Controls.Add(panel);
                // The panel is shown and refreshed so its controls exist and reflect the bound
                // values before anything is checked.
                form.Show();
                panel.Refresh();

                Assert.Equal("1000", panel.Source.Controls.OfType<SelectTextBox>().Single().Text);
                Assert.True(panel.Source.Controls.OfType<RadioButton>().Single(r => r.Text == "Auto").Checked);
                Assert.True(panel.Input.ElementStatus);
                Assert.False(panel.Output.ElementStatus);
                // labelExternalRef is looked up by name on the panel, and Ch1Panel does not add it
                // itself.
                Assert.True(panel.Controls["labelExternalRef"].Enabled);

                // Calling the click handler directly stands in for a mouse click, and it flips the
                // switch from CH1 to OutputVoltage.
                panel.Switch.Element_Click(panel.Switch, System.EventArgs.Empty);
                panel.Refresh();
                Assert.Equal(ReceiverSwitch1.OutputVoltage, config.SwitchCH1);
                Assert.False(panel.Input.ElementStatus);
                Assert.True(panel.Output.ElementStatus);
                Assert.False(panel.Controls["labelExternalRef"].Enabled);

                // The source's Off button writes the state and switches the whole path off.
                panel.Source.OffButton_Click(null, System.EventArgs.Empty);
                Assert.Equal(SourceState.Off, config.Source1State);
                // With the source off, the Output end stays inactive even though the switch now
                // routes to it.
                Assert.False(panel.Output.ElementStatus);
            }
        }
    }
}
