using System;
using System.Linq;
using Wintellect.PowerCollections;

namespace Velteto.Chart.Optimizer
{
	public class SweepChartOptimizer : IOptimizer
	{
		#region private members

		private IChartPanel mChartPanel;
		private bool mActivated;

		private int mNumberOfPoints;
		private int mNumberOfSubsets;
		private double mShrinkHysteresis;

		private OrderedBag<double>[] mSortedValues;

		private double[][, ] mCluster;
		private bool[][, ] mClusterHasValue;

		private double mNullDataValueX;
		private double mNullDataValueY;

		private bool[] mHasTraceData;

		private object mLock;

		/// <summary>
		/// Raised when a sweep's range changed 
		/// </summary>
		public event EventHandler<OptimizeEventArgs> OptimizeEvent;

		#endregion

		public SweepChartOptimizer(IChartPanel panel, double nullDataValueY)
		{
			mLock = new object();
			mChartPanel = panel; // reference to our Panel.
			mNullDataValueY = nullDataValueY;
			mNumberOfSubsets = 3;
			mNumberOfPoints = 201;
			mActivated = false;

			mShrinkHysteresis = 0.01;
		}

		#region IOptimizer

		/// <summary>
		/// mostly used when using AutoScaleExact for not overwriting the clusters through an new acquire
		/// </summary>
		public bool SupportingAutoOptimize
		{
			get { return true; }
		}

		public int NumberOfPoints
		{
			get { return mNumberOfPoints; }
		}

		public int NumberOfSubsets
		{
			get { return mNumberOfSubsets; }
		}

		public double NullDataValueX
		{
			get { return mNullDataValueX; }
			set
			{
				if (mNullDataValueX != value)
				{
					mNullDataValueX = value;
					// Changing the null marker discards all stored data of both traces, because
					// values stored under the old marker can no longer be told apart.
					Init(1, NumberOfPoints, NumberOfSubsets);
					Init(2, NumberOfPoints, NumberOfSubsets);
				}
			}
		}

		public double NullDataValueY
		{
			get { return mNullDataValueY; }
			set
			{
				if (mNullDataValueY != value)
				{
					mNullDataValueY = value;
					Init(1, NumberOfPoints, NumberOfSubsets);
					Init(2, NumberOfPoints, NumberOfSubsets);
				}
			}
		}

		/// <summary>
		/// Auto optimizing enabled/disabled.
		/// </summary>
		public bool Activated
		{
			get { return mActivated; }
			set
			{
				if (mActivated != value)
				{
					// Activating recomputes both traces at once; deactivating only stops further
					// automatic runs.
					mActivated = value;
					// we want all values to be recalculated according their probably new priority
					if (mActivated)
					{
						Optimize(1);
						Optimize(2);
					}
				}
			}
		}

		/// <summary>
		/// relative hysteresis, e.g. 0.01 (1%) --> range must be less than x% before shrinking
		/// </summary>
		public double AutoShrinkHysteresis
		{
			get { return mShrinkHysteresis; }
			set
			{
				if (mShrinkHysteresis != value)
				{
					mShrinkHysteresis = value;
					if (mActivated)
					{
						Optimize(1);
						Optimize(2);
					}
				}
			}
		}


		public void Init(int traceNumber, int numberOfPoints, int numberOfSubsets = 1)
		{
			lock (mLock)
			{
				// Save numberOfSubsets and numberOfPoints
				mNumberOfSubsets = numberOfSubsets;
				mNumberOfPoints = numberOfPoints;

				var traceIndex = traceNumber - 1;

				// check trace number
				if (traceIndex < 0 || traceIndex > 1) throw new ArgumentOutOfRangeException("Init: traceNumber");
				//check numberOfPoints
				if (numberOfPoints <= 0) throw new ArgumentOutOfRangeException("Init: numberOfPoints");
				//check numberOfSubsets
				if (numberOfSubsets <= 0) throw new ArgumentOutOfRangeException("Init: numberOfSubsets");

				// create array for storing sorted values
				if (mSortedValues == null)
				{
					// first time
					mSortedValues = new OrderedBag<double>[2];
					// Only the trace being initialized gets a bag here; the other stays null until
					// its own Init runs.
					mSortedValues[traceIndex] = new OrderedBag<double>();
				}
				else
				{
					// check entry in array
					if (mSortedValues[traceIndex] != null)
					{
						// if exists --> clear
						mSortedValues[traceIndex].Clear();
					}
					else
					{
						// if already initialized we have to self-chose the trace
						mSortedValues[traceIndex] = new OrderedBag<double>();
					}
				}

				// create the arrays for cluster (data and status)
				if (mCluster == null)
				{
					mCluster = new double[2][, ];
					mClusterHasValue = new bool[2][, ];
				}
				// Reallocating drops every stored point of this trace, so only the mHasTraceData
				// flag of this trace is reset below.
				mCluster[traceIndex] = new double[numberOfSubsets, mNumberOfPoints]; // stores the cluster array, initially with 0s
				mClusterHasValue[traceIndex] = new bool[numberOfSubsets, mNumberOfPoints]; // stores wether this point already has been acquired

				// set the trace flag whether the trace has already been fed with some data 
				if (mHasTraceData == null) mHasTraceData = new[] { false, false };
				mHasTraceData[traceIndex] = false;
			}
		}


		public void Optimize(int traceNumber, bool forceOptimize = false)
		{
			lock (mLock)
			{
				if (IsInitialized)
				{
					// && binds tighter than ||, so a forced call runs even when optimization is
					// deactivated.
					if (Activated && SupportingAutoOptimize || forceOptimize)
					{
						// The start and end bounds come from the first and last configured
						// frequencies, so the event always covers the whole sweep; this throws
						// when the array is empty.
						var startValue = mChartPanel.Settings.Frequencies[0];
						var endValue = mChartPanel.Settings.Frequencies[mChartPanel.Settings.Frequencies.Length - 1];

						Func<double[]> minMaxCalculation = () =>
						{
							var trIdx = traceNumber - 1;
							double calcMin = double.MaxValue;
							double calcMax = double.MinValue;
							// The bag is kept sorted, so its first and last entries are the
							// minimum and maximum over every subset and point.
							if (mSortedValues != null && mSortedValues[trIdx] != null && mSortedValues[trIdx].Count > 0)
							{
								calcMin = mSortedValues[trIdx][0];
								calcMax = mSortedValues[trIdx][mSortedValues[trIdx].Count - 1];
								return new[] { calcMin, calcMax };
							}
							return null;
						};
						CheckForYChanges(traceNumber, minMaxCalculation, startValue, endValue, OptimizeDirection.Y, forceOptimize);
					}
				}
			}
		}


		public void OptimizeY(int traceNumber, double startX, double stopX, bool forceOptimization = false)
		{
			Optimize(traceNumber, startX, stopX, OptimizeDirection.Y, true, forceOptimization);
		}

		public void OptimizeX(int traceNumber, double startY, double stopY, bool forceOptimization = false)
		{
			// for future use!
			throw new NotSupportedException("OptimizeX");
		}


		/// <summary>
		/// adds a data point
		/// </summary>
		public bool FeedData(int index, double x, double y, int traceNumber, short subset)
		{
			// Any exception, including a trace number outside 1 or 2, comes back as false instead
			// of being thrown to the caller.
			try
			{
				lock (mLock)
				{
					return FeedingData(index, x, y, traceNumber, subset);
				}
			}
			catch (Exception)
			{
				return false;
			}
		}

		private bool FeedingData(int index, double x, double y, int traceNumber, short subset)
		{
			try
			{
				var traceIndex = traceNumber - 1;
				// Only the size of each dimension is checked, not the sign, so a negative subset
				// or index reaches the array access and ends as false through the catch.
				if (GetIsInitialized(traceIndex, subset, index))
				{
					// EndOfData marker does not have to be added --> ignore this value
					if (y != NullDataValueY)
					{
						mHasTraceData[traceIndex] = true;

						// there is already a value inside the cluster
						if (mClusterHasValue[traceIndex][subset, index])
						{
							// A point that is fed again replaces its old value, so the bag holds
							// at most one value per subset and index. Remove takes out a single
							// copy, so equal values stored at other points stay in the bag.
							var oldValue = mCluster[traceIndex][subset, index];

							// remove old value from sorted array
							mSortedValues[traceIndex].Remove(oldValue);
						}

						//feed new value 
						mSortedValues[traceIndex].Add(y);

						// store new value to cluster
						mCluster[traceIndex][subset, index] = y;

						// store flag that we have a valid reading
						mClusterHasValue[traceIndex][subset, index] = true;
					}
					return true;
				}
				// idx< 0 OR >= numberOfPoints is a value out of scope -> ignore
				return false;
			}
			catch (Exception)
			{
				return false;
			}
		}

		private void Optimize(int traceNumber, double startValue, double stopValue, OptimizeDirection optimizeDirection,
			bool areXValues = true, bool forceOptimize = false)
		{
			lock (mLock)
			{
				if (IsInitialized)
				{
					if (Activated && SupportingAutoOptimize || forceOptimize)
					{
						if (areXValues)
						{
							int trIdx = traceNumber - 1;
							Func<double[]> minMaxCalculation = delegate()
							{
								if (!IsInitialized) return null;

								ChartConstantsEnums.BodeChartTypes type = ChartConstantsEnums.BodeChartTypes.SweepFrequency;

								var viewportXr
									= new Range(mChartPanel.GetXRange(0, type).Begin, mChartPanel.GetXRange(0, type).End);

								var freqs = mChartPanel.Settings.Frequencies;

								// The x bounds are turned into indices in the frequency array, so
								// the cluster columns must line up with the entries of
								// Settings.Frequencies. If no frequency lies inside the bounds,
								// there is nothing to calculate.
								int idxEnd = Array.FindLastIndex(freqs, item => item <= stopValue);
								int idxBegin = Array.FindIndex(freqs, item => item >= startValue);
								if (idxBegin < 0 || idxEnd < idxBegin) return null;

								double calcMin = double.MaxValue;
								double calcMax = double.MinValue;
								for (int s = 0; s < mCluster[trIdx].GetLength(0); s++)
								{
									for (int i = idxBegin; i <= idxEnd; i++)
									{
										if (mClusterHasValue[trIdx][s, i])
										{
											calcMin = Math.Min(calcMin, mCluster[trIdx][s, i]);
											calcMax = Math.Max(calcMax, mCluster[trIdx][s, i]);
										}
									}
								}
								// When no point inside the bounds has a value, there is no
								// range to report.
								if (calcMin > calcMax) return null;
								return new[] { calcMin, calcMax };
							};
							CheckForYChanges(traceNumber, minMaxCalculation, startValue, stopValue, optimizeDirection, forceOptimize);
						}
					}
				}
			}
		}

		private void CheckForYChanges(int traceNumber, Func<double[]> minMaxCalc, double startX, double endX, OptimizeDirection optimizeDirection, bool forceOptimize)
		{
			// are there any data?
			if (mHasTraceData[(traceNumber - 1)])
			{
				// handle shrinking and growing alone

				var newXStart = Math.Min(startX, endX);
				var newXEnd = Math.Max(startX, endX);

				double growStart = 0, growEnd = 0;
				bool checkForGrowing = false;

				if (CheckForGrowing(traceNumber, minMaxCalc, out growStart, out growEnd))
				{
					checkForGrowing = true;
				}

				double shrinkStart = 0, shrinkEnd = 0;
				bool fireShrinkAnyway = false;


				if (CheckForShrinking(traceNumber, minMaxCalc, forceOptimize, out shrinkStart, out shrinkEnd))
				{
					fireShrinkAnyway = true;
				}

				if (checkForGrowing && !fireShrinkAnyway)
				{
					FireOnRangeChanged(this,
						new OptimizeEventArgs(traceNumber, newXStart, newXEnd,
						growStart, growEnd, optimizeDirection));
				}
				else
				{
					if (!checkForGrowing) // if its growing we already fired an event
						if (fireShrinkAnyway) // we have to fire a shrink event
						{
							FireOnRangeChanged(this,
								new OptimizeEventArgs(traceNumber, newXStart, newXEnd,
								shrinkStart, shrinkEnd, optimizeDirection));
						}
				}
				// When both checks trigger, the range is the union of the two results. For
				// example, growing to 0..12 and shrinking to 2..10 give 0..12. This is the only
				// event fired in that case, because the first branch needs shrinking to be false
				// and the second needs growing to be false.
				if (checkForGrowing && fireShrinkAnyway)  // we have to fire a grow event because of possible Y offset change
				{
					FireOnRangeChanged(this,
						new OptimizeEventArgs(traceNumber, newXStart, newXEnd,
						Math.Min(shrinkStart, growStart), Math.Max(shrinkEnd, growEnd), optimizeDirection));
				}
			}
		}


		private double GetYAxisTop(int traceNumber)
		{
			if (mChartPanel != null)
			{
				var st = mChartPanel.GetYRange(traceNumber - 1, ChartConstantsEnums.BodeChartTypes.SweepFrequency).Begin;
				var en = mChartPanel.GetYRange(traceNumber - 1, ChartConstantsEnums.BodeChartTypes.SweepFrequency).End;
				return Math.Max(st, en);
			}
			return double.NaN;
		}

		private double GetYAxisBottom(int traceNumber)
		{
			if (mChartPanel != null)
			{
				var st = mChartPanel.GetYRange(traceNumber - 1, ChartConstantsEnums.BodeChartTypes.SweepFrequency).Begin;
				var en = mChartPanel.GetYRange(traceNumber - 1, ChartConstantsEnums.BodeChartTypes.SweepFrequency).End;
				return Math.Min(st, en);
			}
			return double.NaN;
		}

		private bool CheckForGrowing(int traceNumber, Func<double[]> minMaxCalculation, out double min, out double max)
		{
			min = 0;
			max = 0;
			var fireEvent = false;
			var trIdx = traceNumber - 1;
			// Given exactScaling is the first scaling that gets the data, we just check for left side data availability
			if (mChartPanel == null || mChartPanel.GetActiveBaseSweep(trIdx) == null)
				return false; // nothing to change -> no fireEvent

			var viewportYb = GetYAxisTop(traceNumber);
			var viewportYe = GetYAxisBottom(traceNumber);

			// in case of problems with reading Y range
			if (double.IsNaN(viewportYb)) viewportYb = double.MinValue;
			if (double.IsNaN(viewportYe)) viewportYe = double.MaxValue;

			var res = minMaxCalculation();

			if (res != null && res.Length == 2)
			{
				var dataRangeMin = res[0];
				var dataRangeMax = res[1];
				// Math.Min is given dataRangeMin twice, so min is the data minimum. max is the
				// larger of the two data bounds.
				min = Math.Min(dataRangeMin, dataRangeMin);
				max = Math.Max(dataRangeMin, dataRangeMax);

				// check for growing outside of viewport
				// case  1; viewport - - [YB...data..YE) - -
				if (max > viewportYb) fireEvent = true;
				// case  2; viewport - - (YB..data..YE] - -
				if (min < viewportYe) fireEvent = true;
				// case  3; viewport - - (YB..data...YE)[..data..] - - 
				// Not supported, since optimization loop isn't able to shrink the range anymore, 
				// all crosses out of scaling range are treated as "Test failed" --> CM keeps under/overrange 
			}
			return fireEvent;
		}

		private bool CheckForShrinking(int traceNumber, Func<double[]> minMaxCalculation, bool forceOptimize, out double min, out double max)
		{
			try
			{
				var fireEvent = false;
				var trIdx = traceNumber - 1;
				min = 0;
				max = 0;

				// Given exactScaling is the first scaling that gets the data, we just check for left side data availability
				if (mChartPanel == null || mChartPanel.GetActiveBaseSweep(trIdx) == null)
					return fireEvent; // nothing to change -> no fireEvent, prevent shrinking on 0,0

				var viewportYb = GetYAxisTop(traceNumber);
				var viewportYe = GetYAxisBottom(traceNumber);

				// in case of problems with scope we have the chance to shrink if reading Y range
				if (double.IsNaN(viewportYb)) viewportYb = double.MinValue;
				if (double.IsNaN(viewportYe)) viewportYe = double.MaxValue;

				var res = minMaxCalculation();

				if (res != null && res.Length == 2)
				{
					var dataRangeMin = res[0];
					var dataRangeMax = res[1];
					min = dataRangeMin;
					max = dataRangeMax;

					var hysteresisDelta = HysteresisDelta(traceNumber, forceOptimize);
					// check for shrinking; only y-axis shrinking with/without offset
					if (dataRangeMin - hysteresisDelta > viewportYe) fireEvent = true;
					// case  2
					if (dataRangeMax + hysteresisDelta < viewportYb) fireEvent = true;
					// case  3, not supported
					// a forced optimize (the menu's) fires even when the axis has the data's range already, so a zoomed chart shows it again
					if (forceOptimize) fireEvent = true;
				}
				return fireEvent;
			}
			catch (Exception)
			{
				min = 0;
				max = 0;
				return false;
			}
		}

		#endregion

		public bool IsInitialized
		{
			get
			{
				if (mSortedValues == null || mCluster == null || mClusterHasValue == null) return false;
				return true;
			}
		}

		public bool GetIsInitialized(int traceIndex, int subset, int valueIndex)
		{
			if (IsInitialized &&
				mCluster.Length > traceIndex &&
				mClusterHasValue.Length > traceIndex)
			{
				if (mCluster[traceIndex] != null && mCluster[traceIndex].GetLength(0) > subset &&
					mCluster[traceIndex].GetLength(1) > valueIndex &&
					mClusterHasValue[traceIndex] != null && mClusterHasValue[traceIndex].GetLength(0) > subset
					&& mClusterHasValue[traceIndex].GetLength(1) > valueIndex)
				{
					return true;
				}
				return false;
			}
			return false;
		}


		private double GetMinValue(int traceNumber)
		{
			var traceIndex = traceNumber - 1;

			// do we have stored any values inside the sortedArray?
			if (mSortedValues != null && (mSortedValues.Length >= traceNumber && mSortedValues[traceIndex].Count > 0))
			{
				// first value = minimum
				return mSortedValues[traceIndex][0];
			}

			return double.NaN;
		}

		private double GetMaxValue(int traceNumber)
		{
			var traceIndex = traceNumber - 1;

			// do we have stored any values inside the sortedArray?
			if (mSortedValues != null && (mSortedValues.Length >= traceNumber && mSortedValues[traceIndex].Count > 0))
			{
				// last value = maximum
				return mSortedValues[traceIndex][mSortedValues[traceIndex].Count - 1];
			}

			return double.NaN;
		}

		private double HysteresisDelta(int traceNumber, bool forceOptimize)
		{   // Calculate apsolute hysteresis in relation to the ylen and percentage definition
			if (Activated && SupportingAutoOptimize && !forceOptimize)
			{
				var viewportYb = GetYAxisTop(traceNumber);
				var viewportYe = GetYAxisBottom(traceNumber);
				// The margin is relative to the current axis span. Forced runs or inactive
				// optimization use 0, so they shrink exactly to the data.
				return Math.Abs((viewportYb - viewportYe) * mShrinkHysteresis);
			}
			return 0;
		}

		private void FireOnRangeChanged(object sender, OptimizeEventArgs e)
		{
			// check if we have receivers
			if (OptimizeEvent != null)
			{
				// Handlers run inside mLock, because every caller holds it.
				OptimizeEvent(sender, e);
			}
		}
	}
}
