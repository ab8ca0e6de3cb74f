namespace Velteto.BodeAnalyzer.Measurement
{
    /// <summary>
    /// IDs of the five tests of a document (BaseTest.TestID); TestFormFactory gives each test its
    /// position in info.xml, which follows MeasurementType.
    /// </summary>
    public enum TestID
    {
        SingleComplexTransmissionTest = (int)MeasurementType.SingleFrequency,
        SingleImpedanceTest = (int)MeasurementType.Impedance,
        SweepTransmissionTestInternalCoupler = (int)MeasurementType.Sweep,
        SweepTransmissionTestExternalCoupler = (int)MeasurementType.SweepExternalCoupler,
        SweepImpedanceTestAdapter = (int)MeasurementType.SweepImpAdapters
    }

    /// <summary>
    /// Position of each test in the test list of info.xml (Document.TestForms, SelectedTestIdx).
    /// </summary>
    public enum TestIndex
    {
        SingleComplexTransmissionTest = (int)MeasurementType.SingleFrequency,
        SingleImpedanceTest = (int)MeasurementType.Impedance,
        SweepTransmissionTestInternalCoupler = (int)MeasurementType.Sweep,
        SweepTransmissionTestExternalCoupler = (int)MeasurementType.SweepExternalCoupler,
        SweepImpedanceTestAdapter = (int)MeasurementType.SweepImpAdapters
    }
}
