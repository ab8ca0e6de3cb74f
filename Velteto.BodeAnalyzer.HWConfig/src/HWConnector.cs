/*
 * Holds the two fixed endpoints of one straight connector line and draws it in HWBaseElement's
 * static active or inactive colour, depending on its status.
 */
using System.Drawing;

namespace Velteto.BodeAnalyzer.HWConfig
{
    public class HWConnector
    {
        private System.Drawing.Point mStartPoint, mEndPoint;
        private bool mStatus;

        public HWConnector(Point start, Point end, bool state)
        {
            mStartPoint = start;
            mEndPoint = end;
            mStatus = state;
        }

        public void DrawConnector(Graphics theGraphics)
        {
            // The colour is chosen at each draw, so a change to Status shows on the next repaint.
            if (mStatus)
            {
                theGraphics.DrawLine(new Pen(HWBaseElement.ActiveColor), mStartPoint, mEndPoint);
            }
            else
            {
                theGraphics.DrawLine(new Pen(HWBaseElement.InActiveColor), mStartPoint, mEndPoint);
            }
        }

        public bool Status
        {
            get { return mStatus; }
            set { mStatus = value; }
        }

    }
}
