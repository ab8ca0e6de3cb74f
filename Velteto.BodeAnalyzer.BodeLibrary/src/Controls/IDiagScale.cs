/*
 * Contracts for an axis scale and a viewport, both serializable through ICustomXMLSerializable.
 * The scale adds settable limits, a polar radius and a unit, plus min and max queries that take an
 * unwrapped flag. The viewport holds only a start and an end.
 */
using System;

namespace Velteto.BodeAnalyzer.Controls
{
    public interface IDiagScale : ICustomXMLSerializable
    {
        double StartOrdered { get; }
        double EndOrdered { get; }

        double Start { get; set; }
        double End { get; set; }
        double Min { get; set; }
        double Max { get; set; }

        double RadiusPolar { get; set; }
        String Unit { get; set; }

        double GetMin(bool unwrapped);
        double GetMax(bool unwrapped);
    }
    
    public interface IViewPort : ICustomXMLSerializable
    {
        double Start { get; set; }
        double End { get; set; }
    }
}
