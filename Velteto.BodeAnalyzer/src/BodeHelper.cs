using System;
using System.Linq;
using System.Security;
using System.Security.Cryptography;
using System.IO;
using System.Xml;

namespace Velteto.BodeAnalyzer
{
    /// <summary>
    /// Static helpers that read the chart grid colour, automation settings from the ai
    /// configuration file and the phase margin choice, plus array trimming and frequency-to-index
    /// mapping.
    /// </summary>
    public class BodeHelper
    {

        /// <summary>
        /// Gets the grid line colour
        /// </summary>
        public static System.Drawing.Color GridLineColor
        {
            get
            {
                // Light grey is returned whenever the setting is missing, unparsable or throws
                // while being read.
                System.Drawing.Color defColour = System.Drawing.Color.FromArgb(224, 224, 224);    // the default, if for whatever reason we fail
                try
                {
                    string colStr = Velteto.BodeAnalyzer.Properties.Settings.Default.ChartGridLineColor;
                    
                    System.Drawing.Color cellCol = GetColorFromString(colStr, defColour);

                    // GetColorFromString signals a failure with Color.Empty, so that value is
                    // turned back into the default here.
                    if (cellCol == System.Drawing.Color.Empty)
                        return defColour;

                    return cellCol;
                }
                catch
                {
                    return defColour;
                }
            }
        }

        /// <summary>
        /// get the color from the string.
        /// Format of the string assumed to be [R];[G];[B]
        /// where [R] : red value
        /// [G] : green value
        /// [B] : blue value
        /// 
        /// Each assumed to be a interger between 0 and 255
        /// </summary>
        /// <param name="col"></param>
        /// <param name="defaultColour"></param>
        /// <returns></returns>
        private static System.Drawing.Color GetColorFromString(string col, System.Drawing.Color defaultColour)
        {
            try
            {
                // Fewer than three parts makes split[1] or split[2] throw, which the catch turns
                // into Color.Empty; parts after the third are ignored.
                string[] split = col.Split(new string[] { ";" }, StringSplitOptions.None);

                int red = 0, blue = 0, green = 0;

                // A part that is not an integer takes the matching channel of the default, so
                // "255;x;0" gives 255;224;0 with the grey default.
                if (!int.TryParse(split[0], out red))
                    red = defaultColour.R;

                if (!int.TryParse(split[1], out green))
                    green = defaultColour.G;

                if (!int.TryParse(split[2], out blue))
                    blue = defaultColour.B;

                // FromArgb throws for any value outside 0 to 255, for example "300;0;0", and the
                // catch below then returns Color.Empty.
                return System.Drawing.Color.FromArgb(red, green, blue);

            }
            catch
            {
                return System.Drawing.Color.Empty;
            }
        }

        /// <summary>
        /// Remove items from an array where the starting index and the count are specfied.
        /// Items previously stored up to the start item up to the start item, count number
        /// of items are removed. Items after the last index are moved to proper
        /// indexes.
        /// The array sent in will be modified with the items removed.
        /// </summary>
        /// <param name="startIndex">starting index</param>
        /// <param name="count">no of items to be deleted/removed from the passed array</param>
        /// <param name="array">original array. Note that this array will be modified.</param>
        /// <returns>true / false</returns>
        public static bool RemoveRange(int startIndex, int count, ref double[] array)
        {
            // A null array is not checked and throws when its length is read.
            if (startIndex < 0 || count < 0)
                return false;

            int start = startIndex;
            // The end index is clamped to the last element, so a count that runs past the end
            // removes only up to the last item.
            int end = (array.GetLength(0) - 1 > (startIndex + (count - 1))) ? startIndex + (count - 1): (array.GetLength(0) - 1);

            // At least two elements must remain; with 10 items, removing 9 or 10 returns false and
            // leaves the array untouched. With count 0, end is start - 1 and nothing is removed.
            if (end - start + 1 > (array.GetLength(0) - 2))
                return false;

            int itemsToBeRemoved = end - start + 1;

            // A new, shorter array is built and assigned through ref, so the caller's variable
            // points to it; other references to the old array still see all items.
            double[] workingArray = new double[array.GetLength(0) - itemsToBeRemoved];

            int k = 0;
            for (int i = 0; i < array.GetLength(0); i++)
            {
                // Items before start and after end keep their order; the clamped range in between
                // is skipped. Removing 3 items at index 2 from 10 keeps indexes 0, 1 and 5 to 9.
                if (i < start) 
                    workingArray[k++] = array[i];
                else if (i > end)
                    workingArray[k++] = array[i];
            }

            //copy back to the actual passed array
            array = workingArray;

            return true;
        }

        /// <summary>
        /// Reads the lower frequency boundary from the BodeAIConfig.xml 
        /// in the common configuration directory.
        /// If the setting is not found it returns 10.
        /// </summary>
        public static double AutomationInterfaceFmin
        {
            get
            {
                // Returned when no matching setting exists in the file.
                double dFmin = 10.0; //Just to have something
                string fileXml = UserAppPathForAIConfig + UserAppAIConfigName;

                
                try
                {
                    System.Xml.XPath.XPathDocument doc = new System.Xml.XPath.XPathDocument(fileXml);
                    System.Xml.XPath.XPathNavigator xmlSettings = doc.CreateNavigator();
                    System.Xml.XPath.XPathExpression expression;
                    // Every matching value node is visited, so the last one wins; a value that
                    // does not parse keeps the value before it.
                    expression = xmlSettings.Compile(@"//setting[@name='AutomationMeasurementStartFrequency']/value");
                    System.Xml.XPath.XPathNodeIterator iterator = xmlSettings.Select(expression);
                    try 
                    {
                        while (iterator.MoveNext())
                        {
                            string AttributeValue = iterator.Current.Value.ToString();
                            // The file is read with "." as the decimal separator on every machine.
                            double value;
                            if (double.TryParse(AttributeValue, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value))
                                dFmin = value;
                        }
                        return dFmin;
                    }
                    catch(Exception ex) 
                    { 
                        throw;
                    }
                }
                catch (Exception exp)
                {
                    // A missing or malformed file is not defaulted here; the exception reaches the
                    // caller.
                    throw;
                }
            }
        }

        /// <summary>
        /// Gets the integral method delay multiplier from the ai configuration file
        /// at path //Internals//IntegrationFilter//IntMethodDelayMultiplier
        /// </summary>
        public static int AutomationInterfaceIntMethodDelayMultiplier
        {
            get
            {
                string AIConfigNode = @"//Internals//IntegrationFilter//IntMethodDelayMultiplier";
                string fileXml = UserAppPathForAIConfig + UserAppAIConfigName;

                // Gives 0 when the node is absent and throws when the file cannot be read or the
                // value is not an integer.
                return GetIntValueFromXml(AIConfigNode, fileXml);
            }
        }

        /// <summary>
        /// Gets the frequency from which the integral method delay is ignored, from the ai configuration file
        /// at path //Internals//IntegrationFilter//IntMethodDelayIgnoreFrequencysFrom
        /// </summary>
        public static double AutomationInterfaceIntMethodDelayIgnoreFrequencysFrom
        {
            get
            {
                string AIConfigNode = @"//Internals//IntegrationFilter//IntMethodDelayIgnoreFrequencysFrom";
                string fileXml = UserAppPathForAIConfig + UserAppAIConfigName;

                // Read as an integer and widened to double, so a fractional value in the file
                // throws instead of being read.
                return GetIntValueFromXml(AIConfigNode, fileXml);
            }
        }


        /// <summary>
        /// Gets the integral method delay number of points from the ai configuration file
        /// at path //Internals//IntegrationFilter//IntMethodDelayNumberOfPoints
        /// </summary>
        public static int AutomationInterfaceIntMethodDelayNumberOfPoints
        {
            get
            {
                string AIConfigNode = @"//Internals//IntegrationFilter//IntMethodDelayNumberOfPoints";
                string fileXml = UserAppPathForAIConfig + UserAppAIConfigName;

                return GetIntValueFromXml(AIConfigNode, fileXml);
            }
        }

        /// <summary>
        /// Returns the first node matched by xPath as an integer, or 0 if nothing matches. Load,
        /// XPath and conversion errors are passed on to the caller.
        /// </summary>
        public static int GetIntValueFromXml(string xPath, string file)
        {
            try
            {
                int value = 0;
                System.Xml.XPath.XPathDocument doc = new System.Xml.XPath.XPathDocument(file);
                System.Xml.XPath.XPathNavigator xnav = doc.CreateNavigator();
                System.Xml.XPath.XPathExpression expression;
                expression = xnav.Compile(xPath);
                System.Xml.XPath.XPathNodeIterator iterator = xnav.Select(expression);

                while (iterator.MoveNext())
                {
                    //Read only first occurance. Hence break. 
                    value = iterator.Current.ValueAsInt;
                    break;
                }

                return value;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Same as GetIntValueFromXml but converts the first match to double; 0 if nothing matches.
        /// </summary>
        public static double GetDoubleValueFromXml(string xPath, string file)
        {
            try
            {
                double value = 0;
                System.Xml.XPath.XPathDocument doc = new System.Xml.XPath.XPathDocument(file);
                System.Xml.XPath.XPathNavigator xnav = doc.CreateNavigator();
                System.Xml.XPath.XPathExpression expression;
                expression = xnav.Compile(xPath);
                System.Xml.XPath.XPathNodeIterator iterator = xnav.Select(expression);

                while (iterator.MoveNext())
                {
                    //Read only first occurance. Hence break. 
                    value = iterator.Current.ValueAsDouble;
                    break;
                }

                return value;
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Reads the testing/dll delay running from the BodeAIConfig.xml 
        /// in the common configuration directory.
        /// If unable to read from file or file fetched not available it returns false;
        /// </summary>
        public static bool AutomationInterfaceTesting
        {
            get
            {
                string fileXml = UserAppPathForAIConfig + UserAppAIConfigName;
                
                // Defaults to false; unlike the other readers, any failure here is swallowed and
                // yields false.
                bool dTesting = false;

                bool result = dTesting;

                try
                {
                    System.Xml.XPath.XPathDocument doc = new System.Xml.XPath.XPathDocument(fileXml);
                    System.Xml.XPath.XPathNavigator xmlSettings = doc.CreateNavigator();
                    System.Xml.XPath.XPathExpression expression;
                    expression = xmlSettings.Compile(@"//userSettings//Testing");
                    System.Xml.XPath.XPathNodeIterator iterator = xmlSettings.Select(expression);
                    try 
                    {
                        while (iterator.MoveNext())
                        {
                            string AttributeValue = iterator.Current.Value.ToString();
                            // A value other than "true" or "false" sets dTesting to false; with
                            // several matches the last one wins.
                            bool.TryParse(AttributeValue, out dTesting);
                        }
                        return dTesting;
                    }
                    catch(Exception ex) 
                    { 
                        return result;
                    }
                }
                catch (Exception exp)
                {
                    return result;
                }
            }
        }

        /// <summary>
        /// Reads from the ai configuration file whether the timer resolution should be changed
        /// (true if the setting is not found).
        /// </summary>
        public static bool AutomationInterfaceChangeTimerResolution
        {
            get
            {
                string fileXml = UserAppPathForAIConfig + UserAppAIConfigName;

                // True is the default when no matching node exists; load errors are still thrown.
                bool changeTimeResolution = true;
                try
                {
                    System.Xml.XPath.XPathDocument doc = new System.Xml.XPath.XPathDocument(fileXml);
                    System.Xml.XPath.XPathNavigator xmlSettings = doc.CreateNavigator();
                    System.Xml.XPath.XPathExpression expression;
                    expression = xmlSettings.Compile(@"//Internals//Timer//ChangeTimerResolution");
                    System.Xml.XPath.XPathNodeIterator iterator = xmlSettings.Select(expression);
                    try
                    {
                        while (iterator.MoveNext())
                        {
                            string AttributeValue = iterator.Current.Value.ToString();
                            // An unparsable value turns the result to false, not to the true
                            // default.
                            bool.TryParse(AttributeValue, out changeTimeResolution);
                        }
                        return changeTimeResolution;
                    }
                    catch (Exception ex)
                    {
                        throw;
                    }
                }
                catch (Exception exp)
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Determines whether bode analyzer should use the default startup range (true),
        /// or if it should use the one that was saved last time (when in AI mode, else default).
        /// </summary>
        public static bool AutomationInterfaceUseDefaultRange(string path)
        {
            // This reader takes the document path from the caller instead of the ai configuration
            // file.
            string fileXml = path;

            bool useDefaultRangeOnStartup = true;
            try
            {
                System.Xml.XPath.XPathDocument doc = new System.Xml.XPath.XPathDocument(fileXml);
                System.Xml.XPath.XPathNavigator xmlSettings = doc.CreateNavigator();
                System.Xml.XPath.XPathExpression expression;
                expression = xmlSettings.Compile(@"//BodeDocument//BodeOptions//Measurement//Range");
                System.Xml.XPath.XPathNodeIterator iterator = xmlSettings.Select(expression);
                
                XmlNamespaceManager ns = new XmlNamespaceManager(xmlSettings.NameTable);
                
                while (iterator.MoveNext())
                {
                    // A Range element without this attribute gives an empty string, and bool.Parse
                    // then throws; with several Range elements the last one decides.
                    string AttributeValue = iterator.Current.GetAttribute("DefaultRange10Hz", ns.DefaultNamespace);
                    useDefaultRangeOnStartup = bool.Parse(AttributeValue);
                }
                return useDefaultRangeOnStartup;
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        #region Private Methods
        
        /// <summary>
        ///  Gets the Settings Path.
        /// </summary>
        private static string UserAppPathForAIConfig
        {
            get
            {
                // The ai configuration file is always looked up in the common configuration
                // directory, joined to the file name without a separator, so that path is expected
                // to end with one.
                return  BodeCommon.BodeVersion.ConfigPathCommon();
            }
        }

        /// <summary>
        ///  Gets the Settings Filename.
        /// </summary>
        public static string UserAppAIConfigName
        {
            get
            {
                return @"BodeAIConfig.xml";
            }
        }

        /// <summary>
        /// Gets the frequency / meas point array index at which the passed in frequency will
        /// occur in the frequency response array
        /// </summary>
        /// <param name="frequency"></param>
        /// <returns></returns>
        public static int GetFrequencyIndex(double frequency, int numberOfPoints,
            double startFrequency, double stopFrequency, bool isLogarithmic)
        {
            // Returned for frequencies outside start to stop, which cannot be told apart from a
            // frequency at the start.
            int index = 0;

            if (startFrequency <= frequency && stopFrequency >= frequency)
            {
                double margin = 0;
                if (isLogarithmic)
                {
                    double lowFreq = Math.Log10(startFrequency);
                    double highFreq = Math.Log10(stopFrequency);
                    double freq = Math.Log10(frequency);
                    // Steps are equal in log10 space. For 10 Hz to 100 kHz over 400 points, one
                    // step is 4 / 400 = 0.01 decade, so 1 kHz maps to (3 - 1) / 0.01 = 200.
                    margin = (highFreq - lowFreq) / numberOfPoints;
                    // The cast truncates toward zero, so a frequency between two points maps to
                    // the lower one; the stop frequency itself maps to numberOfPoints.
                    index = (int)((freq - lowFreq) / margin);
                }
                else
                {
                    // Linear steps; for 0 to 1000 Hz over 100 points one step is 10 Hz, so 255 Hz
                    // maps to index 25.
                    margin = (stopFrequency - startFrequency) / numberOfPoints;
                    double diff = frequency - startFrequency;
                    diff = diff / margin;
                    index = (int)((frequency - startFrequency) / margin);
                }
            }

            return index;
        }

        /// <summary>
        /// Gets the phase margin type (A or B) that is to be used for calculations.
        /// </summary>
        public static BodeCommon.PhaseMargin.PhaseMargin PhaseMargin
        {
            get
            {
                try
                {
                    // The stored setting is cast straight to the enum; an undefined number is not
                    // caught here and comes back as that raw value.
                    return (BodeCommon.PhaseMargin.PhaseMargin)Properties.Settings.Default.PhaseMarginC1Method;
                }
                catch
                {
                    // Method A is used if the setting cannot be read.
                    return BodeCommon.PhaseMargin.PhaseMargin.A;
                }
            }
        }
      
        #endregion

        

    }
}
