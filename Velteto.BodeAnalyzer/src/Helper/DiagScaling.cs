/*
 * Holds the axis ranges, outer limits, unit and polar radius for one sweep diagram, keyed by
 * format, measurement mode and y-axis scaling. The constructors fill every value from the Defaults
 * table, which also serves as the baseline for WriteToXML and ComparePolarToDefault. WriteToXML
 * writes a DiagScaling element only when a value differs from the defaults that the current sweep
 * form reports. LoadFromXML reads the attributes back by position and accepts an older layout that
 * has no yScale or radiusPolar attribute. It also rewrites one older Smith preset and maps the
 * unit "MHO" to "S".
 */
using System;
using System.Linq;
using Velteto.BodeAnalyzer.Controls;
using Velteto.BodeAnalyzer.Measurement.Sweep;
using static Velteto.Chart.BaseSweep;
using Velteto.BodeAnalyzer.BodeLibrary;
using Velteto.BodeAnalyzer.Serialization;
using Velteto.BodeAnalyzer.Measurement;
using Velteto.BFC;
using System.Xml;
using Velteto.BodeAnalyzer.Properties;

namespace Velteto.BodeAnalyzer.Helper {
	/// <summary>
	/// class to store data needed for controlling the diagram scaling
	/// </summary>
	public class DiagScaling : IDiagScale, ICustomXMLSerializable {
		/// <summary>
		/// Fixed phase limits in degrees. When unwrapped is requested, GetMin and GetMax return
		/// these for Phase, and a converted form for PhaseRad, in place of the stored min and max.
		/// </summary>
		private const double minDegUnwrapped = -1e6;	
		private const double maxDegUnwrapped = 1e6;	

		/// <summary>
		/// Format, mode and yScalingMode together select the row of the Defaults table. They are
		/// the first attributes of the written tag and the first ones the loader reads.
		/// </summary>
		private BaseTest.FormatMode format;
		private BaseTest.MeasurementMode mode;
		private YAxisScaleControl yScalingMode;

		/// <summary>
		/// The x range and the y range start out equal, because Defaults yields a single start/end
		/// pair that both axes copy.
		/// </summary>
		private double xStart;
		private double xEnd;
		private double yStart;
		private double yEnd;

		/// <summary>
		/// Looks up the test form for the serialized test's ID in SerializationManager's current
		/// document. Nothing is written unless that form is a BaseSweepForm.
		/// </summary>
		void ICustomXMLSerializable.WriteToXML(XmlWriter writer) {
			// Only write tag if test is a sweep and settings differ from current settings of Document Test
			BaseTestForm form = SerializationManager.Instance.Test.Document.TestForms[SerializationManager.Instance.Test.TestID];
			if ((form as BaseSweepForm) != null) {

				// The object returned here supplies the default values this instance is compared
				// against, for the same format, mode and scaling.
				var defaults = (form as BaseSweepForm).GetDiagSettings(format, mode, yScalingMode);

				double start = 0, end = 0, min2 = 0, max2 = 0, radiusPolar2;
				string unit2 = String.Empty;

				// The unwrappedMode argument is false, so the comparison uses the wrapped
				// defaults.
				defaults.Defaults(format, mode, yScalingMode, false, out start, out end, out min2, out max2, out radiusPolar2, out unit2);

				// The two arrays are matched by index, which is why yStart and yEnd are compared
				// against the same start and end as xStart and xEnd. For example, Impedance Mag
				// Lin defaults are start -100 and end 100, so a diagram set to x -100..100 and y
				// -100..100 with default limits writes nothing.
				var attributeValues = new object[]			{ xStart, xEnd, yStart, yEnd, min, max, radiusPolar, unit };
				var compareValues = new object[]			{ start, end,start,   end,   min2, max2, radiusPolar2, unit2 };
				var attributeNames = new string[]			{ Constants.xmlXStart, Constants.xmlXEnd, Constants.xmlYStart, Constants.xmlYEnd, Constants.xmlMin, Constants.xmlMax, Constants.xmlRadiusPolar, Constants.xmlUnit };

				// Equals on boxed doubles is exact equality, so a value that differs only by
				// rounding is still written out. Once any differs, all are written, as
				// LoadFromXML reads them by position.
				if (!attributeValues.SequenceEqual(compareValues)) {
					// The start tag always carries format, mode and yScale, which the loader
					// needs to read first.
					WriteDiagScalingStartTag(writer);
					for (int i = 0; i < attributeValues.Length; i++) {
						writer.WriteAttributeString(attributeNames[i], ConvertToXmlString(attributeValues[i]));
					}
					writer.WriteEndElement();
				}
			}
		}

		/// <summary>
		/// Reads attributes strictly by position in the order format, mode, optional yScale,
		/// xStart, xEnd, yStart, yEnd, min, max, optional radiusPolar, unit. Any other order
		/// assigns values to the wrong fields. The element name must be DiagScaling, otherwise an
		/// XmlException is thrown.
		/// </summary>
		void ICustomXMLSerializable.LoadFromXML(XmlReader reader) {
			bool isOldVersion = false;
			if (!reader.IsStartElement(Constants.xmlDiagScaling)) {
				throw new XmlException(Properties.Resources.ExceptionXMLWrongStartElement + Constants.xmlDiagScaling);
			}
			// Reset to -1 so that when the radiusPolar attribute is missing, the RadiusPolar
			// getter falls back to the default radius for Polar.
			radiusPolar = -1;

			// The reader moves onto the first attribute, and each ReadContentAsString call reads
			// the value of the attribute it currently sits on.
			reader.MoveToFirstAttribute();

			format = XmlReadFormatModeFromString(reader.ReadContentAsString());

			reader.MoveToNextAttribute();
			mode = XmlReadMeasurementModeFromString(reader.ReadContentAsString());

            // old version used axisScaling to determine whether it was linear or log 
			reader.MoveToNextAttribute();
			// The third attribute is taken as yScale only if its name matches. Otherwise the
			// reader is already on xStart and reads it without moving. An unknown yScale string
			// loads as None and does not throw.
			if (reader.Name == Constants.xmlYScale) {
				yScalingMode = XmlReadYScaleModeFromString(reader.ReadContentAsString());
				reader.MoveToNextAttribute();
				isOldVersion = true;
			}
			xStart = XmlHelper.XmlStringToDouble(reader.ReadContentAsString());
			reader.MoveToNextAttribute();
			xEnd = XmlHelper.XmlStringToDouble(reader.ReadContentAsString());

			reader.MoveToNextAttribute();
			yStart = XmlHelper.XmlStringToDouble(reader.ReadContentAsString());
			reader.MoveToNextAttribute();
			yEnd = XmlHelper.XmlStringToDouble(reader.ReadContentAsString());

			reader.MoveToNextAttribute();
			min = XmlHelper.XmlStringToDouble(reader.ReadContentAsString());

			reader.MoveToNextAttribute();
			max = XmlHelper.XmlStringToDouble(reader.ReadContentAsString());

			reader.MoveToNextAttribute();
			// When radiusPolar is present, its value is read and the reader moves on to the next
			// attribute. When it is absent, the reader is left one attribute past max, and the
			// Smith check below runs before the final move onto unit.
			if (reader.Name == Constants.xmlRadiusPolar) {
				radiusPolar = XmlHelper.XmlStringToDouble(reader.ReadContentAsString());
				reader.MoveToNextAttribute();
			}
			// check for old smith presets from FW6:
			// y..max in sample project:
			//<DiagScaling format="Smith" mode="Reflection" xStart="-1" xEnd="1" yStart="-1" yEnd="1" min="-1.25" max="1.25" unit="" />
			// FW7 (old) : <DiagScaling format="Smith" mode="Reflection" xStart="-1" xEnd="1" yStart="-1" yEnd="1" min="-1" max="1" unit="" />
			// FW7 (current): presets were changed, new ones are same as polar
			if (format == BaseTest.FormatMode.Smith && mode == BaseTest.MeasurementMode.Reflection && min == -1.25 && max == 1.25) {
				// Runs only when min and max are exactly -1.25 and 1.25, which compare exactly
				// because both are parsed from the same written text. The limits are then narrowed
				// to -1..1 and the ranges clamped into them. For example, xStart -1.5 becomes
				// Math.Max(-1, -1.5) = -1, and yEnd 1.2 becomes Math.Min(1.2, 1) = 1.
				min = -1;
				yStart = Math.Max(yStart, min);
				xStart = Math.Max(min, xStart);
				max = 1;
				yEnd = Math.Min(yEnd, max);
				xEnd = Math.Min(max, xEnd);
			}

			// Unit is the last attribute in either layout.
			reader.MoveToNextAttribute();
			unit = reader.ReadContentAsString();
			// The comparison is case-insensitive through ToUpper, so "mho" or "Mho" also become
			// "S", the unit used for admittance in Defaults.
			unit = unit.ToUpper() == "MHO" ? "S" : unit;

			// Moves the reader on from the DiagScaling element, so the caller continues with
			// whatever follows it.
			reader.Read();
			// isOldVersion is true only when a yScale attribute was found. In every other case the
			// scaling is forced to Lin.
			if (!isOldVersion) {
				yScalingMode = YAxisScaleControl.Lin; // set to lin for old versions without setting
			}

		}


		/// <summary>
		/// Maps the names written by WriteDiagScalingStartTag back to the enum. Unlike the format
		/// and mode readers, any unknown text yields None here instead of throwing.
		/// </summary>
		public static YAxisScaleControl XmlReadYScaleModeFromString(string yScaleString) {
			switch (yScaleString) { 
				case "Lin":
					return YAxisScaleControl.Lin;
				case "Log":
					return YAxisScaleControl.Log;
				case "LogAbs":
					return YAxisScaleControl.LogAbs;
				default:
					return YAxisScaleControl.None;
			}
		}
		


		/// <summary>
		/// Converts the format name written by ToString back to the enum. Any name not listed here
		/// throws an XmlException and stops the load.
		/// </summary>
		public static BaseTest.FormatMode XmlReadFormatModeFromString(string formatString) {
			switch (formatString) {
				case "Real":
					return BaseTest.FormatMode.Real;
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
				case "Tg":
					return BaseTest.FormatMode.Tg;
				case "Polar":
					return BaseTest.FormatMode.Polar;
				case "Smith":
					return BaseTest.FormatMode.Smith;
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
				case "QTg":
					return BaseTest.FormatMode.QTg;
				case "Nyquist":
					return BaseTest.FormatMode.Nyquist;
				default:
					throw new XmlException("Wrong format mode string.");
			}
		}

		/// <summary>
		/// Only the four measurement modes below are accepted. Any other text throws an
		/// XmlException.
		/// </summary>
		public static BaseTest.MeasurementMode XmlReadMeasurementModeFromString(string modeString) {
			switch (modeString) {
				case "Gain":
					return BaseTest.MeasurementMode.Gain;
				case "Impedance":
					return BaseTest.MeasurementMode.Impedance;
				case "Admittance":
					return BaseTest.MeasurementMode.Admittance;
				case "Reflection":
					return BaseTest.MeasurementMode.Reflection;
				default:
					throw new XmlException("Wrong measurement mode string.");
			}
		}

		/// <summary>
		/// Opens the DiagScaling element and, by default, writes format, mode and yScale as enum
		/// names that the XmlRead…FromString methods parse back. The caller must write any further
		/// attributes and then end the element.
		/// </summary>
		private void WriteDiagScalingStartTag(System.Xml.XmlWriter writer, bool withKeyAttributes = true) {
			writer.WriteStartElement(Constants.xmlDiagScaling);
			if (withKeyAttributes) {
				writer.WriteAttributeString(Constants.xmlFormat, format.ToString());
				writer.WriteAttributeString(Constants.xmlMode, mode.ToString());
				writer.WriteAttributeString(Constants.xmlYScale, yScalingMode.ToString());
			}
		}

		/// <summary>
		/// Doubles are written with XmlConvert, so the text does not depend on the current culture,
		/// and strings are passed through unchanged. Any other type gives an empty string.
		/// </summary>
		private string ConvertToXmlString(object obj) {
			string retVal = string.Empty;
			if (obj is double) {
				return XmlConvert.ToString((double)obj);
			} else if (obj is string) {
				return (string)obj;
			} else if (obj is int) {
				return XmlConvert.ToString((double)obj);
			}
			return retVal;
		}


		/// <summary>
		/// These are the outer limits returned by Min, Max, GetMin and GetMax. Defaults fills them
		/// together with the start/end pair.
		/// </summary>
		private double min = 0;
		private double max = 0;

		/// <summary>
		/// The overload without a scaling argument always uses linear y scaling.
		/// </summary>
		private void initDiagScaling(BaseTest.FormatMode f, 
									 BaseTest.MeasurementMode m,
									 bool unwrappedMode) {
			initDiagScaling(f, m, YAxisScaleControl.Lin, unwrappedMode);
		}


		/// <summary>
		/// Returns true only if both axes still match the single default start/end pair and both
		/// radii equal the default radius. For example, Impedance Polar gives -100..100 with radius
		/// 100. Any other format throws an ArgumentException.
		/// </summary>
		public bool ComparePolarToDefault(Chart.RangeMinMax xRange, Chart.RangeMinMax yRange) {
			if (format != BaseTest.FormatMode.Smith && format != BaseTest.FormatMode.Polar) {
				throw new ArgumentException("ComparePolarToDefault only for Polar and Smith mode");
			}
			// These locals shadow the fields of the same names, so the stored min, max and unit
			// are neither used nor changed here.
			double start = 0, end = 0, min = 0, max = 0, radiusPolar = 0;
			string unit = "";
			Defaults(format, mode, yScalingMode, false, out start, out end, out min, out max, out radiusPolar, out unit);
			// Every comparison is an exact double equality, so a range that is only a rounding
			// step away from the default counts as changed.
			if (xRange.Begin == start && xRange.End == end && yRange.Begin == start && yRange.End == end && xRange.Radius == radiusPolar && yRange.Radius == radiusPolar) {
				return true;
			}
			return false;

		}

		/// <summary>
		/// Gets defaults for format, measurement and yScaling mode
		/// </summary>
		/// <param name="f"></param>
		/// <param name="m"></param>
		/// <param name="unwrappedMode"></param>
		public void Defaults(BaseTest.FormatMode f, BaseTest.MeasurementMode m, YAxisScaleControl y, bool unwrappedMode, 
												out double start, out double end, out double min, out double max, out double radiusPolar, out string unit) {
			// Pre-set so that any format and mode combination without a case below, for example
			// Gain with Smith or Gain with PhaseMargin, returns zero ranges, radius -1 and an
			// empty unit.
			start = end = min = max = 0;
			radiusPolar = -1;
			unit = "";

			// The outer switch selects by measurement mode and the inner one by format. In most
			// cases Log or LogAbs scaling then replaces start with 0.001 and min with 1e-11,
			// keeping end and max. For example, Impedance Mag with Log gives 0.001..100, limits
			// 1e-11..1e7, unit Ω.
			switch (m) {
				case BaseTest.MeasurementMode.Gain:
					switch (f) {
						case BaseTest.FormatMode.PhaseMargin:
							break;
						case BaseTest.FormatMode.Mag:
							start = -5;
							end = 5;
							min = -1e7;
							max = 1e7;
							unit = "";
							if (y == YAxisScaleControl.Log || y == YAxisScaleControl.LogAbs) {
								start = 0.001;
								min = 1e-11;
							}
							break;
						case BaseTest.FormatMode.Real:
							start = -5;
							end = 5;
							min = -1e7;
							max = 1e7;
							unit = "";
							if (y == YAxisScaleControl.Log || y == YAxisScaleControl.LogAbs) {
								start = 0.001;
								min = 1e-11;
							}
							break;
						case BaseTest.FormatMode.Imag:
							start = -5;
							end = 5;
							min = -1e7;
							max = 1e7;
							unit = "";
							if (y == YAxisScaleControl.Log || y == YAxisScaleControl.LogAbs) {
								start = 0.001;
								min = 1e-11;
							}
							break;
						case BaseTest.FormatMode.MagDB:
							start = -100;
							end = 20;
							unit = "dB";
							min = -150;
							max = 150;
							if (y == YAxisScaleControl.Log || y == YAxisScaleControl.LogAbs) {
								start = 0.001;
								min = 1e-11;
							}
							break;
						case BaseTest.FormatMode.Phase:
							start = -200;
							end = 200;
							min = start;
							max = end;
							unit = "°";
							if (y == YAxisScaleControl.Log || y == YAxisScaleControl.LogAbs) {
								start = 0.001;
								min = 1e-11;
							}
							break;
						case BaseTest.FormatMode.PhaseRad:
							start = -3.455751918948773;
							end = 3.455751918948773;
							min = start;
							max = end;
							unit = "rad";
							if (y == YAxisScaleControl.Log || y == YAxisScaleControl.LogAbs) {
								start = 0.001;
								min = 1e-11;
							}
							break;
						case BaseTest.FormatMode.Tg:
							start = 0;
							end = 100e-6;
							unit = "s";
							min = -0.1;
							max = 1;
							if (y == YAxisScaleControl.Log || y == YAxisScaleControl.LogAbs) {
								start = 0.001;
								min = 1e-11;
							}
							break;
						case BaseTest.FormatMode.Polar:
							start = -5;
							end = 5;
							min = -1e7;
							max = 1e7;
							unit = "";
							// Only Polar, and Nyquist under Impedance, set a radius, and it equals
							// end. Every other case leaves radiusPolar at -1.
							radiusPolar = end;
							break;
						case BaseTest.FormatMode.Nyquist:
							start = -1;
							end = 1;
							min = -1e7;
							max = 1e7;
							unit = "";
							break;
						case BaseTest.FormatMode.QTg:
							start = 0;
							end = 100;
							unit = "";
							min = 0;
							max = 1.3e8;
							if (y == YAxisScaleControl.Log || y == YAxisScaleControl.LogAbs) {
								start = 0.001;
								min = 1e-11;
							}
							break;
					}
					break;

				case BaseTest.MeasurementMode.Impedance:
					switch (f) {
						case BaseTest.FormatMode.Mag:
							start = -100;
							end = 100;
							min = -1e7;
							max = 1e7;
							unit = "Ω";
							if (y == YAxisScaleControl.Log || y == YAxisScaleControl.LogAbs) {
								start = 0.001;
								min = 1e-11;
							}
							break;
						case BaseTest.FormatMode.Real:
							start = -100;
							end = 100;
							min = -1e7;
							max = 1e7;
							unit = "Ω";
							if (y == YAxisScaleControl.Log || y == YAxisScaleControl.LogAbs) {
								start = 0.001;
								min = 1e-11;
							}
							break;
						case BaseTest.FormatMode.Imag:
							start = -100;
							end = 100;
							min = -1e7;
							max = 1e7;
							unit = "Ω";
							if (y == YAxisScaleControl.Log || y == YAxisScaleControl.LogAbs) {
								start = 0.001;
								min = 1e-11;
							}
							break;
						case BaseTest.FormatMode.MagDB:
							start = -80;
							end = 20;
							min = -140;
							max = 140;
							unit = "dB";
							if (y == YAxisScaleControl.Log || y == YAxisScaleControl.LogAbs) {
								start = 0.001;
								min = 1e-11;
							}
							break;
						case BaseTest.FormatMode.Phase:
							start = -200;
							end = 200;
							min = start;
							max = end;
							unit = "°";
							if (y == YAxisScaleControl.Log || y == YAxisScaleControl.LogAbs) {
								start = 0.001;
								min = 1e-11;
							}
							break;
						case BaseTest.FormatMode.PhaseRad:
							start = -3.455751918948773;
							end = 3.455751918948773;
							min = start;
							max = end;
							unit = "rad";
							if (y == YAxisScaleControl.Log || y == YAxisScaleControl.LogAbs) {
								// In this log branch min becomes 1e-5, not the 1e-11 used by the
								// other log branches.
								start = 0.001;
								min = 1e-5;
							}
							break;
						case BaseTest.FormatMode.Tg:
							start = 0;
							end = 100e-6;
							unit = "s";
							min = -0.1;
							max = 1;
							if (y == YAxisScaleControl.Log || y == YAxisScaleControl.LogAbs) {
								start = 0.001;
								min = 1e-11;
							}
							break;
						case BaseTest.FormatMode.Polar:
							start = -100;
							end = 100;
							min = -1e7;
							max = 1e7;
							unit = "Ω";
							radiusPolar = end;
							break;
						case BaseTest.FormatMode.Rs:
							start = 0;
							end = 1e3;
							min = -1e7;
							max = 1e7;
							unit = "Ohm";
							if (y == YAxisScaleControl.Log || y == YAxisScaleControl.LogAbs) {
								start = 0.001;
								min = 1e-11;
							}
							break;
						case BaseTest.FormatMode.Ls:
							start = -10e-2;
							end = 1;
							min = -250e3;
							max = 250e3;
							unit = "H";
							if (y == YAxisScaleControl.Log || y == YAxisScaleControl.LogAbs) {
								start = 0.001;
								min = 1e-11;
							}
							break;
						case BaseTest.FormatMode.Cs:
							start = -100e-6;
							end = 1e-3;
							min = -250;
							max = 250;
							unit = "F";
							if (y == YAxisScaleControl.Log || y == YAxisScaleControl.LogAbs) {
								start = 0.001;
								min = 1e-11;
							}
							break;
						case BaseTest.FormatMode.Q:
							start = 0;
							end = 100;
							min = 0;
							max = 1000;
							unit = "Ω";
							if (y == YAxisScaleControl.Log || y == YAxisScaleControl.LogAbs) {
								start = 0.001;
								min = 1e-11;
							}
							break;
						case BaseTest.FormatMode.Nyquist:
							start = -100;
							end = 100;
							min = -1e7;
							max = 1e7;
							unit = "Ω";
							radiusPolar = end;
							break;
						case BaseTest.FormatMode.QTg:
							start = 0;
							end = 100;
							unit = "";
							min = 0;
							max = 1.3e8;
							if (y == YAxisScaleControl.Log || y == YAxisScaleControl.LogAbs) {
								start = 0.001;
								min = 1e-11;
							}
							break;
					}
					break;

				case BaseTest.MeasurementMode.Admittance:
					switch (f) {
						case BaseTest.FormatMode.Mag:
							start = -1;
							end = 1;
							min = -1e4;
							max = 1e4;
							unit = "S";
							if (y == YAxisScaleControl.Log || y == YAxisScaleControl.LogAbs) {
								start = 0.001;
								min = 1e-11;
							}
							break;
						case BaseTest.FormatMode.Real:
							start = -1;
							end = 1;
							min = -1e4;
							max = 1e4;
							unit = "S";
							if (y == YAxisScaleControl.Log || y == YAxisScaleControl.LogAbs) {
								start = 0.001;
								min = 1e-11;
							}
							break;
						case BaseTest.FormatMode.Imag:
							start = -1;
							end = 1;
							min = -1e4;
							max = 1e4;
							unit = "S";
							if (y == YAxisScaleControl.Log || y == YAxisScaleControl.LogAbs) {
								start = 0.001;
								min = 1e-11;
							}
							break;
						case BaseTest.FormatMode.MagDB:
							start = -80;
							end = 20;
							min = -140;
							max = 140;
							unit = "dB";
							if (y == YAxisScaleControl.Log || y == YAxisScaleControl.LogAbs) {
								start = 0.001;
								min = 1e-11;
							}
							break;
						case BaseTest.FormatMode.Phase:
							start = -200;
							end = 200;
							min = start;
							max = end;
							unit = "°";
							if (y == YAxisScaleControl.Log || y == YAxisScaleControl.LogAbs) {
								start = 0.001;
								min = 1e-11;
							}
							break;
						case BaseTest.FormatMode.PhaseRad:
							start = -3.455751918948773;
							end = 3.455751918948773;
							min = start;
							max = end;
							unit = "rad";
							if (y == YAxisScaleControl.Log || y == YAxisScaleControl.LogAbs) {
								start = 0.001;
								min = 1e-11;
							}
							break;
						case BaseTest.FormatMode.Tg:
							start = 0;
							end = 100e-6;
							unit = "s";
							min = -0.1;
							max = 1;
							if (y == YAxisScaleControl.Log || y == YAxisScaleControl.LogAbs) {
								start = 0.001;
								min = 1e-11;
							}
							break;
						case BaseTest.FormatMode.Polar:
							start = -1;
							end = 1;
							min = -1e4;
							max = 1e4;
							unit = "S";
							radiusPolar = end;
							break;
						case BaseTest.FormatMode.Rp:
							start = 0;
							end = 1e3;
							min = -1e7;
							max = 1e7;
							unit = "Ohm";
							if (y == YAxisScaleControl.Log || y == YAxisScaleControl.LogAbs) {
								start = 0.001;
								min = 1e-11;
							}
							break;
						case BaseTest.FormatMode.Lp:
							start = -10e-2;
							end = 1;
							min = -250e3;
							max = 250e3;
							unit = "H";
							if (y == YAxisScaleControl.Log || y == YAxisScaleControl.LogAbs) {
								start = 0.001;
								min = 1e-11;
							}
							break;
						case BaseTest.FormatMode.Cp:
							start = -100e-6;
							end = 1e-3;
							min = -250;
							max = 250;
							unit = "F";
							if (y == YAxisScaleControl.Log || y == YAxisScaleControl.LogAbs) {
								start = 0.001;
								min = 1e-11;
							}
							break;
						case BaseTest.FormatMode.Q:
							start = 0;
							end = 100;
							min = 0;
							max = 1000;
							unit = "Ω";
							if (y == YAxisScaleControl.Log || y == YAxisScaleControl.LogAbs) {
								start = 0.001;
								min = 1e-11;
							}
							break;
						case BaseTest.FormatMode.Nyquist:
							start = -100e-3;
							end = 100e-3;
							min = -1e7;
							max = 1e7;
							unit = "S";
							break;
						case BaseTest.FormatMode.QTg:
							start = 0;
							end = 100;
							unit = "";
							min = 0;
							max = 1.3e8;
							if (y == YAxisScaleControl.Log || y == YAxisScaleControl.LogAbs) {
								start = 0.001;
								min = 1e-11;
							}
							break;
					}
					break;

				case BaseTest.MeasurementMode.Reflection:
					switch (f) {
						case BaseTest.FormatMode.Mag:
							start = -1;
							end = 1;
							min = -10;
							max = 10;
							unit = "";
							if (y == YAxisScaleControl.Log || y == YAxisScaleControl.LogAbs) {
								start = 0.001;
								min = 1e-11;
							}
							break;
						case BaseTest.FormatMode.Real:
							start = -1;
							end = 1;
							min = -10;
							max = 10;
							unit = "";
							if (y == YAxisScaleControl.Log || y == YAxisScaleControl.LogAbs) {
								start = 0.001;
								min = 1e-11;
							}
							break;
						case BaseTest.FormatMode.Imag:
							start = -1;
							end = 1;
							min = -10;
							max = 10;
							unit = "";
							if (y == YAxisScaleControl.Log || y == YAxisScaleControl.LogAbs) {
								start = 0.001;
								min = 1e-11;
							}
							break;
						case BaseTest.FormatMode.MagDB:
							start = -40;
							end = 10;
							unit = "dB";
							min = -100;
							max = 20;
							if (y == YAxisScaleControl.Log || y == YAxisScaleControl.LogAbs) {
								start = 0.001;
								min = 1e-11;
								// This is the one log branch that also raises max, from 20 to 100.
								max = 100;
							}
							break;
						case BaseTest.FormatMode.Phase:
							start = -200;
							end = 200;
							min = start;
							max = end;
							unit = "°";
							if (y == YAxisScaleControl.Log || y == YAxisScaleControl.LogAbs) {
								start = 0.001;
								min = 1e-11;
							}
							break;
						case BaseTest.FormatMode.PhaseRad:
							start = -3.455751918948773;
							end = 3.455751918948773;
							min = start;
							max = end;
							unit = "rad";
							if (y == YAxisScaleControl.Log || y == YAxisScaleControl.LogAbs) {
								start = 0.001;
								min = 1e-11;
							}
							break;
						case BaseTest.FormatMode.Tg:
							start = 0;
							end = 100e-6;
							unit = "s";
							min = 0;
							max = 1;
							if (y == YAxisScaleControl.Log || y == YAxisScaleControl.LogAbs) {
								start = 0.001;
								min = 1e-11;
							}
							break;
						case BaseTest.FormatMode.Polar:
							start = -1;
							end = 1;
							min = -10;
							max = 10;
							unit = "";
							radiusPolar = end;
							break;
						// Smith leaves radiusPolar at -1, and the RadiusPolar getter returns a
						// fixed 1 for Smith.
						case BaseTest.FormatMode.Smith:
							start = -1;
							end = 1;
							min = -1;
							max = 1;
							unit = "";
							break;
						case BaseTest.FormatMode.VSWR:
							start = 0;
							end = 1e3;
							// VSWR limits span the whole double range unless log scaling replaces
							// min.
							min = Double.MinValue;
							max = Double.MaxValue;
							unit = "";
							if (y == YAxisScaleControl.Log || y == YAxisScaleControl.LogAbs) {
								start = 0.001;
								min = 1e-11;
							}
							break;
						case BaseTest.FormatMode.Nyquist:
							start = -1;
							end = 1;
							min = -1e7;
							max = 1e7;
							unit = "";
							break;
						case BaseTest.FormatMode.QTg:
							start = 0;
							end = 100;
							unit = "";
							min = 0;
							max = 1.3e8;
							if (y == YAxisScaleControl.Log || y == YAxisScaleControl.LogAbs) {
								start = 0.001;
								min = 1e-11;
							}
							break;
					}
					break;
			}
		}


		/// <summary>
		/// Gets default settings for a format and measurement mode
		/// </summary>
		/// <param name="f":> Format</param>
		/// <param name="m":> Measurement Mode</param>
		private void initDiagScaling(BaseTest.FormatMode f, 
									 BaseTest.MeasurementMode m, 
									 YAxisScaleControl y,
									 bool unwrappedMode) {

			// The key fields must be stored before the table lookup, because later calls to
			// RadiusPolar, GetMin and GetMax read format, mode and yScalingMode from these fields.
			format = f;
			mode = m;
			yScalingMode = y;
			radiusPolar = -1;

			double start = 0, end = 0;
			// min, max, radiusPolar and unit are written straight into the fields through the out
			// parameters. The -1 set just above is therefore replaced by the table value.
			Defaults(f, m, y, unwrappedMode, out start, out end, out min, out max, out radiusPolar, out unit);

			// Both axes start from the same default pair.
			xStart = yStart = start;
			xEnd = yEnd = end;
		}

		/// <summary>
		/// Uses linear y scaling and wrapped defaults.
		/// </summary>
		public DiagScaling(BaseTest.FormatMode f, BaseTest.MeasurementMode m) {
			initDiagScaling(f, m, false);
		}

		/// <summary>
		/// Uses wrapped defaults with the given y scaling. For example, Reflection MagDB with Log
		/// gives 0.001..10 and limits 1e-11..100.
		/// </summary>
		public DiagScaling(BaseTest.FormatMode f, BaseTest.MeasurementMode m, YAxisScaleControl y)
		{
			initDiagScaling(f, m, y, false);
		}


		public double XStart {
			get { return xStart; }
			set { xStart = value; }
		}

		public double XEnd {
			get { return xEnd; }
			set { xEnd = value; }
		}

		/// <summary>
		/// Returns the lower of the two y bounds whatever their order. With Start 20 and End -100
		/// this is -100. EndOrdered returns the higher one.
		/// </summary>
		public double StartOrdered {
			get { return Math.Min(yEnd, yStart); }
		}

		public double Start {
			get { return yStart; }
			set { yStart = value; }
		}

		public double EndOrdered {
			get { return Math.Max(yEnd, yStart); }
		}

		public double End {
			get { return yEnd; }
			set { yEnd = value; }
		}

		public double Min {
			get { return min; }
			set { min = value; }
		}

		public double Max {
			get { return max; }
			set { max = value; }
		}

		/// <summary>
		/// When unwrapped is true and the format is Phase or PhaseRad, the stored min is ignored
		/// and the fixed lower limit is returned. Otherwise min is returned as stored.
		/// </summary>
		public double GetMin(bool unwrapped) {
			if (unwrapped) {
				// PhaseRad gets the same degree limit passed through BodeMath.DegToRad.
				if (format == BaseTest.FormatMode.Phase) return minDegUnwrapped;
				else if (format == BaseTest.FormatMode.PhaseRad) return BodeMath.DegToRad(minDegUnwrapped);
			}
			return min;
		}

		/// <summary>
		/// Mirrors GetMin and returns the fixed upper phase limit when unwrapped is true.
		/// </summary>
		public double GetMax(bool unwrapped) {
			if (unwrapped) {
				if (format == BaseTest.FormatMode.Phase) return maxDegUnwrapped;
				else if (format == BaseTest.FormatMode.PhaseRad) return BodeMath.DegToRad(maxDegUnwrapped);
			}
			return max;
		}

		private string unit;
		public string Unit {
			get { return unit; }
			set { unit = value; }
		}

		/// <summary>
		/// A negative value means no radius was set. For Polar the getter then falls back to the
		/// table default.
		/// </summary>
		private double radiusPolar;
		public double RadiusPolar {
			get {
				// The default is looked up again on every read, so it follows the current format,
				// mode and scaling. Impedance Polar, for example, yields 100.
				if (format == BaseTest.FormatMode.Polar && radiusPolar < 0) {
					double start = 0, end = 0, min = 0, max = 0, radius = 0;
					string unit = "";
					
					Defaults(format, mode, yScalingMode, false, out start, out end, out min, out max, out radius, out unit);

					return radius;
				}
				// Smith always reports radius 1, whatever value was stored or loaded.
				if (format == BaseTest.FormatMode.Smith) return 1;

				return radiusPolar;
			}
			set { radiusPolar = value; }
		}
	}
}
