namespace Velteto.Chart
{
    /// <summary>
    /// this class is to be obsoleted as quick as possible
    /// </summary>
    public class V7Props
    {
        /// <summary>
        /// Property identifiers are grouped by feature rather than sorted by value, so a new
        /// constant must be checked against the whole class for a clashing number.
        /// </summary>
        public const int PEP_dwTAGRADIENTCOLOR = 1918;
        public const int PEP_nTAGRADIENTSTYLE = 1919;
        public const int PEP_nTABEVELSTYLE = 1920;
        public const int PEP_nTAGRADIENTBOUNDARY = 1921;
        public const int PEP_nTABEVELLIGHTING = 1922;

        /// <summary>
        /// Properties marked naSUBSETS are arrays with one entry for each subset, so the array
        /// length follows the subset count.
        /// </summary>
        public const int PEP_dwaGRAPHANNOTATIONGRADIENTCOLOR = 1917; // naSUBSETS

        public const int PEP_naGRAPHANNOTATIONGRADIENTSTYLE = 1913; // naSUBSETS
        public const int PEP_naGRAPHANNOTATIONBEVELSTYLE = 1914; // naSUBSETS
        public const int PEP_naGRAPHANNOTATIONGRADIENTBOUNDARY = 1915; // naSUBSETS
        public const int PEP_naGRAPHANNOTATIONBEVELLIGHTING = 1916; // naSUBSETS

        public const int PEP_naSUBSETGRADIENTSTYLE = 1911;  // naSUBSETS
        public const int PEP_naSUBSETGRADIENTBOUNDARY = 1912;  // naSUBSETS

        public const int PEP_nSPECIFICPLOTMODEBORDER = 3459;
        /// <summary>
        /// The PESPMG_ values below are bitmask values for this property, so 0 turns both effects
        /// off and 3 (1 | 2) requests both the bar and glass modes.
        /// </summary>
        public const int PEP_nSPECIFICPLOTMODEGRADIENT = 3458; //one PEBS_xxx enumerator for each subset    // Not applicable to surface rendering

        // bitmask values for specific plot modes - gradient vs. 'bevel'
        public const int PESPMG_NONE = 0;
        /// <summary>
        /// Each mode value is a single bit so that modes can be OR'ed together; a new mode needs
        /// the next free power of two.
        /// </summary>
        public const int PESPMG_BAR = 1;
        public const int PESPMG_GLASS = 2;

        public const int PEP_nBEVELLIMIT = 3457;
        public const int PEP_nAREABEVELLIGHTING = 3453;
        public const int PEP_nSPLINEBEVELLIGHTING = 3454;
        public const int PEP_nAREASTACKEDBEVELLIGHTING = 3455;
        public const int PEP_nBARBEVELLIGHTING = 3456;

        // bitmask values for bevel lighting for area surface rendering
        public const int PEEL_HIGH_LOW_LIGHTS = 0;
        /// <summary>
        /// These lighting values count up from 0 (0, 1, 2) instead of being single bits, so OR'ing
        /// two of them gives another listed value rather than a combination.
        /// </summary>
        public const int PEEL_BRIGHT_LIGHT = 1;
        public const int PEEL_MEDIUM_LOW_LIGHTS = 2;

        public const int PEP_nBARGRADIENTSTYLE = 3449; //one PEBS_xxx enumerator for each subset   // Not applicable to surface rendering
        public const int PEP_nBARBEVELSTYLE = 3450; 	//one PEBS_xxx enumerator for each subset   // Not applicable to surface rendering
        public const int PEP_nBARGRADIENTBOUNDARY = 3451; //one PEBS_xxx enumerator for each subset // Not applicable to surface rendering
        public const int PEP_bBARGLASSEFFECT = 3452;   //one PEBS_xxx enumerator for each subset   // Not applicable to surface rendering
        public const int PEP_nAREAGRADIENTBOUNDARY = 3446; //one PEBS_xxx enumerator for each subset    // Not applicable to surface rendering
        public const int PEP_nSPLINEGRADIENTBOUNDARY = 3447;
        public const int PEP_nAREASTACKEDGRADIENTBOUNDARY = 3448;
        /// <summary>
        /// PEGB_ values are the choices for the *GRADIENTBOUNDARY properties above: 0 fits the
        /// gradient to the data within a bar, 1 stretches it across the whole axis rectangle.
        /// </summary>
        public const int PEGB_DATA = 0;	         // points - data within the bar
        public const int PEGB_AXIS = 1;              // rect - relative to entire axis

        public const int PEP_nAREASTACKEDGRADIENTSTYLE = 3444;  // naSUBSETS     // Not applicable to surface rendering
        public const int PEP_nAREASTACKEDBEVELSTYLE = 3445;  // naSUBSETS      // Not applicable to surface rendering
        public const int PEP_nAREAGRADIENTSTYLE = 3443;      // naSUBSETS      // Not applicable to surface rendering
        /// <summary>
        /// The lightness numbers in this note do not line up with the PEEL_ constants, which define
        /// 2 and not 3 for medium lights.
        /// </summary>
        public const int PEP_nAREABEVELSTYLE = 3442;    //naSUBSETS Peak surface lightness, 1 = Bright Light; 0 = High/Low lights;3 = Medium High/Low lights
        // these values also apply to the PEP_nSPLINEGRADIENTSTYLE
        public const int PEABS_NONE = 0;                    // flat colors
        /// <summary>
        /// The thick, medium and thin variants differ only in hotspot width (18%, 13% and 5% per
        /// side), and the bevel values 4 to 6 repeat those widths for the smooth values 1 to 3.
        /// </summary>
        public const int PEABS_THICK_SMOOTH = 1;                 // 18% l- 18% r in hotspot
        public const int PEABS_MEDIUM_SMOOTH = 2;                 // 13% l- 13% r in hotspot
        public const int PEABS_THIN_SMOOTH = 3;                 // 5% l - 5% r in hotspot
        public const int PEABS_THICK_BEVEL = 4;                 // 18% l- 18% r in hotspot
        public const int PEABS_MEDIUM_BEVEL = 5;                 // 13% l- 13% r in hotspot
        public const int PEABS_THIN_BEVEL = 6;                 // 5% l - 5% r in hotspot

        public const int PEP_dwaSUBSETGRADIENTSTARTCOLOR = 1910; // naSUBSETS
        public const int PEP_nSPLINEGRADIENTSTYLE = 3440; //one PEBS_xxx enumerator for each subset    // Not applicable to surface rendering

        // PEBS_xxx are used to control SPLINE AREA, BAR and SURFACE gradients
        // SURFACE plottingmethods ["AREA STACKED"] [surface bevel] PEC-colors must be be a (STARTC==ENDC)
        // and PEC-transparency must be 255
        public const int PESGS_NONE = 0;
        /// <summary>
        /// These gradient styles are plain sequential values from 0 to 16, one choice each, not
        /// flags.
        /// </summary>
        public const int PESGS_VERTICAL = 1;
        public const int PESGS_VERTICAL_ASCENT = 2;
        public const int PESGS_HORIZONTAL_RIGHT = 3;
        public const int PESGS_HORIZONTAL_LEFT = 4;
        public const int PESGS_LINEAR_BAR_VERTICAL = 5;
        public const int PESGS_LINEAR_BAR_HORIZONTAL = 6;
        public const int PESGS_LINEAR_BAR_DOWN = 7;
        public const int PESGS_LINEAR_BAR_UP = 8;
        public const int PESGS_LINEAR_DIAGONAL_DOWN = 9;
        public const int PESGS_LINEAR_DIAGONAL_UP = 10;
        public const int PESGS_RECTANGLE_CROSS = 11;
        public const int PESGS_RADIAL_CENTERED = 12;
        public const int PESGS_RADIAL_BOTTOM_RIGHT = 13;
        public const int PESGS_RADIAL_TOP_RIGHT = 14;
        public const int PESGS_RADIAL_BOTTOM_LEFT = 15;
        public const int PESGS_RADIAL_TOP_LEFT = 16;

        public const int PEP_nSPLINEBEVELSTYLE = 3441;  // naSUBSETS       // Not applicable to surface rendering
        /// <summary>
        /// The spline bevel styles share their values with PEABS_ 0 to 3 but define no bevel
        /// entries 4 to 6.
        /// </summary>
        public const int PESBS_NONE = 0;                 // flat colors
        public const int PESBS_THICK_SMOOTH = 1;                 // 18% l- 18% r in hotspot
        public const int PESBS_MEDIUM_SMOOTH = 2;                 // 13% l- 13% r in hotspot
        public const int PESBS_THIN_SMOOTH = 3;                 // 5% l - 5% r in hotspot

        public const int PEP_bBUBBLESIZEFORMULAAREA = 3438;  // use tradional formula for uniting both X and Y for bubblesize
        public const int PEP_nBUBBLEGRADIENTSTYLE = 3439;  //one PEBS_xxx enumerator for each subset

        /// <summary>
        /// Bubble gradient choices for PEP_nBUBBLEGRADIENTSTYLE, listed apart from the PEABS_ and
        /// PESGS_ sets.
        /// </summary>
        public const int PEBGS_NONE = 0;
        public const int PEBGS_RADIAL = 1;
        public const int PEBGS_BEVELED = 2;

        // used to retarget thresholding operations for special plotmodes like SPLINEAREA or SPLINERIBBON
        // it can be bitwise OR'ed
        public const int PEGPM_SPLINEAREA = 0x23;
        public const int PEGPM_SPLINERIBBON = 0x24;

        public const int PEP_bALLOWSPLINEAREA = 3435;
        /// <summary>
        /// Menu identifiers are in the 19xx range while the matching feature flags are in the 33xx
        /// and 34xx ranges, so the two kinds are kept apart by value.
        /// </summary>
        public const int PEP_nGRIDBOLDMENU = 1908;
        public const int PEP_nGRIDBANDSMENU = 1909;
        public const int PEP_bGRIDBANDS = 3436;
        public const int PEP_bALLOWSPLINERIBBON = 3437;


        public const int PEP_nPIEGRADIENTSTYLE = 1906; // naSUBSETS
        // valid plotted drawn point [pie] types are 100,102,103,112,114,115,113
        public const int PEPGS_CURVED = 0;	//less intense darkness effect
        public const int PEPGS_BEVELED_INSET = 1;
        public const int PEPGS_BEVELED_HIGHLIGHT = 2;
        public const int PEP_nPIEGRADIENTSTYLEMENU = 1907; // naSUBSETS

        public const int PEP_bGRIDBOLD = 3343;
        public const int PEP_nGRIDBANDS = 3342;
        public const int PEP_dwGRIDBANDSCOLOR = 3346;
        public const int PEP_nGRIDLINEALPHA = 1904;
        public const int PEP_dwGRIDLINECOLOR = 1905;
        /// <summary>
        /// Each of these three maximum sizes is capped at 75% of the chart's height or width.
        /// </summary>
        public const int PEP_nMAXIMUMPOINTSIZE = 1901; // permit [point] size up to 75% of height or width of chart
        public const int PEP_nMAXIMUMSYMBOLSIZE = 1902; // permit [scatter] points (aka:symbols or tickmarks) up to 75% of height or width of chart
        public const int PEP_nMAXIMUMMARKERSIZE = 1903; // permit [markers] up to 75% of height or width of chart
        public const int PEP_nPIXELSIZINGTHRESHOLD = 2056;

        public const int PEP_fGRIDASPECTX = 4062;
        public const int PEP_fGRIDASPECTY = 4063;
        public const int PEP_fGRIDASPECTZ = 4064;


        /// <summary>
        /// Writing 1 gives mouse-up events on tabs with no scroll arrows; writing 0 turns live
        /// tracking on.
        /// </summary>
        public const int PEP_bDISABLETHUMBTRACKING = 2040;  // true(1)=PEGT_MOUSEUP events on tabs, no scroll arows,[false(0) activates tracking]

        public const int PEP_bMOUSEDRAGGINGX = 2057;       // User is Dragging with Mouse in the X-Direction    i    PEGT_MOUSE
        public const int PEP_bMOUSEDRAGGINGY = 2058;       // User is Dragging with Mouse in the Y-Direction         PEGT_MOUSE
        // =============
        // ZOOMWINDOW
        //===============
        // VITALS
        public const int PEP_bZOOMWINDOW = 3356;                // ENABLE/DISABLE zoomiwindow features true(1) or false(0)
        /// <summary>
        /// One entry for each subset to show; an empty array shows no subset in the zoom window.
        /// </summary>
        public const int PEP_naZOOMWINDOWSUBSETSTOSHOW = 3357;  // zoomwindow 0 or more subsets to SHOW
        public const int PEP_naZOOMWINDOWPLOTTINGMETHODS = 3358;  //add subset-specific plotmode nofiy support for zoomwindow
        public const int PEP_bZOOMWINDOWSHOWING = 3385;                // ENABLE/DISABLE zoomiwindow features true(1) or false(0)

        // APPEARANCE
        public const int PEP_rectZOOMWINDOW = 3384;             // location of zoomwindow in pixels nTop, nLeft, nRight, nBottom
        public const int PEP_nZOOMWINDOWBORDER = 3382;     // see PEP_nTABBORDER - same
        public const int PEP_nZOOMWINDOWSHADOWLEVEL = 3383;     // see PEP_nSHADOWLEVEL - same

        // DATA
        public const int PEP_bZOOMWINDOWINEXPORTS = 3374;       // respects zoomwindow settings "in" print clipboard jpeg and hotspotmap [true/false]
        public const int PEP_bZOOMWINDOWMARKDATAPOINTS = 3375;  // draw "fancy" HOTSPOT or plain rect boxes around datapoints during draw
        public const int PEP_bZOOMWINDOWDATASHADOWS = 3378;     // -  //see PEP_bSURFACEFULL contours and WIREFRAME - additional datapoint shadows
        public const int PEP_bZOOMWINDOWSHOWANNOTATIONS = 3379; //Annotations are PEAZ_PEGT_ANNOTATIONHITs  see [PEP_naALLOWANNOTATIONHOTSPOTS]


        public const int PEP_naGRAPHANNOTATIONZOOM = 3388;      //  zoom control nValues, see PEAZ_xxx in PEG header
        public const int PEP_naVERTLINEANNOTATIONZOOM = 3389;
        public const int PEP_naHORZLINEANNOTATIONZOOM = 3390;
        public const int PEP_nXAXISANNOTATIONZOOM = 3391;    // zoom control single, see PEAZ_xxx in PEG header

        /// <summary>
        /// PEAZ_ values are used by the *ANNOTATIONZOOM properties above; 0 is the default and
        /// keeps annotations on the primary graph only.
        /// </summary>
        public const int PEAZ_GRAPH_ONLY = 0;          //[default] bitmask - apply to primary graph only
        public const int PEAZ_GRAPH_AND_ZOOMWINDOW = 1; // only apply for zoomwindow event PEGT_ANNOTATIONHIT will return PEAZ_ZOOMWINDOW_ONLY
        public const int PEAZ_ZOOMWINDOW_ONLY = 2;     // only apply to zoomwindow discard results for graph, use nFrom bits 8-15


        public const int PEP_bZOOMWINDOWDATAHOTSPOTS = 3392;      // enabledisable zoomwindow tooltips true(1) or false(0)

        public const int PEP_nALLOWXAXISANNOTHOTSPOTS = 3231;       // see PEP_nALLOWGRAPHANNOTHOTSPOTS - for xaxis annotations nSingle
        public const int PEP_nALLOWGRAPHANNOTHOTSPOTS = 3229;       // graph hotspot options for zoomwindow
        public const int PEP_nALLOWHORZLINEANNOTHOTSPOTS = 3233;    // graph hotspot options for zoomwindow
        public const int PEP_nALLOWVERTLINEANNOTHOTSPOTS = 3234;    // graph hotspot options for zoomwindow

        /// <summary>
        /// PEAHS_ values are the choices for the PEP_nALLOW*ANNOTHOTSPOTS properties; 0 is the
        /// default and turns annotation hotspots off entirely.
        /// </summary>
        public const int PEAHS_NO_HOT_SPOT = 0;             //[default] turn off hotspots for annotations entirely
        public const int PEAHS_GRAPH_ONLY = 1;            // annotation hotspots only for graph
        public const int PEAHS_GRAPH_AND_ZOOMWINDOW = 2;  // annotation hotspots for both graph and zoomwindow
        public const int PEAHS_ZOOMWINDOW_ONLY = 3;       // annotation hotspots only for zoomwindow

        // true,false, explicit stroke colors etc
        public const int PEP_bZOOMWINDOWCUSTOMCOLORS = 3376;  // override-default colors with User Defined Custom System Colors


        public const int PEP_dwZOOMWINDOWFORECOLOR = 3366;        // border/rulers
        public const int PEP_dwZOOMWINDOWBACKCOLOR = 3367;        // background area and *FILL* area

        public const int PEP_nZOOMWINDOWGRADIENTSTYLE = 3371;     // none,intensity,pie,radial
        public const int PEP_dwZOOMWINDOWGRADIENTSTART = 3368;    // gradients
        public const int PEP_dwZOOMWINDOWGRADIENTEND = 3369;

        public const int PEP_nZOOMWINDOWBMPSTYLE = 3372;          // none,stretched,repeater
        /// <summary>
        /// The path must be fully qualified and under 99 characters long.
        /// </summary>
        public const int PEP_szZOOMWINDOWBMPFILENAME = 3373;      // FULLY QUALIFIED/VALID .BMP/.JPG - *must be less than 99 characters long*

        public const int PEP_hZOOMWINDOWBMPHANDLE = 3381;       		// direct family of win32 GDI+ image object
        public const int PEP_fZOOMWINDOWHEIGHT = 3364;
        public const int PEP_fZOOMWINDOWFONTSIZECNTL = 3363;

        public const int PEP_bZOOMWINDOWSHOWXAXIS = 3362;
        public const int PEP_bZOOMWINDOWLABELHOTSPOTS = 3359;           //include log/axislabels *independent of PEP_bZOOMWINDOWSHOWXAXIS*

        public const int PEP_bCUSTOMGRIDNUMBERSZOOMAXISX = 3361;        // 1st subset as single custom numbers?




        // RELATED basic zoom properties
        public const int PEP_bZOOMINGLIMITED = 3808;
        public const int PEP_fZOOMMAXFACTOR = 3809;
        public const int PEP_fWORKINGZOOMFACTOR = 3810;
        public const int PEP_nZOOMOFFSETPIXELX = 3811;
        public const int PEP_nZOOMOFFSETPIXELY = 3812;

        /// <summary>
        /// Offsets are indexed by subset, so each array needs one entry for each subset.
        /// </summary>
        public const int PEP_fZOOMOFFSETX = 3813;   //The array index is the same as the subset index
        public const int PEP_fZOOMOFFSETY = 3814;   //The array index is the same as the subset index

        public const int PEP_bANNOTATIONSINFRONTOFGRID = 3354;


        //*******************************
        // SAX TEXT EXTRACT 
        //***********************
        public const int PEP_bALLOWTEXTEXPORT = 2038;

        public const int PEP_nFORCEGRIDLINESY = 3333;
        public const int PEP_nFORCEGRIDLINESRY = 3334;                      // same as above, but for right axis
        public const int PEP_nFORCEGRIDLINESX = 3352;                       // .. and horizontal
        public const int PEP_nFORCEGRIDLINESTX = 3353;                      // .. and horizontal topaxis

        public const int PEP_bADJOINBARS = 3341;             // adjacent clustering

        public const int PEP_nSEQUENTIALDATAX = 2039;
        /// <summary>
        /// The PESD_ values for this property may be OR'ed together.
        /// </summary>
        public const int PEP_nSEQUENTIALDATAY = 2041; //    see PESD_xxx -  bitwise combinable

        // -----------------------
        // ARCHIVAL DATA - UPSAMPLING/COMPACTING
        // -----------------------
        public const int PEP_bFILTERON = 2034;    // true to enable, false to disable
        /// <summary>
        /// Filtering only happens while PEP_bFILTERON is true; this property picks the algorithm.
        /// </summary>
        public const int PEP_nFILTER2D = 2042;                           	//2D filter algorithm for line graphs

        // PEP_nFILTER2D properties
        public const int PEF2D_DISABLE = 0;
        public const int PEF2D_FASTEST = 1;
        public const int PEF2D_FAST = 2;
        public const int PEF2D_OPTIMUM = 3;
        public const int PEF2D_QUALITY = 4;
        public const int PEF2D_SLOW = 5;
        public const int PEF2D_SLOWEST = 6;

        public const int PEP_fFILTERFACTOR = 2043;

        // ........special filter factors .... .... .... .... .... .... .... .... .... .... .... .... .... .... .... .... .... 
        public const int PEP_fFILTERFACTORAREA = 2044;
        public const int PEP_fFILTERFACTORBAR = 2045;
        public const int PEP_fFILTERFACTORPOINT = 2046;
        public const int PEP_fFILTERFACTORRND = 2047;
        // ........special filter factors .... .... .... .... .... .... .... .... .... .... .... .... .... .... .... .... .... 

        public const int PEP_nFILTER3D = 2054;                            	//3D filter algorithm for surface by line graphs
    }
}
