/*
 * Declares a report class whose method receives the application object together with the settings
 * and results of a single-frequency test.
 */
using PerpetuumSoft.Reporting.Components;
using PerpetuumSoft.Reporting.DOM;

namespace Velteto.BodeAnalyzer.Report
{
    public class ReportTest
    {
        #region Constructor

        public ReportTest()
        {
        }

        #endregion

        public void getActualValues(BodeApplication bodeApp, Velteto.BodeAnalyzer.Measurement.SingleFrequency.SingleFreqTest.TestSettings settings, Velteto.BodeAnalyzer.Measurement.SingleFrequency.SingleFreqTest.TestResults results)
        {
            
        }
    }
}
