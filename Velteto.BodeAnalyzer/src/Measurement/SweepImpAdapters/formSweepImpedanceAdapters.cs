/*
 * Hosts the impedance-adapter sweep in the shared sweep form. The constructor with arguments
 * creates the test, reached through the SweepImpAdapters namespace, on the application's document
 * and hooks its channel overload events to the base form handlers.
 */
using System;

namespace Velteto.BodeAnalyzer.Measurement.SweepImpedanceAdapter
{
    /// <summary>
    /// The form of the frequency sweep with impedance adapters.
    /// </summary>
    public class formSweepImpedanceAdapters : Sweep.BaseSweepForm
    {
        public formSweepImpedanceAdapters()
        {
        }

        public formSweepImpedanceAdapters(int testId, BodeApplication app)
            : base(testId, app)
        {
            mTest = new SweepImpAdapters.SweepImpAdaptersTest(testId, this, app.Document);
            mTest.OnCH1Overload += OnCH1Overload;
            mTest.OnCH2Overload += OnCH2Overload;
        }

        public override string TestNameKey
        {
            get { return "MeasTypeSweepImpAdapters"; }
        }
    }
}
