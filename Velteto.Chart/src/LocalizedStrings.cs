/*
 * Default English texts for chart menus, tables and legends. They are public static fields and not
 * constants, so they can be reassigned at run time, and code sees whatever value a field holds at
 * the moment it reads it.
 */
namespace Velteto.Chart
{
    /// <summary>Texts the charts show in menus, tables and legends.</summary>
    public static class LocalizedStrings
    {
        /// <summary>
        /// Short names for the real, imaginary, impedance, magnitude and phase parts of a value.
        /// </summary>
        public static string Real = "Real";
        public static string Imag = "Imag";
        public static string Imp = "Imp";
        public static string Mag = "Mag";
        public static string Phase = "Phase";
        public static string menuItemAddAnnotation = "Add annotation";
        public static string menuItemDeleteAnnotation = "Delete annotation";
        public static string menuItemAutoOptimize = "Auto optimize";
        public static string menuItemOptimize = "Optimize";
        public static string menuItemReset = "Reset";
        public static string menuItemResetAxes = "Reset axes";
        public static string menuItemXAxis = "X axis";
        public static string menuItemYAxis = "Y axis";
        public static string menuItemZoomMode = "Zoom mode";
        public static string menuItemCopy = "Copy";
        public static string menuItemCopyWithSettings = "Copy with settings";
        public static string menuItemCopyData = "Copy data";
        public static string menuItemCursor1 = "Cursor 1";
        public static string menuItemCursor2 = "Cursor 2";
        public static string menuItemCursorMin = "To minimum";
        public static string menuItemCursorMax = "To maximum";
        public static string menuItemCursorZero = "To zero crossing";
        public static string menuItemCustomize = "Customize...";
        public static string menuItemGridCartesian = "Cartesian grid";
        public static string menuItemGridPolar = "Polar grid";
        /// <summary>
        /// In Windows Forms menus, a lone hyphen used as item text is drawn as a separator line
        /// rather than as a clickable entry.
        /// </summary>
        public static string menuItemSeparator = "-";
        /// <summary>
        /// Texts for the shaped-level entries: the level itself and deleting one of its points.
        /// </summary>
        public static string shapedLevel = "Shaped level";
        public static string shapedLevelDelete = "Delete shaped level point";
    }
}
