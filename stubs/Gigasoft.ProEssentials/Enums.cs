// Stand-in for Gigasoft.ProEssentials.Enums (ProEssentials chart library): the enum names that
// Velteto.Chart uses. Several members come from different library versions and are all kept.
namespace Gigasoft.ProEssentials.Enums
{
    public enum AllowDataLabels { None, AllLabels }
    public enum AllowUserInterface { None, ChangeProperties }
    public enum AllowZooming { None, HorzAndVert }
    public enum AnnotationHotSpot { None, Always, ExactMatch, MoveLine, NoMove, SingleLine }
    public enum AnnotationInFront { InFront, Always, Back, Behind, Behind_BothAxis, FarAndNever, Front, HighlightInBack, HighlightInFront, IfNotHotSpotted, InFront_XAxis, InFront_YAxis, NearAndAlways, NearAndNever, Never, OpaqueBackRectAboveAndBelowSides, TopMost }
    public enum CursorMode { NoCursor, DataCross, DataSquare }
    public enum CursorPromptStyle { None }
    public enum CustomMenuState { Unchecked, Checked }
    public enum DataPrecision { OneDecimal, ThreeDecimals }
    public enum DataShadows { None }
    public enum EmfDC { Current, OriginalFile, Screen, ScreenDC }
    public enum EmfType { EmfPlusOnly, Enhanced, White }
    public enum FontSize { Large, Medium, Small }
    /// <summary>Graph annotation codes (stored as int in PeAnnotation.Graph.Type).</summary>
    public enum GraphAnnotationType { Cross = 3, MarkerAndLineVert = 60, ExtInstantaneousPointer = 93, StartPoly = 120, AddPolyPoint = 121, EndPolygon = 122 }
    /// <summary>Axis codes of CustomGridNumberEventArgs.AxisType (0 = Y, 1 = RY, 2 = X, 3 = TX); kept as ints because the callers compare with both.</summary>
    public static class GraphAxisType { public const int Plot = 0; }
    public enum GridStyle { Thin }
    public enum HotSpotSize { Large }
    /// <summary>Hot spot kinds; GraphAnnot is another library version's name for GraphAnnotation, with the same value.</summary>
    public enum HotSpotType { None, CurveLegend, DataPoint, GraphAnnotation, GraphAnnot = GraphAnnotation, GraphAnnotationHotSpot, GraphArea, GraphAxisGrid, GraphAxisScaleX, GraphAxisScaleY, PointLabel, XGridLine, YGridLine }
    public enum LegendLocation { Top, Bottom }
    public enum LegendStyle { OneLine }
    public enum LineAnnotationType { ThinSolid, Dash, DashDot, DashDotDot, Dot, ExtraThickDash, ExtraThickDashDot, ExtraThickDashDotDot, ExtraThickDot, ExtraThickSolid, MediumDash, MediumDashDot, MediumDashDotDot, MediumDot, MediumSolid, MediumThickDash, MediumThickDashDot, MediumThickDashDotDot, MediumThickDot, MediumThickSolid, MediumThinDash, MediumThinDashDot, MediumThinDashDotDot, MediumThinDot, MediumThinSolid, ThickDash, ThickDashDot, ThickDashDotDot, ThickDot, ThickSolid }
    public enum LineType { ThinSolid, Dash, DashDot, DashDotDot, Dot, ExtraThickDash, ExtraThickDashDot, ExtraThickDashDotDot, ExtraThickDot, ExtraThickSolid, MediumDash, MediumDashDot, MediumDashDotDot, MediumDot, MediumSolid, MediumThickDash, MediumThickDashDot, MediumThickDashDotDot, MediumThickDot, MediumThickSolid, MediumThinDash, MediumThinDashDot, MediumThinDashDotDot, MediumThinDot, MediumThinSolid, ThickDash, ThickDashDot, ThickDashDotDot, ThickDot, ThickSolid }
    public enum ManualScaleControl { None, MinMax }
    public enum PSGraphPlottingMethod { Line }
    public enum PSGraphPlottingMethods { Line, LinesAndUserSetPoints }
    public enum PageIDs { Annotations, FilCustomizerPagesAll, PAGE_DONE_HELP2 }
    /// <summary>Point marker sizes; the callers cast an int setting to it.</summary>
    public enum PointSize { Micro = -1, Small = 0, Medium = 1, Large = 2 }
    /// <summary>Point marker shapes; the callers cast an int setting to it and test the name for "Solid".</summary>
    public enum PointType { Plus, Cross, Dot, DotSolid, Square, SquareSolid, Diamond, DiamondSolid, UpTriangle, UpTriangleSolid, DownTriangle, DownTriangleSolid }
    public enum QuickStyle { MediumShadow, Metallic, TypicalPowerPoint }
    /// <summary>Render engine of PeConfigure.RenderEngine.</summary>
    public enum RenderEngine { GdiLite, Hybrid, GdiPlus }
    public enum SGraphPlottingMethod { Line, PointsPlusLine, Smart }
    public enum SGraphPlottingMethodII { None, FastLine, ScatterPlot }
    public enum SGraphTALocation { ClientArea, GraphAbsolutePixelCoordinates, GraphCenterTopOutside }
    public enum ScaleControl { Linear, Log }
    public enum ShowAxis { All, No, None }
    public enum ShowTickMarks { Inside, No, NoTickMarks, None, Yes }
    public enum SimpleLegendStyle { Brief }
    public enum SmithChart { None, Impedance }
    public enum TABorder { DropShadow, NoBorder, SingleLine, SolidFrameGridNone, SolidFrameOnly }
    public enum TAJustification { Left, Center, Right }
    public enum TALocation { Top, AxisMax_X, AxisMax_X2, AxisMax_Y, AxisMax_Y2, Bottom, BottomLeft, Center, ChartTopCenter, Left, Left_Top, Right, Right_Bottom, Right_Top }
    public enum TAMoveable { No, None }
    public enum TextShadows { BoldText, Partial, Shadows, Yes }
    public enum ZoomInterfaceOnly { None, Normal }
    public enum ZoomStyle { Enhanced, Ro2Not }
}
