/*
 * Hands out the integer indexes that chart annotations use, with one index layout per chart type.
 * A static subset count follows the public settings (memory slots × 2 + 2), and every index table
 * is sized from it. Each nested class builds its tables once, in its constructor: Smith does this
 * for itself and for Polar, which reuses it unchanged, and Nyquist rearranges part of Sweep's
 * layout. The manager holds one instance of each and forwards every lookup to the one chosen by
 * Charttype or by an explicit ChartType argument. It returns -1 or null for a ChartType value
 * outside the four named ones. Tables keep the subset count in effect when an instance is built; a
 * later settings change updates MaxNumberOfSubsets but not tables that already exist.
 */
using System;

using Velteto.BodeAnalyzer.BodeCommon.Properties;

namespace Velteto.Chart {
    public class ChartAnnotationManager {
        /// <summary>
        /// Runs before any static member is read or any instance is created, so the -1 initializer
        /// is replaced before anyone sees it. The two handlers recompute the count on every
        /// settings load and on any property change. The last statement sets the first value:
        /// MaximumMemorySlots = 1 gives 1 * 2 + 2 = 4 subsets.
        /// </summary>
        static ChartAnnotationManager() {
            // Fires for any setting, not only the slot count, so the value is recomputed more
            // often than it changes.
            PublicSettings.Default.PropertyChanged +=
                ( s, e ) => {
                    maxNumberOfSubsets = PublicSettings.Default.MaximumMemorySlots * 2 + 2;
                };

            PublicSettings.Default.SettingsLoaded +=
                ( s, e ) => {
                    maxNumberOfSubsets = PublicSettings.Default.MaximumMemorySlots * 2 + 2;
                };

            maxNumberOfSubsets = PublicSettings.Default.MaximumMemorySlots * 2 + 2;
        }

        /// <summary>
        /// Sizes the cursor dimension of the Smith and Polar tables and bounds CheckCursor; Sweep
        /// and Nyquist take their own cursor count, which defaults to the same 2.
        /// </summary>
        public const int MaxNumberOfCursors = 2;
        private static int maxNumberOfSubsets = -1;

        /// <summary>
        /// Maximum number of subsets (currently 2 Meas + 2 Ref)
        /// </summary>
        public static int MaxNumberOfSubsets {
            get { return maxNumberOfSubsets; }
        }

        /// <summary>
        /// Width of the comment block that starts at each chart's FirstPossibleCommentIndex; Smith
        /// and Polar add it as is, Sweep and Nyquist add it minus one.
        /// </summary>
        public const int CommentIndexRange = 50;

        public const int TableNegLogIndicatorIndex = 0;
        public const int TableOverflowIndicatorIndex = 1;
        public const int TableCursorTableIndex = 2;
        public const int TableCursorPositionIndex = 3;

        /// <summary>
        /// One helper per chart type, all created in the constructor and never replaced, so the
        /// *Settings getters always return the same instances.
        /// </summary>
        private Sweep mSweep;
        private Smith mSmith;
        private Polar mPolar;
        private Nyquist mNyquist;

        /// <summary>
        /// Chooses the helper for every lookup that takes no ChartType argument; Sweep until set.
        /// </summary>
        private ChartType mChartType = ChartType.Sweep;
       
        public enum ChartType
        {
            Sweep,
            Smith,
            Polar,
            Nyquist
        }

        /// <summary>
        /// Each helper builds its tables here from the current MaxNumberOfSubsets.
        /// </summary>
        public ChartAnnotationManager() {
            mSweep = new Sweep();
            mPolar = new Polar();
            mSmith = new Smith();
            mNyquist = new Nyquist();
        }

        public ChartType Charttype {
            get { return mChartType; }
            set { mChartType = value; }
        }

        public Sweep SweepSettings {
            get { return mSweep; }
        }

        public Polar PolarSettings {
            get { return mPolar; }
        }

        public Smith SmithSettings {
            get { return mSmith; }
        }

        public Nyquist NyquistSettings {
            get { return mNyquist; }
        }

        #region Public Methods

        /// <summary>
        /// Start of the free-comment block for the current chart type, e.g. 28 for Smith and 4 for
        /// Sweep with four subsets.
        /// </summary>
        public int FirstPossibleCommentIndex {
            get {
                switch (mChartType) {
                    case ChartType.Sweep:
                        return mSweep.FirstPossibleCommentIndex;
                    case ChartType.Polar:
                        return mPolar.FirstPossibleCommentIndex;
                    case ChartType.Smith:
                        return mSmith.FirstPossibleCommentIndex;
                    case ChartType.Nyquist:
                        return mNyquist.FirstPossibleCommentIndex;
                    default:
                        return -1;
                }
            }
        }

        public int LastPossibleCommentIndex {
            get {
                switch (mChartType) {
                    case ChartType.Sweep:
                        return mSweep.LastPossibleCommentIndex;
                    case ChartType.Polar:
                        return mPolar.LastPossibleCommentIndex;
                    case ChartType.Smith:
                        return mSmith.LastPossibleCommentIndex;
                    case ChartType.Nyquist:
                        return mNyquist.LastPossibleCommentIndex;
                    default:
                        return -1;
                }
            }
        }

        /// <summary>
        /// Sweep and Nyquist ignore subset and return one hotspot per cursor; Smith and Polar
        /// return a distinct index per cursor and subset. Nothing is checked here, so an
        /// out-of-range cursor or subset surfaces as IndexOutOfRangeException from the helper's
        /// array.
        /// </summary>
        public int GetHotSpotAnnotationIndex( int cursor, int subset, ChartType chartType ) {
            switch ( chartType ) {
                case ChartType.Sweep:
                    return mSweep.GetHotSpotAnnotationIndex( cursor, subset );
                case ChartType.Polar:
                    return mPolar.GetHotSpotAnnotationIndex( cursor, subset );
                case ChartType.Smith:
                    return mSmith.GetHotSpotAnnotationIndex( cursor, subset );
                case ChartType.Nyquist:
                    return mNyquist.GetHotSpotAnnotationIndex( cursor, subset );
                default:
                    return -1;
            }
        }

        public int GetHotSpotAnnotationIndex( int cursor, int subset ) {
            return GetHotSpotAnnotationIndex( cursor, subset, mChartType );
        }

        /// <summary>
        /// Inverse of GetHotSpotAnnotationIndex. Both outputs start at -1 and stay so for an
        /// unknown chart type; Smith and Polar also leave -1 when nothing matches, and their bool
        /// result is dropped here, so callers test for a negative cursor. Sweep and Nyquist always
        /// give subset -1.
        /// </summary>
        public void GetCursorAndSubset(int hotSpotAnnotation, ChartType chartType, out int cursor, out int subset) {
            cursor = -1;
            subset = -1;
            switch (chartType) {
                case ChartType.Polar:
                    mPolar.GetCursorAndSubset(hotSpotAnnotation, out cursor, out subset);
                    break;
                case ChartType.Smith:
                    mSmith.GetCursorAndSubset(hotSpotAnnotation, out cursor, out subset);
                    break;
                case ChartType.Sweep:
                    mSweep.GetCursorAndSubset(hotSpotAnnotation, out cursor, out subset);
                    break;
                case ChartType.Nyquist:
                    mNyquist.GetCursorAndSubset(hotSpotAnnotation, out cursor, out subset);
                    break;
            }
        }

        public void GetCursorAndSubset(int hotSpotAnnotation, out int cursor, out int subset) {
            GetCursorAndSubset(hotSpotAnnotation, mChartType, out cursor, out subset);
        }

        /// <summary>
        /// Gets the Measure pointer annotation index.
        /// </summary>
        /// <param name="subset">0 to <see cref="MaxNumberOfSubsets"/> allowed.</param>
        public int GetMeasurePointerAnnotationIndex(int subset) {
            // Throws ArgumentException for a negative subset or one above MaxNumberOfSubsets
            // before the helper indexes its table directly.
            CheckSubset(subset);

            switch (mChartType) {
                case ChartType.Sweep:
                    return mSweep.GetMeasurePointerAnnotationIndex(subset);
                case ChartType.Smith:
                    return mSmith.GetMeasurePointerAnnotationIndex(subset);
                case ChartType.Polar:
                    return mPolar.GetMeasurePointerAnnotationIndex(subset);
                case ChartType.Nyquist:
                    return mNyquist.GetMeasurePointerAnnotationIndex(subset);
                default:
                    return -1;
            }

        }

        /// <summary>
        /// Returns the helper's own array, not a copy, so writing into it changes what later
        /// lookups return.
        /// </summary>
        public int[] GetMeasurePointerAnnotationIndex() {
            switch (mChartType) {
                case ChartType.Sweep:
                    return mSweep.GetMeasurePointerAnnotationIndex();
                case ChartType.Smith:
                    return mSmith.GetMeasurePointerAnnotationIndex();
                case ChartType.Polar:
                    return mPolar.GetMeasurePointerAnnotationIndex();
                case ChartType.Nyquist:
                    return mNyquist.GetMeasurePointerAnnotationIndex();
                default:
                    return null;
            }

        }

        #endregion


      

        #region Private Methods

        /// <summary>
        /// Upper bound is inclusive: with 4 subsets, 4 passes and 5 throws.
        /// </summary>
        private void CheckSubset(int subset) {
            if (subset < 0 || subset > MaxNumberOfSubsets) {
                throw new ArgumentException(
                    string.Format("Only subsets from 0 to {0} allowed", MaxNumberOfSubsets));
            }
        }

        /// <summary>
        /// Accepts 0 to MaxNumberOfCursors inclusive; anything else throws ArgumentException.
        /// </summary>
        private void CheckCursor(int cursor) {
            if (cursor < 0 || cursor > MaxNumberOfCursors) {
                throw new ArgumentException("Only cursor 1 and cursor 2 allowed");
            }
        }

        private void CheckCursorAndSubset(int cursor, int subset) {
            CheckCursor(cursor);
            CheckSubset(subset);
        }

        #endregion

        #region ChartAnnotationIndexes Class

        /// <summary>
        /// Provides Annotation Indexes for the Smith Chart.
        /// </summary>
        public class Smith {
            /// <summary>
            /// Hotspot index per [cursor, subset]; every entry is distinct, which lets
            /// GetCursorAndSubset invert it by search.
            /// </summary>
            private int[,] mPossibleHotSpotAnnotationIndexes;

            /// <summary>
            /// Two text annotation indexes per [cursor, subset], handed out as the stored array by
            /// GetCursorTextIndexes.
            /// </summary>
            private int[,][] mTextArray;

            /// <summary>
            /// Never assigned, so it stays 0 and measure pointers start at index 0.
            /// </summary>
            private int mMeasurePointerStartIndex;
            private int mFirstPossibleCommentIndex;

            private int[] mPossibleMeasurePointerAnnotationIndex;

            /// <summary>
            /// Lays indexes out in one run: S measure pointers, then hotspots row by row per
            /// cursor, then two text indexes per cell, then comments. With four subsets: pointers 0
            /// to 3, hotspots [0,*] 4 to 7 and [1,*] 8 to 11, text [0,0] {12,13} up to [1,3]
            /// {26,27}, first comment 28.
            /// </summary>
            public Smith() {
                int index = 0;

                index = mMeasurePointerStartIndex;
                mPossibleMeasurePointerAnnotationIndex = new int[MaxNumberOfSubsets];

                for (int i = 0; i < MaxNumberOfSubsets; i++) {
                    mPossibleMeasurePointerAnnotationIndex[ i ] = index;
                    index++;
                }

                mTextArray = new int[ MaxNumberOfCursors, MaxNumberOfSubsets ][];
                mPossibleHotSpotAnnotationIndexes = new int[ MaxNumberOfCursors, MaxNumberOfSubsets ];

                for ( int c = 0; c < MaxNumberOfCursors; c++ ) {
                    for ( int s = 0; s < MaxNumberOfSubsets; s++ ) {
                        mPossibleHotSpotAnnotationIndexes[ c, s ] = index;
                        index++;
                    }
                }

                for ( int c = 0; c < MaxNumberOfCursors; c++ ) {
                    for ( int s = 0; s < MaxNumberOfSubsets; s++ ) {
                        if ( mTextArray[c, s] == null ) {
                            // Array elements are evaluated left to right, so the pair is {index,
                            // index + 1} and index advances by two; every cell is null here
                            // because the array is new.
                            mTextArray[ c, s ] = new int[] { index++, index++ };
                        }
                    }
                }
                // With two cursors this is S + 2S + 4S = 7 × MaxNumberOfSubsets, e.g. 28 for four
                // subsets.
                mFirstPossibleCommentIndex = index;
            }

            public int FirstPossibleCommentIndex {
                get {
                    return mFirstPossibleCommentIndex;
                }
            }

            /// <summary>
            /// Smith and Polar add the full range: 28 + 50 = 78 for four subsets.
            /// </summary>
            public int LastPossibleCommentIndex {
                get {
                    return FirstPossibleCommentIndex + CommentIndexRange;
                }
            }

            /// <summary>
            /// No bounds check; a subset outside 0 to MaxNumberOfSubsets - 1 throws
            /// IndexOutOfRangeException.
            /// </summary>
            public int GetMeasurePointerAnnotationIndex(int subset) {
                return mPossibleMeasurePointerAnnotationIndex[subset];
            }

            public int[] GetMeasurePointerAnnotationIndex() {
                return mPossibleMeasurePointerAnnotationIndex;
            }

            public int[] GetCursorTextIndexes(int cursor, int subset) {
                return mTextArray[cursor, subset];
            }

            public int GetHotSpotAnnotationIndex( int cursor, int subset ) {
                return mPossibleHotSpotAnnotationIndexes[cursor, subset];
            }

            /// <summary>
            ///Returns true if the returned values are correct.
            /// </summary>
            public bool GetCursorAndSubset(int hotSpotAnnotation, out int cursor, out int subset) {
                // Row-major search; since every entry is distinct, the first match is the only
                // one, and no match leaves both outputs at -1 with a false result.
                cursor = -1;
                subset = -1;

                // Find the subset and cursor, because we don't know that directly
                for (int i = 0; i < mPossibleHotSpotAnnotationIndexes.GetLength(0); i++) {
                    for (int j = 0; j < mPossibleHotSpotAnnotationIndexes.GetLength(1); j++) {
                        if (mPossibleHotSpotAnnotationIndexes[i, j] == hotSpotAnnotation) {
                            cursor = i;
                            subset = j;
                            return true;
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Provides Annotation Indexes for the Polar Chart.
        /// </summary>
        public class Polar : Smith {

        }
        
        /// <summary>
        /// Provides Annotation Indexes for the Sweep Chart.
        /// </summary>
        public class Sweep {

            protected const int MeasurePointerStartIndex = 0;

            #region private fields

            /// <summary>
            /// Contains the hotspot annotation indexes -> only max 2 cursors allowed
            /// </summary>
            protected int[] mPossibleHotSpotAnnotationIndexes;

            /// <summary>
            /// Contains the non-hotspot annotation indexes per cursor and subset
            /// </summary>
            protected int[,] mPossibleNonHotSpotAbleAnnotationIndexes;
            
            /// <summary>
            /// Contains the X-Axis annotation indexes -> only allowed in Sweep
            /// </summary>
            private int mXAxisAnnotationIndex;

            /// <summary>
            /// Contains the Y-Axis annotation indexes -> only allowed in Sweep
            /// </summary>
            private int mYAxisAnnotationIndex = 1;

            /// <summary>
            /// The amounts of cursors.
            /// </summary>
            protected int mCursors;

            /// <summary>
            /// Measure pointer indexes, 0 to MaxNumberOfSubsets - 1 in Sweep; Nyquist moves them
            /// past the hotspots.
            /// </summary>
            protected int[] mPossibleMeasurePointerAnnotationIndex;

            #endregion

            /// <summary>
            /// For two cursors and four subsets: hotspots 0 and 1, X axis 2, Y axis 3, horizontal
            /// markers [0,*] 4 to 7 and [1,*] 8 to 11, measure pointers 0 to 3.
            /// </summary>
            public Sweep(int cursors) {

                mCursors = cursors;
                mPossibleHotSpotAnnotationIndexes = new int[mCursors];

                int i;
                for (i = 0; i < mCursors; i++) {
                    mPossibleHotSpotAnnotationIndexes[i] = i;
                }

                mXAxisAnnotationIndex = mCursors;
                mYAxisAnnotationIndex = mXAxisAnnotationIndex + 1;
                // Y is always X + 1, so the horizontal-marker block starts at cursors + 2.
                int index = Math.Max(mXAxisAnnotationIndex, mYAxisAnnotationIndex) + 1;

                mPossibleNonHotSpotAbleAnnotationIndexes = new int[mCursors, MaxNumberOfSubsets];

                for (int C = 0; C < mCursors; C++) {
                    for (int s = 0; s < MaxNumberOfSubsets; s++) {
                        mPossibleNonHotSpotAbleAnnotationIndexes[C, s] = index;
                        index++;
                    }
                }

                mPossibleMeasurePointerAnnotationIndex = new int[ MaxNumberOfSubsets ];

                // Starts again at 0, apart from the hotspot, axis and marker indexes assigned
                // above.
                for ( i = 0; i < MaxNumberOfSubsets; i++ ) {
                    mPossibleMeasurePointerAnnotationIndex[ i ] = i;
                }
            }

            /// <summary>
            /// Same cursor count as MaxNumberOfCursors.
            /// </summary>
            public Sweep() : this(2) { }

            /// <summary>
            /// One past the last measure pointer: 4 in Sweep and 6 in Nyquist (two cursors) for
            /// four subsets. Needs at least one subset; an empty table makes the position -1 and
            /// the access throws.
            /// </summary>
            public int FirstPossibleCommentIndex {
                get {
                    //after mPossibleMeasurePointerAnnotationIndex comes CommentIndexRange comments
                    return mPossibleMeasurePointerAnnotationIndex[mPossibleMeasurePointerAnnotationIndex.GetLength(0) - 1] + 1;
                }
            }

            /// <summary>
            /// Inclusive end of a CommentIndexRange-wide block: 4 + 50 - 1 = 53 for four subsets.
            /// </summary>
            public int LastPossibleCommentIndex {
                get {
                    return FirstPossibleCommentIndex + CommentIndexRange - 1;
                }
            }

            public int GetMeasurePointerAnnotationIndex(int subset) {
                return mPossibleMeasurePointerAnnotationIndex[subset];
            }

            public int[] GetMeasurePointerAnnotationIndex() {
                return mPossibleMeasurePointerAnnotationIndex;
            }

            /// <summary>
            /// Get the X-Axis annotation index.
            /// </summary>
            public int GetXAxisAnnotationIndex() {
                return mXAxisAnnotationIndex;
            }

            /// <summary>
            /// Get the Y-Axis annotation index.
            /// </summary>
            public int GetYAxisAnnotationIndex() {
                return mYAxisAnnotationIndex;
            }

            /// <summary>
            /// Determines if the specified index is an axis annotation index.
            /// </summary>
            public bool IsAxisAnnotationIndex( int index ) {
                // True only for the two axis indexes, cursors and cursors + 1.
                bool result = false;

                if ( index == mXAxisAnnotationIndex || index == mYAxisAnnotationIndex ) {
                    result = true;
                }

                return result;
            }

            /// <summary>
            /// Returns the Annotation index required for the the cursor horizontal marker.
            /// If cursor or subset is wrong then an exception will be thrown.
            /// </summary>
            /// <param name="cursor">Only cursor 1 (0) and cursor 2 (1) allowed.</param>
            /// <param name="subset">0 to <see cref="MaxNumberOfSubsets"/> allowed.</param>
            public int GetHorizAnnotationIndex( int cursor, int subset ) {
                // Bounds come from the table's own dimensions; a negative cursor or subset gets
                // past this check and the array access throws IndexOutOfRangeException instead.
                CheckCursorAndSubset( cursor, subset );

                return mPossibleNonHotSpotAbleAnnotationIndexes[ cursor, subset ];
            }

            /// <summary>
            /// An out-of-range cursor throws IndexOutOfRangeException.
            /// </summary>
            public int GetHotSpotAnnotationIndex(int cursor, int subset) {
                //does return same value for each subset -> clicking and dragging hotspot annotation  
                //does affect all subsets -> subset has no influence here
                return mPossibleHotSpotAnnotationIndexes[cursor];
            }

            /// <summary>
            /// Because hotspot i holds i, the cursor found equals hotSpotAnnotation for 0 to
            /// cursors - 1 and is -1 for anything else.
            /// </summary>
            public void GetCursorAndSubset(int hotSpotAnnotation, out int cursor, out int subset) {
                cursor = -1;

                //clicking hotspot does affect all subsets -> subset has no use here
                subset = -1;

                // Find the subset and cursor, because we don´t know that directly
                for (int i = 0; i < mPossibleHotSpotAnnotationIndexes.Length; i++) {
                    if (mPossibleHotSpotAnnotationIndexes[i] == hotSpotAnnotation) {
                        cursor = i;
                        break;
                    }
                }
            }

            /// <summary>
            /// Checks against this instance's table dimensions, so it follows the cursor count
            /// given to the constructor rather than MaxNumberOfCursors.
            /// </summary>
            private void CheckCursorAndSubset( int cursor, int subset ) {
                if ( mPossibleNonHotSpotAbleAnnotationIndexes.GetLength( 0 ) <= cursor ||
                     mPossibleNonHotSpotAbleAnnotationIndexes.GetLength( 1 ) <= subset ) {
                    throw new ArgumentException( "Subset or Cursor wrong" );
                }
            }
        }

        /// <summary>
        /// Provides Annotation Indexes for the Nyquist Chart.
        /// </summary>
        public class Nyquist : Sweep {
            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="cursors"></param>
            public Nyquist(int cursors) : base(cursors) {
                // The base constructor has already built the Sweep tables; InitNyquist then moves
                // the measure pointers.
                InitNyquist();
            }

            /// <summary>
            /// Constructor
            /// </summary>
            public Nyquist() {
                // Implicitly chains to Sweep(), so two cursors.
                InitNyquist();
            }

            /// <summary>
            /// Rewrites the hotspots with the same 0 to cursors - 1 values, then starts the measure
            /// pointers one past the last hotspot, i + cursors: 2 to 5 for two cursors and four
            /// subsets. Needs at least one cursor, or the last-hotspot lookup uses position -1 and
            /// throws.
            /// </summary>
            private void InitNyquist() {
                for (int i = 0; i < mCursors; i++) {
                    mPossibleHotSpotAnnotationIndexes[i] = i;
                }

                for ( int i = 0; i < MaxNumberOfSubsets; i++ ) {
                    mPossibleMeasurePointerAnnotationIndex[ i ]
                        = i + mPossibleHotSpotAnnotationIndexes[ mPossibleHotSpotAnnotationIndexes.GetLength( 0 ) - 1 ] + 1;
                }
            }
        }     
        #endregion
    }
}
