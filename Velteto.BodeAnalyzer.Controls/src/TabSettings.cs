using System.Drawing;

namespace Velteto.BodeAnalyzer.Controls
{
    /// <summary>
    /// A class containing the properties of an analog cursor's tab.
    /// </summary>
    public class TabSettings
    {
        private RectangleF mRectangle;
        private bool mVisible;

        /// <summary>
        /// TabSetting constructors.
        /// </summary>
        /// <param name="rect"></param>
        public TabSettings(RectangleF rect)
        {
            // A tab made with only a rectangle starts visible.
            mRectangle = rect;
            mVisible = true;
        }

        /// <summary>
        /// TabSetting constructors.
        /// </summary>
        /// <param name="rect"></param>
        public TabSettings(RectangleF rect, bool visible)
        {
            mRectangle = rect;
            mVisible = visible;
        }

        /// <summary>
        /// A RectangleF object that defines the drawing area of the analog cursor's tab.
        /// </summary>
        public RectangleF Rectangle
        {
            // RectangleF is a struct, so this returns a copy; changing a single member requires
            // assigning a whole new rectangle back through the setter.
            get { return mRectangle; }
            set { mRectangle = value; }
        }

        /// <summary>
        /// Defines whether to display the analog cursor's tab.
        /// </summary>
        public bool Visible
        {
            // Visibility is stored apart from the rectangle, so an empty rectangle can still be
            // marked visible.
            get { return mVisible; }
            set { mVisible = value; }
        }

    }
}
