using System;

namespace Velteto.BodeAnalyzer.Measurement.Sweep
{
    /// <summary>
    /// The form of the frequency sweep (gain/phase and impedance over frequency).
    /// </summary>
    public class formSweep : BaseSweepForm
    {
        public formSweep()
        {
        }

        public formSweep(int testId, BodeApplication app)
            : base(testId, app)
        {
            mTest = new SweepTest(testId, this, app.Document);
            mTest.OnCH1Overload += OnCH1Overload;
            mTest.OnCH2Overload += OnCH2Overload;
        }

        public override string TestNameKey
        {
            get { return "MeasTypeSweep"; }
        }
    }
}
