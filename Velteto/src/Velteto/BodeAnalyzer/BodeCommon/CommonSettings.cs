/*
 * Provides one process-wide, synchronized settings object whose typed properties read and write
 * named values through the ApplicationSettingsBase indexer. Styles, lists and colors are stored as
 * XML and have no default, while the scalar settings carry default strings that the settings
 * system converts to the property type. Save first writes every value back to itself and only then
 * lets the base class persist them.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing;
using Velteto.BodeAnalyzer.BodeCommon.TraceMemory;

namespace Velteto.BodeAnalyzer.BodeCommon
{
    /// <summary>
    /// Settings that the program's parts share, kept per user as .NET settings are. A style
    /// that is not set is null; its callers then use their own default.
    /// </summary>
    public sealed class CommonSettings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized marks the object for synchronized access to its values and returns that
        /// same object, which is why the cast back holds; the static initializer creates it once.
        /// </summary>
        private static readonly CommonSettings instance = (CommonSettings)Synchronized(new CommonSettings());

        public static CommonSettings Instance
        {
            get { return instance; }
        }

        public override void Save()
        {
            // This has to run before base.Save, so that the base sees every property as set when
            // it stores them.
            SetEveryValue(this);
            base.Save();
        }

        /// <summary>
        /// Sets every value once, as the settings' Save does before it stores them: Mono writes
        /// the values never set as empty strings, which the next start reads back as empty (an
        /// empty web site address).
        /// </summary>
        public static void SetEveryValue(ApplicationSettingsBase settings)
        {
            // Covers every declared property, even those never read in this session: each read
            // yields the stored or default value, and writing it back makes it a set value,
            // raising the change events once per property.
            foreach (SettingsProperty property in settings.Properties)
            {
                settings[property.Name] = settings[property.Name];
            }
        }

        /// <summary>
        /// SettingsSerializeAs.Xml stores the object through XML serialization; the same holds for
        /// the other styles, the lists and the color array below.
        /// </summary>
        [UserScopedSetting, SettingsSerializeAs(SettingsSerializeAs.Xml)]
        public CursorStyleSettings DefaultCursorStyle1
        {
            get { return (CursorStyleSettings)this["DefaultCursorStyle1"]; }
            set { this["DefaultCursorStyle1"] = value; }
        }

        [UserScopedSetting, SettingsSerializeAs(SettingsSerializeAs.Xml)]
        public CursorStyleSettings DefaultCursorStyle2
        {
            get { return (CursorStyleSettings)this["DefaultCursorStyle2"]; }
            set { this["DefaultCursorStyle2"] = value; }
        }

        [UserScopedSetting, SettingsSerializeAs(SettingsSerializeAs.Xml)]
        public TraceStyleSettings DefaultTraceStyle1
        {
            get { return (TraceStyleSettings)this["DefaultTraceStyle1"]; }
            set { this["DefaultTraceStyle1"] = value; }
        }

        [UserScopedSetting, SettingsSerializeAs(SettingsSerializeAs.Xml)]
        public TraceStyleSettings DefaultTraceStyle2
        {
            get { return (TraceStyleSettings)this["DefaultTraceStyle2"]; }
            set { this["DefaultTraceStyle2"] = value; }
        }

        /// <summary>
        /// One list for each of the two traces; when unset the getter returns null, so a caller
        /// must assign a list before adding styles to it.
        /// </summary>
        [UserScopedSetting, SettingsSerializeAs(SettingsSerializeAs.Xml)]
        public List<MemoryTraceStyleSettings> DefaultMemoryTraceStyle1
        {
            get { return (List<MemoryTraceStyleSettings>)this["DefaultMemoryTraceStyle1"]; }
            set { this["DefaultMemoryTraceStyle1"] = value; }
        }

        [UserScopedSetting, SettingsSerializeAs(SettingsSerializeAs.Xml)]
        public List<MemoryTraceStyleSettings> DefaultMemoryTraceStyle2
        {
            get { return (List<MemoryTraceStyleSettings>)this["DefaultMemoryTraceStyle2"]; }
            set { this["DefaultMemoryTraceStyle2"] = value; }
        }

        [UserScopedSetting, SettingsSerializeAs(SettingsSerializeAs.Xml)]
        public int[] CustomColors
        {
            get { return (int[])this["CustomColors"]; }
            set { this["CustomColors"] = value; }
        }

        /// <summary>
        /// Default strings are converted to the property type, so "0" becomes 0.0 here and "2"
        /// becomes the int 2 for MeasurementPointSize.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("0")]
        public double CursorOffset
        {
            get { return (double)this["CursorOffset"]; }
            set { this["CursorOffset"] = value; }
        }

        /// <summary>
        /// Defaults are parsed culture-independently, so "1.8" reads as 1.8 even where a comma is
        /// the decimal separator.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("1.8")]
        public double ChartClipboardFontScalingFactor
        {
            get { return (double)this["ChartClipboardFontScalingFactor"]; }
            set { this["ChartClipboardFontScalingFactor"] = value; }
        }

        /// <summary>
        /// Color's type converter turns the name "Gray" into the known color of that name.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("Gray")]
        public Color ChartClipboardGridlineColor
        {
            get { return (Color)this["ChartClipboardGridlineColor"]; }
            set { this["ChartClipboardGridlineColor"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool ChartClipboardHighlightTrace
        {
            get { return (bool)this["ChartClipboardHighlightTrace"]; }
            set { this["ChartClipboardHighlightTrace"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool ShowMeasurementPoints
        {
            get { return (bool)this["ShowMeasurementPoints"]; }
            set { this["ShowMeasurementPoints"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("2")]
        public int MeasurementPointSize
        {
            get { return (int)this["MeasurementPointSize"]; }
            set { this["MeasurementPointSize"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("0")]
        public int MeasurementPointStyle
        {
            get { return (int)this["MeasurementPointStyle"]; }
            set { this["MeasurementPointStyle"] = value; }
        }

        /// <summary>
        /// The string is read as days.hours:minutes:seconds, so the default interval is seven days.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("7.00:00:00")]
        public TimeSpan CheckForUpdatesEvery
        {
            get { return (TimeSpan)this["CheckForUpdatesEvery"]; }
            set { this["CheckForUpdatesEvery"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("2000-01-01")]
        public DateTime CheckForUpdatesLastCheck
        {
            get { return (DateTime)this["CheckForUpdatesLastCheck"]; }
            set { this["CheckForUpdatesLastCheck"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string CheckForUpdatesRemindMeLaterForVersion
        {
            get { return (string)this["CheckForUpdatesRemindMeLaterForVersion"]; }
            set { this["CheckForUpdatesRemindMeLaterForVersion"] = value; }
        }
    }
}
