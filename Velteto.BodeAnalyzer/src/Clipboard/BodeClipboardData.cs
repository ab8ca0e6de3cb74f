using Velteto.Chart;
using Velteto.BodeAnalyzer.BodeCommon;
using Velteto.BodeAnalyzer.BodeCommon.TraceMemory;
using Velteto.BodeAnalyzer.BodeLibrary.Enumerations.Chart;
using Velteto.BodeAnalyzer.Measurement.Sweep;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Velteto.BodeAnalyzer.Properties;
using Velteto.BFC;

namespace Velteto.BodeAnalyzer.Clipboard
{
    /// <summary>
    /// Builds a tab-separated text table of the visible chart traces and puts it on the Windows
    /// clipboard.
    /// </summary>
    public class BodeClipboardData
    {
        /// <summary>
        /// replaces special characters in csv files with
        /// unicode text representation ( for example ohm:"Ω" --> "ohm")
        /// </summary>
        private const Boolean REPLACE_UNICODE_CHARS = true;

        /// <summary>
        /// copies the currently visible data of the BodeChart to the Windows Clipboard
        /// can be copy to an empty Book-Excel-File per ctrl-v
        /// </summary>
        /// <param name="chart">actual chart</param>
        /// <param name="results">actual results or null</param>
        /// <param name="separator">separator between the values, default tab \t</param>
        public static int CopyDataToClipboard(IChart chart, BaseSweepTest.TestResults results = null, string separator="\t")
        {

            // YNames is changed in place further down, by RemoveAt and Insert.
            IList<string> names = chart.YNames;
            IList<string> xnames = chart.XNames;
            IList<IList<double>> xlist = chart.XValues;
            IList<IList<double>> ylist = chart.YValues;

            // One visibility flag per y trace, in the same order as the trace lists; it is filled
            // in below in the order data trace first, then its memory traces.
            int traceIndex = 0;
            int firstIndex = 0;              //first index in possible transmission graphic (for also data)
            int secondIndex = 2;             //second index in possible transmission graphic (for also data)
            List<bool> lVisible = new List<bool>();
            for (int i = 0; i < names.Count; i++)
            {
                lVisible.Add(false);
            }

            // The trace loop runs over [firstIndex, secondIndex). For the second trace only index
            // 1 is used; for a single diagram only index 0 is used; otherwise traces 0 and 1 are
            // both used. When results is null, results.DiagramStyle throws here.
            if ((chart as BaseSweep).IsTraceNumber == 2) // IsTraceNumber is 1-based: the chart of the second trace
                firstIndex = 1;
            else
                if (results.DiagramStyle == BaseSweepTest.DiagramStyle.AlwaysTwo)
                    secondIndex = 1;
                else
                    if ((chart as BaseSweep).ChartPanel.Settings.DiagramCount == 2)
                        secondIndex = 1;


            // For each enabled trace, the data column is counted first, followed by one column for
            // each of its memory styles; a hidden memory trace still takes up its slot.
            for (int trace = firstIndex; trace < secondIndex; trace++)
            {
                if (results.Trace[trace].Enabled)
                {
                    bool memory = false;
                    switch (results.Trace[trace].DisplayMode)
                    {
                        case BaseSweepTest.TestResults.DisplayMode.Data:
                            lVisible[traceIndex++] = true;
                            break;
                        case BaseSweepTest.TestResults.DisplayMode.Memory:
                            memory = true;
                            break;
                        case BaseSweepTest.TestResults.DisplayMode.DataDivideByMemory:
                        case BaseSweepTest.TestResults.DisplayMode.DataMultiplyByMemory:
                        case BaseSweepTest.TestResults.DisplayMode.DataPlusMemory:
                        case BaseSweepTest.TestResults.DisplayMode.DataMinusMemory:
                            lVisible[traceIndex++] = true;
                            break;
                        case BaseSweepTest.TestResults.DisplayMode.DataAndMemory:
                            lVisible[traceIndex++] = true;
                            memory = true;
                            break;
                    }
                    //Memory traces of active trace
                    if (memory)
                        for (int i = 0; i < results.Trace[trace].StyleHandler.MemoryStyles.Count; i++)
                        {
                            if (((TraceStyleSettings)results.Trace[trace].StyleHandler.MemoryStyles[i]).IsVisible)
                                lVisible[traceIndex++] = true;
                            else
                                lVisible[traceIndex++] = false;
                        }
                }
            }

            //how much y-data columns are visible ?
            int yVisible = lVisible.Where(c => c).Count();
            
            // The rows are keyed by frequency, so the output comes out sorted ascending and points
            // shared between traces are merged into one row.
            SortedDictionary<double, IList<double?>> all = new SortedDictionary<double, IList<double?>>();

            //XY values in selected chart
            if (chart.XAxisType == XAxisType.Frequency || results == null)    //stimme mit Sweep ueberein --> index=stimulus
            {

                //remove names of hidden traces
                for (int i = names.Count - 1; i >= 0; i--)
                    if (!lVisible[i])
                        names.RemoveAt(i);

                // The first column takes the x-axis name of the first trace.
                names.Insert(0, xnames[0]);

                List<double?> lYValues = new List<double?>();
                for (int i = 0; i < yVisible; i++)
                    lYValues.Add(null);

                int visibleIndex = 0;

                for (int i = 0; i < xlist.Count; i++)
                {
                    if (lVisible[i])
                    {
                        IList<double> xValues = xlist[i];
                        for (int index = 0; index < xValues.Count; index++)
                        {
                            double freq = xValues[index];

                            if (!all.ContainsKey(freq))
                                all.Add(freq, new List<double?>(lYValues));

                            all[freq][visibleIndex] = ylist[i][index];
                        }
                        visibleIndex++;
                    }
                }
            }
            //XY values of unselected chart --> not corresponding to the current sweep
            else    //nicht gleich mit Sweep --> index = round(stimulus/step)
            {
                IList<string> tmp = names;
                names = new List<string>();

                for (int i = 0; i < xnames.Count; i++)
                {
                    if (lVisible[i])
                    {
                        names.Add(xnames[i]);
                        names.Add(tmp[i]);
                    }
                }
                
                names.Insert(0, Resources.FrequencyShort + "/" + Resources.HertzShort);

                int index = 0;
                // Impedance x and y values are stored normalised, so both are scaled back by the
                // reference resistance; for example 0.5 × 50 gives 25 Ohm.
                double factor = chart.XAxisType == XAxisType.Smith ? chart.ReferenceResistance : 1;
                // Here each trace supplies an x and y column pair, taken from the same sample
                // index for every frequency in the results.
                foreach (double freq in results.Frequency)
                {
                    double f = (double)freq; 
                    List<double?> tmplist = new List<double?>();

                    for (int j = 0; j < xlist.Count && j < ylist.Count ; j++)
                    {
                        if (lVisible[j])
                        {
                            //XValues is normed to trace stimulus unit
                            tmplist.Add(xlist[j][index] * factor);

                            //YValues is normed to trace result unit
                            //(e.g. Impedance in Ohm)
                            tmplist.Add(ylist[j][index] * factor);
                        }
                    }
                    // Add throws if results.Frequency holds the same frequency twice.
                    all.Add(f, tmplist);
                    index++;
                }
            }

            StringBuilder sb = new StringBuilder();

            // Ω is written out as "Ohm" so that the column headers survive in programs that do not
            // handle the symbol.
            for (int i = 0; i < names.Count; i++)
                names[i] = names[i].Replace("Ω", "Ohm");

            sb.AppendLine(String.Join(separator, names));

            foreach (KeyValuePair<double, IList<double?>> freq in all)
            {
                // Numbers are formatted with the current culture, which matches what a spreadsheet
                // running on the same machine expects; null values become empty cells.
                sb.AppendLine(string.Format("{0}{1}{2}", freq.Key, separator, string.Join<double?>(separator, freq.Value)));
            }

            System.Windows.Forms.Clipboard.SetText(sb.ToString());

            // The return value is the length of the copied text in characters.
            return sb.Length;
        }            
    }
}
