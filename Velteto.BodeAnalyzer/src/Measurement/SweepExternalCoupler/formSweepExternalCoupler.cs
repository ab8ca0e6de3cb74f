/*
 * Hosts the external-coupler sweep in the shared sweep form. The constructor with arguments builds
 * a SweepTestExternalCoupler on the application's document and routes its channel overload events
 * to the base form's handlers.
 */
using System;

namespace Velteto.BodeAnalyzer.Measurement.SweepExternalCoupler
{
    /// <summary>
    /// The form of the frequency sweep with an external coupler.
    /// </summary>
    public class formSweepExternalCoupler : Sweep.BaseSweepForm
    {
        public formSweepExternalCoupler()
        {
        }

        public formSweepExternalCoupler(int testId, BodeApplication app)
            : base(testId, app)
        {
            mTest = new SweepTestExternalCoupler(testId, this, app.Document);
            mTest.OnCH1Overload += OnCH1Overload;
            mTest.OnCH2Overload += OnCH2Overload;
        }

        public override string TestNameKey
        {
            get { return "MeasTypeSweepExtCoupler"; }
        }
    }
}
