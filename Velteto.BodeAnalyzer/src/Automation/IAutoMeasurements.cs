using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Collections;

using Velteto.BodeAnalyzer.BodeLibrary;
using static Velteto.BodeAnalyzer.Measurement.BaseTest;

namespace Velteto.BodeAnalyzer.Automation
{
    /// <summary>
    /// Provides a collection of IAutoMeasurement objects.
    /// </summary>
    [ComVisible(true), 
        Guid("DA261D1A-8671-4150-B473-F57DA149F423"),
        InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IAutoMeasurements : IAutomationObject
    {
        /// <summary>
        /// Gets a IAutoMeasurement from the collection.
        /// </summary>
        [DispId(0)]
        IAutoMeasurement this[int Index]
        {
            // DispId 0 makes this the default member for COM callers.
            get;
        }

        /// <summary>
        /// Gets the index of a specified measurement within the collection
        /// </summary>
        [DispId(1)]
        int IndexOf(object item);

        /// <summary>
        /// Determines whether the specified measurement is found within the collection.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>e.g. true or false</returns>
        [DispId(2)]
        bool Contains(object item);

        /// <summary>
        /// Removes all measurements from the collection.
        /// </summary>
        [DispId(3)]
        void Clear();

        /// <summary>
        /// Gets the number of items in the list.
        /// </summary>
        [DispId(4)]
        int Count
        {
            // Never exceeds MaxMeasurements.
            get;
        }

        /// <summary>
        /// Inserts a single frequency measurement at the end of the list.
        /// </summary>
        /// <param name="measMode">The meas mode.</param>
        /// <returns>IAutoMeasurement</returns>
        [DispId(5)]
        IAutoMeasurement AddSingleFrequencyMeasurement(MeasurementMode measMode);

        /// <summary>
        /// Inserts a frequency sweep measurement at the end of the list.
        /// </summary>
        [DispId(6)]
        IAutoMeasurement AddFrequencySweepMeasurement();

        /// <summary>
        /// Inserts a frequency sweep measurement with external RF coupler at the end of the list.
        /// </summary>
        [DispId(7)]
        IAutoMeasurement AddFrequencySweepExtCouplerMeasurement();

        /// <summary>
        /// Inserts a frequency sweep measurement with external impedance adapter at the end of the list.
        /// </summary>
        [DispId(8)]
        IAutoMeasurement AddFrequencySweepImpAdapterMeasurement();

        /// <summary>
        /// Gets or sets the maximum measurements (default) of 5.
        /// </summary>
        /// <value>The maximum measurements.</value>
        [DispId(9)]
        int MaxMeasurements
        { get; set; }

        /// <summary>
        /// Sets the maximum measurements to 5 (default).
        /// </summary>
        [DispId(10)]
        int SetMaxMeasurementsToDefault();

        /// <summary>
        /// Returns an enumerator that can iterate through a collection.
        /// </summary>
        /// <returns>An IEnumerator that can be used to iterate through the collection.</returns>
        [DispId(-4)]
        System.Collections.IEnumerator GetEnumerator();
    }
}
