namespace Velteto.Chart
{
	using System;
	using Velteto.BodeAnalyzer.Controls;
	using Velteto.BodeAnalyzer;

	/// <summary>
	/// Holds the X and Y axis scales and viewports of a chart and notifies observers
	/// when they change
	/// </summary>
	public class ChartAxis : ICustomXMLSerializable
	{
		/// <summary>
		/// Delegate definition for Notify observers event
		/// </summary>
		/// <param name="objNotToBePublished">obj reference that should not be published</param>
		/// <param name="currentAction">Current Action</param>
		public delegate void NotifyObserversHandler(object objNotToBePublished, BaseVector.Action currentAction);

        /// <summary>
        /// XAxis scale
        /// </summary>
        private IDiagScale mXAxis;

        /// <summary>
        /// XAxis viewport
        /// </summary>
        private IViewPort mXViewPort;

        /// <summary>
        /// YAxis scale
        /// </summary>
		private IDiagScale mYAxis;

        /// <summary>
        /// YAxis viewport
        /// </summary>
		private IViewPort mYViewPort;

        /// <summary>
        /// Default start scale value
        /// </summary>
		private double mDefaultStart;

        /// <summary>
        /// Default end scale value
        /// </summary>
		private double mDefaultEnd;

        /// <summary>
        /// Default max scale
        /// </summary>
		private double mDefaultMax;

        /// <summary>
        /// Notify observers event
        /// </summary>
        public event NotifyObserversHandler DataChanged;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="diagScale">Diagscale</param>
		public ChartAxis(IDiagScale diagScale)
		{
			mXAxis = new GDiagScale(diagScale); ;
			mYAxis = new GDiagScale(diagScale);

			mXViewPort = new GViewPort(diagScale);
			mYViewPort = new GViewPort(diagScale);

			// The scales start symmetric around zero, each running from minus its end to its end.
			this.mXAxis.Start = -this.mXAxis.EndOrdered;
			this.mYAxis.Start = -this.mYAxis.EndOrdered;

			this.mXViewPort.Start = this.mXAxis.StartOrdered;
			// The Y viewport start is the lower of the two Y scale bounds, which keeps it valid
			// when the scale runs high to low.
			this.mYViewPort.Start = Math.Min(this.mYAxis.StartOrdered, this.mYAxis.EndOrdered);

			//set the defaults for reset
			this.mDefaultStart = this.mXAxis.StartOrdered;
			this.mDefaultEnd = this.mXAxis.EndOrdered;
			// This is the larger of the two X bounds.
			this.mDefaultMax = Math.Max(this.mXAxis.StartOrdered, this.mXAxis.EndOrdered);

			mAction = BaseVector.Action.Undefined;
		}

		#region Private Member
        /// <summary>
        /// XAxis/YAxis action taken
        /// </summary>
		private BaseVector.Action mAction = BaseVector.Action.Undefined;
		#endregion

        #region Public Routines

		/// <summary>
		/// This function is used to set the data of the specific component
		/// </summary>
        /// <param name="objectNotToBePublished">Notify observer's event should not be published to this UI component as the user is already aware that he has done this</param>
        /// <param name="xStart">XAxis new scale start value</param>
        /// <param name="xEnd">XAxis new scale end value</param>
        /// <param name="yStart">YAxis new scale start value</param>
        /// <param name="yEnd">YAxis new scale end value</param>
        /// <param name="radiusPolar">Polar radius</param>
        /// <param name="xViewportStart">XAxis new viewport start value</param>
        /// <param name="xViewportEnd">XAxis new viewport end value</param>
        /// <param name="yViewportStart">YAxis new viewport start value</param>
        /// <param name="yViewportEnd">YAxis new viewport end value</param>
        /// <param name="action">Action type</param>
		public void ChangeAndPublishData(object objectNotToBePublished, double xStart, double xEnd, double yStart, double yEnd, double radiusPolar, double xViewportStart, double xViewportEnd, double yViewportStart, double yViewportEnd, BaseVector.Action action)
		{
			// Listeners are told only when a bound actually changes; unlike the other overloads, a
			// different action alone does not trigger a change here.
			if (this.mXAxis.StartOrdered != xStart
				|| this.mXAxis.EndOrdered != xEnd
				|| this.mYAxis.StartOrdered != yStart
				|| this.mYAxis.EndOrdered != yEnd 
				|| this.mXViewPort.Start != xViewportStart 
				|| this.mXViewPort.End != xViewportEnd
				|| this.mYViewPort.Start != yViewportStart 
				|| this.mYViewPort.End != yViewportEnd)
			{
				this.mXAxis.Start = xStart;
				this.mXAxis.End = xEnd;
				// The Y scale and Y viewport are stored low to high whatever order the caller
				// gives; the X values are stored as given.
				this.mYAxis.Start = Math.Min(yStart, yEnd);
				this.mYAxis.End = Math.Max(yStart, yEnd);

				this.mXAxis.RadiusPolar = radiusPolar;
				// Both axes always share the X radius, so a polar plot stays round.
				this.mYAxis.RadiusPolar = this.mXAxis.RadiusPolar;
				this.mXViewPort.Start = xViewportStart;
				this.mXViewPort.End = xViewportEnd;
				this.mYViewPort.Start = Math.Min(yViewportStart, yViewportEnd);
				this.mYViewPort.End = Math.Max(yViewportStart, yViewportEnd);

				this.mAction = action;

				if (DataChanged != null)
				{
					DataChanged(objectNotToBePublished, this.mAction);
				}
			}
		}

		/// <summary>
		/// This function is used to set the data of the specific component
		/// </summary>
		/// <param name="xStart">XAxis new scale start value</param>
		/// <param name="xEnd">XAxis new scale end value</param>
		/// <param name="yStart">YAxis new scale start value</param>
		/// <param name="yEnd">YAxis new scale end value</param>
		/// <param name="radiusPolar">Polar radius</param>
		/// <param name="xViewportStart">XAxis new viewport start value</param>
		/// <param name="xViewportEnd">XAxis new viewport end value</param>
		/// <param name="yViewportStart">YAxis new viewport start value</param>
		/// <param name="yViewportEnd">YAxis new viewport end value</param>
		/// <param name="action">Action type</param>
        public void ChangeAndPublishData(double xStart, double xEnd, double yStart, double yEnd, double radiusPolar, double xViewportStart, double xViewportEnd, double yViewportStart, double yViewportEnd, BaseVector.Action action)
		{
            // A null excluded object lets every listener receive the change.
            this.ChangeAndPublishData(null, xStart, xEnd, yStart, yEnd, radiusPolar, xViewportStart, xViewportEnd, yViewportStart, yViewportEnd, action);
		}

        /// <summary>
        /// This function is used to set the data of the specific component
        /// </summary>
        /// <param name="objectNotToBePublished">Notify observer's event should not be published to this UI component as the user is already aware that he has done this</param>
        /// <param name="xStart">XAxis new scale start value</param>
        /// <param name="xEnd">XAxis new scale end value</param>
        /// <param name="yStart">YAxis new scale start value</param>
        /// <param name="yEnd">YAxis new scale end value</param>
        /// <param name="radiusPolar">Polar radius</param>
        /// <param name="syncViewport">Do we need to sync viewport to the max values?</param>
        /// <param name="action">Action type</param>
        public void ChangeAndPublishData(object objectNotToBePublished, double xStart, double xEnd, double yStart, double yEnd, double radiusPolar, bool syncViewport, BaseVector.Action action)
        {
			// When syncViewport is false, the current viewport is kept and compared, so only a
			// change to the scale or the action can raise the event.
			double XVPStart = 0;
			double XVPEnd = 0;
			double YVPStart = 0;
			double YVPEnd = 0;

			if (syncViewport)
			{
				XVPStart = xStart;
				XVPEnd = xEnd;
				YVPStart = yStart;
				YVPEnd = yEnd;
			}
			else
			{
				XVPStart = this.mXViewPort.Start;
				XVPEnd = this.mXViewPort.End;
				YVPStart = this.mYViewPort.Start;
				YVPEnd = this.mYViewPort.End;
			}

			// The Y viewport comparison uses unsorted values, so a reversed Y range can raise the
			// event even when nothing has changed.
			if (this.mXAxis.StartOrdered != xStart
				|| this.mXAxis.EndOrdered != xEnd
				|| this.mYAxis.StartOrdered != yStart
				|| this.mYAxis.EndOrdered != yEnd
				|| this.mXViewPort.Start != XVPStart
				|| this.mXViewPort.End != XVPEnd
				|| this.mYViewPort.Start != YVPStart
				|| this.mYViewPort.End != YVPEnd
				|| this.mAction != action)
			{
				this.mXAxis.Start = xStart;
				this.mXAxis.End = xEnd;
				// In this overload the Y scale is stored in the order given; only the viewport is
				// sorted.
				this.mYAxis.Start = yStart;
				this.mYAxis.End = yEnd;

				this.mXAxis.RadiusPolar = radiusPolar;
				this.mYAxis.RadiusPolar = this.mXAxis.RadiusPolar;

				this.mAction = action;

				if (syncViewport)
				{
					this.mXViewPort.Start = xStart;
					this.mXViewPort.End = xEnd;
					this.mYViewPort.Start = Math.Min(yStart, yEnd);
					this.mYViewPort.End = Math.Max(yStart, yEnd);

					this.mAction = action;
				}

				if (DataChanged != null)
				{
                    DataChanged(objectNotToBePublished, this.mAction);
				}
			}
        }

        /// <summary>
        /// This function is used to set the data of the specific component
        /// </summary>
        /// <param name="xStart">XAxis new scale start value</param>
        /// <param name="xEnd">XAxis new scale end value</param>
        /// <param name="yStart">YAxis new scale start value</param>
        /// <param name="yEnd">YAxis new scale end value</param>
        /// <param name="radiusPolar">Polar radius</param>
        /// <param name="syncViewport">Do we need to sync viewport to the max values?</param>
        /// <param name="action">Action type</param>
        public void ChangeAndPublishData(double xStart, double xEnd, double yStart, double yEnd, double radiusPolar, bool syncViewport, BaseVector.Action action)
        {
            this.ChangeAndPublishData(null, xStart, xEnd, yStart, yEnd, radiusPolar, syncViewport, action);
        }
		
		/// <summary>
		/// This function is used to set the data of the specific component
		/// </summary>
		/// <param name="objectNotToBePublished">Notify observer's event should not be published to this UI component as the user is already aware that he has done this</param>
		/// <param name="xViewportStart">XAxis new viewport start value</param>
		/// <param name="xViewportEnd">XAxis new viewport end value</param>
		/// <param name="yViewportStart">YAxis new viewport start value</param>
		/// <param name="yViewportEnd">YAxis new viewport end value</param>
		/// <param name="action">Action type</param>
        public void ChangeAndPublishData(object objectNotToBePublished, double xViewportStart, double xViewportEnd, double yViewportStart, double yViewportEnd, BaseVector.Action action)
        {
            // A change to the action alone is enough to notify listeners, even when the ranges
            // stay the same.
            if (this.mXViewPort.Start != xViewportStart || this.mXViewPort.End != xViewportEnd
                || this.mYViewPort.Start != yViewportStart || this.mYViewPort.End != yViewportEnd || this.mAction != action)
            {
                this.mXViewPort.Start = xViewportStart;
                this.mXViewPort.End = xViewportEnd;
                // The Y viewport is stored low to high, matching the other overloads.
                this.mYViewPort.Start = Math.Min(yViewportStart, yViewportEnd);
                this.mYViewPort.End = Math.Max(yViewportStart, yViewportEnd);
                this.mAction = action;

                if (DataChanged != null)
                {
                    DataChanged(objectNotToBePublished, this.mAction);
                }
            }
        }

        /// <summary>
        /// This function is used to set the data of the specific component
        /// </summary>
        /// <param name="xViewportStart">XAxis new viewport start value</param>
        /// <param name="xViewportEnd">XAxis new viewport end value</param>
        /// <param name="yViewportStart">YAxis new viewport start value</param>
        /// <param name="yViewportEnd">YAxis new viewport end value</param>
        /// <param name="action">Action type</param>
        public void ChangeAndPublishData(double xViewportStart, double xViewportEnd, double yViewportStart, double yViewportEnd, BaseVector.Action action)
        {
            this.ChangeAndPublishData(null, xViewportStart, xViewportEnd, yViewportStart, yViewportEnd, action);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets XAxis scale
        /// </summary>
        public IDiagScale XAxis
        {
            get { return this.mXAxis; }
        }

        /// <summary>
        /// Gets YAxis scale
        /// </summary>
        public IDiagScale YAxis
        {
            get { return this.mYAxis; }
        }

        /// <summary>
        /// Gets XAxis viewport
        /// </summary>
        public IViewPort XViewPort
        {
            get { return this.mXViewPort; }
        }

        /// <summary>
        /// Gets YAxis viewport
        /// </summary>
        public IViewPort YViewPort
        {
            get { return this.mYViewPort; }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// set ViewPort the Default Values
        /// </summary>
        public void SyncViewport()
        {
			// The viewport is set to the full scale; after this call Zoomed is false unless the Y
			// scale runs high to low.
			this.mXViewPort.End = this.mXAxis.EndOrdered;
			this.mXViewPort.Start = this.mXAxis.StartOrdered;

			this.mYViewPort.End = Math.Max(this.mYAxis.EndOrdered, this.mYAxis.StartOrdered);
			this.mYViewPort.Start = Math.Min(this.mYAxis.EndOrdered, this.mYAxis.StartOrdered);
        }

        /// <summary>
        /// Gets Current Action
        /// </summary>
        public BaseVector.Action CurrentAction
        {
            get
            {
                return this.mAction;
            }
        }

        /// <summary>
        /// Gets whether the chart is zoomed
        /// </summary>
        public bool Zoomed
        {
            get
            {
                // Zoomed compares scale and viewport field by field, so a Y scale stored high to
                // low reads as zoomed even after SyncViewport.
                return this.mXAxis.StartOrdered != this.mXViewPort.Start
                    || this.mXAxis.EndOrdered != this.mXViewPort.End
                    || this.mYAxis.StartOrdered != this.mYViewPort.Start
                    || this.mYAxis.EndOrdered != this.mYViewPort.End;
            }
        }
        #endregion

        #region Private routines
        /// <summary>
        /// Notify all observers
        /// </summary>
        /// <param name="objNotToBePublished">Don't publish to this object</param>
        /// <param name="currentAction">Current action taken</param>
        private void Notify(object objNotToBePublished, BaseVector.Action currentAction)
        {
            // DataChanged is checked for null because it is null while no listener is attached.
            if (this.DataChanged != null)
            {
                this.DataChanged(objNotToBePublished, currentAction);
            }
        }
        #endregion

        #region ICustomXMLSerializable Members

        void ICustomXMLSerializable.WriteToXML(System.Xml.XmlWriter writer)
        {
            // The saved start and end come from the viewport rather than the scale, so a zoomed
            // view is written as the range; LoadFromXML later reads them back through StartOrdered
            // and EndOrdered.
            GDiagScale xAxis = new GDiagScale(this.XViewPort.Start, this.XViewPort.End, this.XAxis.Min, this.XAxis.Max, this.XAxis.RadiusPolar, this.XAxis.Unit);

            // The Y entry is written with the X axis radius; both axes hold the same radius after
            // every change made here.
            GDiagScale yAxis = new GDiagScale(this.YViewPort.Start, this.YViewPort.End, this.YAxis.Min, this.YAxis.Max, this.XAxis.RadiusPolar, this.YAxis.Unit);

            ((ICustomXMLSerializable)xAxis).WriteToXML(writer);
            ((ICustomXMLSerializable)yAxis).WriteToXML(writer);

        }

        void ICustomXMLSerializable.LoadFromXML(System.Xml.XmlReader reader)
        {
            // The radii passed in here act only as starting values until LoadFromXML reads the
            // saved entries; the X entry must be read before the Y entry, matching the order they
            // are written in.
            GDiagScale xAxis = new GDiagScale(0, 0, 0, 0, this.XAxis.RadiusPolar, "");
            GDiagScale yAxis = new GDiagScale(0, 0, 0, 0, this.YAxis.RadiusPolar, "");

            ((ICustomXMLSerializable)xAxis).LoadFromXML(reader);
            ((ICustomXMLSerializable)yAxis).LoadFromXML(reader);

            // If both axes are symmetric around zero and their half-width equals the polar radius,
            // the saved scales are taken as they are and the viewports are reset to the full
            // scale; otherwise the scales are rebuilt from the radius and the saved ranges become
            // a clamped viewport.
            if (Math.Abs(xAxis.EndOrdered) == Math.Abs(xAxis.StartOrdered) && Math.Abs(xAxis.StartOrdered) == Math.Abs(xAxis.RadiusPolar) &&
                 Math.Abs(yAxis.EndOrdered) == Math.Abs(yAxis.StartOrdered) && Math.Abs(yAxis.StartOrdered) == Math.Abs(yAxis.RadiusPolar))
            {
                this.XAxis.End = xAxis.EndOrdered;
                this.XAxis.Max = xAxis.Max;
                this.XAxis.Min = xAxis.Min;
                this.XAxis.Start = xAxis.StartOrdered;
                this.XAxis.Unit = xAxis.Unit;

                this.YAxis.End = yAxis.EndOrdered;
                this.YAxis.Max = yAxis.Max;
                this.YAxis.Min = yAxis.Min;
                this.YAxis.Start = yAxis.StartOrdered;
                this.YAxis.Unit = yAxis.Unit;

                this.SyncViewport();
            }
            else
            {
                double xAxisEnd = 0.0;
                double xAxisStart = 0.0;

                double yAxisEnd = 0.0;
                double yAxisStart = 0.0;

                double xViewportEnd = 0.0d;
                double yViewportEnd = 0.0d;

                double startForPolarLimit = 0.0d;

                // The larger of the two saved radii sets the shared limit, so both axes end up
                // square; for radii 5 and 8 the limit is 8 and both scales span -8 to 8.
                startForPolarLimit = Math.Abs(Math.Max(xAxis.RadiusPolar, yAxis.RadiusPolar));

                xViewportEnd = -1 * startForPolarLimit;

                // The saved X range is clamped into the limit to become the viewport; a saved
                // range of -10 to 3 with a limit of 8 gives a viewport of -8 to 3.
                xAxisStart = Math.Max(xAxis.StartOrdered, xViewportEnd);
                xAxisEnd = Math.Min(xAxis.EndOrdered, startForPolarLimit);

                // The Y viewport is clamped with the same negative limit as X, since both axes
                // share one symmetric range.
                yAxisStart = Math.Max(yAxis.StartOrdered, xViewportEnd);
                yAxisEnd = Math.Min(yAxis.EndOrdered, startForPolarLimit);

                // End is set before Start on each scale, the same order as the symmetric branch.
                this.XAxis.End = startForPolarLimit;
                this.XAxis.Max = xAxis.Max;
                this.XAxis.Min = xAxis.Min;
                this.XAxis.Start = xViewportEnd;
                this.XAxis.Unit = xAxis.Unit;
                this.XAxis.RadiusPolar = startForPolarLimit;

                this.YAxis.End = startForPolarLimit;
                this.YAxis.Max = yAxis.Max;
                this.YAxis.Min = yAxis.Min;
                this.YAxis.Start = xViewportEnd;
                this.YAxis.Unit = yAxis.Unit;
                this.YAxis.RadiusPolar = startForPolarLimit;

                // The viewports are written last, after the scales have been rebuilt, so they keep
                // the clamped range rather than the full scale.
                this.mXViewPort.End = xAxisEnd;
                this.mXViewPort.Start = xAxisStart;
                this.mYViewPort.End = yAxisEnd;
                this.mYViewPort.Start = yAxisStart;

            }
            // Both branches mark the change as coming from serialization and publish it to every
            // listener, with no component excluded.
            this.mAction = BaseVector.Action.Serialization;

            this.Notify(null, this.mAction);

        }

        #endregion
    }
}
