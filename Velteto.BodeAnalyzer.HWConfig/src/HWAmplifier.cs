/*
 * Draws a downward-pointing triangle as a fixed 30 by 30 element with no bound property; the null
 * resource key makes the base class use the "empty" text.
 */
using System.Windows.Forms;
using System.Drawing;

namespace Velteto.BodeAnalyzer.HWConfig
{
  public class HWAmplifier : HWBaseElement
  {
    public HWAmplifier()
      : base(null, "", null)
    {
      Size = new Size(30, 30);
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);

      e.Graphics.DrawLine(mPen, 0, 0, Width, 0);
      e.Graphics.DrawLine(mPen, 0, 0, Width / 2, Height);
      e.Graphics.DrawLine(mPen, Width - 1, 0, Width / 2, Height - 1);

    }

  }
}
