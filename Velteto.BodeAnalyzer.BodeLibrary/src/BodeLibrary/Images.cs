using System.Drawing;

namespace Velteto.BodeAnalyzer.BodeLibrary
{
    /// <summary>
    /// helper class for bitmaps and icons
    /// </summary>
    public class Images
    {
        /// <summary>
        /// method for changing the size of a image
        /// </summary>
        /// <param name="b">image to be resized</param>
        /// <param name="nWidth">new width</param>
        /// <param name="nHeight">new height</param>
        public static Bitmap ResizeBitmap(Bitmap b, int nWidth, int nHeight)
        {
            // The result is a new bitmap that the caller owns; b is left unchanged and is not
            // disposed here.
            Bitmap bitmap = new Bitmap(nWidth, nHeight);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.DrawImage(b, 0, 0, nWidth, nHeight);
            }
            return bitmap;
        }
        /// <summary>
        /// converting a bitmap to icon
        /// </summary>
        /// <param name="b">bitmap that should be an icon</param>
        /// <returns>bitmap as icon</returns>
        public static Icon ConvertToIcon(Bitmap b)
        {
            // A null bitmap gives a null icon instead of an exception.
            if (b != null)
            {
                return Icon.FromHandle(b.GetHicon());
            }

            return null;
        }
        /// <summary>
        /// converting a bitmap to icon with resizing (width and height)
        /// </summary>
        /// <param name="b">bitmap that should be an icon</param>
        /// <param name="nWidth">new width</param>
        /// <param name="nHeight">new height</param>
        /// <returns>bitmap as icon</returns>
        public static Icon ConvertToIcon(Bitmap b, int nWidth, int nHeight)
        {
            if (b != null)
            {
                // Resizing draws into a copy, so the caller's bitmap keeps its original size.
                b = ResizeBitmap(b, nWidth, nHeight);
                return Icon.FromHandle(b.GetHicon());
            }

            return null;
        }
    }
}
