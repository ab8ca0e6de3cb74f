namespace Velteto.Chart
{
    /// <summary>
    ///  to be removed from GX
    /// </summary>
    public class V7PolarProps
    {
        //************************************************************************
        // Plot Rectangles/Chart Rectangles
        //******************************************************************
        public const int PEP_rectAXIS = 3051;

        //************************************************************************
        // Zooming 
        //******************************************************************
        public const int PEP_nZOOMINTERFACEONLY = 3247;              	// Do not actually zoom the graph, call [PEP_bZOOMEVENTBACK] callback
        /// <summary>
        /// Zoom properties are identified by these integers alone, so each value must match the
        /// graphing control's own identifier exactly; renumbering one makes it read or write a
        /// different property.
        /// </summary>
        public const int PEP_fZOOMMINX = 3248;                     // the min X being displayed while zoomed
        public const int PEP_fZOOMMAXX = 3249;                     // the max X being displayed while zoomed
        public const int PEP_bZOOMMODE = 3283;						// true(1) or false(0) to allow or disallow interactive zooming
        public const int PEP_fZOOMMINY = 3284;                     // the min Y being displayed while zoomed
        public const int PEP_fZOOMMAXY = 3285;                     // the max Y being displayed while zoomed

        /// <summary>
        /// These five identifiers repeat the values in V7Props (3808 to 3814); both copies must be
        /// changed together or the two classes will address different properties.
        /// </summary>
        public const int PEP_bZOOMINGLIMITED = 3808;
        public const int PEP_fZOOMMAXFACTOR = 3809;
        public const int PEP_fWORKINGZOOMFACTOR = 3810;
        public const int PEP_nZOOMOFFSETPIXELX = 3811;
        public const int PEP_nZOOMOFFSETPIXELY = 3812;

        public const int PEP_fZOOMOFFSETX = 3813;
        public const int PEP_fZOOMOFFSETY = 3814;
    }
}
