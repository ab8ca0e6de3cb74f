/*
 * Two serializable enums choose tick styles: degree axes have default, thirty or forty-five, and
 * radian axes have default or π.
 */
using System;

namespace Velteto.BodeAnalyzer.BodeLibrary.Enumerations.Options
{
    [Serializable]
    public enum TickTypeDegree
    {
        Default,
        Thirty,
        FourtyFive
    }

    [Serializable]
    public enum TickTypeRad
    {
        Default,
        π
    }
}
