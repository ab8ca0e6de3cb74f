/*
 * Extends a line style with a trace id, visibility and active flags and an optional creation time,
 * notifying listeners through PropertyChanged when any of those three properties changes.
 * GetDefaultStyle builds a starting style for a trace from the two default styles held in
 * CommonSettings.
 */
namespace Velteto.BodeAnalyzer.BodeCommon.TraceMemory {
    using System.Drawing;
    using System.ComponentModel;
    using System.Drawing.Drawing2D;
    using System;

    [Serializable()]
    public class TraceStyleSettings : LineStyleSettings, INotifyPropertyChanged
    {
        public int TraceId
        { get; set; }

        private bool isVisible;

        public bool IsVisible
        {
            get
            {
                return this.isVisible;
            }
            set
            {
                // Notification fires only on an actual change, so assigning the current value
                // again raises nothing.
                if (this.isVisible != value)
                {
                    this.isVisible = value;
                    // The null check avoids invoking the event when nothing has subscribed.
                    if(this.PropertyChanged != null)
                        this.PropertyChanged(this, new PropertyChangedEventArgs("IsVisible"));
                }
            }
        }

        private bool isActive;
        
        public bool IsActive
        {
            get
            {
                return this.isActive;
            }
            set
            {
                if (this.isActive != value)
                {
                    this.isActive = value;
                    if(this.PropertyChanged != null)
                        this.PropertyChanged(this, new PropertyChangedEventArgs("IsActive"));
                }
            }
        }

        private DateTime? created;

        public DateTime? DateTimeCreated
        {
            get { return this.created; }
            set
            {
                if (this.created != value)
                {
                    this.created = value;
                    if(this.PropertyChanged != null)
                        this.PropertyChanged(this, new PropertyChangedEventArgs("DateTimeCreated"));
                }
            }
        }

        /// <summary>
        /// Serializers that honor the ShouldSerialize naming pattern omit DateTimeCreated while it
        /// is null.
        /// </summary>
        public bool ShouldSerializeDateTimeCreated()
        {
            return this.DateTimeCreated != null;
        }
        
        public static TraceStyleSettings GetDefaultStyle(int traceId)
        {
            // traceId indexes this two-element array, so only 0 and 1 are valid; any other value
            // throws IndexOutOfRangeException.
            TraceStyleSettings[] stats = new TraceStyleSettings[] { CommonSettings.Instance.DefaultTraceStyle1, CommonSettings.Instance.DefaultTraceStyle2 };

            // A null default falls back to red, solid, weight 1. Only trace 0 starts active and
            // visible, and the title is one-based: traceId 1 gives "Trace 2".
            TraceStyleSettings tss = new TraceStyleSettings()
            {
                Color = (stats[traceId] != null ? stats[traceId].Color : Color.Red),
                Style = (stats[traceId] != null ? stats[traceId].Style : DashStyle.Solid),
                Weight = (stats[traceId] != null ? stats[traceId].Weight : 1),
                TraceId = traceId,
                IsActive = (traceId == 0),
                IsVisible = (traceId == 0),
                Title = "Trace " + (traceId + 1).ToString()
            };

            return tss;
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
