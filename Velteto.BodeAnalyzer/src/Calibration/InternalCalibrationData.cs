/*
 * Holds one device's internal calibration tables as complex arrays keyed by name, plus the AF/RF
 * DC parts keyed by name, and writes them to and reads them from one XML element. The constructor
 * derives three frequency grids from the clamped device range and fills every table with neutral
 * values of matching length. The first grid is logarithmic at five points per decade over the
 * whole range; the 2k and 6k tables share one linear grid of six points over the part of the AF/RF
 * switch band inside that range. The properties hand out the table arrays themselves, and
 * LoadFromXML copies file data into those same arrays, but only after the whole file passes its
 * checks. isFileDataAvailable compares the file header with the selected device's serial number
 * and the range, to decide whether that file can be loaded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Velteto.BodeAnalyzer.BodeCommon;
using Velteto.BodeAnalyzer.Helper;

namespace Velteto.BodeAnalyzer.Calibration
{
    /// <summary>
    /// The data of the internal (self) calibration of one device: the calibration frequencies
    /// and, per intermediate frequency (1 kHz over the whole range, 2 kHz and 6 kHz over the
    /// AF/RF switch band), the gain ratios of the internal thru and the ratios K1 (open), K2
    /// (short) and K3 (load) of the internal impedance references, plus the DC parts of the AF/RF
    /// integration. The Calibrator measures the tables and keeps them in a file per device
    /// (BodeVersion.InternalCalibrationFileLocation), which is read back at the next start.
    /// </summary>
    public class InternalCalibrationData : ICustomXMLSerializable
    {
        /// <summary>
        /// Thrown by LoadFromXML when the file holds a value that is not a finite number or zero.
        /// </summary>
        public class NotFiniteNumberOrZeroException : Exception
        {
            public NotFiniteNumberOrZeroException(string message)
                : base(message)
            {
            }
        }

        /// <summary>
        /// Density of the grid for the TableNames1k tables: one point per fifth of a decade.
        /// </summary>
        private const int PointsPerDecade = 5;
        /// <summary>
        /// Number of points over the switch band for the TableNames2k and TableNames6k tables.
        /// </summary>
        private const int SwitchBandPoints = 6;

        private const string xmlRoot = "InternalCalibration";
        private const string xmlTable = "Table";
        private const string xmlPoint = "P";
        private const string xmlName = "Name";

        private readonly BodeApplication mApp;
        private readonly double mFmin;
        private readonly double mFmax;
        private readonly int mEta;

        private readonly double[] mFrequencies;
        private readonly double[] m2kZFrequencies;
        /// <summary>
        /// The same array as m2kZFrequencies (see the constructor), so the two grids are always
        /// identical.
        /// </summary>
        private readonly double[] m6kZFrequencies;

        /// <summary>
        /// Maps each table name to its values. Every array keeps the length set by the constructor,
        /// which LoadFromXML enforces, so WriteTables can index the grid with the table index.
        /// </summary>
        private readonly Dictionary<string, Complex[]> mTables = new Dictionary<string, Complex[]>();
        private readonly Dictionary<string, double> mDCParts = new Dictionary<string, double>();

        /// <summary>
        /// MinValue until SetLastUpdateTimeToNow or LoadFromXML sets it.
        /// </summary>
        private DateTime mLastUpdateTime = DateTime.MinValue;
        /// <summary>
        /// volatile, so a thread reading the flag sees the value another thread last wrote without
        /// a lock.
        /// </summary>
        private volatile bool mCalibrationInProgress;

        /// <summary>
        /// Each set holds four tables on one grid: gain, then K1, K2 and K3. The K prefix chooses
        /// the neutral value in NeutralTable.
        /// </summary>
        private static readonly string[] TableNames1k = { "InternalGainCalibration", "K1Internal", "K2Internal", "K3Internal" };
        private static readonly string[] TableNames2k = { "Internal2kZFGainCalibration", "K1Internal2kZF", "K2Internal2kZF", "K3Internal2kZF" };
        private static readonly string[] TableNames6k = { "Internal6kZFGainCalibration", "K1Internal6kZF", "K2Internal6kZF", "K3Internal6kZF" };
        private static readonly string[] DCPartNames =
        {
            "AFIntDCPartCH1DB0", "AFIntDCPartCH2DB0", "RFIntDCPartCH1DB0", "RFIntDCPartCH2DB0",
            "AFIntDCPartCH1DB10", "AFIntDCPartCH2DB10", "RFIntDCPartCH1DB10", "RFIntDCPartCH2DB10",
            "AFIntDCPartCH1DB20", "AFIntDCPartCH2DB20", "RFIntDCPartCH1DB20", "RFIntDCPartCH2DB20",
            "AFIntDCPartCH1DB30", "AFIntDCPartCH2DB30", "RFIntDCPartCH1DB30", "RFIntDCPartCH2DB30",
            "AFIntDCPartCH1DB40", "AFIntDCPartCH2DB40", "RFIntDCPartCH1DB40", "RFIntDCPartCH2DB40"
        };

        /// <param name="app">The application (its selected device gives the serial number).</param>
        /// <param name="fmin">The device's lowest frequency in Hz.</param>
        /// <param name="fmax">The device's highest frequency in Hz.</param>
        /// <param name="eta">The AF/RF switch factor of the device type.</param>
        public InternalCalibrationData(BodeApplication app, double fmin, double fmax, int eta)
        {
            mApp = app;
            // Kept at 1 Hz or more, because LogFrequencies divides by fmin and takes the log of
            // the ratio. mFmax is then kept at or above mFmin, so the ratio is at least 1. These
            // clamped values are what the file header stores and compares.
            mFmin = Math.Max(1.0, fmin);
            mFmax = Math.Max(mFmin, fmax);
            mEta = eta;

            mFrequencies = LogFrequencies(mFmin, mFmax, PointsPerDecade);
            // The switch band cut down to the device range. With no overlap, LinFrequencies
            // returns a single point at bandStart, so each 2k and 6k table has one entry.
            double bandStart = Math.Max(mFmin, Calibrator.RF_AF_SWITCH_START_FREQUENCY);
            double bandStop = Math.Min(mFmax, Calibrator.RF_AF_SWITCH_STOP_FREQUENCY);
            m2kZFrequencies = LinFrequencies(bandStart, bandStop, SwitchBandPoints);
            m6kZFrequencies = m2kZFrequencies;

            foreach (string n in TableNames1k)
                mTables[n] = NeutralTable(n, mFrequencies.Length);
            foreach (string n in TableNames2k)
                mTables[n] = NeutralTable(n, m2kZFrequencies.Length);
            foreach (string n in TableNames6k)
                mTables[n] = NeutralTable(n, m6kZFrequencies.Length);
            foreach (string n in DCPartNames)
                mDCParts[n] = 0.0;
        }

        /// <summary>
        /// Logarithmic points from fmin to fmax with the given density, both ends included.
        /// </summary>
        private static double[] LogFrequencies(double fmin, double fmax, int perDecade)
        {
            // Example: 10 Hz to 1 MHz is 5 decades; 5 × 5 = 25, plus 1 gives 26 points a fifth of
            // a decade apart (10, 15.849, 25.119, ...). When fmin equals fmax the count is forced
            // to 2, and both points are equal.
            int count = Math.Max(2, (int)Math.Ceiling(Math.Log10(fmax / fmin) * perDecade) + 1);
            double[] f = new double[count];
            double step = Math.Log10(fmax / fmin) / (count - 1);
            for (int i = 0; i < count; i++)
                f[i] = Math.Round(fmin * Math.Pow(10.0, step * i), 3);
            f[0] = fmin;
            f[count - 1] = fmax;
            return f;
        }

        private static double[] LinFrequencies(double start, double stop, int count)
        {
            // An empty or one-point band gives a single entry at start. Otherwise count points are
            // evenly spaced with both ends included; e.g. start 100, stop 600 and count 6 give
            // 100, 200, ..., 600.
            if (stop <= start)
                return new double[] { start };
            double[] f = new double[count];
            for (int i = 0; i < count; i++)
                f[i] = Math.Round(start + (stop - start) * i / (count - 1), 3);
            return f;
        }

        /// <summary>
        /// The ratios of an ideal device: thru 1, open 1, short -1, load (almost) 0.
        /// </summary>
        private static Complex[] NeutralTable(string name, int length)
        {
            Complex value;
            // A tiny non-zero K3 keeps neutral tables loadable, since LoadFromXML rejects points
            // whose real and imaginary parts are both zero. Gain tables fall through to the last
            // branch, value 1.
            if (name.StartsWith("K1"))
                value = new Complex(1.0, 0.0);
            else if (name.StartsWith("K2"))
                value = new Complex(-1.0, 0.0);
            else if (name.StartsWith("K3"))
                value = new Complex(1e-6, 0.0);
            else
                value = new Complex(1.0, 0.0);
            Complex[] t = new Complex[length];
            for (int i = 0; i < length; i++)
                t[i] = value;
            return t;
        }

        #region Frequencies and tables

        public int InternalFrequencyCount
        {
            get { return mFrequencies.Length; }
        }

        public double[] InternalFrequencies
        {
            get { return mFrequencies; }
        }

        public double[] Internal2kZFrequencies
        {
            get { return m2kZFrequencies; }
        }

        public double[] Internal6kZFrequencies
        {
            get { return m6kZFrequencies; }
        }

        /// <summary>
        /// These getters return the live arrays, not copies, so writes through them change what
        /// WriteToXML saves.
        /// </summary>
        public Complex[] InternalGainCalibration { get { return mTables["InternalGainCalibration"]; } }
        public Complex[] Internal2kZFGainCalibration { get { return mTables["Internal2kZFGainCalibration"]; } }
        public Complex[] Internal6kZFGainCalibration { get { return mTables["Internal6kZFGainCalibration"]; } }
        public Complex[] K1Internal { get { return mTables["K1Internal"]; } }
        public Complex[] K2Internal { get { return mTables["K2Internal"]; } }
        public Complex[] K3Internal { get { return mTables["K3Internal"]; } }
        public Complex[] K1Internal2kZF { get { return mTables["K1Internal2kZF"]; } }
        public Complex[] K2Internal2kZF { get { return mTables["K2Internal2kZF"]; } }
        public Complex[] K3Internal2kZF { get { return mTables["K3Internal2kZF"]; } }
        public Complex[] K1Internal6kZF { get { return mTables["K1Internal6kZF"]; } }
        public Complex[] K2Internal6kZF { get { return mTables["K2Internal6kZF"]; } }
        public Complex[] K3Internal6kZF { get { return mTables["K3Internal6kZF"]; } }

        #endregion

        #region DC parts of the AF/RF integration

        /// <summary>
        /// Each DC part is 0.0 until it is set or loaded from the file.
        /// </summary>
        public double AFIntDCPartCH1DB0 { get { return mDCParts["AFIntDCPartCH1DB0"]; } set { mDCParts["AFIntDCPartCH1DB0"] = value; } }
        public double AFIntDCPartCH2DB0 { get { return mDCParts["AFIntDCPartCH2DB0"]; } set { mDCParts["AFIntDCPartCH2DB0"] = value; } }
        public double RFIntDCPartCH1DB0 { get { return mDCParts["RFIntDCPartCH1DB0"]; } set { mDCParts["RFIntDCPartCH1DB0"] = value; } }
        public double RFIntDCPartCH2DB0 { get { return mDCParts["RFIntDCPartCH2DB0"]; } set { mDCParts["RFIntDCPartCH2DB0"] = value; } }
        public double AFIntDCPartCH1DB10 { get { return mDCParts["AFIntDCPartCH1DB10"]; } set { mDCParts["AFIntDCPartCH1DB10"] = value; } }
        public double AFIntDCPartCH2DB10 { get { return mDCParts["AFIntDCPartCH2DB10"]; } set { mDCParts["AFIntDCPartCH2DB10"] = value; } }
        public double RFIntDCPartCH1DB10 { get { return mDCParts["RFIntDCPartCH1DB10"]; } set { mDCParts["RFIntDCPartCH1DB10"] = value; } }
        public double RFIntDCPartCH2DB10 { get { return mDCParts["RFIntDCPartCH2DB10"]; } set { mDCParts["RFIntDCPartCH2DB10"] = value; } }
        public double AFIntDCPartCH1DB20 { get { return mDCParts["AFIntDCPartCH1DB20"]; } set { mDCParts["AFIntDCPartCH1DB20"] = value; } }
        public double AFIntDCPartCH2DB20 { get { return mDCParts["AFIntDCPartCH2DB20"]; } set { mDCParts["AFIntDCPartCH2DB20"] = value; } }
        public double RFIntDCPartCH1DB20 { get { return mDCParts["RFIntDCPartCH1DB20"]; } set { mDCParts["RFIntDCPartCH1DB20"] = value; } }
        public double RFIntDCPartCH2DB20 { get { return mDCParts["RFIntDCPartCH2DB20"]; } set { mDCParts["RFIntDCPartCH2DB20"] = value; } }
        public double AFIntDCPartCH1DB30 { get { return mDCParts["AFIntDCPartCH1DB30"]; } set { mDCParts["AFIntDCPartCH1DB30"] = value; } }
        public double AFIntDCPartCH2DB30 { get { return mDCParts["AFIntDCPartCH2DB30"]; } set { mDCParts["AFIntDCPartCH2DB30"] = value; } }
        public double RFIntDCPartCH1DB30 { get { return mDCParts["RFIntDCPartCH1DB30"]; } set { mDCParts["RFIntDCPartCH1DB30"] = value; } }
        public double RFIntDCPartCH2DB30 { get { return mDCParts["RFIntDCPartCH2DB30"]; } set { mDCParts["RFIntDCPartCH2DB30"] = value; } }
        public double AFIntDCPartCH1DB40 { get { return mDCParts["AFIntDCPartCH1DB40"]; } set { mDCParts["AFIntDCPartCH1DB40"] = value; } }
        public double AFIntDCPartCH2DB40 { get { return mDCParts["AFIntDCPartCH2DB40"]; } set { mDCParts["AFIntDCPartCH2DB40"] = value; } }
        public double RFIntDCPartCH1DB40 { get { return mDCParts["RFIntDCPartCH1DB40"]; } set { mDCParts["RFIntDCPartCH1DB40"] = value; } }
        public double RFIntDCPartCH2DB40 { get { return mDCParts["RFIntDCPartCH2DB40"]; } set { mDCParts["RFIntDCPartCH2DB40"] = value; } }

        #endregion

        #region File

        private string SerialNumber
        {
            get
            {
                // Without an application, a document or a selected device, the serial number falls
                // back to an empty string.
                if (mApp != null && mApp.Document != null && mApp.Document.SelectedDevice != null)
                    return mApp.Document.SelectedDevice.SerialNumber;
                return string.Empty;
            }
        }

        /// <summary>
        /// The full path of the device's internal calibration file.
        /// </summary>
        public string FileLocation
        {
            get { return BodeVersion.InternalCalibrationFileLocation(SerialNumber); }
        }

        public string FileName
        {
            get { return Path.GetFileName(FileLocation); }
        }

        /// <summary>
        /// The time of the last complete internal calibration (measured or read from the file).
        /// </summary>
        public DateTime LastUpdateTime
        {
            get { return mLastUpdateTime; }
        }

        public void SetLastUpdateTimeToNow()
        {
            mLastUpdateTime = DateTime.Now;
        }

        public bool CalibrationInProgress
        {
            get { return mCalibrationInProgress; }
            set { mCalibrationInProgress = value; }
        }

        /// <summary>
        /// Tells whether the device's calibration file exists and belongs to this device: its
        /// serial number and frequency range must match. The file is its own database, so
        /// dbExists tells whether its header could be read.
        /// </summary>
        /// <returns>true if the file can be used instead of a new calibration.</returns>
        public bool isFileDataAvailable(out bool calFileExists, out bool dbExists, out string serial, out double fmin, out double fmax)
        {
            // Outputs start at not-found values (-1 for the range), so every early return leaves
            // them defined.
            serial = string.Empty;
            fmin = -1;
            fmax = -1;
            dbExists = false;
            string file = FileLocation;
            calFileExists = File.Exists(file);
            if (!calFileExists)
                return false;
            try
            {
                XmlReaderSettings set = new XmlReaderSettings();
                set.IgnoreComments = true;
                set.IgnoreWhitespace = true;
                // Only the root start tag is read; its attributes form the header.
                using (XmlReader rd = XmlReader.Create(file, set))
                {
                    rd.MoveToContent();
                    if (!rd.IsStartElement(xmlRoot))
                        return false;
                    serial = rd.GetAttribute("Serial") ?? string.Empty;
                    fmin = XmlConvert.ToDouble(rd.GetAttribute("Fmin"));
                    fmax = XmlConvert.ToDouble(rd.GetAttribute("Fmax"));
                    dbExists = true;
                }
            }
            catch (Exception)
            {
                return false;
            }
            // Exact comparison: the header must hold the same clamped mFmin and mFmax that
            // WriteToXML writes, so a device with another range calibrates anew. dbExists can be
            // true while this returns false.
            return serial == SerialNumber && fmin == mFmin && fmax == mFmax;
        }

        /// <summary>
        /// Root attributes carry the header that isFileDataAvailable checks (Serial, Fmin, Fmax),
        /// plus Eta, LastUpdate and every DC part; the tables follow as child elements.
        /// </summary>
        public void WriteToXML(XmlWriter writer)
        {
            writer.WriteStartElement(xmlRoot);
            writer.WriteAttributeString("Serial", SerialNumber);
            writer.WriteAttributeString("Fmin", XmlConvert.ToString(mFmin));
            writer.WriteAttributeString("Fmax", XmlConvert.ToString(mFmax));
            writer.WriteAttributeString("Eta", XmlConvert.ToString(mEta));
            // Round-trip kind keeps the DateTime's Kind, so LoadFromXML reads back the same value.
            writer.WriteAttributeString("LastUpdate", XmlConvert.ToString(mLastUpdateTime, XmlDateTimeSerializationMode.RoundtripKind));
            foreach (string n in DCPartNames)
                writer.WriteAttributeString(n, XmlConvert.ToString(mDCParts[n]));

            // Each grid is written with its own tables. LoadFromXML ignores the F attribute and
            // matches points by order.
            WriteTables(writer, TableNames1k, mFrequencies);
            WriteTables(writer, TableNames2k, m2kZFrequencies);
            WriteTables(writer, TableNames6k, m6kZFrequencies);

            writer.WriteEndElement();
            writer.Flush();
        }

        private void WriteTables(XmlWriter writer, string[] names, double[] freqs)
        {
            foreach (string n in names)
            {
                writer.WriteStartElement(xmlTable);
                writer.WriteAttributeString(xmlName, n);
                Complex[] t = mTables[n];
                for (int i = 0; i < t.Length; i++)
                {
                    writer.WriteStartElement(xmlPoint);
                    writer.WriteAttributeString("F", XmlConvert.ToString(freqs[i]));
                    writer.WriteAttributeString("Re", XmlConvert.ToString(t[i].Real));
                    writer.WriteAttributeString("Im", XmlConvert.ToString(t[i].Imag));
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Reads a file written by WriteToXML. The tables are replaced only when the whole file
        /// could be read and every value is a finite number other than zero.
        /// </summary>
        public void LoadFromXML(XmlReader reader)
        {
            reader.MoveToContent();
            if (!reader.IsStartElement(xmlRoot))
                throw new XmlException("The internal calibration file has no " + xmlRoot + " element.");

            // Everything is staged in local dictionaries and applied only at the end, so any
            // exception leaves the current tables, DC parts and time unchanged.
            Dictionary<string, double> dcParts = new Dictionary<string, double>();
            foreach (string n in DCPartNames)
            {
                // Attributes must be read before ReadStartElement moves past the root tag. A
                // missing DC part loads as 0.0; zero is allowed here, and only NaN and infinity
                // are rejected.
                string s = reader.GetAttribute(n);
                dcParts[n] = (s != null) ? XmlConvert.ToDouble(s) : 0.0;
                if (double.IsNaN(dcParts[n]) || double.IsInfinity(dcParts[n]))
                    throw new NotFiniteNumberOrZeroException(n);
            }
            string last = reader.GetAttribute("LastUpdate");
            // Without a LastUpdate attribute, the load time counts as the calibration time.
            DateTime lastUpdate = (last != null) ? XmlConvert.ToDateTime(last, XmlDateTimeSerializationMode.RoundtripKind) : DateTime.Now;

            Dictionary<string, Complex[]> tables = new Dictionary<string, Complex[]>();
            reader.ReadStartElement(xmlRoot);
            reader.MoveToContent();
            while (reader.IsStartElement(xmlTable))
            {
                string name = reader.GetAttribute(xmlName);
                List<Complex> values = new List<Complex>();
                // Checked before ReadStartElement, because for an empty Table element that call
                // consumes the whole element and there is no end tag to read.
                bool empty = reader.IsEmptyElement;
                reader.ReadStartElement(xmlTable);
                reader.MoveToContent();
                if (!empty)
                {
                    while (reader.IsStartElement(xmlPoint))
                    {
                        double re = XmlConvert.ToDouble(reader.GetAttribute("Re"));
                        double im = XmlConvert.ToDouble(reader.GetAttribute("Im"));
                        // Example: a third point of K2Internal with Re 0 and Im 0 throws with the
                        // message K2Internal[2].
                        if (double.IsNaN(re) || double.IsNaN(im) || double.IsInfinity(re) || double.IsInfinity(im) || (re == 0.0 && im == 0.0))
                            throw new NotFiniteNumberOrZeroException(name + "[" + values.Count + "]");
                        values.Add(new Complex(re, im));
                        // Skip moves past the point element and anything inside it.
                        reader.Skip();
                        reader.MoveToContent();
                    }
                    reader.ReadEndElement();
                    reader.MoveToContent();
                }
                // Unknown or unnamed tables are read and discarded; a known one must have exactly
                // its grid's length. Tables missing from the file keep their current values, and a
                // name given twice keeps the last one read.
                if (name != null && mTables.ContainsKey(name))
                {
                    if (values.Count != mTables[name].Length)
                        throw new XmlException("The table " + name + " of the internal calibration file has " + values.Count + " values instead of " + mTables[name].Length + ".");
                    tables[name] = values.ToArray();
                }
            }
            // Throws XmlException if anything other than Table elements follows inside the root.
            reader.ReadEndElement();

            foreach (KeyValuePair<string, Complex[]> kv in tables)
                Array.Copy(kv.Value, mTables[kv.Key], kv.Value.Length);
            foreach (KeyValuePair<string, double> kv in dcParts)
                mDCParts[kv.Key] = kv.Value;
            mLastUpdateTime = lastUpdate;
        }

        #endregion
    }
}
