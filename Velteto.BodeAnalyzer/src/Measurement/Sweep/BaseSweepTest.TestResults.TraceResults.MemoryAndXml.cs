/*
 * Handles one sweep trace. It turns measured result packages into points in its gain/phase and
 * impedance collections and queues each changed point for redraw. It also passes memory-slot work
 * to both collections and saves the trace to XML and loads it back, including its settings, style,
 * collections and chart comments. String-to-enum parsers turn the saved mode names back into enum
 * values. The abstract collection skeleton holds the averaging, read-out and unwrapped-phase
 * settings that the collections share, and resolves which average type and memory slot an indexer
 * read uses.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Numerics;
using Complex = System.Numerics.Complex;
using Velteto.BFC;
using Velteto.BodeAnalyzer.BodeLibrary;
using Velteto.BodeAnalyzer.Helper;
using Velteto.BodeAnalyzer.Automation;
using Velteto.BodeAnalyzer.Properties;
using Velteto.BodeAnalyzer.UI.Globalization;
using Velteto.BodeAnalyzer.BodeCommon.TraceMemory;
using static Velteto.Chart.BaseSweep;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Xml;
using System.Xml.Linq;
using Velteto.BodeAnalyzer.BodeCommon.Properties;
namespace Velteto.BodeAnalyzer.Measurement.Sweep
{
	public partial class BaseSweepTest : BaseTest
	{
		public partial class TestResults : GlobalizedObject, ITestResults, ICustomXMLSerializable
		{
			public partial class TraceResults : ICustomXMLSerializable
			{
				/// <summary>
				/// A text note placed on the chart at a frequency and an X/Y position. Trace is
				/// marked XmlIgnore and is also left out of the custom XML writer, so a loaded
				/// comment keeps Trace at its default of 0.
				/// </summary>
				public class ChartComment : ICustomXMLSerializable
				{
					private string mText;

					private double mFrequency;

					private double mX;

					private double mY;

					private int mTrace;

					public double Y
					{
						get
						{
							return this.mY;
						}
						set
						{
							this.mY = value;
						}
					}

					public double X
					{
						get
						{
							return this.mX;
						}
						set
						{
							this.mX = value;
						}
					}

					public double Frequency
					{
						get
						{
							return this.mFrequency;
						}
						set
						{
							this.mFrequency = value;
						}
					}

					public string Text
					{
						get
						{
							return this.mText;
						}
						set
						{
							this.mText = value;
						}
					}

					[XmlIgnore]
					public int Trace
					{
						get
						{
							return this.mTrace;
						}
						set
						{
							this.mTrace = value;
						}
					}

					/// <summary>
					/// The default frequency is NaN and the default text is "No Comment".
					/// XmlConvert writes NaN as "NaN", so an unplaced comment still round-trips
					/// through WriteToXML.
					/// </summary>
					public ChartComment()
					{
						this.mTrace = 0;
						this.mText = "No Comment";
						this.mFrequency = double.NaN;
						this.mX = 0.0;
						this.mY = 0.0;
					}

					/// <summary>
					/// Trace is not assigned here, so it keeps the int default of 0.
					/// </summary>
					public ChartComment(string text, double freq, double x, double y)
					{
						this.mText = text;
						this.mFrequency = freq;
						this.mX = x;
						this.mY = y;
					}

					/// <summary>
					/// double.ToString() follows the current culture, so the frequency part can
					/// differ between machines, unlike the XmlConvert form used in XML.
					/// </summary>
					public override string ToString()
					{
						return this.mFrequency.ToString() + ": " + this.mText;
					}

					#region ICustomXMLSerializable Members

					/// <summary>
					/// Writes the four attributes in the order text, frequency, X, Y. LoadFromXML
					/// reads them by position, not by name, so both methods must keep this order.
					/// </summary>
					void ICustomXMLSerializable.WriteToXML(XmlWriter writer)
					{
						writer.WriteStartElement(Constants.xmlComment);
						writer.WriteAttributeString(Constants.xmlText, this.mText);
						writer.WriteAttributeString(Constants.xmlFrequency, XmlConvert.ToString(this.mFrequency));
						writer.WriteAttributeString(Constants.xmlX, XmlConvert.ToString(this.mX));
						writer.WriteAttributeString(Constants.xmlY, XmlConvert.ToString(this.mY));
						writer.WriteEndElement();
					}

					/// <summary>
					/// Reads the attributes purely by position: first text, then frequency, X and
					/// Y. Renaming them in the writer still loads, but reordering them puts values
					/// in the wrong fields.
					/// </summary>
					void ICustomXMLSerializable.LoadFromXML(XmlReader reader)
					{
						if (!reader.IsStartElement(Constants.xmlComment))
						{
							throw new XmlException(Resources.ExceptionXMLWrongStartElement + Constants.xmlComment);
						}
						reader.MoveToFirstAttribute();
						this.mText = reader.ReadContentAsString();
						reader.MoveToNextAttribute();
						// The frequency goes through XmlHelper.XmlStringToDouble, while X and Y
						// are parsed with ReadContentAsDouble.
						this.mFrequency = XmlHelper.XmlStringToDouble(reader.ReadContentAsString());
						reader.MoveToNextAttribute();
						this.mX = reader.ReadContentAsDouble();
						reader.MoveToNextAttribute();
						this.mY = reader.ReadContentAsDouble();
						// Moves the reader off the comment element to the next node, so the
						// caller's loop can read the next comment directly.
						reader.Read();
					}
					#endregion
				}

				/// <summary>
				/// Copies Size values from a result package into this trace, starting at StartIndex
				/// and wrapping round the collection. Each written point is queued in m_nInvalid
				/// together with the package's task type. Index 0 takes the TR1 min/max/avg arrays,
				/// and any other index takes TR2.
				/// </summary>
				public void CopyValues(BaseSweepTest.TestResults.ResultPackage obj)
				{
					int startIndex = obj.StartIndex;
					int size = obj.Size;
					int count = this.GainPhase.Count;
					int maxIndex = obj.MaxIndex;
					// A package whose MaxIndex differs from the current point count is dropped
					// entirely. The pending redraw queue is cleared and no new-data flag is set.
					if (count != maxIndex)
					{
						this.m_nInvalid.Clear();
						return;
					}
					// Example: with count 5, StartIndex 3 and Size 4, the values go to points 3,
					// 4, 0 and 1.
					for (int i = 0; i < size; i++)
					{
						if (obj.TaskType == MeasTaskType.Gain)
						{
							this.GainPhase[startIndex, AVGType.DATA, BaseSweepTest.TestResults.DisplayMode.Data, 0] = obj.Values[i];
							// The averaging settings are assigned once per point, but they are the
							// same for each point. The array properties take the package's array
							// references, so the collection shares those arrays with the package.
							this.GainPhase.UseAverage = obj.UseAverage;
							this.GainPhase.UsedAverageType = obj.UsedAVGType;
							this.GainPhase.UseAverageTypes = obj.UseAverageTypes;
							if (this.Index == 0)
							{
								this.GainPhase[startIndex, BaseSweepTest.TestResults.DisplayMode.Data, AVGType.MIN] = obj.MinimumValuesTR1[i];
								this.GainPhase[startIndex, BaseSweepTest.TestResults.DisplayMode.Data, AVGType.MAX] = obj.MaximumValuesTR1[i];
								this.GainPhase[startIndex, BaseSweepTest.TestResults.DisplayMode.Data, AVGType.AVG] = obj.AverageValuesTR1[i];
							}
							else
							{
								this.GainPhase[startIndex, BaseSweepTest.TestResults.DisplayMode.Data, AVGType.MIN] = obj.MinimumValuesTR2[i];
								this.GainPhase[startIndex, BaseSweepTest.TestResults.DisplayMode.Data, AVGType.MAX] = obj.MaximumValuesTR2[i];
								this.GainPhase[startIndex, BaseSweepTest.TestResults.DisplayMode.Data, AVGType.AVG] = obj.AverageValuesTR2[i];
							}
						}
						else if (obj.TaskType == MeasTaskType.Impedance)
						{
							this.Impedance[startIndex, AVGType.DATA, BaseSweepTest.TestResults.DisplayMode.Data, 0] = obj.Values[i];
							this.Impedance.UseAverage = obj.UseAverage;
							this.Impedance.UsedAverageType = obj.UsedAVGType;
							this.Impedance.UseAverageTypes = obj.UseAverageTypes;
							if (this.Index == 0)
							{
								this.Impedance[startIndex, BaseSweepTest.TestResults.DisplayMode.Data, AVGType.MIN] = obj.MinimumValuesTR1[i];
								this.Impedance[startIndex, BaseSweepTest.TestResults.DisplayMode.Data, AVGType.MAX] = obj.MaximumValuesTR1[i];
								this.Impedance[startIndex, BaseSweepTest.TestResults.DisplayMode.Data, AVGType.AVG] = obj.AverageValuesTR1[i];
							}
							else
							{
								this.Impedance[startIndex, BaseSweepTest.TestResults.DisplayMode.Data, AVGType.MIN] = obj.MinimumValuesTR2[i];
								this.Impedance[startIndex, BaseSweepTest.TestResults.DisplayMode.Data, AVGType.MAX] = obj.MaximumValuesTR2[i];
								this.Impedance[startIndex, BaseSweepTest.TestResults.DisplayMode.Data, AVGType.AVG] = obj.AverageValuesTR2[i];
							}
						}
						else if (obj.TaskType == MeasTaskType.Both)
						{
							// For Both, the same value, settings and min/max/avg values go into
							// the gain/phase and impedance collections.
							this.GainPhase[startIndex, AVGType.DATA, BaseSweepTest.TestResults.DisplayMode.Data, 0] = obj.Values[i];
							this.GainPhase.UseAverage = obj.UseAverage;
							this.GainPhase.UsedAverageType = obj.UsedAVGType;
							this.GainPhase.UseAverageTypes = obj.UseAverageTypes;
							this.Impedance[startIndex, AVGType.DATA, BaseSweepTest.TestResults.DisplayMode.Data, 0] = obj.Values[i];
							this.Impedance.UseAverage = obj.UseAverage;
							this.Impedance.UsedAverageType = obj.UsedAVGType;
							this.Impedance.UseAverageTypes = obj.UseAverageTypes;
							if (this.Index == 0)
							{
								this.GainPhase[startIndex, BaseSweepTest.TestResults.DisplayMode.Data, AVGType.MIN] = obj.MinimumValuesTR1[i];
								this.GainPhase[startIndex, BaseSweepTest.TestResults.DisplayMode.Data, AVGType.MAX] = obj.MaximumValuesTR1[i];
								this.GainPhase[startIndex, AVGType.AVG] = obj.AverageValuesTR1[i];
								this.Impedance[startIndex, BaseSweepTest.TestResults.DisplayMode.Data, AVGType.MIN] = obj.MinimumValuesTR1[i];
								this.Impedance[startIndex, BaseSweepTest.TestResults.DisplayMode.Data, AVGType.MAX] = obj.MaximumValuesTR1[i];
								this.Impedance[startIndex, BaseSweepTest.TestResults.DisplayMode.Data, AVGType.AVG] = obj.AverageValuesTR1[i];
							}
							else
							{
								this.GainPhase[startIndex, BaseSweepTest.TestResults.DisplayMode.Data, AVGType.MIN] = obj.MinimumValuesTR2[i];
								this.GainPhase[startIndex, BaseSweepTest.TestResults.DisplayMode.Data, AVGType.MAX] = obj.MaximumValuesTR2[i];
								this.GainPhase[startIndex, BaseSweepTest.TestResults.DisplayMode.Data, AVGType.AVG] = obj.AverageValuesTR2[i];
								this.Impedance[startIndex, BaseSweepTest.TestResults.DisplayMode.Data, AVGType.MIN] = obj.MinimumValuesTR2[i];
								this.Impedance[startIndex, BaseSweepTest.TestResults.DisplayMode.Data, AVGType.MAX] = obj.MaximumValuesTR2[i];
								this.Impedance[startIndex, BaseSweepTest.TestResults.DisplayMode.Data, AVGType.AVG] = obj.AverageValuesTR2[i];
							}
						}
						// One queue entry is added per written point. For Both, the single entry
						// carries MeasTaskType.Both.
						this.m_nInvalid.AddLast(new BaseSweepTest.TestResults.TraceResults.InvalidType(startIndex, obj.TaskType));
						startIndex++;
						// Wraps the write position so a package can run past the last point and
						// continue at 0.
						if (startIndex >= count)
						{
							startIndex = 0;
						}
					}
					// Only Impedance sets the impedance flag. Gain and Both set only the
					// gain/phase flag.
					if (obj.TaskType == MeasTaskType.Impedance)
					{
						this.m_bNewImpedance = true;
						return;
					}
					this.m_bNewGainPhase = true;
				}

				/// <summary>
				/// Queues every point as CopyValues queues a measured one, so the form draws the data
				/// the trace holds (loaded, or shown anew) through its usual update.
				/// </summary>
				internal void InvalidateAll()
				{
					// Adds two entries per point, one tagged Gain and one tagged Impedance, so 100
					// points queue 200 entries.
					for (int i = 0; i < this.Count; i++)
					{
						this.m_nInvalid.AddLast(new BaseSweepTest.TestResults.TraceResults.InvalidType(i, MeasTaskType.Gain));
						this.m_nInvalid.AddLast(new BaseSweepTest.TestResults.TraceResults.InvalidType(i, MeasTaskType.Impedance));
					}
					this.m_bNewGainPhase = true;
					this.m_bNewImpedance = true;
				}

				/// <summary>
				/// Returns the live list itself, so anything that removes entries also empties the
				/// queue that CopyValues and InvalidateAll fill.
				/// </summary>
				[XmlIgnore]
				internal LinkedList<BaseSweepTest.TestResults.TraceResults.InvalidType> InvalidIdx
				{
					get
					{
						return this.m_nInvalid;
					}
				}

				/// <summary>
				/// Copies into memory for both collections, whichever measurement mode is active.
				/// </summary>
				public void CopyToMemory()
				{
					this.GainPhase.CopyToMemory();
					this.Impedance.CopyToMemory();
				}

				/// <summary>
				/// Only Gain mode checks the gain/phase collection. Impedance, Admittance and
				/// Reflection all check the impedance collection.
				/// </summary>
				public bool IsMemoryValid()
				{
					if (this.MeasurementMode == BaseTest.MeasurementMode.Gain)
					{
						return this.GainPhase.IsMemoryValid();
					}
					return this.Impedance.IsMemoryValid();
				}

				public void DeleteMemory()
				{
					this.GainPhase.DeleteMemory();
					this.Impedance.DeleteMemory();
				}

				/// <summary>
				/// Both collections get the same slot and the same init choice, so their memory
				/// arrays stay aligned.
				/// </summary>
				public void InitMemoryArray(int memorySlot, BaseSweepTest.MemoryInit withActualData)
				{
					this.GainPhase.InitMemoryArray(memorySlot, withActualData);
					this.Impedance.InitMemoryArray(memorySlot, withActualData);
				}

				/// <summary>
				/// These read-only indexers forward to CurrentCollection. Writes go through
				/// GainPhase or Impedance directly, as CopyValues does.
				/// </summary>
				public ComplexDBTg this[int index, int memorySlot]
				{
					get
					{
						return this.CurrentCollection[index, memorySlot];
					}
				}

				public ComplexDBTg this[int index, AVGType result]
				{
					get
					{
						return this.CurrentCollection[index, result];
					}
				}

				public ComplexDBTg this[int index, BaseSweepTest.TestResults.DisplayMode mode, AVGType result]
				{
					get
					{
						return this.CurrentCollection[index, mode, result];
					}
				}

				public ComplexDBTg this[int index, AVGType avgType, BaseSweepTest.TestResults.DisplayMode mode, int memSlot]
				{
					get
					{
						return this.CurrentCollection[index, avgType, mode, memSlot];
					}
				}

				#region ICustomXMLSerializable Members

				/// <summary>
				/// Writes the trace as one element with children in a fixed order. LoadFromXML
				/// reads the mandatory children in this same order.
				/// </summary>
				void ICustomXMLSerializable.WriteToXML(XmlWriter writer)
				{
					writer.WriteStartElement(Constants.xmlTrace);
					writer.WriteElementString(Constants.xmlDisplayMode, this.m_eDisplay.ToString());
					writer.WriteElementString(Constants.xmlMeasMode, this.m_eMeasurement.ToString());
					writer.WriteElementString(Constants.xmlFormatMode, this.m_eFormat.ToString());
					writer.WriteElementString(Constants.xmlYScalingMode, this.m_eYScaling.ToString());
					writer.WriteElementString(Constants.xmlUnwrappedPhaseChecked, XmlConvert.ToString(this.m_bUnwrappedPhaseChecked));
					writer.WriteElementString(Constants.xmlUnwrappedPhaseStart, XmlConvert.ToString(this.mUnwrappedPhaseStartFrequency));
					writer.WriteElementString(Constants.xmlUseUnwrappedPhaseStart, XmlConvert.ToString(this.mUseUnwrappedPhaseStartIndex));
					writer.WriteElementString(Constants.xmlUnwrappedPhaseStop, XmlConvert.ToString(this.mUnwrappedPhaseStopFrequency));
					writer.WriteElementString(Constants.xmlUseUnwrappedPhaseStop, XmlConvert.ToString(this.mUseUnwrappedPhaseStopIndex));
					// The style handler is written by its own XmlSerializer with its namespaces,
					// in between the plain elements.
					TraceStyleHandler.TraceStyleSerializer.Serialize(writer, this.StyleHandler, this.StyleHandler.Namespaces);
					// The new-data flags are always saved as false. On load, InvalidateAll sets
					// both to true anyway.
					writer.WriteElementString(Constants.xmlNewImpedance, XmlConvert.ToString(false));
					writer.WriteElementString(Constants.xmlNewGainPhase, XmlConvert.ToString(false));
					writer.WriteElementString(Constants.xmlMeasRestarted, XmlConvert.ToString(this.m_bMeasurementRestarted));
					writer.WriteElementString(Constants.xmlSweepGainComplete, XmlConvert.ToString(this.m_bSweepGainCompleted));
					writer.WriteElementString(Constants.xmlSweepImpComplete, XmlConvert.ToString(this.m_bSweepImpCompleted));
					((ICustomXMLSerializable)this.GainPhase).WriteToXML(writer);
					((ICustomXMLSerializable)this.Impedance).WriteToXML(writer);
					writer.WriteStartElement(Constants.xmlComments);
					// The Count attribute tells the loader how many comment elements to read. With
					// zero comments, the Comments element is written with no content.
					writer.WriteAttributeString(Constants.xmlCount, XmlConvert.ToString(this.m_Comments.Count));
					foreach (BaseSweepTest.TestResults.TraceResults.ChartComment current in this.m_Comments)
					{
						((ICustomXMLSerializable)current).WriteToXML(writer);
					}
					writer.WriteEndElement();
					writer.WriteEndElement();
				}

				/// <summary>
				/// Display, measurement and format mode are required, in that order. Y scaling, the
				/// unwrapped-phase elements and the style handler are optional and are detected by
				/// reader.Name, so older files without them still load.
				/// </summary>
				void ICustomXMLSerializable.LoadFromXML(XmlReader reader)
				{
					if (!reader.IsStartElement(Constants.xmlTrace))
					{
						throw new XmlException(Resources.ExceptionXMLWrongStartElement + Constants.xmlTrace);
					}
					reader.ReadStartElement();
					this.m_eDisplay = BaseSweepTest.TestResults.TraceResults.XmlReadDisplayModeFromString(reader.ReadElementContentAsString());
					this.m_eMeasurement = BaseSweepTest.TestResults.TraceResults.XmlReadMeasurementModeFromString(reader.ReadElementContentAsString());
					this.m_eFormat = BaseSweepTest.TestResults.TraceResults.XmlReadFormatModeFromString(reader.ReadElementContentAsString());
					// Defaults that are reset before the optional elements are read. Unwrapped
					// start and stop frequencies are not reset, so if they are absent they keep
					// their previous values.
					this.m_eYScaling = YAxisScaleControl.Lin;
					if (reader.Name == Constants.xmlYScalingMode)
					{
						this.m_eYScaling = BaseSweepTest.TestResults.TraceResults.XmlReadYScalingFromString(reader.ReadElementContentAsString());
					}
					this.m_bUnwrappedPhaseChecked = false;
					this.mUseUnwrappedPhaseStartIndex = false;
					this.mUseUnwrappedPhaseStopIndex = false;
					if (reader.Name == Constants.xmlUnwrappedPhaseChecked)
					{
						this.UnwrappedPhaseChecked = reader.ReadElementContentAsBoolean();
					}
					if (reader.Name == Constants.xmlUnwrappedPhaseStart)
					{
						this.UnwrappedPhaseStartFrequency = reader.ReadElementContentAsDouble();
					}
					if (reader.Name == Constants.xmlUseUnwrappedPhaseStart)
					{
						this.UseUnwrappedPhaseStartIndex = reader.ReadElementContentAsBoolean();
					}
					if (reader.Name == Constants.xmlUnwrappedPhaseStop)
					{
						this.UnwrappedPhaseStopFrequency = reader.ReadElementContentAsDouble();
					}
					if (reader.Name == Constants.xmlUseUnwrappedPhaseStop)
					{
						this.UseUnwrappedPhaseStopIndex = reader.ReadElementContentAsBoolean();
					}
					// If no style handler element is present, the existing StyleHandler stays and
					// is used by the memory-slot steps below.
					if (reader.Name == Constants.xmlTraceStyleHandler)
					{
						this.StyleHandler = (TraceStyleHandler.TraceStyleSerializer.Deserialize(reader) as TraceStyleHandler);
					}
					// This field is static, so every trace that loads overwrites it. It records
					// the slot count from the file before trimming.
					BaseSweepTest.TestResults.TraceResults.MaxMemorySlotsInFile = this.StyleHandler.MemoryStyles.Count;
					// Removes styles from the end until the limit is met. Example: 6 styles with a
					// maximum of 4 removes indices 5 and 4, leaving 4, while MaxMemorySlotsInFile
					// stays 6.
					while (this.StyleHandler.MemoryStyles.Count > PublicSettings.Default.MaximumMemorySlots)
					{
						this.StyleHandler.MemoryStyles.RemoveAt(this.StyleHandler.MemoryStyles.Count - 1);
					}
					// If no memory trace is active after trimming, the first remaining style
					// becomes active. With zero styles, it stays null.
					if (this.StyleHandler.ActiveMemoryTrace == null && this.StyleHandler.MemoryStyles.Count > 0)
					{
						this.StyleHandler.ActiveMemoryTrace = this.StyleHandler.MemoryStyles[0];
					}
					// Five mandatory booleans, read in the order WriteToXML writes them.
					this.m_bNewImpedance = reader.ReadElementContentAsBoolean();
					this.m_bNewGainPhase = reader.ReadElementContentAsBoolean();
					this.m_bMeasurementRestarted = reader.ReadElementContentAsBoolean();
					this.m_bSweepGainCompleted = reader.ReadElementContentAsBoolean();
					this.m_bSweepImpCompleted = reader.ReadElementContentAsBoolean();
					// Loading fills the existing collection instances and never creates them, so
					// both must already exist on the trace.
					if (this.GainPhase == null)
					{
						throw new XmlException("No Gain/Phase Collection available.");
					}
					((ICustomXMLSerializable)this.GainPhase).LoadFromXML(reader);
					if (this.Impedance == null)
					{
						throw new XmlException("No Impedance Collection available.");
					}
					((ICustomXMLSerializable)this.Impedance).LoadFromXML(reader);
					// Queues every point for redraw and sets both new-data flags, which replaces
					// the two flags just read.
					this.InvalidateAll();
					// The reader now sits on the Comments start element, and its first attribute
					// is the count. Read then moves past it: into its children when there are
					// comments, or past the empty element when the count is 0.
					reader.MoveToFirstAttribute();
					int num = reader.ReadContentAsInt();
					reader.Read();
					this.m_Comments.Clear();
					// Only a non-empty Comments element has a separate end tag to consume. With
					// count 0, the next ReadEndElement closes the trace element instead.
					if (num > 0)
					{
						// Each comment is read into a new instance, and any comments held before
						// loading were cleared above.
						for (int i = 0; i < num; i++)
						{
							BaseSweepTest.TestResults.TraceResults.ChartComment chartComment = new BaseSweepTest.TestResults.TraceResults.ChartComment();
							((ICustomXMLSerializable)chartComment).LoadFromXML(reader);
							this.m_Comments.Add(chartComment);
						}
						reader.ReadEndElement();
					}
					reader.ReadEndElement();
				}
				#endregion

				/// <summary>
				/// Matches the exact, case-sensitive names that enum ToString produces in
				/// WriteToXML. Any other string throws XmlException, which stops the whole trace
				/// load.
				/// </summary>
				public static BaseSweepTest.TestResults.DisplayMode XmlReadDisplayModeFromString(string mode)
				{
					switch (mode)
					{
					case "Data":
						return BaseSweepTest.TestResults.DisplayMode.Data;
					case "Memory":
						return BaseSweepTest.TestResults.DisplayMode.Memory;
					case "DataDivideByMemory":
						return BaseSweepTest.TestResults.DisplayMode.DataDivideByMemory;
					case "DataMultiplyByMemory":
						return BaseSweepTest.TestResults.DisplayMode.DataMultiplyByMemory;
					case "DataPlusMemory":
						return BaseSweepTest.TestResults.DisplayMode.DataPlusMemory;
					case "DataMinusMemory":
						return BaseSweepTest.TestResults.DisplayMode.DataMinusMemory;
					case "DataAndMemory":
						return BaseSweepTest.TestResults.DisplayMode.DataAndMemory;
					default:
						throw new XmlException("Wrong display mode string.");
					}
				}

				/// <summary>
				/// Only these four names are accepted. Anything else falls through to the
				/// XmlException.
				/// </summary>
				public static BaseTest.MeasurementMode XmlReadMeasurementModeFromString(string mode)
				{
					switch (mode)
					{
					case "Gain":
						return BaseTest.MeasurementMode.Gain;
					case "Impedance":
						return BaseTest.MeasurementMode.Impedance;
					case "Admittance":
						return BaseTest.MeasurementMode.Admittance;
					case "Reflection":
						return BaseTest.MeasurementMode.Reflection;
					}
					throw new XmlException("Wrong measurement mode string.");
				}

				/// <summary>
				/// Names must match the FormatMode member names exactly as written by WriteToXML.
				/// </summary>
				public static BaseTest.FormatMode XmlReadFormatModeFromString(string mode)
				{
					switch (mode)
					{
					case "Imag":
						return BaseTest.FormatMode.Imag;
					case "Mag":
						return BaseTest.FormatMode.Mag;
					case "MagDB":
						return BaseTest.FormatMode.MagDB;
					case "Phase":
						return BaseTest.FormatMode.Phase;
					case "PhaseRad":
						return BaseTest.FormatMode.PhaseRad;
					case "Polar":
						return BaseTest.FormatMode.Polar;
					case "Real":
						return BaseTest.FormatMode.Real;
					case "Smith":
						return BaseTest.FormatMode.Smith;
					case "Tg":
						return BaseTest.FormatMode.Tg;
					case "VSWR":
						return BaseTest.FormatMode.VSWR;
					case "Rs":
						return BaseTest.FormatMode.Rs;
					case "Ls":
						return BaseTest.FormatMode.Ls;
					case "Cs":
						return BaseTest.FormatMode.Cs;
					case "Rp":
						return BaseTest.FormatMode.Rp;
					case "Lp":
						return BaseTest.FormatMode.Lp;
					case "Cp":
						return BaseTest.FormatMode.Cp;
					case "Q":
						return BaseTest.FormatMode.Q;
					case "Nyquist":
						return BaseTest.FormatMode.Nyquist;
					case "QTg":
						return BaseTest.FormatMode.QTg;
					default:
						throw new XmlException("Wrong format mode string.");
					}
				}

				/// <summary>
				/// Called only when the optional YScaling element is present. Files without it keep
				/// Lin.
				/// </summary>
				public static YAxisScaleControl XmlReadYScalingFromString(string yScaling)
				{
					switch (yScaling)
					{
					case "Lin":
						return YAxisScaleControl.Lin;
					case "Log":
						return YAxisScaleControl.Log;
					case "LogAbs":
						return YAxisScaleControl.LogAbs;
					}
					throw new XmlException("Wrong YScaling string.");
				}

				public static BaseSweepTest.TestResults.TraceResults.ReadOutMode XmlReadReadOutModeFromString(string mode)
				{
					throw new XmlException("Wrong read out mode string.");
				}

				public abstract partial class BaseCollectionSkeleton : GlobalizedObject
				{
					internal double[][] m_DataOperMem;

					/// <summary>
					/// Settings and results are set only by the two-argument constructor.
					/// initIndexer reads both through the owning trace's Index.
					/// </summary>
					protected BaseSweepTest.BaseSweepTestSettings mSettings;

					protected BaseSweepTest.TestResults.TraceResults mResults;

					protected bool mUseAverage;

					/// <summary>
					/// Created only by the two-argument constructor. The unwrapped index and flag
					/// setters below push their values into it.
					/// </summary>
					protected UnwrappedPhaseCalculator mUnwrappedPhaseCalc;

					protected BaseTest.FormatMode[] m_FormatList;

					/// <summary>
					/// Starts as Measurement in the two-argument constructor.
					/// </summary>
					protected BaseSweepTest.TestResults.TraceResults.ReadOutMode m_ReadOutMode;

					protected int mUnwrappedPhaseStartIndex;

					protected int mUnwrappedPhaseStopIndex;

					protected bool mUseUnwrappedPhaseStartIndex;

					protected bool mUseUnwrappedPhaseStopIndex;

					protected double mUnwrappedPhaseStartFrequency;

					protected double mUnwrappedPhaseStopFrequency;

					/// <summary>
					/// Two entries, indexed like the trace Index (0 or 1), both starting at DATA.
					/// CopyValues replaces the whole array with the package's array.
					/// </summary>
					protected AVGType[] mUsedAVGType = new AVGType[2];

					/// <summary>
					/// Two entries, one per trace index, both starting as false.
					/// </summary>
					protected bool[] mUseAverageTypes = new bool[2];

					/// <summary>
					/// Memory and DataAndMemory use the same unit as Data. The unit comes from the
					/// first UnitAttribute on this object that lists both modes, and an empty
					/// string is returned when none matches.
					/// </summary>
					public string GetUnit(BaseSweepTest.TestResults.DisplayMode displayMode, BaseTest.FormatMode formatMode)
					{
						if (displayMode == BaseSweepTest.TestResults.DisplayMode.DataAndMemory || displayMode == BaseSweepTest.TestResults.DisplayMode.Memory)
						{
							displayMode = BaseSweepTest.TestResults.DisplayMode.Data;
						}
						// Scans the attributes returned for this object, so units are declared as
						// attributes, not passed in.
						AttributeCollection customAttributes = base.GetCustomAttributes(true);
						foreach (Attribute attribute in customAttributes)
						{
							if (attribute is BaseSweepTest.TestResults.TraceResults.UnitAttribute)
							{
								BaseSweepTest.TestResults.TraceResults.UnitAttribute unitAttribute = attribute as BaseSweepTest.TestResults.TraceResults.UnitAttribute;
								if (unitAttribute.HasDisplayMode(displayMode) && unitAttribute.HasFormatMode(formatMode))
								{
									return unitAttribute.Unit;
								}
							}
						}
						return string.Empty;
					}

					public BaseSweepTest.TestResults.TraceResults.ReadOutMode ReadMode
					{
						get
						{
							return this.m_ReadOutMode;
						}
						set
						{
							this.m_ReadOutMode = value;
						}
					}

					public bool UseAverage
					{
						get
						{
							return this.mUseAverage;
						}
						set
						{
							this.mUseAverage = value;
						}
					}

					public AVGType[] UsedAverageType
					{
						get
						{
							return this.mUsedAVGType;
						}
						set
						{
							this.mUsedAVGType = value;
						}
					}

					public bool[] UseAverageTypes
					{
						get
						{
							return this.mUseAverageTypes;
						}
						set
						{
							this.mUseAverageTypes = value;
						}
					}

					/// <summary>
					/// Takes the phase of x1/x2, which lies between -π and π radians, and divides
					/// it by 2π times (y2 − y1). Example: a quotient phase of π/2 with y2 − y1 =
					/// 1000 gives 0.00025. Equal y values make the divisor 0, giving ±Infinity, or
					/// NaN when the phase is also 0.
					/// </summary>
					public double CalculateTg(ComplexDBTg x1, ComplexDBTg x2, double y1, double y2)
					{
						Complex complex = new Complex(x1.Real, x1.Imag);
						Complex complex2 = new Complex(x2.Real, x2.Imag);
						Complex complex3 = complex / complex2;
						return complex3.Phase / (6.2831853071795862 * (y2 - y1));
					}

					public BaseTest.FormatMode[] FormatList
					{
						get
						{
							return this.m_FormatList;
						}
					}

					public BaseSweepTest.TestResults.TraceResults ResultReference
					{
						get
						{
							return this.mResults;
						}
					}

					public BaseSweepTest.BaseSweepTestSettings SettingsReference
					{
						get
						{
							return this.mSettings;
						}
					}

					public UnwrappedPhaseCalculator UnwrappedPhaseCalc
					{
						get
						{
							return this.mUnwrappedPhaseCalc;
						}
					}

					/// <summary>
					/// Setting the index also sets the calculator's LowerIndex, so the two values
					/// stay in step.
					/// </summary>
					public int UnwrappedPhaseStartIndex
					{
						get
						{
							return this.mUnwrappedPhaseStartIndex;
						}
						set
						{
							this.mUnwrappedPhaseStartIndex = value;
							this.mUnwrappedPhaseCalc.LowerIndex = value;
						}
					}

					public int UnwrappedPhaseStopIndex
					{
						get
						{
							return this.mUnwrappedPhaseStopIndex;
						}
						set
						{
							this.mUnwrappedPhaseStopIndex = value;
							this.mUnwrappedPhaseCalc.UpperIndex = value;
						}
					}

					/// <summary>
					/// Also switches the calculator's lower bound on or off.
					/// </summary>
					public bool UseUnwrappedPhaseStartIndex
					{
						get
						{
							return this.mUseUnwrappedPhaseStartIndex;
						}
						set
						{
							this.mUseUnwrappedPhaseStartIndex = value;
							this.mUnwrappedPhaseCalc.UseLowerBound = value;
						}
					}

					/// <summary>
					/// Also switches the calculator's upper bound on or off.
					/// </summary>
					public bool UseUnwrappedPhaseStopIndex
					{
						get
						{
							return this.mUseUnwrappedPhaseStopIndex;
						}
						set
						{
							this.mUseUnwrappedPhaseStopIndex = value;
							this.mUnwrappedPhaseCalc.UseUpperBound = value;
						}
					}

					/// <summary>
					/// Unlike the index setters, the frequency setters store the value only and do
					/// not update the calculator.
					/// </summary>
					public double UnwrappedPhaseStartFrequency
					{
						get
						{
							return this.mUnwrappedPhaseStartFrequency;
						}
						set
						{
							this.mUnwrappedPhaseStartFrequency = value;
						}
					}

					public double UnwrappedPhaseStopFrequency
					{
						get
						{
							return this.mUnwrappedPhaseStopFrequency;
						}
						set
						{
							this.mUnwrappedPhaseStopFrequency = value;
						}
					}

					/// <summary>
					/// Leaves settings, results and the unwrapped-phase calculator null, so the
					/// unwrapped index and flag setters need the two-argument constructor.
					/// </summary>
					public BaseCollectionSkeleton() : base(null, "Velteto.BodeAnalyzer.Measurement.Measurement")
					{
					}

					/// <summary>
					/// Starts with averaging off, both average types at DATA, both type switches
					/// off, a new calculator, and the Measurement read-out mode.
					/// </summary>
					public BaseCollectionSkeleton(BaseSweepTest.BaseSweepTestSettings settings, BaseSweepTest.TestResults.TraceResults results) : base(null, "Velteto.BodeAnalyzer.Measurement.Measurement")
					{
						this.mResults = results;
						this.mSettings = settings;
						this.mUseAverage = false;
						this.mUsedAVGType[0] = AVGType.DATA;
						this.mUsedAVGType[1] = AVGType.DATA;
						this.mUseAverageTypes[0] = false;
						this.mUseAverageTypes[1] = false;
						this.mUnwrappedPhaseCalc = new UnwrappedPhaseCalculator();
						this.m_ReadOutMode = BaseSweepTest.TestResults.TraceResults.ReadOutMode.Measurement;
					}

					/// <summary>
					/// Picks the average type configured for this trace's Index, or DATA when
					/// average types are switched off for that index. Data, Memory and
					/// DataAndMemory keep the requested slot. Every combined mode, such as
					/// DataDivideByMemory, replaces it with the active memory slot from the style
					/// handler, so a request for slot 3 in that mode reads the active slot instead.
					/// </summary>
					protected void initIndexer(int index, BaseSweepTest.TestResults.DisplayMode measMode, int memorySlot, out AVGType avgType, out int memSlot)
					{
						memSlot = memorySlot;
						avgType = this.mSettings.AverageTypeTr[this.mResults.Index];
						bool flag = this.mSettings.UseAverageTypes[this.mResults.Index];
						if (!flag)
						{
							avgType = AVGType.DATA;
						}
						if (measMode != BaseSweepTest.TestResults.DisplayMode.Data && measMode != BaseSweepTest.TestResults.DisplayMode.Memory && measMode != BaseSweepTest.TestResults.DisplayMode.DataAndMemory)
						{
							memSlot = this.ActiveMemorySlotFromStyleHandler();
						}
					}
				}
			}
		}
	}
}
