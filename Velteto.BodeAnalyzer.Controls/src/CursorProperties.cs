using System.Drawing;

namespace Velteto.BodeAnalyzer.Controls
{
    /// <summary>
    /// The CursorProperties class contains a number of public fields that define how an analog cursor is drawn.
    /// </summary>
    public class CursorProperties
    {
        /// <summary>
        /// Color and CrosslineColor default to Color.Empty rather than any real colour until a
        /// value is assigned, so drawing code receives an empty colour if neither is set.
        /// </summary>
        private Color mColor;
        private double mStartPosition;
        private Color mCrosslineColor;
        private string mDescription;

        /// <summary>
        /// A Color object that defines the color of the associated analog cursor.
        /// </summary>
        public Color Color
        {
            get { return mColor; }
            set { mColor = value; }
        }

        /// <summary>
        /// A double value that defines the frequency at which the associated 
        /// analog cursor must be drawn when the analog cursor movement mode is set to FREQ.
        /// </summary>
        public double StartPosition
        {
            // Stored as given, with no range or sign check, and 0 until set.
            get { return mStartPosition; }
            set { mStartPosition = value; }
        }

        /// <summary>
        /// A Color object that defines the color of the associated analog cursor's crossline.
        /// </summary>
        public Color CrosslineColor
        {
            get { return mCrosslineColor; }
            set { mCrosslineColor = value; }
        }

        /// <summary>
        /// A bool value that defines whether to show/hide the start and stop frequencies of a Response cursor.
        /// </summary>
        public bool ShowFrequencies { get; set; }

        /// <summary>
        /// A double value that defines the start frequency of a specific analog cursor.
        /// </summary>
        public double StartFrequency { get; set; }

        /// <summary>
        /// A double value that defines the stop frequency of a specific analog cursor.
        /// </summary>
        public double StopFrequency { get; set; }

        /// <summary>
        /// A string description of the associated analog cursor.
        /// </summary>
        public string Description
        {
            get 
            {
                // Null until assigned, so callers must handle a missing description.
                return mDescription; 
            }
            set { mDescription = value; }
        }

    }
}
