/*
 * Keeps a map from chart annotation indexes to comment IDs beside the panel's ChartComments
 * dictionary, which is keyed by comment ID. New annotation indexes come from the chart's comment
 * index range, two above the highest one in use, because the slot after each comment's index is
 * treated as its hotspot. New comment IDs are one past the highest CommentID stored. AddComment,
 * DeleteComment and DeleteComments change both collections together. The GetComments overloads
 * filter the panel's comments and key them by CommentID, then ApplyAnnotationIndexes rekeys them
 * by annotation index and maps any comment that has none.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Velteto.Chart.Comments {
    /// <summary>
    /// Is needed as an bridge between <see cref="ChartComment"/>-IDs and
    /// Polly-Annotation-IDs, as <see cref="ChartComment"/>s can be deleted and
    /// new ones can be added to the <see cref="ChartComments2"/>-collection. With a
    /// Bode-specific ID it is possible to create and destroy comments
    /// independantly.
    /// </summary>
    public class AnnotationIDMapper {

        /// <summary>
        /// Key is the annotation index, value the comment ID; lookups by comment ID scan the values
        /// in FindAnnotationIndex.
        /// </summary>
        private Dictionary<int, int> mAnnotationToComment;
        private BaseSweep mChart;
        private GChartPanel mChartPanel;

        public AnnotationIDMapper(BaseSweep chart, GChartPanel chartPanel) {
            mChart = chart;
            mChartPanel = chartPanel;
            mAnnotationToComment = new Dictionary<int, int>();
        }

        /// <summary>
        /// Determines if the ID is actually a Polly annotation ID.
        /// </summary>
        /// <param name="annotationID"></param>
        public bool ContainsAnnotationID(int annotationID) {
            // Same answer as IsComment.
            return mAnnotationToComment != null && mAnnotationToComment.ContainsKey(annotationID);
        }

        /// <summary>
        /// Returns -1 and leaves the comment untouched when no annotation index is free. Otherwise
        /// it stamps the comment with a new ID, records both entries and returns the annotation
        /// index. With 10 and 12 mapped and comments 1 and 2 stored, the new comment gets ID 3 and
        /// index 14.
        /// </summary>
        public int AddComment(ChartComment2 comment) {
            int freeAnnotationIndex = GetNextFreeAnnotationIndex();
            if (freeAnnotationIndex < 0) {
                return -1;
            }
            int commentCommentIndex = GetNextFreeCommentIndex();
            comment.CommentID = commentCommentIndex;
            mAnnotationToComment.Add(freeAnnotationIndex, commentCommentIndex);
            mChartPanel.ChartComments.Add(commentCommentIndex, comment);
            return freeAnnotationIndex;
        }

        /// <summary>
        /// Unmapped IDs are ignored; the panel entry is removed under the mapped comment ID.
        /// </summary>
        public void DeleteComment(int annotationId) {
            if (mAnnotationToComment.ContainsKey(annotationId)) {
                int commentCommentIndex = mAnnotationToComment[annotationId];
                mChartPanel.ChartComments.Remove(commentCommentIndex);
                mAnnotationToComment.Remove(annotationId);
            }
        }

        public void DeleteComments() {
            mAnnotationToComment.Clear();
            mChartPanel.ChartComments.Clear();
        }

        /// <summary>
        /// Stores the new object under the old comment ID without setting its CommentID; an
        /// unmapped ID changes nothing.
        /// </summary>
        public void ChangeComment(int annotationId, ChartComment2 comment) {
            if (mAnnotationToComment.ContainsKey(annotationId)) {
                int commentCommentIndex = mAnnotationToComment[annotationId];
                mChartPanel.ChartComments[commentCommentIndex] = comment;
            }
        }

        /// <summary>
        /// Gives range[0] when nothing is mapped. Otherwise it takes the highest mapped index plus
        /// two, leaving the odd step for the hotspot that IsHotSpot tests, and gives -1 when that
        /// candidate falls outside the range as IsBetween judges it. Gaps left by deletions below
        /// the maximum are not reused. Range 10 to 60 with 10 and 12 mapped gives 14.
        /// </summary>
        public int GetNextFreeAnnotationIndex() {
            int[] range = mChart.GetCommentIndexRange();
            int result = range[0];
            if (mAnnotationToComment.Keys != null && mAnnotationToComment.Keys.Count > 0) {
                result = mAnnotationToComment.Keys.Max();
                int checkIndex = result + 2;
                if (checkIndex.IsBetween(range[0], range[1], true)) {
                    result = checkIndex;
                } else {
                    result = -1;
                }
            }
            return result;
        }

        /// <summary>
        /// Reads CommentID from the values, not the keys: 1 for an empty collection, otherwise the
        /// maximum + 1, so deleting the highest comment lets its ID be issued again.
        /// </summary>
        public int GetNextFreeCommentIndex() {
            if (mChartPanel.ChartComments.Values != null && mChartPanel.ChartComments.Values.Count > 0) {
                ChartComment2 maxComment = mChartPanel.ChartComments.Values.MaxBy(x => x.CommentID);
                int result = maxComment.CommentID;
                return result + 1;
            }
            return 1;
        }

        /// <summary>
        /// ToDictionary throws ArgumentException if two matching comments share a CommentID; the
        /// returned dictionary is keyed by annotation index.
        /// </summary>
        public Dictionary<int, ChartComment2> GetComments(int traceNumber, bool recalculateAnnotationIndexes = false) {
            IEnumerable<KeyValuePair<int, ChartComment2>> pairs = mChartPanel.ChartComments.Where(c => c.Value.TraceNumber == traceNumber);

            Dictionary<int, ChartComment2> result = pairs.ToDictionary(x => x.Value.CommentID, x => x.Value);
            return ApplyAnnotationIndexes(result, recalculateAnnotationIndexes);
        }

        public Dictionary<int, ChartComment2> GetComments(int[] traceNumbers, bool recalculateAnnotationIndexes = false) {
            // A null trace list gives null, not an empty dictionary.
            if (traceNumbers != null) {
                IEnumerable<KeyValuePair<int, ChartComment2>> pairs = mChartPanel.ChartComments.Where(c => traceNumbers.Contains(c.Value.TraceNumber));
                Dictionary<int, ChartComment2> result = pairs.ToDictionary(x => x.Value.CommentID, x => x.Value);
                return ApplyAnnotationIndexes(result, recalculateAnnotationIndexes);
            }
            return null;
        }

        public Dictionary<int, ChartComment2> GetComments(
            int traceNumber,
            ChartConstantsEnums.MeasurementMode measurement,
            ChartConstantsEnums.FormatMode format,
            ChartConstantsEnums.DisplayMode displayMode,
            bool recalculateAnnotationIndexes = false) {
            IEnumerable<KeyValuePair<int, ChartComment2>> pairs =
                mChartPanel.ChartComments.Where(c => c.Value.TraceNumber == traceNumber
                    && c.Value.MeasurementMode == measurement && c.Value.FormatMode == format && c.Value.DisplayMode == displayMode);
            Dictionary<int, ChartComment2> result = pairs.ToDictionary(x => x.Value.CommentID, x => x.Value);
            return ApplyAnnotationIndexes(result, recalculateAnnotationIndexes);
        }

        public Dictionary<int, ChartComment2> GetComments(
            int[] traceNumbers,
            ChartConstantsEnums.MeasurementMode[] measurements,
            ChartConstantsEnums.FormatMode[] formats,
            ChartConstantsEnums.DisplayMode[] displayModes,
            bool recalculateAnnotationIndexes = false) {
            //currently Polly does not support more than 2 cursors, 
            //BUT there could be more val -> so we count all annotations for each CompleteMeasurement(trace) and filter by
            //measurement, format and displaymode

            if (traceNumbers != null && measurements != null && formats != null && displayModes != null
                && traceNumbers.GetLength(0) == measurements.GetLength(0)
                && traceNumbers.GetLength(0) == formats.GetLength(0)
                && traceNumbers.GetLength(0) == displayModes.GetLength(0)) {
                // Position i of the four arrays forms one filter, and the result is the union of
                // all filters; a comment matching two filters makes Add throw on its repeated
                // CommentID.
                Dictionary<int, ChartComment2> result = new Dictionary<int, ChartComment2>();

                IEnumerable<KeyValuePair<int, ChartComment2>> pairs;
                Dictionary<int, ChartComment2> collection;
                for (int i = 0; i < traceNumbers.GetLength(0); i++) {
                    // The lambda captures the shared loop variable i and still sees the current
                    // value, because ToDictionary enumerates the query before i advances.
                    pairs = mChartPanel.ChartComments.Where(c => traceNumbers[i] == c.Value.TraceNumber
                            && measurements[i] == c.Value.MeasurementMode
                            && formats[i] == c.Value.FormatMode
                            && displayModes[i] == c.Value.DisplayMode);
                    collection = pairs.ToDictionary(x => x.Value.CommentID, x => x.Value);
                    foreach (KeyValuePair<int, ChartComment2> kVP in collection) {
                        result.Add(kVP.Key, kVP.Value);
                    }
                }

                return ApplyAnnotationIndexes(result, recalculateAnnotationIndexes);
            }
            return null;
        }

        /// <summary>
        /// An unmapped annotation yields comment ID -1; FirstOrDefault then gives a default pair,
        /// so the result is null when no comment matches.
        /// </summary>
        public ChartComment2 GetComment(int annotatioId) {
            int commentID = FindCommentIndex(annotatioId);
            KeyValuePair<int, ChartComment2> pair = mChartPanel.ChartComments.FirstOrDefault(c => c.Value.CommentID == commentID);
            return pair.Value;
        }

        public bool IsComment(int annotationID) {
            return mAnnotationToComment.ContainsKey(annotationID);
        }

        /// <summary>
        /// A hotspot sits one above its comment's annotation index: with a comment at 12, 13 is its
        /// hotspot.
        /// </summary>
        public bool IsHotSpot(int annotationID) {
            return IsComment(annotationID - 1);
        }

        public bool IsCommentOrHotSpot(int annotationID) {
            return IsComment(annotationID) || IsHotSpot(annotationID);
        }

        /// <summary>
        /// Returns a new list, so callers may change the map while iterating it.
        /// </summary>
        public List<int> GetAnnotationIDs() {
            return mAnnotationToComment.Keys.ToList();
        }

        /// <summary>
        /// -1 when the comment ID is not mapped.
        /// </summary>
        public int GetAnnotationID(int commentID) {
            return FindAnnotationIndex(commentID);
        }

        /// <summary>
        /// Input is keyed by comment ID, output by annotation index.
        /// </summary>
        private Dictionary<int, ChartComment2> ApplyAnnotationIndexes(Dictionary<int, ChartComment2> commentsWithCommentIDKey,
                                                                      bool recalculateAnnotationIndexes) {
            Dictionary<int, ChartComment2> result = new Dictionary<int, ChartComment2>();
            int anno;
            int newAnno;
            int annoIndex;
            // Frees all of this batch's indexes before reassigning, so new ones count up from the
            // maximum that remains. With map {10→1, 12→2, 14→3}, recalculating comments 2 and 3
            // frees 12 and 14 and hands out 12 and 14 again, while recalculating comment 1 alone
            // frees 10 and gives 16. An unmapped comment yields -1, and removing that key changes
            // nothing.
            if (recalculateAnnotationIndexes) {
                foreach (KeyValuePair<int, ChartComment2> kVP in commentsWithCommentIDKey) {
                    anno = FindAnnotationIndex(kVP.Key);
                    mAnnotationToComment.Remove(anno);
                }
                foreach (KeyValuePair<int, ChartComment2> kVP in commentsWithCommentIDKey) {
                    newAnno = GetNextFreeAnnotationIndex();
                    mAnnotationToComment.Add(newAnno, kVP.Value.CommentID);
                    result.Add(newAnno, kVP.Value);
                }
            } else {
                // Keeps existing indexes and maps only comments that have none yet.
                foreach (KeyValuePair<int, ChartComment2> kVP in commentsWithCommentIDKey) {
                    annoIndex = FindAnnotationIndex(kVP.Key);
                    if (annoIndex < 0) {
                        annoIndex = GetNextFreeAnnotationIndex();
                        mAnnotationToComment.Add(annoIndex, kVP.Value.CommentID);
                    }
                    result.Add(annoIndex, kVP.Value);
                }
            }
            return result;
        }

        /// <summary>
        /// Reverse lookup by value, -1 when absent; when a comment ID appears more than once, the
        /// first key found is returned.
        /// </summary>
        private int FindAnnotationIndex(int commentIndex) {
            if (mAnnotationToComment.ContainsValue(commentIndex)) {
                return mAnnotationToComment.FirstOrDefault(c => c.Value == commentIndex).Key;
            }
            return -1;
        }

        private int FindCommentIndex(int annotationIndex) {
            if (mAnnotationToComment.ContainsKey(annotationIndex)) {
                return mAnnotationToComment[annotationIndex];
            }
            return -1;
        }
    }
}
