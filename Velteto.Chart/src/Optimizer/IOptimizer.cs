/*
 * Declares an optimizer that receives chart points per trace and subset and reports through
 * OptimizeEvent, plus an X, Y or XY direction enum.
 */
using System;

namespace Velteto.Chart.Optimizer
{
    public enum OptimizeDirection
    {
        X, Y, XY
    }

    public interface IOptimizer
    {
        event EventHandler<OptimizeEventArgs> OptimizeEvent;

        /// <summary>
        /// Sizes the optimizer for one trace by point and subset counts.
        /// </summary>
        void Init(int traceNumber, int numberOfPoints, int numberOfSubsets);

        double AutoShrinkHysteresis { get; set; }

        bool SupportingAutoOptimize { get; }

        int NumberOfPoints { get; }
        int NumberOfSubsets { get; }
        bool Activated { get; set; }

        double NullDataValueX { get; set; }

        double NullDataValueY { get; set; }

        bool IsInitialized { get; }

        bool GetIsInitialized(int traceIndex, int subset, int valueIndex);


        void Optimize(int traceNumber, bool forceOptimize = false);

        /// <summary>
        /// OptimizeX takes a Y range and OptimizeY an X range; forceOptimize defaults to false.
        /// </summary>
        void OptimizeX(int traceNumber, double startY, double stopY, bool forceOptimize = false);

        void OptimizeY(int traceNumber, double startX, double stopX, bool forceOptimize = false);

        /// <summary>
        /// Supplies one x,y point at an index for a trace and subset and returns a bool.
        /// </summary>
        bool FeedData(int index, double x, double y, int traceNumber, short subset);
    }
}
