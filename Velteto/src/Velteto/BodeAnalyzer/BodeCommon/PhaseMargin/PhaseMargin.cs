namespace Velteto.BodeAnalyzer.BodeCommon.PhaseMargin
{
    /// <summary>
    /// The algorithm by which a phase margin is worked out.
    /// </summary>
    public enum PhaseMargin
    {
        SteveSandlerC2forC1,
        EricksonMaksimovic,
        A,
        MagnitudePhase,
        Off,
        Continuous,
        PhaseMargin180
    }
}
