/*
 * Defines the enumerations shared by the chart code (chart type, axis, render engine, diagram
 * count, display and format modes, label size, measurement mode, selected traces, signal type and
 * sweep spacing) plus three parsers that turn stored text back into MeasurementMode, DisplayMode
 * and FormatMode values. The parsers match member names exactly and throw on anything else, so
 * stored text must be spelled as the member names. ChartMapper casts several of these enums to int
 * or calls ToString on them, so their numeric values and member names are part of how axes and
 * signal ids are formed.
 */
using System;

namespace Velteto.Chart
{
    /// <summary>
    /// collection of constants and enums used throughout the solution
    /// testapp will use this too for characterizing its traces,
    /// being main user
    /// </summary>
    public class ChartConstantsEnums
    {
        public enum BodeChartTypes
        {
            Undefined = 0,
            SingleFrequencyCartesian,
            SingleFrequencyPolar,
            SweepFrequency,
            SweepFrequencyPolar,
            SweepFrequencySmith,
            SweepFrequencyNyquist
        };

        /// <summary>
        /// ChartMapper uses these as integers: X (0) and Y (1) serve as base sweep indexes and
        /// working axes, and RY (2) is compared directly against trace number 2.
        /// </summary>
        public enum ChartAxis
        {
            X = 0,
            Y,
            RY
        }

        public enum ChartRenderEngine
        {
            GDI = 0,
            Hybrid,
            GDIPlus
        }

        /// <summary>
        /// The numeric values equal the number of diagrams, because ChartMapper compares them with
        /// the integer Settings.DiagramCount and casts that integer back to this enum.
        /// </summary>
        public enum DiagramCount
        {
            None = 0,
            One,
            Two
        }

        /// <summary>
        /// ChartMapper builds signal ids from these member names: it checks them for the substrings
        /// "Data" and "Memory" and strips those words, so DataMinusMemory yields "Minus" and
        /// renaming a member changes ids.
        /// </summary>
        public enum DisplayMode
        {
            Data = 0,
            Memory,
            DataMinusMemory,
            DataPlusMemory,
            DataMultiplyByMemory,
            DataDivideByMemory,
            DataAndMemory
        }

        /// <summary>
        /// ChartMapper checks trace 1 for Polar or Smith to decide whether a combined chart gets
        /// one working axis or two.
        /// </summary>
        public enum FormatMode
        {
            Real = 0,
            Imag,
            Mag,
            MagDB,
            Phase,
            PhaseRad,
            Tg,
            Polar,
            Smith,
            VSWR,
            Rs,
            Ls,
            Cs,
            Rp,
            Lp,
            Cp,
            Q,
            Nyquist,
            QTg, // QTg means quality factor calculated from Tg (Group Delay)
            PhaseMargin
        }

        public enum LabelFontSize
        {
            Small = 0,
            Medium,
            Large
        }

        public enum MeasurementMode
        {
            Gain = 0,
            Impedance,
            Admittance,
            Reflection
        }

        public enum SelectedTraces
        {
            None = 0,
            Trace1,
            Trace2,
            Both
        }

        /// <summary>
        /// A signal is identified by this type together with its id string and trace number.
        /// </summary>
        public enum SignalType
        {
            Data = 0,
            Memory,
            Calc
        }
        /// <summary>
        /// Numbering starts at 1, so the default value 0 of this enum is not a named member.
        /// </summary>
        public enum SweepModeLinLog
        {
            Linear = 1,
            Logarithmic = 2
        }

        /// <summary>
        /// The string switch compares exactly and case-sensitively; null or any unlisted text
        /// matches no case and ends in a plain Exception.
        /// </summary>
        public static ChartConstantsEnums.MeasurementMode XmlReadMeasurementModeFromString(String mode)
        {
            switch (mode)
            {
                case "Gain":
                    return ChartConstantsEnums.MeasurementMode.Gain;
                case "Impedance":
                    return ChartConstantsEnums.MeasurementMode.Impedance;
                case "Admittance":
                    return ChartConstantsEnums.MeasurementMode.Admittance;
                case "Reflection":
                    return ChartConstantsEnums.MeasurementMode.Reflection;
            }

            throw new Exception();
        }

        /// <summary>
        /// Accepts only the seven DisplayMode member names, spelled exactly; anything else,
        /// including null, throws.
        /// </summary>
        public static ChartConstantsEnums.DisplayMode XmlReadDisplayModeFromString(String mode)
        {
            switch (mode)
            {
                case "Data":
                    return ChartConstantsEnums.DisplayMode.Data;
                case "Memory":
                    return ChartConstantsEnums.DisplayMode.Memory;
                case "DataAndMemory":
                    return ChartConstantsEnums.DisplayMode.DataAndMemory;
                case "DataDivideByMemory":
                    return ChartConstantsEnums.DisplayMode.DataDivideByMemory;
                case "DataMinusMemory":
                    return ChartConstantsEnums.DisplayMode.DataMinusMemory;
                case "DataMultiplyByMemory":
                    return ChartConstantsEnums.DisplayMode.DataMultiplyByMemory;
                case "DataPlusMemory":
                    return ChartConstantsEnums.DisplayMode.DataPlusMemory;
            }

            throw new Exception();
        }

        /// <summary>
        /// Accepts only the eighteen names listed below, spelled exactly; any other string,
        /// including null, reaches the throw.
        /// </summary>
        public static ChartConstantsEnums.FormatMode XmlReadFormatModeFromString(String mode)
        {
            switch (mode)
            {
                case "Imag":
                    return ChartConstantsEnums.FormatMode.Imag;
                case "Mag":
                    return ChartConstantsEnums.FormatMode.Mag;
                case "MagDB":
                    return ChartConstantsEnums.FormatMode.MagDB;
                case "Phase":
                    return ChartConstantsEnums.FormatMode.Phase;
                case "PhaseRad":
                    return ChartConstantsEnums.FormatMode.PhaseRad;
                case "Polar":
                    return ChartConstantsEnums.FormatMode.Polar;
                case "Real":
                    return ChartConstantsEnums.FormatMode.Real;
                case "Smith":
                    return ChartConstantsEnums.FormatMode.Smith;
                case "Tg":
                    return ChartConstantsEnums.FormatMode.Tg;
                case "VSWR":
                   return ChartConstantsEnums.FormatMode.VSWR;
                case "Rs":
                   return ChartConstantsEnums.FormatMode.Rs;
                case "Ls":
                    return ChartConstantsEnums.FormatMode.Ls;
                case "Cs":
                   return ChartConstantsEnums.FormatMode.Cs;
                case "Rp":
                    return ChartConstantsEnums.FormatMode.Rp;
                case "Lp":
                   return ChartConstantsEnums.FormatMode.Lp;
                case "Cp":
                    return ChartConstantsEnums.FormatMode.Cp;
                case "Q":
                    return ChartConstantsEnums.FormatMode.Q;
                case "Nyquist":
                    return ChartConstantsEnums.FormatMode.Nyquist;
           }
            throw new Exception();
        }

    }

}
