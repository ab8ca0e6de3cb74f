/// <summary>
/// Contains the settings and the sweep range calculation of a BaseSweepTest. 
/// </summary>
namespace Velteto.BodeAnalyzer.Measurement.Sweep
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Xml;

    using BFC;
    
    using Velteto.BodeAnalyzer.Automation;
    using Velteto.BodeAnalyzer.Calibration;
    using Velteto.BodeAnalyzer.Device;
    using Velteto.BodeAnalyzer.Device.Setup;
    using Velteto.BodeAnalyzer.Helper;
    using Velteto.BodeAnalyzer.Serialization;
    using Velteto.BodeAnalyzer.UI.Attributes;
    using Velteto.BodeAnalyzer.UI.Converter;
    using Velteto.BodeAnalyzer.Properties;
    using Velteto.BodeAnalyzer.UI;

    using PerpetuumSoft.Reporting.DOM;


    /// <summary>
    /// Data container and global settings of a BaseSweepTest.
    /// </summary>
    public partial class BaseSweepTest
    {
        public partial class BaseSweepTestSettings : BaseSweepModesTestSettings
        {

            #region SweepHelpers

            /// <summary>
            /// Gets the calculated frequencies.
            /// </summary>
            /// <value>The calculated frequencies.</value>
            public double[] Frequencies
            {
                // Returns the array held by the settings, not a copy, so callers see later changes
                // made in place. It stays null until UpdateFrequencies or LoadFromXML fills it.
                // Unlike GetFrequency, this getter does not compute the array on demand.
                get
                {
                    return m_lfFrequency;
                }
            }

            #region Frequency point calculation

            /// <summary>
            /// Updates the frequencies.
            /// </summary>
            public virtual void UpdateFrequencies()
            {
                // Rebuilds the point list from StartFrequency, StopFrequency or FrequencySpan, and
                // FrequencyCount. A linear sweep uses even steps: start 100, span 900 and 4 points
                // give 100, 400, 700 and 1000. A logarithmic sweep uses even steps of log10: start
                // 10, stop 1000 and 3 points give exponents 1, 2 and 3, so 10, 100 and 1000.
                int nCount = FrequencyCount;
                m_lfFrequency = new double[nCount];
                for (int i = 0; i < nCount; i++)
                {
                    if (SweepMode == SweepMode.Linear)
                    {
                        m_lfFrequency[i] = StartFrequency + (FrequencySpan / (nCount - 1)) * i;
                    }
                    else
                    {
                        // The log bounds do not depend on i, so the result is the same on every
                        // pass; they are recomputed each time through the loop.
                        double fLogStart = Math.Log10(StartFrequency);
                        double fLogStop = Math.Log10(StopFrequency);
                        double fLogFreq = fLogStart + ((fLogStop - fLogStart) / (nCount - 1)) * i;
                        // special case to prevent rounding problems because of log/pow
                        fLogFreq = Math.Pow(10, fLogFreq);
                        // Math.Pow can land slightly above the stop value. The point is therefore
                        // capped at maxFreq, the calibration Fmax stored by the latest
                        // UpdatePropertiesMinMax call. Only the logarithmic branch applies this
                        // cap.
                        m_lfFrequency[i] = fLogFreq > maxFreq ? maxFreq : fLogFreq;
                        
                    }
                }
                // Marks the array as computed from start, stop and count. The TestResults overload
                // that takes an explicit frequency array sets AutoCalcFrequencies to false
                // instead.
                mAutoCalcFrequencies.Value = true;
            }

            /// <summary>
            /// Gets the frequency.
            /// </summary>
            /// <param name="n">The n.</param>
            /// <returns></returns>
            public override double GetFrequency(int n)
            {
                // The array is built on first access. The index is not checked here, so an n
                // outside 0..FrequencyCount-1 throws IndexOutOfRangeException.
                if (m_lfFrequency == null)
                {
                    UpdateFrequencies();
                }
                return m_lfFrequency[n];
            }

            /// <summary>
            /// Removes the frequency range values.
            /// </summary>
            /// <param name="startIndex">The start index.</param>
            /// <param name="count">The count.</param>
            /// <returns>Is successful.</returns>
            public bool RemoveFrequencyRangeValues(int startIndex, int count)
            {
                // BodeHelper.RemoveRange receives the array by reference and may replace it. The
                // other settings are only realigned when it reports success.
                bool res = BodeHelper.RemoveRange(startIndex, count, ref m_lfFrequency);
                if (res == true)
                {
                    // Start, stop and count are taken from the first element, the last element and
                    // the length of the shortened array. They are written to the backing values
                    // directly, not through the property setters. Example: removing 2 points from
                    // index 0 of [10, 20, 30, 40] leaves start 30, stop 40 and count 2.
                    m_lfStartFrequency.Value = m_lfFrequency[0];
                    m_lfStopFrequency.Value = m_lfFrequency[m_lfFrequency.GetLength(0) - 1];
                    m_FrequencyCount.Value = m_lfFrequency.GetLength(0);
                    // The owning test gets the explicit list of points, so its results are rebuilt
                    // from these points rather than recalculated from start and stop.
                    if (mTest != null)
                        mTest.OnSettingsChanged(this.Frequencies);
                }
                return res;
            }

            #endregion
            #endregion

            #region BaseSweepTestSettings Members(Measurement)

            /// <summary>
            /// Holds one flag per trace: index 0 is trace 1 and index 1 is trace 2. The array
            /// itself is returned, so a caller can change the flags directly. setAverageMode only
            /// ever clears these flags. setAverageModeOnOff and LoadFromXML can set them.
            /// </summary>
            public bool[] UseAverageTypes
            {
                get
                {
                    return mUseAverageTypes;
                }
            }
            /// <summary>
            /// Gets or sets the type of the average.
            /// </summary>
            /// <value>The type of the average.</value>
            public AVGType[] AverageTypeTr
            {
                // Returns the array held in mAverageTypeTr, with index 0 for trace 1 and index 1
                // for trace 2.
                get
                {
                    return mAverageTypeTr.Value;
                }
                set
                {
                    // Replaces the whole array. setAverageMode and LoadFromXML instead write into
                    // elements of the existing array.
                    mAverageTypeTr.Value = value;
                }
            }

            /// <summary>
            /// Gives the averaging type in effect for a trace. The result is DATA for an index
            /// above 1, when no type array exists, or when averaging is switched off for that
            /// trace. Otherwise it is the stored type. Example: traceIdx 0, UseAverageTypes[0] true
            /// and a stored MAX give MAX. With UseAverageTypes[0] false, the same index gives DATA.
            /// </summary>
            public AVGType GetCurrentAVGType(int traceIdx)
            {
                if (traceIdx > 1)
                {
                    return AVGType.DATA;
                }

                if (null == this.mAverageTypeTr || this.mAverageTypeTr.Value.Length < traceIdx)
                {
                    return AVGType.DATA;
                }

                if(!UseAverageTypes[traceIdx])
                {
                    return AVGType.DATA;
                }
                return this.mAverageTypeTr.Value[traceIdx];        
            }

            /// <summary>
            /// Gets or sets the average actual depth.
            /// </summary>
            /// <value>The average actual depth.</value>
            public int[] AverageActDepth
            {
                // Passes straight through to the value held in mAverageActDepth.
                get { return mAverageActDepth.Value; }
                set { mAverageActDepth.Value = value; }
            }

            /// <summary>
            /// Gets the average deep.
            /// </summary>
            /// <value>The average deep.</value>
            public int AverageDeep
            {
                // Set only by setAverageMode and LoadFromXML. setAverageMode also uses it as the
                // line count when it allocates an averaging buffer.
                get { return this.mAverageDeep; }
            }

            /// <summary>
            /// Gets a value indicating whether [average deep inf]. Icon is automatically adjusted to state.
            /// </summary>
            /// <value>
            /// 	<c>true</c> if [average deep inf]; otherwise, <c>false</c>.
            /// </value>
            public bool AverageDeepInf
            {
                // Set together with AverageDeep. setAverageMode copies it to Average.UseInfinite.
                get { return this.mAverageDeepInf; }
            }

            public bool[] AvgOnAtPressCopy2Mem
            {
                // Passes straight through to the value held in mAvgOnAtPressCopy2Mem.
                get { return mAvgOnAtPressCopy2Mem.Value; }
                set { mAvgOnAtPressCopy2Mem.Value = value; }
            }

            public void setAverageMode(int deep, bool inf, AVGType typeT1, AVGType typeT2, bool resetAVGArray) // soll depth und type nur setzen. Der AVGWert muss von außen berechnet werden.
            {
                // runs counts how many averaging objects exist. With only gain, runs is 1 and gain
                // is used. With only impedance, runs is 1 and impedance is used. With both, runs
                // is 2 and gain is handled before impedance. With neither, runs is 0: the loop
                // never executes and none of the settings below are stored.
                int runs=1;
                Average averageObj = null;

                if ((mTest as BaseSweepTest).AVGGain != null)
                {
                    averageObj = (mTest as BaseSweepTest).AVGGain;
                }
                else
                {
                    runs = 0;
                }

                if ((mTest as BaseSweepTest).AVGImpedance != null)
                {
                    if (runs == 0)
                    {
                        averageObj = (mTest as BaseSweepTest).AVGImpedance;
                    }
                    runs++;
                }

                // Each pass writes the same type, depth and flag values into the settings. Only
                // the averaging object differs between passes.
                for (int loop = 0; loop < runs; loop++)
                {
                    bool avgInUse = true;

                    this.mAverageTypeTr.Value[0] = typeT1;
                    this.mAverageTypeTr.Value[1] = typeT2;

                    // A DATA type turns averaging off for that trace. Any other type leaves the
                    // flag as it was, because this method never turns a flag on.
                    if (typeT1 == AVGType.DATA)
                    {
                        this.mUseAverageTypes[0] = false;
                    }

                    if (typeT2 == AVGType.DATA)
                    {
                        this.mUseAverageTypes[1] = false;
                    }

                    this.mAverageDeep = deep;
                    this.mAverageDeepInf = inf;


                    // The buffers are only kept when at least one trace has a type other than
                    // DATA.
                    if (typeT1 == AVGType.DATA && typeT2 == AVGType.DATA)
                    {
                        
                        avgInUse = false;
                    }

                    if (averageObj != null)
                    {
                        // A change of depth, or an explicit reset, marks the buffer as not in use.
                        // That forces the New call below to reallocate it at the new depth.
                        if (deep != averageObj.Lines || resetAVGArray)
                        {
                            averageObj.InUse = false;
                        }

                        // When both traces are DATA, the buffers are cleared. GetTotalMemory(true)
                        // forces a full collection before and after the call; its return value is
                        // not used.
                        if (avgInUse == false)
                        {
                            // force Garabage collecting before you remove big memory

                            long mem = System.GC.GetTotalMemory(true); //Checking auf 0 ist egal , das ist bei AVG sehr viel 
                            averageObj.Clear();
                            mem = System.GC.GetTotalMemory(true);
                        }
                        else
                        {
                            if (!averageObj.InUse)
                            {
                                // force Garabage collecting before you remove big memory

                                long mem = System.GC.GetTotalMemory(true);

                                // Allocation uses one column per frequency point and one line per
                                // averaging step. Example: 401 points at depth 16 gives New(401,
                                // 16).
                                averageObj.New(m_FrequencyCount.Value, deep);

                                mem = System.GC.GetTotalMemory(true);
                            }
                        }
                        averageObj.setAverageType(typeT1, BodeTrace.TR1);
                        averageObj.setAverageType(typeT2, BodeTrace.TR2);
                        averageObj.UseInfinite = inf;
                        averageObj.ActualLineWrite = 0;
                    }

                    // After the gain pass, the second pass is pointed at the impedance object.
                    if (runs > 1)
                    {
                        averageObj = (mTest as BaseSweepTest).AVGImpedance;
                    }

                
                }


            }
            
            /// <summary>
            /// Checks only the averaging objects that the task type uses. Gain checks gain, Both
            /// checks gain and impedance, and every other type checks impedance. It returns true
            /// only when every checked object is in use.
            /// </summary>
            public bool GetAVGInUse()
            {
                Average averageObj = null;
                if (TaskType == MeasTaskType.Gain)
                {
                    averageObj = (mTest as BaseSweepTest).AVGGain;
                    if (!averageObj.InUse)
                    {
                        return false;
                    }
                }
                else if (TaskType == MeasTaskType.Both)
                {
                    averageObj = (mTest as BaseSweepTest).AVGGain;
                    if (!averageObj.InUse)
                    {
                        return false;
                    }
                    averageObj = (mTest as BaseSweepTest).AVGImpedance;
                    if (!averageObj.InUse)
                    {
                        return false;
                    }
                }
                else
                {
                    averageObj = (mTest as BaseSweepTest).AVGImpedance;
                    if (!averageObj.InUse)
                    {
                        return false;
                    }
                }

                return true;
            }


            /// <summary>
            /// Switches averaging per trace on the gain object, the impedance object and these
            /// settings. The gain object's size and types are read so that they can seed the
            /// impedance object.
            /// </summary>
            public void setAverageModeOnOff(bool tr1, bool tr2) // set AVG to ON or OFF
            {
                int lCols = 0;
                int lLInes = 0;
                Average averageObj = (mTest as BaseSweepTest).AVGGain;
                AVGType avgG1;
                AVGType avgG2;
                avgG1 = AVGType.DATA;
                avgG2 = AVGType.DATA;

                if (averageObj != null)
                {
                    averageObj.UseAverageTypes[0] = tr1;
                    averageObj.UseAverageTypes[1] = tr2;
                    lCols = averageObj.Columns;
                    lLInes = averageObj.Lines;
                    avgG1 = averageObj.AverageTypeTr[0];
                    avgG2 = averageObj.AverageTypeTr[1];
                }


                averageObj = (mTest as BaseSweepTest).AVGImpedance;

                if (averageObj != null)
                {
                    // An impedance object with no lines is allocated with the gain object's
                    // columns, lines and types, so both buffers match. Example: gain with 401
                    // columns and 16 lines gives New(401, 16). If there is no gain object, the
                    // sizes are 0 and both types are DATA.
                    if (averageObj.Lines <= 0)
                    {
                        averageObj.New(lCols, lLInes);
                        averageObj.AverageTypeTr[0] = avgG1;
                        averageObj.AverageTypeTr[1] = avgG2;
                    }

                    averageObj.UseAverageTypes[0] = tr1;
                    averageObj.UseAverageTypes[1] = tr2;
                }

                // The settings' own flags are updated last. They are written even when neither
                // averaging object exists.
                this.mUseAverageTypes[0] = tr1;
                this.mUseAverageTypes[1] = tr2;
            }
                        #endregion

            #region IBodeExpertTestSettings Members

            /// <summary>
            /// Updates the properties level description.
            /// </summary>
            public void UpdatePropertiesLevelDescription()
            {
                // Searches the property descriptors for Level. Its description index is set to 1
                // when the test uses a shaped level and to 0 otherwise.
                PropertyDescriptorCollection properties = GetProperties();
                foreach (PropertyDescriptor pd in properties)
                {
                    if (pd.Name == "Level")
                    {
                        PropertyDescriptionAttribute attrib =
                            pd.Attributes[typeof(PropertyDescriptionAttribute)] as PropertyDescriptionAttribute;
                        attrib.DescriptionIndex = (mTest as BaseTest).LevelSetup.UseShapedLevel ? 1 : 0;
                    }
                }
            }

            /// <summary>
            /// Updates the properties min max.
            /// </summary>
            /// <param name="calData">The cal data.</param>
            public override void UpdatePropertiesMinMax(CalibrationData calData)
            {
                // The base class limits are applied first. The frequency properties are then
                // adjusted to the calibrated range.
                base.UpdatePropertiesMinMax(calData);

                PropertyDescriptorCollection properties = GetProperties();
                foreach (PropertyDescriptor pd in properties)
                {
                    if (pd.Name == "StartFrequency" || pd.Name == "StopFrequency" ||
                            pd.Name == "CenterFrequency" || pd.Name == "FrequencySpan")
                    {
                        TypeDescriptorContext tdc = new TypeDescriptorContext(pd);
                        object value = pd.GetValue(this);
                        if (pd.Name == "StartFrequency" || pd.Name == "StopFrequency")
                        {
                            // Only the lower limit is enforced on the current value: a start or
                            // stop below Fmin is raised to Fmin. A value above Fmax is kept; only
                            // the Range maximum changes.
                            if ((double)value < calData.Fmin)
                            {
                                // The value is set through the descriptor and its converter, so
                                // the property setter runs as it would for an edited value.
                                pd.SetValue(this, pd.Converter.ConvertFromString(tdc, calData.Fmin.ToString()));
                            }
                        }
                        RangeAttribute attrib =
                            pd.Attributes[typeof(RangeAttribute)] as RangeAttribute;
                        // Span may be at most Fmax - Fmin, and the other three properties at most
                        // Fmax. All four get Fmin as their minimum. Example: Fmin 10 and Fmax 1e6
                        // give a span range of 10 to 999990.
                        if (pd.Name == "FrequencySpan")
                            attrib.Maximum = calData.Fmax - calData.Fmin;
                        else
                            attrib.Maximum = calData.Fmax;
                        attrib.Minimum = calData.Fmin;
                    }
                    if (pd.Name == "Level")
                    {
                        PropertyDescriptionAttribute attrib =
                            pd.Attributes[typeof(PropertyDescriptionAttribute)] as PropertyDescriptionAttribute;
                        attrib.DescriptionIndex = (mTest as BaseTest).LevelSetup.UseShapedLevel ? 1 : 0;
                    }
                }
                // These limits are kept for UpdateFrequencies, which caps logarithmic points at
                // maxFreq. Frequencies computed before this call keep the old cap.
                minFreq = calData.Fmin;
                maxFreq = calData.Fmax;
            }
            #endregion

            #region ICustomXMLSerialization Members

            /// <summary>
            /// Writes to XML.
            /// </summary>
            /// <param name="writer">The writer.</param>
            public override void WriteToXML(XmlWriter writer)
            {
                // The elements are written in a fixed order. LoadFromXML reads them back by
                // position, not by name, so both methods must keep the same sequence.
                WriteXMLStart(writer);

                // Sweep mode: Linear/Logarithmic
                writer.WriteElementString(Constants.xmlSweepMode, m_eSweepMode.Value.ToString());
                // Start frequency
                writer.WriteElementString(Constants.xmlStartFreq, XmlConvert.ToString(m_lfStartFrequency.Value));
                // Stop frequency
                writer.WriteElementString(Constants.xmlStopFreq, XmlConvert.ToString(m_lfStopFrequency.Value));
                // ZoomStart frequency
                writer.WriteElementString(Constants.xmlZoomStartFreq, XmlConvert.ToString(m_lfZoomStartFrequency.Value));
                // ZoomStop frequency
                writer.WriteElementString(Constants.xmlZoomStopFreq, XmlConvert.ToString(m_lfZoomStopFrequency.Value));
                // ReferenceResistance
                writer.WriteElementString(Constants.xmlRefResistance, XmlConvert.ToString(mReferenceResistance.Value));
                // Frequency count
                writer.WriteElementString(Constants.xmlFreqCount, XmlConvert.ToString(m_FrequencyCount.Value));
                // Copy from zoom
                writer.WriteElementString(Constants.xmlToggleMode, m_eCopyFromZoom.Value.ToString());
                // TaskType
                writer.WriteElementString(Constants.xmlMeasTaskType, m_eTaskType.Value.ToString());
                // Connection Setup
                writer.WriteElementString(Constants.xmlConnectionSetupSwitch, this.mConnectionSetupSwitch.ToString());
                this.mConnectionSetupSwitch.ToString();
                // Averaging
                writer.WriteElementString(Constants.xmlAverageDepth, XmlConvert.ToString(this.mAverageDeep));
                // The six averaging elements come as a block that starts with the depth.
                // LoadFromXML looks for that first element and uses defaults when it is missing.
                writer.WriteElementString(Constants.xmlAverageDepthInf, XmlConvert.ToString(this.mAverageDeepInf));
                writer.WriteElementString(Constants.xmlAverageTypeTr1, mAverageTypeTr.Value[0].ToString());
                writer.WriteElementString(Constants.xmlAverageTypeTr2, mAverageTypeTr.Value[1].ToString());
                writer.WriteElementString(Constants.xmlUseAverageTypeTr1, XmlConvert.ToString(mUseAverageTypes[0]));
                writer.WriteElementString(Constants.xmlUseAverageTypeTr2, XmlConvert.ToString(mUseAverageTypes[1]));
                // Frequencies
                writer.WriteStartElement(Constants.xmlFrequencies);
                // Exactly FrequencyCount points are written. m_lfFrequency must therefore exist
                // and be at least that long, for example after UpdateFrequencies.
                for (int i = 0; i < this.m_FrequencyCount.Value; i++)
                {
                    writer.WriteElementString(Constants.xmlFrequency,
                        XmlConvert.ToString(m_lfFrequency[i]));
                }
                writer.WriteEndElement();
                

                WriteXMLEnd(writer);
            }

            /// <summary>
            /// Loads from XML.
            /// </summary>
            /// <param name="reader">The reader.</param>
            public override void LoadFromXML(XmlReader reader)
            {
                // The fields are read in the order WriteToXML writes them. An element that is
                // missing or out of order causes a read or conversion exception.
                if (!reader.IsStartElement(Constants.xmlTestSettings))
                {
                    throw new XmlException(Resources.ExceptionXMLWrongStartElement + Constants.xmlTestSettings);
                }

                reader.ReadStartElement();
                // SweepMode
                this.m_eSweepMode.Value = XmlReadSweepModeFromString(reader.ReadElementContentAsString());
                // StartFrequency
                this.m_lfStartFrequency.Value = reader.ReadElementContentAsDouble();
                // StopFrequency
                this.m_lfStopFrequency.Value = reader.ReadElementContentAsDouble();
                // ZoomStartFrequency
                this.m_lfZoomStartFrequency.Value = reader.ReadElementContentAsDouble();
                // ZoomStopFrequency
                this.m_lfZoomStopFrequency.Value = reader.ReadElementContentAsDouble();
                // Reference resistance
                this.mReferenceResistance.Value = reader.ReadElementContentAsDouble();
                // Frequency count
                this.FrequencyCount = reader.ReadElementContentAsInt();
                // Copy from zoom
                this.m_eCopyFromZoom.Value = XmlReadToggleModeFromString(reader.ReadElementContentAsString());
                // Task type (gain/imp/both)
                this.m_eTaskType.Value = BaseSweepTest.BaseSweepTestSettings.XmlReadMeasTaskTypeFromString(reader.ReadElementContentAsString());
                // The remaining enum values are converted by exact string match. An unknown name
                // throws XmlException.
                this.mConnectionSetupSwitch = BaseSweepTest.BaseSweepTestSettings.XmlReadConnectionSetupSwitchFromString(reader.ReadElementContentAsString());

                //Averaging
                if (reader.IsStartElement(Constants.xmlAverageDepth))
                {
                    // These six reads follow the order written in WriteToXML: depth, infinite
                    // flag, type for trace 1, type for trace 2, and the two use flags.
                    this.mAverageDeep = reader.ReadElementContentAsInt();
                    this.mAverageDeepInf = reader.ReadElementContentAsBoolean();
                    
                    this.mAverageTypeTr.Value[0] = BaseSweepTest.BaseSweepTestSettings.XmlReadAVGTypeFromString(reader.ReadElementContentAsString());
                    this.mAverageTypeTr.Value[1] = BaseSweepTest.BaseSweepTestSettings.XmlReadAVGTypeFromString(reader.ReadElementContentAsString());
                    this.mUseAverageTypes[0] = reader.ReadElementContentAsBoolean();
                    this.mUseAverageTypes[1] = reader.ReadElementContentAsBoolean();
                }
                else
                {
                    // Defaults when the file has no averaging block: the standard number of lines,
                    // a finite depth, AVG for both traces, and averaging switched off.
                    this.mAverageDeep = Average.DefaultNrOfLines;
                    this.mAverageDeepInf = false;
                    this.mAverageTypeTr.Value[0] = AVGType.AVG;
                    this.mAverageTypeTr.Value[1] = AVGType.AVG;
                    this.mUseAverageTypes[0] = false;
                    this.mUseAverageTypes[1] = false;
                }

                // Frequency Array, retrieve frequencies only if they were saved to 
                // the file, else calculate them
                if (reader.IsStartElement(Constants.xmlFrequencies))
                {
                    // The array is sized by the count read above, and exactly that many Frequency
                    // elements are read. A file with a different number of entries fails at the
                    // following element read.
                    this.m_lfFrequency = new double[FrequencyCount];
                    reader.ReadStartElement();
                    for (int i = 0; i < FrequencyCount; i++)
                    {
                        this.m_lfFrequency[i] = reader.ReadElementContentAsDouble();
                    }
                    reader.ReadEndElement();
                }
                else
                {
                    // Without a stored list, the points are recomputed from the start, stop and
                    // count just loaded.
                    UpdateFrequencies();
                }
                // Consumes the end tag of the settings element, leaving the reader after it.
                reader.ReadEndElement();
            }

            #region String to element conversion

            /// <summary>
            /// Converts a string to the corresponding sweep mode (Linear or Logarithmic).
            /// </summary>
            /// <param name="mode">String that specifies the sweep mode.</param>
            /// <returns>Corresponding sweep mode.</returns>
            public static SweepMode XmlReadSweepModeFromString(string mode)
            {
                // Matches the names that Enum.ToString writes in WriteToXML. The match is
                // case-sensitive, and any other text throws XmlException.
                switch (mode)
                {
                    case "Linear":
                        return SweepMode.Linear;
                    case "Logarithmic":
                        return SweepMode.Logarithmic;
                    default:
                        break;
                }
                throw new XmlException("Wrong sweep mode string.");
            }

            /// <summary>
            /// Converts a string to the corresponding toggle mode (Disabled, Enabled or Triggered).
            /// </summary>
            /// <param name="mode">String that specifies the toggle mode.</param>
            /// <returns>Corresponding toggle mode.</returns>
            public static ToggleMode XmlReadToggleModeFromString(string mode)
            {
                // Accepts only Disabled, Enabled or Triggered, which must match exactly. Anything
                // else throws XmlException.
                switch (mode)
                {
                    case "Disabled":
                        return ToggleMode.Disabled;
                    case "Enabled":
                        return ToggleMode.Enabled;
                    case "Triggered":
                        return ToggleMode.Triggered;
                    default:
                        break;
                }
                throw new XmlException("Wrong toggle mode string.");
            }

            /// <summary>
            /// Converts a string to the corresponding task type mode (Gain, Impedance or Both).
            /// </summary>
            /// <param name="type">Specifies the task type mode.</param>
            /// <returns>Corresponding task type mode.</returns>
            public static MeasTaskType XmlReadMeasTaskTypeFromString(string type)
            {
                // Accepts Gain, Impedance, Both or Other as written by ToString. Any other text
                // throws XmlException.
                switch (type)
                {
                    case "Gain":
                        return MeasTaskType.Gain;
                    case "Impedance":
                        return MeasTaskType.Impedance;
                    case "Both":
                        return MeasTaskType.Both;
                    case "Other":
                        return MeasTaskType.Other;
                }
                throw new XmlException("Wrong meas task type string.");
            }

            /// <summary>
            /// Accepts the four averaging type names written for the two traces. Any other text
            /// throws XmlException.
            /// </summary>
            public static AVGType XmlReadAVGTypeFromString(string type)
            {
                switch (type)
                {
                    case "DATA":
                        return AVGType.DATA;
                    case "MIN":
                        return AVGType.MIN;
                    case "MAX":
                        return AVGType.MAX;
                    case "AVG":
                        return AVGType.AVG;
                }
                throw new XmlException("Wrong meas task type string.");
            }

            /// <summary>
            /// Converts a string to the corresponding connection setup switch mode (Standard, WiredComponents or SMDComponents).
            /// </summary>
            /// <param name="type">Specifies the connection setup switch mode.</param>
            /// <returns>Corresponding connection setup switch mode.</returns>
            public static ConnectionSetup XmlReadConnectionSetupSwitchFromString(string type)
            {
                // Accepts only Standard, WiredComponents or SMDComponents. Anything else throws
                // XmlException.
                switch (type)
                {
                    case "Standard":
                        return ConnectionSetup.Standard;
                    case "WiredComponents":
                        return ConnectionSetup.WiredComponents;
                    case "SMDComponents":
                        return ConnectionSetup.SMDComponents;
                }
                throw new XmlException("Wrong connection setup type string.");
            }
            #endregion
            #endregion

            #region IXMLCalibrationSerialization

            /// <summary>
            /// Writes only the sweep mode, start, stop and point count, the fields that
            /// LoadCalibrationFromXML expects in this order.
            /// </summary>
            public override void WriteCalibrationToXML(XmlWriter writer, Velteto.BodeAnalyzer.BodeLibrary.Enumerations.CalibrationType type)
            {
                WriteXMLStart(writer);

                // Sweep mode: Linear/Logarithmic
                writer.WriteElementString(Constants.xmlSweepMode, m_eSweepMode.Value.ToString());
                // Start frequency
                writer.WriteElementString(Constants.xmlStartFreq, XmlConvert.ToString(m_lfStartFrequency.Value));
                // Stop frequency
                writer.WriteElementString(Constants.xmlStopFreq, XmlConvert.ToString(m_lfStopFrequency.Value));
                // Frequency count
                writer.WriteElementString(Constants.xmlFreqCount, XmlConvert.ToString(m_FrequencyCount.Value));

                WriteXMLEnd(writer);
            }

            /// <summary>
            /// Loads from XML.
            /// </summary>
            /// <param name="reader">The reader.</param>
            public override void LoadCalibrationFromXML(XmlReader reader, Velteto.BodeAnalyzer.BodeLibrary.Enumerations.CalibrationType type)
            {
                // Reads the four calibration fields in order without storing them, so these
                // settings stay unchanged. An unknown sweep mode or a malformed number still
                // throws. Afterwards the reader is positioned past the settings element.
                if (!reader.IsStartElement(Constants.xmlTestSettings))
                {
                    throw new XmlException(Resources.ExceptionXMLWrongStartTestSettings + Resources.ExceptionXMLAbortReading);
                }

                reader.ReadStartElement();
                XmlReadSweepModeFromString(reader.ReadElementContentAsString());
                // StartFrequency
                reader.ReadElementContentAsDouble();
                // StopFrequency
                reader.ReadElementContentAsDouble();
                // Frequency count
                reader.ReadElementContentAsInt();
                reader.ReadEndElement();
            }

            #endregion
        }
    }
}
