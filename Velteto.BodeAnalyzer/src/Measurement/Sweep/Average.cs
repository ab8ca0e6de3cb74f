/*
 * Collects repeated frequency sweeps of complex measurement values in a ring buffer of lines and
 * derives per-point average, minimum and maximum results for two traces. SetArrayActLine stores
 * each incoming point in the current write line, seeds the result arrays during the first sweep,
 * and advances or wraps the line index when a line is complete, raising
 * OnAverageLineIncreaseEvent. The Get*TR methods and GetAverageArrayTR1 run calculateValues for
 * one column on demand, after converting stored impedance values to reflection or admittance as
 * Measurement requires and comparing them in the unit chosen by Format. Results are stored back as
 * impedance values, group delay comes from neighbouring columns, and the csv methods write raw
 * lines or result arrays to delimited text files.
 */
using System;
using System.CodeDom;
using System.IO;
using System.Windows.Forms;
using Velteto.BodeAnalyzer.BodeLibrary;
using Velteto.BodeAnalyzer.Helper;
using Velteto.BodeAnalyzer.Automation;

namespace Velteto.BodeAnalyzer.Measurement.Sweep
{
 /// <summary>
 /// mArray holds one row per sweep (line) and one column per frequency point. The result arrays are
 /// indexed [trace][column] for exactly two traces. Values are kept as impedance-domain complex
 /// numbers and are converted only while they are compared or averaged.
 /// </summary>
 public class Average
    {
        #region public_member_variables
        /// <summary>
        /// Signature of OnAverageLineIncreaseEvent: maxLine is the configured line count and
        /// currentLine is the next row index, or one past the line count once the buffer has
        /// wrapped.
        /// </summary>
        public delegate void OnAverageLineIncreaseDelegate(Object sender, int maxLine, int currentLine);

        public delegate void OnAverageSettingsChangedDelegate(Object sender, EventArgs e);

        /// <summary>
        /// double referenceResistance = 50.0;
        /// </summary>
        public double ReferenceResistance { get { return mReferenceResistance; } set { mReferenceResistance = value; } }

        /// <summary>
        /// Line count used by the two-argument constructor and by New(size).
        /// </summary>
        private const int mDefaultLines = 10;
        /// <summary>
        /// Upper bound reported by MaxNrOfLines. Within this class it is used only to cap the line
        /// number sent with OnAverageLineIncreaseEvent.
        /// </summary>
        private const int mMaxLines = 99;
        private const int mMinLines = 2;

        /// <summary>
        /// Constant: NrOfTrPerArray = 2;
        /// </summary>
        private const uint mNrOfTrPerArray = 2;

       

        /// <summary>
        /// ComplexDBTg[,] mArray;
        /// </summary>
        private ComplexDBTg[,] mArray;
        /// <summary>
        /// ComplexDBTg[][] mMaxArray;
        /// </summary>
        private ComplexDBTg[][] mMaxArray;
        /// <summary>
        /// ComplexDBTg[][] mMinArray;
        /// </summary>
        private ComplexDBTg[][] mMinArray;
        /// <summary>
        /// ComplexDBTg[][] mAvgArray;
        /// </summary>
        private ComplexDBTg[][] mAvgArray;

        /// <summary>
        /// bool mValid;
        /// </summary>
        private bool mValid;
        /// <summary>
        /// int mLines;
        /// </summary>
        private int mLines;
        /// <summary>
        /// int mColumns;
        /// </summary>
        private int mColumns;

        /// <summary>
        /// AVGType[] mTypeTr = new AVGType[2];
        /// </summary>
        private AVGType[] mTypeTr = new AVGType[2];

        /// <summary>
        /// int mActualLineWrite;
        /// </summary>
        private int mActualLineWrite;

        /// <summary>
        /// int mActualLineRead;
        /// </summary>
        private int mActualLineRead;

        /// <summary>
        /// bool mUseAllLines;
        /// </summary>
        private bool mUseAllLines;


        /// <summary>
        /// bool[] mUseAverageTypes = new bool[2];
        /// </summary>
        private bool[] mUseAverageTypes = new bool[2];


        /// <summary>
        /// bool mUseInfinite;
        /// </summary>
        private bool mUseInfinite;
        /// <summary>
        /// int mInfiniteCounter = 1;
        /// </summary>
        private int mInfiniteCounter = 1;
        /// <summary>
        /// int mStartLineAVG;
        /// </summary>
        private int mStartLineAVG;

        /// <summary>
        /// BaseTest.FormatMode[] mFormat = new BaseTest.FormatMode[2];
        /// </summary>
        private BaseTest.FormatMode[] mFormat = new BaseTest.FormatMode[2];
        /// <summary>
        /// BaseTest.MeasurementMode[] mMeasurement = new BaseTest.MeasurementMode[2];
        /// </summary>
        private BaseTest.MeasurementMode[] mMeasurement = new BaseTest.MeasurementMode[2];

        /// <summary>
        /// double[] mFreq;
        /// </summary>
        private double[] mFreq;

        /// <summary>
        /// bool mMaxArrayInit;
        /// </summary>
        private bool mMaxArrayInit = false;

        /// <summary>
        /// bool mAvgArrayInit;
        /// </summary>
        private bool mAvgArrayInit = false;

        /// <summary>
        /// bool mInUse;
        /// </summary>
        private bool mInUse = false;

        /// <summary>
        /// double mReferenceResistance;
        /// </summary>
        private double mReferenceResistance = 50.0;

        /// <summary>
        /// OnAverageLineIncreaseDelegate event;
        /// </summary>
        public event OnAverageLineIncreaseDelegate OnAverageLineIncreaseEvent;

        
        #endregion

        #region Private_members

        /// <summary>
        /// MeasTaskType mMeasTask;
        /// </summary>
        private MeasTaskType mMeasTask;



        #endregion

        #region Constructors

        /// <summary>
        /// Ctor creates the array with correct size if size unknown use 0 as value</summary>
        /// <param name="type">sets measTypeTask</param>
        /// <param name="size">the size of the array - this is the number of frequebcy point</param>
        /// <param name="lines">How many lines should be calculated ( standard 10 )</param>
        /// <returns>class::Array()</returns>
        /// <remarks></remarks>
        public Average(MeasTaskType type)
        {
            mMeasTask = type;
            // Creates no buffers. mArray and the result arrays stay null, and mInUse stays false
            // until New is called.
            init(0, 0, false, false);
        }

        /// <summary>
        /// Uses mDefaultLines, which is 10 rows.
        /// </summary>
        public Average(MeasTaskType type, int size)
            : this(type, size, mDefaultLines)
        {
        }

        public Average(MeasTaskType type, int size, int lines)
        {
            mMeasTask = type;
            // Allocates a lines × size buffer and leaves both averaging types at DATA, so no
            // results are calculated until setAverageType is called.
            init(size, lines, true, false);
        }
        #endregion

        #region Private_methodes

        
        /// <summary>
        /// CalcAVGValue
        /// </summary>
        /// <param name="value"></param>
        /// <param name="j"></param>
        /// <param name="i"></param>
        /// <param name="avgMode"></param>
        /// <param name="trace"></param>
        /// <returns></returns>
        private double CalcAVGValue(BaseTest.MeasurementMode measurementMode, BaseTest.FormatMode format, ComplexDBTg value, int j, int i, bool avgMode, int trace)
        {

            // Turns one stored impedance value into the scalar the calculations need. It first
            // converts the value into the domain of measurementMode, then takes the quantity
            // chosen by format. A null entry gives NaN.
            if (value == null) return double.NaN;

            ComplexDBTg tempValue = value;
            // Example with the default 50 ohm reference: a stored 100 ohm impedance becomes the
            // reflection (100 − 50)/(100 + 50) ≈ 0.333 before the format is applied.
            if (measurementMode == BaseTest.MeasurementMode.Reflection)
            {
                tempValue = ConvertImpedanceToReflection(value);
            }
            else if (measurementMode == BaseTest.MeasurementMode.Admittance)
            {
                tempValue = ConvertImpedanceToAdmittance(value);
            }
            
            switch (format)
            {

                case BaseTest.FormatMode.Mag:
                case BaseTest.FormatMode.Polar:
                // These formats are plotted as complex points, so their scalar is the magnitude.
                case BaseTest.FormatMode.Smith:
                case BaseTest.FormatMode.Nyquist:
                    return tempValue.Abs;
                case BaseTest.FormatMode.MagDB:
                    return tempValue.AbsDB;
                case BaseTest.FormatMode.Phase:
                    return tempValue.ArgDeg;
                case BaseTest.FormatMode.PhaseRad:
                    return tempValue.ArgRad;
                case BaseTest.FormatMode.Tg:
                    // Group delay is defined only for Gain, so other modes give NaN. The delay
                    // comes from neighbouring columns of line j in mArray, or of the average array
                    // when avgMode is true, not from value alone.
                    if (measurementMode != BaseTest.MeasurementMode.Gain) return double.NaN;
                    return CalculateTg(avgMode, trace, j, i);
                case BaseTest.FormatMode.VSWR:
                    return tempValue.VSWR;
                case BaseTest.FormatMode.Imag:
                    return tempValue.Imag;
                case BaseTest.FormatMode.Cp:
                    return tempValue.Cp;
                case BaseTest.FormatMode.Cs:
                    return tempValue.Cs;
                case BaseTest.FormatMode.Lp:
                    return tempValue.Lp;
                case BaseTest.FormatMode.Ls:
                    return tempValue.Ls;
                case BaseTest.FormatMode.Q:
                    return tempValue.Q;
                case BaseTest.FormatMode.Rp:
                    return tempValue.Rp;
                case BaseTest.FormatMode.Rs:
                    return tempValue.Rs;
                case BaseTest.FormatMode.Real:
                // Real, and any format not listed here, returns the real part.
                default:
                    return tempValue.Real;

            }
        }
        
        /// <summary>
        /// calculateValues
        /// </summary>
        /// <param name="maxColumn"></param>
        private void calculateValues(int maxColumn)
        {

            // Recalculates the results for the single column maxColumn on both traces; the loop
            // over i below runs exactly once. Nothing happens until a buffer exists.
            if (mArray == null) return;
            
            // Default row ranges for a buffer that has not wrapped yet. Min/max visit rows 1 to
            // mActualLineRead, because the first sweep in row 0 already seeded the min/max arrays.
            // The average uses rows mStartLineAVG to mActualLineRead.
            int minWrite = mActualLineRead + 1;
            int minRead = 1;
            int maxWrite = 1;

            // After the wrap every row holds a full sweep, so all mLines rows are used. Example
            // with 10 lines: min/max visit rows 0 to 9 and the average divides by 10.
            if (mUseAllLines)
            {
                mStartLineAVG = 0;
                maxWrite = mLines;
                minRead = 0;
                minWrite = mLines;
            }
            else
            {
                maxWrite = mActualLineRead + 1;
            }
            // Infinite mode processes only the newest row, folding it into a running mean instead
            // of re-reading the buffer.
            if (mUseInfinite)
            {
                // The counter advances each time column 0 is recalculated after the average array
                // has been seeded, which happens at the start of each sweep. Example: a counter of
                // 4 weights the old average by 3/4 and the new row by 1/4.
                if (mAvgArrayInit && maxColumn == 0)
                    mInfiniteCounter++;

                // The min/max range becomes the single row [ActualLineRead, ActualLineRead + 1).
                // Row 0 is used while the read index is still 0.
                if (ActualLineRead > 0)
                {
                    minRead = ActualLineRead;
                    minWrite = ActualLineRead + 1;
                }
                else
                {
                    minRead = 0;
                    minWrite = 1;
                }

                if (mUseAllLines)
                {
                    mStartLineAVG = 0;
                    maxWrite = mLines;
                }
            }
            
            // Each trace is processed with its own type, format and measurement mode, taken from
            // mTypeTr, mFormat and mMeasurement.
            for (int formatCount = 0; formatCount < mTypeTr.Length; formatCount++)
            {
              

                for (int i = maxColumn; i < (maxColumn+1); i++)
                {
                    switch (mTypeTr[formatCount])
                    {
                        
                        case AVGType.AVG:
                           
                            // AVG is skipped until the first sweep has seeded every entry of the
                            // average array.
                            if (mAvgArrayInit)
                            {
                                double tmpAvg = 0;
                                double values = 0;
                                double realSum = 0;
                                double imagSum = 0;
                                BaseTest.MeasurementMode avgMeasurementMode = mMeasurement[formatCount];
                                if (mAvgArray != null )
                                {
                                    if (mUseInfinite)
                                    {
                                        // Real and imaginary parts are averaged separately in the
                                        // measurement domain, so the result is a complex mean
                                        // rather than a mean of the displayed scalar.
                                        realSum = CalcAVGValue( avgMeasurementMode, BaseTest.FormatMode.Real, mArray[ActualLineRead, i], ActualLineRead, i, true, formatCount);
                                        imagSum = CalcAVGValue(avgMeasurementMode, BaseTest.FormatMode.Imag, mArray[ActualLineRead, i], ActualLineRead, i, true, formatCount);
                                        // Running mean: new = old·(n − 1)/n + current·1/n. Example
                                        // with a counter of 3: the old average is weighted 2/3 and
                                        // the newest row 1/3.
                                        double tmpInfinite = ((double)(mInfiniteCounter - 1)) / ((double)mInfiniteCounter);
                                        double lastValue = 1.0 / ((double)mInfiniteCounter);
                                        CalculateAndSetAvgValue( avgMeasurementMode, tmpAvg, realSum, imagSum, tmpInfinite, lastValue,  formatCount, i);
                                    }
                                    else
                                    {
                                        // Buffered mean: the complex components of every row in
                                        // range are summed, then scaled by 1/rows, and the old
                                        // value is weighted 0. Example: read index 3 on a buffer
                                        // that has not wrapped gives rows 0 to 3 and nrOfLines 4,
                                        // so each row contributes a quarter.
                                        for (int j = mStartLineAVG; j < maxWrite; j++)
                                        {
                                            realSum = realSum + CalcAVGValue(avgMeasurementMode, BaseTest.FormatMode.Real, mArray[j, i], j, i, true, formatCount);
                                            imagSum = imagSum + CalcAVGValue(avgMeasurementMode, BaseTest.FormatMode.Imag, mArray[j, i], j, i, true, formatCount);
                                        }
                                        // Stays at 1 when the range holds one row or none, so the
                                        // weight 1/nrOfLines never divides by zero.
                                        int nrOfLines = 1;
                                        if ((maxWrite - mStartLineAVG )> 1)
                                        {
                                            nrOfLines = (maxWrite - mStartLineAVG);
                                        }
                                        double tmp = 0;
                                        double avgValue = 1.0 / nrOfLines;
                                        CalculateAndSetAvgValue( avgMeasurementMode, tmpAvg, realSum, imagSum, tmp, avgValue,  formatCount, i);

                                    }
                                }
                            }
                            break;
                        // MIN and MAX share one pass: each row updates both the minimum and the
                        // maximum array of this trace, whichever of the two types is selected.
                        case AVGType.MIN:
                        case AVGType.MAX:
                            BaseTest.MeasurementMode measurementMode = mMeasurement[formatCount];
                            for (int j = minRead; j < minWrite; j++)
                            {
                                
                                if (mMaxArrayInit) 
                                {                                    
                                    double minMaxValue = 0;
                                    double minMaxReal = 0;
                                    double minMaxImag = 0;
                                    // For group delay, column i − 1 is evaluated here. Its central
                                    // difference needs column i of the same line, and that column
                                    // is current only now.
                                    if (((object)(mFormat[formatCount])).Equals(BaseTest.FormatMode.Tg))
                                    {
                                        if (i > 0)
                                        {
                                            minMaxValue = CalcAVGValue(measurementMode, mFormat[formatCount], mArray[j, i - 1], j, i - 1, false, formatCount);
                                            // Real and imaginary parts are read in Gain mode,
                                            // which means unconverted. The extremes are therefore
                                            // stored as raw impedance, while the comparison scalar
                                            // is in the display domain.
                                            minMaxReal = CalcAVGValue(BaseTest.MeasurementMode.Gain, BaseTest.FormatMode.Real, mArray[j, i - 1], j, i - 1, false, formatCount);
                                            minMaxImag = CalcAVGValue(BaseTest.MeasurementMode.Gain, BaseTest.FormatMode.Imag, mArray[j, i - 1], j, i - 1, false, formatCount);
                                        }
                                    }
                                    else
                                    {
                                        minMaxValue = CalcAVGValue( mMeasurement[formatCount], mFormat[formatCount], mArray[j, i], j, i, false, formatCount);
                                        minMaxReal = CalcAVGValue( BaseTest.MeasurementMode.Gain, BaseTest.FormatMode.Real, mArray[j, i], j, i, false, formatCount);
                                        minMaxImag = CalcAVGValue( BaseTest.MeasurementMode.Gain, BaseTest.FormatMode.Imag, mArray[j, i], j, i, false, formatCount);
                                    }
                                    // On the pass that starts at row 0 after the wrap, both
                                    // extremes restart from row 0. Rows overwritten in the ring
                                    // buffer then stop affecting min/max.
                                    if (mUseAllLines && j == 0 && !mUseInfinite)
                                    {
                                        mMaxArray[formatCount][i] = new ComplexDBTg( mArray[j, i].Real, mArray[j, i].Imag );
                                        mMinArray[formatCount][i] = new ComplexDBTg( mArray[j, i].Real, mArray[j, i].Imag );
                                    }
                                    
                                    if ((( object ) ( mFormat [ formatCount ] )).Equals( BaseTest.FormatMode.Tg ))
                                    {
                                        if (i > 0)
                                        {
                                            CalculateAndSetMinMaxValue( minMaxValue, minMaxReal, minMaxImag, formatCount, i - 1, mMeasurement[formatCount]);
                                            // No later pass has a right neighbour for the last
                                            // column, so its own group delay is compared in this
                                            // same step.
                                            if ( i == ( mArray.GetLength ( 1 ) - 1 ) )
                                            {
                                                minMaxValue = CalcAVGValue( measurementMode, mFormat[formatCount], mArray[j, i], j, i, false, formatCount);
                                                minMaxReal = CalcAVGValue( measurementMode, BaseTest.FormatMode.Real, mArray[j, i], j, i, false, formatCount);
                                                minMaxImag = CalcAVGValue( measurementMode, BaseTest.FormatMode.Imag, mArray[j, i], j, i, false, formatCount);
                                                CalculateAndSetMinMaxValue( minMaxValue, minMaxReal, minMaxImag, formatCount, i, mMeasurement[formatCount]);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        CalculateAndSetMinMaxValue(minMaxValue, minMaxReal, minMaxImag, formatCount, i, mMeasurement[formatCount]);
                                    }
                                }
                            }

                            break;
                    }
                }

            }
            // Setting mValid here makes the next Get*TR call skip recalculation, whatever column
            // it asks for, until SetArrayActLine stores a new value and clears the flag.
            mValid = true;
        }

        /// <summary>
        /// CalculateAndSetMinMaxValue
        /// </summary>
        /// <param name="avgValue"></param>
        /// <param name="avgReal"></param>
        /// <param name="avgImag"></param>
        /// <param name="formatCount"></param>
        /// <param name="i"></param>
        private void CalculateAndSetMinMaxValue(double minMaxValue, double minMaxReal, double minMaxImag, int formatCount, int i, BaseTest.MeasurementMode measurementMode)
        {
            // Takes copies of the current extremes, so the conversion below does not alter the
            // stored objects.
            ComplexDBTg tempMaxArray = new ComplexDBTg(mMaxArray[formatCount][i].Real, mMaxArray[formatCount][i].Imag, mMaxArray[formatCount][i].Tg, mMaxArray[formatCount][i].f);
            ComplexDBTg tempMinArray = new ComplexDBTg(mMinArray[formatCount][i].Real, mMinArray[formatCount][i].Imag, mMinArray[formatCount][i].Tg, mMinArray[formatCount][i].f);

            // The stored extremes are impedance values. They are converted into the trace's
            // measurement domain so they are compared in the same unit as minMaxValue.
            if (measurementMode == BaseTest.MeasurementMode.Reflection)
            {
                tempMaxArray = new ComplexDBTg(ConvertImpedanceToReflection(mMaxArray[formatCount][i]).Real, ConvertImpedanceToReflection(mMaxArray[formatCount][i]).Imag, 0.0, mMaxArray[formatCount][i].f);
                tempMinArray = new ComplexDBTg(ConvertImpedanceToReflection(mMinArray[formatCount][i]).Real, ConvertImpedanceToReflection(mMinArray[formatCount][i]).Imag, 0.0, mMinArray[formatCount][i].f);
            }
            else if (measurementMode == BaseTest.MeasurementMode.Admittance)
            {
                tempMaxArray = new ComplexDBTg(ConvertImpedanceToAdmittance(mMaxArray[formatCount][i]).Real, ConvertImpedanceToAdmittance(mMaxArray[formatCount][i]).Imag, 0.0, mMaxArray[formatCount][i].f);
                tempMinArray = new ComplexDBTg(ConvertImpedanceToAdmittance(mMinArray[formatCount][i]).Real, ConvertImpedanceToAdmittance(mMinArray[formatCount][i]).Imag, 0.0, mMinArray[formatCount][i].f);
            }

            // Each case compares the format's scalar: a larger candidate replaces the maximum and
            // a smaller one replaces the minimum. Replacements keep the stored frequency f and set
            // group delay to 0, except for Tg.
            switch (mFormat[formatCount])
            {

                case BaseTest.FormatMode.Real:
                    if (tempMaxArray.Real < minMaxValue)
                    {
                        mMaxArray[formatCount][i] = new ComplexDBTg(minMaxReal, minMaxImag, 0.0, mMaxArray[formatCount][i].f );
                    }
                    if (tempMinArray.Real > minMaxValue)
                    {
                        mMinArray[formatCount][i] = new ComplexDBTg(minMaxReal, minMaxImag, 0.0, mMinArray[formatCount][i].f);
                    }
                    break;
                case BaseTest.FormatMode.Mag:
                case BaseTest.FormatMode.Polar:
                case BaseTest.FormatMode.Smith:
                case BaseTest.FormatMode.Nyquist:
                    if (tempMaxArray.Abs < minMaxValue)
                    {
                        mMaxArray[formatCount][i] = new ComplexDBTg( minMaxReal, minMaxImag, 0.0, mMaxArray[formatCount][i].f );
                    }
                    if (tempMinArray.Abs > minMaxValue)
                    {
                        mMinArray[formatCount][i] = new ComplexDBTg( minMaxReal, minMaxImag, 0.0, mMinArray[formatCount][i].f );
                    }
                    break;

                case BaseTest.FormatMode.MagDB:
                    if (tempMaxArray.AbsDB < minMaxValue)
                    {
                        mMaxArray[formatCount][i] = new ComplexDBTg( minMaxReal, minMaxImag, 0.0, mMaxArray[formatCount][i].f );
                    }
                    if (tempMinArray.AbsDB > minMaxValue)
                    {
                        mMinArray[formatCount][i] = new ComplexDBTg( minMaxReal, minMaxImag, 0.0, mMinArray[formatCount][i].f );
                    }
                    break;
                case BaseTest.FormatMode.Phase:
                    if (tempMaxArray.ArgDeg < minMaxValue)
                    {
                        mMaxArray[formatCount][i] = new ComplexDBTg( minMaxReal, minMaxImag, 0.0, mMaxArray[formatCount][i].f );
                    }
                    if (tempMinArray.ArgDeg > minMaxValue)
                    {
                        mMinArray[formatCount][i] = new ComplexDBTg( minMaxReal, minMaxImag, 0.0, mMinArray[formatCount][i].f );
                    }
                    break;
                // Radian phase is compared against the stored value in radians. The caller passes
                // minMaxValue in the unit of mFormat.
                case BaseTest.FormatMode.PhaseRad:
                    if (tempMaxArray.ArgRad < minMaxValue)
                    {
                        mMaxArray[formatCount][i] = new ComplexDBTg( minMaxReal, minMaxImag, 0.0, mMaxArray[formatCount][i].f );
                    }
                    if (tempMinArray.ArgRad > minMaxValue)
                    {
                        mMinArray[formatCount][i] = new ComplexDBTg( minMaxReal, minMaxImag, 0.0, mMinArray[formatCount][i].f );
                    }
                    break;

                case BaseTest.FormatMode.Imag:
                    if (tempMaxArray.Imag < minMaxValue)
                    {
                        mMaxArray[formatCount][i] = new ComplexDBTg( minMaxReal, minMaxImag, 0.0, mMaxArray[formatCount][i].f );
                    }
                    if (tempMinArray.Imag > minMaxValue)
                    {
                        mMinArray[formatCount][i] = new ComplexDBTg( minMaxReal, minMaxImag, 0.0, mMinArray[formatCount][i].f );
                    }
                    break;
                // Group delay cannot be derived from the real and imaginary parts alone, so the
                // candidate's delay is stored together with them.
                case BaseTest.FormatMode.Tg:
                    if (tempMaxArray.Tg < minMaxValue)
                    {
                        mMaxArray[formatCount][i] = new ComplexDBTg( minMaxReal, minMaxImag, minMaxValue,  mMaxArray[formatCount][i].f);
                    }
                    if (tempMinArray.Tg > minMaxValue)
                    {
                        mMinArray[formatCount][i] = new ComplexDBTg( minMaxReal, minMaxImag, minMaxValue, mMinArray[formatCount][i].f);
                    }
                    
                    break;
                case BaseTest.FormatMode.VSWR:
                    if (tempMaxArray.VSWR < minMaxValue)
                    {
                        mMaxArray[formatCount][i] = new ComplexDBTg(minMaxReal, minMaxImag, 0.0, mMaxArray[formatCount][i].f );
                    }
                    if (tempMinArray.VSWR > minMaxValue)
                    {
                        mMinArray[formatCount][i] = new ComplexDBTg(minMaxReal, minMaxImag, 0.0, mMinArray[formatCount][i].f);
                    }
                    break;
                case BaseTest.FormatMode.Cp:
                    if (tempMaxArray.Cp < minMaxValue)
                    {
                        mMaxArray[formatCount][i] = new ComplexDBTg(minMaxReal, minMaxImag, 0.0, mMaxArray[formatCount][i].f);
                    }
                    if (tempMinArray.Cp > minMaxValue)
                    {
                        mMinArray[formatCount][i] = new ComplexDBTg(minMaxReal, minMaxImag, 0.0, mMinArray[formatCount][i].f);
                    }
                    break;
                case BaseTest.FormatMode.Cs:
                    if (tempMaxArray.Cs < minMaxValue)
                    {
                        mMaxArray[formatCount][i] = new ComplexDBTg(minMaxReal, minMaxImag, 0.0, mMaxArray[formatCount][i].f);
                    }
                    if (tempMinArray.Cs > minMaxValue)
                    {
                        mMinArray[formatCount][i] = new ComplexDBTg(minMaxReal, minMaxImag, 0.0, mMinArray[formatCount][i].f);
                    }
                    break;
                case BaseTest.FormatMode.Lp:
                    if (tempMaxArray.Lp < minMaxValue)
                    {
                        mMaxArray[formatCount][i] = new ComplexDBTg(minMaxReal, minMaxImag, 0.0, mMaxArray[formatCount][i].f);
                    }
                    if (tempMinArray.Lp > minMaxValue)
                    {
                        mMinArray[formatCount][i] = new ComplexDBTg(minMaxReal, minMaxImag, 0.0, mMinArray[formatCount][i].f);
                    }
                    break;
                case BaseTest.FormatMode.Ls:
                    if (tempMaxArray.Ls < minMaxValue)
                    {
                        mMaxArray[formatCount][i] = new ComplexDBTg(minMaxReal, minMaxImag, 0.0, mMaxArray[formatCount][i].f);
                    }
                    if (tempMinArray.Ls > minMaxValue)
                    {
                        mMinArray[formatCount][i] = new ComplexDBTg(minMaxReal, minMaxImag, 0.0, mMinArray[formatCount][i].f);
                    }
                    break;
                case BaseTest.FormatMode.Q:
                    if (tempMaxArray.Q < minMaxValue)
                    {
                        mMaxArray[formatCount][i] = new ComplexDBTg(minMaxReal, minMaxImag, 0.0, mMaxArray[formatCount][i].f);
                    }
                    if (tempMinArray.Q > minMaxValue)
                    {
                        mMinArray[formatCount][i] = new ComplexDBTg(minMaxReal, minMaxImag, 0.0, mMinArray[formatCount][i].f);

                    }
                    break;
                case BaseTest.FormatMode.Rp:
                    if (tempMaxArray.Rp < minMaxValue)
                    {
                        mMaxArray[formatCount][i] = new ComplexDBTg(minMaxReal, minMaxImag, 0.0, mMaxArray[formatCount][i].f);
                    }
                    if (tempMinArray.Rp > minMaxValue)
                    {
                        mMinArray[formatCount][i] = new ComplexDBTg(minMaxReal, minMaxImag, 0.0, mMinArray[formatCount][i].f);
                    }
                    break;
                case BaseTest.FormatMode.Rs:
                    if (tempMaxArray.Rs < minMaxValue)
                    {
                        mMaxArray[formatCount][i] = new ComplexDBTg(minMaxReal, minMaxImag, 0.0, mMaxArray[formatCount][i].f);
                    }
                    if (tempMinArray.Rs > minMaxValue)
                    {
                        mMinArray[formatCount][i] = new ComplexDBTg(minMaxReal, minMaxImag, 0.0, mMinArray[formatCount][i].f);
                    }
                    break;


                // Formats without a comparison case copy the candidate into both extremes
                // unconditionally.
                default:
                    mMaxArray[formatCount][i] = new ComplexDBTg(minMaxReal, minMaxImag, 0.0, mMaxArray[formatCount][i].f);
                    mMinArray[formatCount][i] = new ComplexDBTg(minMaxReal, minMaxImag, 0.0, mMinArray[formatCount][i].f);
                    break;
            }


        }

        /// <summary>
        /// CalculateAndSetAvgValue
        /// </summary>
        /// <param name="avgValue"></param>
        /// <param name="avgReal"></param>
        /// <param name="avgImag"></param>
        /// <param name="formatCount"></param>
        /// <param name="i"></param>
        private void CalculateAndSetAvgValue(BaseTest.MeasurementMode measurementMode, double avgValue, double avgReal, double avgImag, double g1, double g2, int formatCount, int i)
        {
            // Reads the previous average, which is stored as impedance, and converts it into the
            // measurement domain so it can be combined with avgReal and avgImag. g1 weights the
            // old average and g2 the new sum: 0 and 1/rows for a buffered mean, or (n − 1)/n and
            // 1/n for a running mean.
            double tmpReal = mAvgArray[formatCount][i].Real;
            double tmpImag = mAvgArray[formatCount][i].Imag;

            if (measurementMode == BaseTest.MeasurementMode.Reflection)
            {
                ComplexDBTg tmp = ConvertImpedanceToReflection(new ComplexDBTg(tmpReal, tmpImag));
                tmpReal = tmp.Real;
                tmpImag = tmp.Imag;
            }
            else if (measurementMode == BaseTest.MeasurementMode.Admittance)
            {
                ComplexDBTg tmp = ConvertImpedanceToAdmittance(new ComplexDBTg(tmpReal, tmpImag));
                tmpReal = tmp.Real;
                tmpImag = tmp.Imag;
            }

            // Example running mean with n = 2, an old real part of 0.2 and a new one of 0.4:
            // 0.2·0.5 + 0.4·0.5 = 0.3.
            double realValue = (tmpReal * g1) + (avgReal * g2);
            double imagValue = (tmpImag * g1) + (avgImag * g2);
            double tg = 0;
            // Infinities are mapped to NaN so the single check below catches both cases.
            if (realValue.Equals( double.NegativeInfinity ) || realValue.Equals( double.PositiveInfinity ))
            {
                realValue = double.NaN;
            }
            if (imagValue.Equals( double.NegativeInfinity ) || imagValue.Equals( double.PositiveInfinity ))
            {
                imagValue = double.NaN;
            }
            // Unlike ==, double.Equals treats NaN as equal to NaN. A non-finite result therefore
            // returns here and leaves the previous average unchanged.
            if (realValue.Equals(double.NaN) || imagValue.Equals(double.NaN)) return;
            mAvgArray[formatCount][i] = new ComplexDBTg( realValue, imagValue, tg, mAvgArray[formatCount][i].f);

            // Converts the result back so mAvgArray stays in the impedance domain. Example with R
            // = 50: a reflection of 0.333 returns to about 100 ohms.
            if (measurementMode == BaseTest.MeasurementMode.Reflection)
            {
                mAvgArray[formatCount][i] = ConvertReflectionToImpedance( mAvgArray[formatCount][i]);
            }
            else if (measurementMode == BaseTest.MeasurementMode.Admittance)
            {
                mAvgArray[formatCount][i] = ConvertAdmittanceToImpedance( mAvgArray[formatCount][i]);
            }

            // Group delay for column i − 1 uses the average at column i, so it is written only
            // after column i has been updated. The last column is handled at once because no later
            // column follows it.
            if (((object)(mFormat[formatCount])).Equals( BaseTest.FormatMode.Tg ) && (i > 0))
            {
                tg = CalculateTg(true, formatCount, 0, i - 1);
                mAvgArray[ formatCount ][ i - 1].Tg = tg;
                if (i == (mArray.GetLength(1) - 1))
                {
                    tg = CalculateTg(true, formatCount, 0, i);
                    mAvgArray[ formatCount ][ i ].Tg = tg;
                }
            }
        }


        /// <summary>
        /// export all calculated data of one line to one line in a csv file
        /// </summary>
        /// <param name="fileName"></param>
        private void csvExport(ComplexDBTg[] array, string lineMarker, string fileName, string delimiter)
        {
            #region Try

            try
            {
                string FullPath = fileName;

                // A null marker becomes a single space, so the marker column is still written.
                // Only an explicit empty marker selects the header form.
                if (lineMarker == null)
                    lineMarker = " "; // empty string will not be saved as a column wich may be!!! this error raised a bug!

                // don't save empty array or not existend
                if (array == null) return;
                
                int length = array.Length;
                // A new file gets either a header line and a blank line (empty marker) or the
                // marker itself. An existing file gets the marker, if it is not empty, followed by
                // the appended rows.
                if (!File.Exists(FullPath))
                {
                    using (StreamWriter newTask = File.CreateText(FullPath))
                    {
                        if (lineMarker == "")
                        {
                            newTask.WriteLine("f" + delimiter + "Real" + delimiter + "Imag" + delimiter + "Tg");
                            newTask.Write(Environment.NewLine);
                        }
                        else
                        {
                            newTask.Write(lineMarker + delimiter);
                        }
                        // write the array
                        for (int j = 0; j < length; j++)
                        {
                            // A null point writes "nan" and a delimiter without a line break, so
                            // it shares a line with the next point.
                            if (array[j] == null)
                            {
                                newTask.Write("nan" + delimiter);
                                continue;
                            }
                            double f;
                            // The frequency column is NaN when no frequencies have been set.
                            // Otherwise Frequencies must hold at least array.Length entries.
                            if (Frequencies == null)
                            {
                                f = System.Double.NaN;
                            }
                            else
                            {
                                f = Frequencies[j];
                            }
                            // Writes one line per point: f, real, imaginary and group delay, each
                            // formatted with the current culture's default number format. Example
                            // with ";": 1000;12.5;-3.2;0.
                            string content = f + delimiter +
                                        array[j].Real.ToString() + delimiter +
                                        array[j].Imag.ToString() + delimiter +
                                        array[j].Tg.ToString();
                            newTask.WriteLine(content);
                        }
                        // A blank line separates this block from the next one appended to the
                        // file.
                        newTask.Write(Environment.NewLine);

                        //close the file
                        newTask.Close();

                        return;
                    }
                }
                else
                {
                    // File already exists - so open it and append the new fileType                    
                    using (StreamWriter newTask = File.AppendText(FullPath))
                    {
                        if (lineMarker != "")
                        {
                            newTask.Write(lineMarker + delimiter);
                        }

                        // write the array
                        for (int j = 0; j < length; j++)
                        {
                            if (array[j] == null)
                            {
                                newTask.Write("nan" + delimiter);
                                continue;
                            }
                           
                            double f;
                            if (Frequencies == null)
                            {
                                f = System.Double.NaN;
                            }
                            else
                            {
                                f = Frequencies[j];
                            }
                            // Uses the same row layout as a new file.
                            newTask.Write(f + delimiter + array[j].Real + delimiter + array[j].Imag + delimiter + array[j].Tg + Environment.NewLine);

                        }
                        newTask.Write(Environment.NewLine);

                        // close the file
                        newTask.Close();
                    }
                }


                
                #endregion
            }
            catch (Exception)
            {
                // Exceptions from file access are rethrown unchanged to the caller.
                throw ;
            }
        }


        /// <summary>
        /// Writes one result array as a single delimited row. A new file first gets a row of
        /// frequencies lined up with the real/imaginary column pairs.
        /// </summary>
        private void csvExport2(ComplexDBTg[] array, string lineMarker, string fileName, string delimiter, IFormatProvider formatProvider)
        {
            #region Try

            try
            {
                string FullPath = fileName;

                if (lineMarker == null)
                    lineMarker = " "; // empty string will not be saved as a column wich may be!!! this error raised a bug!

                // don't save empty array or not existend
                if (array == null) return;
                
                // File.Exists decides whether the frequency row is written, so a file left over
                // from an earlier export receives data rows only.
                if (!File.Exists(FullPath))
                {
                    using (StreamWriter sw = File.CreateText(FullPath))
                    {
                        WriteFrequencies(Frequencies, sw,delimiter,formatProvider);
                        WriteData( sw, array, delimiter,formatProvider);
                      
                    }
                }
                else
                {
                    // File already exists - so open it and append the new fileType
                    using (StreamWriter sw = File.AppendText(FullPath))
                    {
                        WriteData(sw, array, delimiter, formatProvider);
                    }
                }

                #endregion
            }
            catch (Exception)
            {
                // Exceptions are rethrown unchanged to the caller.
                throw;
            }
        }

        /// <summary>
        /// Writes each point as a real column and an imaginary column, each followed by the
        /// delimiter, then ends the row and closes the writer. The caller's using block later
        /// disposes the writer that is already closed.
        /// </summary>
        private void WriteData(StreamWriter sw, ComplexDBTg[] array, string delimiter, IFormatProvider formatProvider)
        {
            for (int j = 0; j < array.Length; j++)
            {
                // A null point writes a single NaN column.
                if (array[j] == null)
                {
                    sw.Write(Double.NaN + delimiter);
                    continue;
                }

                string content;
                double real = array[j].Real;

                // formatProvider fixes the decimal separator. For example,
                // CultureInfo.InvariantCulture writes 0.5 where a German culture would write 0,5.
                content = real.ToString(formatProvider) + delimiter + array[j].Imag.ToString(formatProvider) + delimiter;
                sw.Write(content);

            }

            sw.Write(Environment.NewLine);

            sw.Close();
        }

        private void WriteFrequencies(double[] frequencies, StreamWriter sw, string delimiter, IFormatProvider formatProvider)
        {
            // With no frequencies only an empty line is written, which still leaves the data on
            // the second row.
            if (frequencies != null)
            {
                for (int j = 0; j < frequencies.Length; j++)
                {
                    double d = frequencies[j];
                    // Each frequency is written twice so it stands above both the real and the
                    // imaginary column of its point. Example: frequencies 100 and 200 with ";"
                    // give 100;100;200;200; followed by a line break.
                    string content = d.ToString(formatProvider) + delimiter + d.ToString(formatProvider) + delimiter;
                    sw.Write(content);
                }
            }
            sw.WriteLine();
        }



        #endregion

        #region API_csvExport
        public void csvExportCalcArray(int line, string fileName)
        {
            // Sized for every cell of mArray. Each of the mLines blocks of mColumns entries is
            // filled from the single chosen line, and the result is written with the marker "Calc"
            // and ";", so no header line is produced.
            ComplexDBTg[] csvArray = new ComplexDBTg[mArray.Length];
            // Clamps the line index into 0 to mLines − 1. Example: 12 with 10 lines becomes 9.
            if (line >= mLines)
                line = mLines - 1;
            if (line < 0)
                line = 0;
           
            for (int k = 0; k < (mLines); k++)
            {
                for (int j = 0; j < mColumns; j++)
                {
                    int m = (k * mColumns) + j;
                    csvArray[m] = new ComplexDBTg(mArray[line, j].Real, mArray[line, j].Imag);
                }
            }

            string delimiter = ";";

            csvExport(csvArray, "Calc", fileName, delimiter);
        }

        public void csvExportCalcArray(string fileName, string delimiter, IFormatProvider formatProvider)
        {
            ComplexDBTg[] csvArray = new ComplexDBTg[mColumns];
            // Writes one row per buffer line, in row order. csvArray can be reused because each
            // row is written before it is refilled. Example: 10 lines into a new file give a
            // frequency row followed by 10 data rows.
            for (int k = 0; k < (mLines); k++)
            {
                for (int j = 0; j < mColumns; j++)
                {
                    // Copies only the real and imaginary parts.
                    csvArray[j] = new ComplexDBTg(mArray[k, j].Real, mArray[k, j].Imag);
                }
                csvExport2(csvArray, "", fileName, delimiter, formatProvider);
            }
        }


        public void csvExportAvgMinMaxDataTR1(string fileName, string delimiter, AVGType avgType,  IFormatProvider formatProvider)
        {
            ComplexDBTg[] csvArray = new ComplexDBTg[mColumns];

            // Picks the trace-1 result array by type. Any other type writes the freshly allocated
            // array, whose entries are all null, so every point becomes NaN.
            switch (avgType)
            {
                case AVGType.AVG:
                    csvArray = AverageArrayTR1;
                    break;
                case AVGType.MIN:
                    csvArray = MinArrayTR1;
                    break;
                case AVGType.MAX:
                    csvArray = MaxArrayTR1;
                    break;
            }
            csvExport2(csvArray, "", fileName, delimiter, formatProvider);
        }
        /// <summary>
        /// Same as csvExportAvgMinMaxDataTR1, but for the second trace.
        /// </summary>
        public void csvExportAvgMinMaxDataTR2(string fileName, string delimiter, AVGType avgType,  IFormatProvider formatProvider)
        {
            ComplexDBTg[] csvArray = new ComplexDBTg[mColumns];

            switch (avgType)
            {
                case AVGType.AVG:
                    csvArray = AverageArrayTR2;
                    break;
                case AVGType.MIN:
                    csvArray = MinArrayTR2;
                    break;
                case AVGType.MAX:
                    csvArray = MaxArrayTR2;
                    break;
            }
            csvExport2(csvArray, "", fileName, delimiter, formatProvider);
        }
        #endregion


        #region Public_methodes
        private void init(int size, int lines, bool create, bool resetOnly)
        {
            // Without create, every buffer is released and the object is marked not in use. With
            // create, all buffers are reallocated, and the result arrays start with null entries
            // that the next sweep seeds.
            if (!create)
            {
                mArray = null;
                mMaxArray = null;
                mMinArray = null;
                mAvgArray = null;
                mLines = 0;
                mColumns = 0;
                mInUse = false;
            }
            else
            {
                mArray = new ComplexDBTg[lines, size];
                // Every raw cell starts as NaN so ActualLineIsValid reports lines that are not
                // complete.
                for (int i = 0; i < size; i++)
                {
                    for (int j = 0; j < lines; j++)
                    {
                        mArray[j, i] = new ComplexDBTg( double.NaN, double.NaN);
                    }
                }
                mMaxArray = new ComplexDBTg[mNrOfTrPerArray] [] ;
                mMaxArray[0] = new ComplexDBTg[size];
                mMaxArray[1] = new ComplexDBTg[size];
                mMinArray = new ComplexDBTg[mNrOfTrPerArray][];
                mMinArray[0] = new ComplexDBTg[size];
                mMinArray[1] = new ComplexDBTg[size];
                mAvgArray = new ComplexDBTg[mNrOfTrPerArray][];
                mAvgArray[0] = new ComplexDBTg[size];
                mAvgArray[1] = new ComplexDBTg[size];

                mLines = lines;
                mColumns = size;
                mInUse = true;
            }

            // Counters and flags are reset in every case. A reset therefore discards the buffered
            // sweeps and restarts the running-mean divisor at 1.
            mValid = false;
            mUseAllLines = false;
            mActualLineWrite = 0;
            mActualLineRead = 0;
            mInfiniteCounter = 1;
            // resetOnly keeps the user settings: infinite mode, averaging types and enable flags
            // survive the reset that SetArrayActLine triggers.
            if (!resetOnly)
            {
                mUseInfinite = false;
                mTypeTr[0] = AVGType.DATA;
                mTypeTr[1] = AVGType.DATA;
                mUseAverageTypes[0] = false;
                mUseAverageTypes[1] = false;
  
            }
            mMaxArrayInit = false;
            mAvgArrayInit = false;
          
            if (OnAverageLineIncreaseEvent != null)
                OnAverageLineIncreaseEvent( this, mLines, 0);
        }
        
        /// <summary>
        /// Scans both traces and caches true once every min and max entry in the first mColumns
        /// columns is non-null. Later calls return the cached value without scanning.
        /// </summary>
        private bool maxArrayIsInit()
        {
            if (mMaxArrayInit)
                return true;

            for (int j = 0; j < mMaxArray.Length; j++)
            {
                for (int i = 0; i < mColumns; i++)
                {
                    if (mMaxArray[j][i] == null)
                        return false;
                    if (mMinArray[j][i] == null)
                        return false;
                }
            }
            mMaxArrayInit = true;
            return true;
        }

        /// <summary>
        /// Scans both traces and caches true once every average entry in the first mColumns columns
        /// is non-null.
        /// </summary>
        private bool avgArrayIsInit()
        {
            if (mAvgArrayInit)
                return true;

            for (int j = 0; j < mAvgArray.Length; j++)
            {
                for (int i = 0; i < mColumns; i++)
                {
                    if (mAvgArray[j][i] == null)
                        return false;
                }
            }
            mAvgArrayInit = true;
            return true;
        }
        /// <summary>
        /// Clears every extreme and the cache, so the next stored sweep seeds min/max again.
        /// </summary>
        private bool maxArrayReset()
        {
            for (int j = 0; j < mMaxArray.Length; j++)
            {
                for (int i = 0; i < mColumns; i++)
                {
                    mMaxArray[j][i] = null;
                    mMinArray[j][i] = null;
                }
            }         
            mMaxArrayInit = false;
            return true;
        }
       

        #region access_array

        /// <summary>
        /// default number of average lines
        /// </summary>
        public static int DefaultNrOfLines
        {
            get { return mDefaultLines; }
        }

        /// <summary>
        /// maximum number of average lines
        /// </summary>
        public static int MaxNrOfLines
        {
            get { return mMaxLines; }
        }

        /// <summary>
        /// minimum number of average lines
        /// </summary>
        public static int MinNrOfLines
        {
            get { return mMinLines; }
        }

        /// <summary>
        /// Access to mArray 
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public ComplexDBTg[,] Array
        {
            get { return mArray; }
        }

        /// <summary>
        /// Access to mMaxArray 
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public ComplexDBTg[] MaxArrayTR1
        {
            get
            {
                // Callers receive the stored array itself, so any change they make alters the
                // results.
                if (mMaxArray == null) return null;
                return mMaxArray[0];
            }
        }

        /// <summary>
        /// Access to mMaxArray 
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public ComplexDBTg[] MaxArrayTR2
        {
            get
            {
                if (mMaxArray == null) return null;
                return mMaxArray[1];
            }
        }

        /// <summary>
        /// Returns the maximum for one trace and point, recalculating that point first when data
        /// has changed. It returns null while the first line is still being filled or when
        /// testPoint lies past the array, and a NaN value when traceIdx is above 1 or the arrays
        /// are missing. Any exception, such as one from a negative index, also yields a NaN value.
        /// </summary>
        public ComplexDBTg GetMaxTR(int traceIdx, int testPoint)
        {
            try
            {
                if (!mValid)
                    calculateValues(testPoint);
                if (IsFirstLine)
                    return null;
                if (traceIdx > 1)
                    return new ComplexDBTg(double.NaN, double.NaN);
                if (mMaxArray == null || mMaxArray[traceIdx] == null)
                    return new ComplexDBTg(double.NaN, double.NaN);
                if (mMaxArray[traceIdx].Length > testPoint)
                    return mMaxArray[traceIdx][testPoint];
        
                return null;
            }
            catch
            {
                return new ComplexDBTg(double.NaN, double.NaN);
            }
        }
        /// <summary>
        /// Access to mFreq 
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public double[] Frequencies
        {
            get { return mFreq; }
            // Stores the caller's array reference. Later changes to that array change the
            // frequencies used for storing, exporting and group delay.
            set { mFreq = value; }
        }
        /// <summary>
        /// Access to mMinArray 
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public ComplexDBTg[] MinArrayTR1
        {
            get
            {
                if (mMinArray == null) return null;
                return mMinArray[0];
            }
        }
        /// <summary>
        /// Access to mMinArray 
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public ComplexDBTg[] MinArrayTR2
        {
            get
            {
                if (mMinArray == null) return null;
                return mMinArray[1];
            }
        }
        /// <summary>
        /// Works like GetMaxTR, but on the minimum array.
        /// </summary>
        public ComplexDBTg GetMinTR(int traceIdx, int testPoint)
        {
            try
            {
                if (!mValid)
                    calculateValues(testPoint);
                if (IsFirstLine)
                    return null;

                if (traceIdx > 1)
                    return new ComplexDBTg(double.NaN, double.NaN);
                if (mMinArray == null || mMinArray[traceIdx] == null)
                    return new ComplexDBTg(double.NaN, double.NaN);
                if (mMinArray[traceIdx].Length > testPoint)
                    return mMinArray[traceIdx][testPoint];
            
                return null;
            }
            catch
            {
                return new ComplexDBTg(double.NaN, double.NaN);
            }
        }

        /// <summary>
        /// Access to mAvgArray 
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public ComplexDBTg[] AverageArrayTR1
        {
            get
            {
               if (mAvgArray == null) return null;
                return mAvgArray[0];
            }
        }

        /// <summary>
        /// Recomputes the given column on every call; in infinite mode only when new data has arrived.
        /// </summary>
        public ComplexDBTg[] GetAverageArrayTR1( int maxColumn)
        {
            if (mAvgArray == null)
                return null;
            // In infinite mode each calculateValues call folds the newest row in again, so
            // repeating it on unchanged data would over-weight that row.
            if (!mValid || !mUseInfinite)
                calculateValues(maxColumn);
            return mAvgArray[0];
        }

        /// <summary>
        /// Access to mAvgArray 
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public ComplexDBTg[] AverageArrayTR2
        {
            get
            {
                if (mAvgArray == null) return null;
                return mAvgArray[1];
            }
        }
        /// <summary>
        /// Works like GetMaxTR, but on the average array.
        /// </summary>
        public ComplexDBTg GetAverageTR(int traceIdx, int testPoint)
        {
            try
            {
                if (!mValid)
                    calculateValues(testPoint);
                if (IsFirstLine)
                    return null;

                if (traceIdx > 1)
                    return new ComplexDBTg(double.NaN, double.NaN);
                if (mAvgArray == null || mAvgArray[traceIdx] == null)
                    return new ComplexDBTg(double.NaN, double.NaN);
                if (mAvgArray[traceIdx].Length > testPoint)
                    return mAvgArray[traceIdx][testPoint];
            
                return null;
            }
            catch
            {
                return new ComplexDBTg(double.NaN, double.NaN);
            }
        }

        /// <summary>
        /// access to mLines
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public int Lines
        {
            get { return mLines; }
        }

        /// <summary>
        /// access to mColumn
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public int Columns
        {
            get { return mColumns; }
        }

        /// <summary>
        /// set or get the actual line
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public int ActualLineWrite
        {
            get
            {
                return mActualLineWrite;
            }

            set
            {
                // Setting the write line also moves the read line. A value of 0 or less marks the
                // buffer as not wrapped again.
                mActualLineWrite = value;
                mActualLineRead = value;
                if (mActualLineWrite <= 0)
                {
                    mUseAllLines = false;
                }
            }
        }
        public int ActualLineRead
        {
            get { return mActualLineRead; }
        }

        /// <summary>
        /// access the inUse flag 
        ///     to speed-up the measurement
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public bool InUse
        {
            get
            {
                return mInUse;
            }
            set
            {
                // SetArrayActLine briefly clears this flag around its internal reset and then
                // restores it.
                mInUse = value;
            }
        }


        /// <summary>
        /// returns true if it gain is measured
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public bool GainInUse
        {
            get
            {

                try
                {
                    if (!InUse)
                        return false;
                    // True only when the object is in use and at least one enabled trace measures
                    // Gain. Exceptions, such as from a null settings array, give false.
                    if ((UseAverageTypes[0] && (Measurement[0].Equals(BaseTest.MeasurementMode.Gain))) ||
                        ((UseAverageTypes[1] && (Measurement[1].Equals(BaseTest.MeasurementMode.Gain)))) )
                    {
                        return true;
                    }
                    return false;
                }
                catch
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// returns true if it impedance is measured
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public bool ImpedanceInUse
        {
            get
            {
                try
                {
                    if (!InUse)
                        return false;
                    // True when an enabled trace uses any mode other than Gain. Reflection and
                    // Admittance therefore count as impedance here.
                    if ((UseAverageTypes[0] && (Measurement[0] != BaseTest.MeasurementMode.Gain)) || 
                        (UseAverageTypes[1] && (Measurement[1] != BaseTest.MeasurementMode.Gain)))
                    {
                        return true;
                    }
                    return false;
                }
                catch
                {
                    return false;
                }

            }
        }
        /// <summary>
        /// returns if actual read index is 0
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public bool IsFirstLine
        {
            get
            {
                // Once the buffer has wrapped it is never on its first line again until a reset.
                // While this returns true, the Get*TR methods return null.
                if (mUseAllLines)
                    return false;
                if (mActualLineRead == 0)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// set or get if infinite mode is enable
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public bool UseInfinite
        {
            set
            {
                // Switching infinite mode restarts the running-mean divisor at 1. The existing
                // average stays as the starting value.
                mUseInfinite = value;
                mInfiniteCounter = 1;
            }
            get
            {
                return mUseInfinite;
            }
        }

        /// <summary>
        /// returns the measTask value
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public MeasTaskType MeasTask
        {
            get { return mMeasTask; }
        }

        /// <summary>
        /// set the averageType for each Trace
        /// </summary>
        /// <param name="type"></param>
        /// <param name="trace"></param>
        /// <returns></returns>
        public bool setAverageType(AVGType type, BodeTrace trace)
        {
            // The trace enum value indexes the two-element type array, so any value other than 0
            // or 1 throws IndexOutOfRangeException. Choosing AVG also restarts both line indices,
            // so averaging begins again at row 0.
            mTypeTr[(int)trace] = type;
            if (type== AVGType.AVG) // reset average index
            {
                mActualLineWrite = 0;
                mActualLineRead = 0;
                mStartLineAVG = 0;
            }
            return true;
        }
        /// <summary>
        /// access to averageType for each Trace
        /// </summary>
        /// <param name="trace"></param>
        /// <returns></returns>
        public AVGType getAverageType( BodeTrace trace)
        {
            return mTypeTr[(int)trace];
        }
        public AVGType[] AverageTypeTr
        {
            get { return mTypeTr; }
        }
        public bool[] UseAverageTypes 
        {
            get { return mUseAverageTypes; }
            set { mUseAverageTypes = value; }
        }
        /// <summary>
        /// set or get the formatMode for average limit calulation..
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public BaseTest.FormatMode [ ] Format
        {
            get { return mFormat; }
            set { mFormat = value; }
        }
        
        /// <summary>
        /// set or get the format mode for average and min max calulation
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public BaseTest.MeasurementMode[] Measurement
        {
            get { return mMeasurement; }
            set { mMeasurement = value; }
        }

        /// <summary>
        /// Set a value in the actual array
        /// </summary>
        /// <param name="realValue"></param>
        /// <param name="imagValue"></param>
        /// <param name="index"></param>
        /// <remarks></remarks>
        public void SetArrayActLine(double realValue, double imagValue, int index)
        {
            // Values are ignored while the object is not in use.
            if (!mInUse)
                return;
            // Any exception raised while storing is caught and the call returns without signalling
            // it. One example is a Frequencies array shorter than mColumns.
            try
            {

                if (mArray == null) return;
                // A write line or column index outside the buffer drops the value.
                if ((mArray.GetLength(0) - 1) < mActualLineWrite) return;
                if ((mArray.GetLength(1) - 1) < index) return;
                if (index != 0)
                {
                    if ((mArray.GetLength(0) < mActualLineWrite) || (mArray.GetLength(1) < (index - 1)))
                        return;
                    if (mArray[mActualLineWrite, index] == null)
                        mArray[mActualLineWrite, index] = new ComplexDBTg(double.NaN, double.NaN);
                    if (mArray[mActualLineWrite, index - 1].Real == double.NaN && mArray[mActualLineWrite, index - 1].Imag == double.NaN)
                        return;
                }

                // Init actual line if not
                if (!SetValueInCalcArrays( realValue, imagValue, index))
                {
                    // During the first sweep the result arrays are still being seeded. The value
                    // is therefore stored only in the raw line, and the read index and mValid stay
                    // unchanged.
                    if (mArray[mActualLineWrite, index] == null)
                        mArray[mActualLineWrite, index] = new ComplexDBTg(double.NaN, double.NaN);
                    mArray[mActualLineWrite, index].Real = realValue;
                    mArray[mActualLineWrite, index].Imag = imagValue;
                    mArray[mActualLineWrite, index].f = mFreq[index];
                    if (mActualLineWrite == 0)
                    {
                        if (index == mColumns - 1)  // reinit Array
                        {
                            bool oldValue = InUse;
                            InUse = false;
                            init(mColumns, mLines, true, true);
                            InUse = oldValue;
                        }
                    }
                    return;
                }

                // update value in line and row
                mArray[mActualLineWrite, index].Real = realValue;
                mArray[mActualLineWrite, index].Imag = imagValue;
                mArray[mActualLineWrite, index].f = mFreq[index];
                // a new value in row 0 this value will now be visible
                mActualLineRead = mActualLineWrite;
                // Makes the newest line readable and invalidates the results, which forces the
                // next getter to recalculate.
                mValid = false;

                // A line counts as finished when its last column index arrives, so points must be
                // delivered with index mColumns − 1 last.
                if (index == (mColumns - 1)) // calculate the next Line
                {
                    // increment the mActualLine to get to next line
                    if (!ActualLineIsValid())
                    {
                        // A line with any NaN cell is not advanced, so the next sweep overwrites
                        // the same row.
                        return;
                    }

                    // Ring-buffer wrap. Example with 10 lines: after row 9 completes, writing
                    // restarts at row 0 and every row counts from then on.
                    if ((mActualLineWrite + 1) == mLines)
                    {
                        mUseAllLines = true;
                        mActualLineWrite = 0;
                        mValid = false;
                    }
                    else
                    {
                        // Row 0 advances only when its first cell holds real and imaginary values
                        // that are not NaN.
                        if (mActualLineWrite == 0)
                        {
                            double realActLine = mArray[mActualLineWrite, 0].Real;
                            if (!realActLine.Equals(double.NaN))
                            {
                                if (!mArray[mActualLineWrite, 0].Imag.Equals(double.NaN))
                                {
                                    mActualLineWrite++;
                                }
                            }

                        }
                        else
                        {
                            mActualLineWrite++;
                        }
                        mValid = false;
                    }

                    // After the wrap, listeners get the line count plus 1, capped at mMaxLines +
                    // 1, to signal a full buffer; otherwise they get the next row index. Example:
                    // 10 lines gives 11.
                    if (OnAverageLineIncreaseEvent != null)
                    {
                        int tmpLine = mActualLineWrite;
                        if (mUseAllLines && mLines > mMaxLines)
                        {
                            tmpLine = mMaxLines + 1;
                        }
                        else if (mUseAllLines)
                        {
                            tmpLine = mLines + 1;
                        }
                        OnAverageLineIncreaseEvent( this, mLines, tmpLine);
                    }

                }
            }
            catch(Exception)
            {
              
            }
            
        }

        /// <summary>
        /// if the array ist valid
        /// </summary>
        /// <returns></returns>
        private bool ActualLineIsValid()
        {
            // A line counts as complete only when every column has real and imaginary parts that
            // are not NaN. Unlike ==, double.Equals returns true when NaN is compared with NaN.
            for (int i = 0; i < mArray.GetLength(1); i++)
            {
                double realActLine = mArray[mActualLineWrite, i].Real;
                if (!realActLine.Equals(double.NaN) && !mArray[mActualLineWrite, i].Imag.Equals(double.NaN))
                    continue;
                return false;
            }
            return true;
        }
        /// <summary>
        /// SetValueInCalcArrays
        /// </summary>
        /// <param name="realValue"></param>
        /// <param name="imagValue"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        private bool SetValueInCalcArrays(double realValue, double imagValue, int index)
        {

            // Until seeding is complete, the value is written into the average, minimum and
            // maximum arrays of both traces at this column. The method returns true only once both
            // seeding checks pass. Example with 3 points: the calls for points 0 and 1 return
            // false, and the call for point 2 returns true.
            bool avgOk = true;
            bool minMaxOk = true;
            for (int i = 0; i < mMaxArray.Length; i++)
            {
                if (!avgArrayIsInit())
                {
                    mAvgArray[i][index] = new ComplexDBTg( realValue, imagValue, 0.0, mFreq[index]);              
                }

                avgOk = avgArrayIsInit();

                if (!maxArrayIsInit())
                {
                    mMinArray[i][index] = new ComplexDBTg( realValue, imagValue, 0.0, mFreq[index]);
                    mMaxArray[i][index] = new ComplexDBTg( realValue, imagValue, 0.0, mFreq[index]);
                }
                minMaxOk = maxArrayIsInit();
            }

            if (!avgOk) return false;
            return minMaxOk;
        }

        /// <summary>
        /// get the actual Calc value
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        public ComplexDBTg GetArrayActLine(int index)
        {
            // Reads from the write row. After a line completes, this is the row to be written
            // next, not the newest completed one.
            return mArray[mActualLineWrite, index];
        }

        /// <summary>
        /// make the measTask clear state
        /// </summary>
        /// <remarks></remarks>
        public void Clear()
        {
            // Releases all buffers and resets every averaging setting.
            init(0, 0, false, false);
        }

        /// <summary>
        /// create a new Array
        /// </summary>
        /// <param name="size"></param>
        /// <param name="lines"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        public void New(int size, int lines)
        {
            // Allocates new buffers and resets the averaging settings. Frequencies, Format,
            // Measurement and the reference resistance are kept, because init does not touch them.
            init(size, lines, true, false);
        }
        public void New(int size)
        {
            init(size, mDefaultLines, true, false);
        }
        #endregion
   

        /// <summary>
        /// Convert measured impedance into a reflection value
        /// </summary>
        /// <param name="cmpImpedance"></param>
        /// <returns></returns>
        private ComplexDBTg ConvertImpedanceToReflection(ComplexDBTg cmpImpedance)
        {
            // Γ = (Z − R)/(Z + R), with the real R taken from mReferenceResistance; the frequency
            // is kept. Example with R = 50: Z = 50 gives 0 and Z = 100 gives 0.333. A null input
            // returns a new object instead of throwing.
            if (cmpImpedance == null)
                return new ComplexDBTg("");

            Complex cmp = new Complex(cmpImpedance.Real, cmpImpedance.Imag);
            Complex cmpR = new Complex(mReferenceResistance, 0.0);

            Complex refl = (cmp - cmpR) / (cmp + cmpR);
            return new ComplexDBTg(refl.Real, refl.Imag, 0.0, cmpImpedance.f);
            
        }

        /// <summary>
        /// convert reflection into impedance with help of real reference resistance
        /// </summary>
        /// <param name="r"></param>
        /// <returns></returns>
        private ComplexDBTg ConvertReflectionToImpedance(ComplexDBTg r)
        {
			if (r == null)	// We cannot convert without measured data
            return new ComplexDBTg("");

            ComplexUI zref = new ComplexUI(mReferenceResistance, 0);	// Used in conversion
            ComplexDBTg resultImpedance = new ComplexDBTg();	// Resulting impedance value
            // Inverse of the reflection conversion: (−R − ΓR)/(Γ − 1) equals R(1 + Γ)/(1 − Γ).
            // Example: Γ = 0.333 with R = 50 gives 50·1.333/0.667 ≈ 100 ohms.
            resultImpedance = new ComplexDBTg((-zref - r * zref) / (r - new ComplexUI(1, 0)));
            resultImpedance.Unit = "";
            resultImpedance.f = r.f;
            return resultImpedance;

          
         
        }

        /// <summary>
        /// convert admitance into impedance with help of real reference resistance
        /// </summary>
        /// <param name="a"></param>
        /// <returns></returns>
        private ComplexDBTg ConvertAdmittanceToImpedance(ComplexDBTg a)
        {
            if (a == null)
                return new ComplexDBTg("");

            // Impedance is the reciprocal of admittance. The result is labelled in ohms and keeps
            // the frequency. Example: 0.02 S gives 50 ohms.
            ComplexDBTg result = new ComplexDBTg();
            result = a.Inverse;
            result.Unit = UnicodeCharacters.Ohm;
            result.f = a.f;
            return result;
        }
        private ComplexDBTg ConvertImpedanceToAdmittance(ComplexDBTg impedance)
        {
            // Admittance is the reciprocal of impedance. Example: 50 ohms gives 0.02 S.
            return impedance.Inverse;
        }
        /// <summary>
        /// calculate tg
        /// </summary>
        /// <param name="col"></param>
        /// <returns></returns>
        public double CalculateTg(bool avg, int tr, int line, int col )
        {

            // Group delay τ = −dφ/dω, taken from phase differences between neighbouring columns: a
            // forward difference at column 0, a backward one at the last column, and a central
            // difference (CalcTg) in between. arg(a/b) is φa − φb, which supplies the minus sign.
            // Example: phase 0 at 1000 Hz and −0.1 rad at 1100 Hz gives 0.1/(2π·100) ≈ 159 µs. A
            // negative column gives 0.
            double tg = 0.0;
            if (col >= 0)
            {
                if (col == 0)
                {
                    ComplexDB tmp = new ComplexDBTg(GetArrayValue(avg, tr, line, 0) / GetArrayValue(avg, tr, line, 1));
                    tg = tmp.ArgRad / (2.0 * Math.PI * (GetFrequency(1) - GetFrequency(0)));
                }
                else if (col == (mColumns - 1))
                {
                    ComplexDB tmp2 = new ComplexDBTg(GetArrayValue(avg, tr, line, col - 1) / GetArrayValue(avg, tr, line, col));
                    tg = tmp2.ArgRad / (2.0 * Math.PI * (GetFrequency(col) - GetFrequency(col - 1)));
                }
                else
                {
                    tg = CalcTg(avg, tr, line, col);
                }
            }
            return tg;
        }

        private double CalcTg(bool avg, int tr, int line, int k)
        {
            if (k >= (mColumns+1)) return 0.0;
            // Central difference over columns k − 1 and k + 1. Example: 900 Hz at 0.05 rad and
            // 1100 Hz at −0.05 rad give 0.1/(2π·200) ≈ 80 µs.
            ComplexDB tmp = new ComplexDBTg(GetArrayValue(avg, tr, line,k-1) / GetArrayValue(avg, tr, line, k+1));
            return tmp.ArgRad / (2.0 * Math.PI * (GetFrequency(k+1) - GetFrequency(k - 1)));
        }

        private ComplexDBTg GetArrayValue( bool avg, int tr, int line, int col)
        {
            // With avg set, the trace's average row is read and line is ignored. Otherwise row
            // line of the raw buffer is read and tr is ignored.
            if (avg)
            {
                return mAvgArray[tr][col];
            }
            return mArray[line, col];
        }

        private double GetFrequency(int index)
        {
            // Returns 1.0 when no frequencies have been set.
            if (mFreq == null) return 1.0;
            if (index > mFreq.Length) return 1.0;
            return mFreq[index];
        }
        #endregion
    }
}
