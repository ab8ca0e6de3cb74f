/*
 * Wraps a fixed-length array of doubles behind a one-based indexer, so index 1 is the first
 * element and index n the last.
 */
namespace Velteto.BodeAnalyzer.BodeLibrary
{
    public class Vector
    {

        double[] Vec;

        public Vector(int n)
        {
            Vec = new double[n];
        }

        public Vector(Vector a)
        {
            int n = a.Dimension;
            Vec = new double[n];
            // The copy goes element by element into a new array, so it shares no storage with a.
            for (int i = 1; i <= n; i++) this[i] = a[i];
        }

        public int Dimension
        {
            get
            {
                return Vec.Length;
            }
        }

        public double this[int index]
        {
            get
            {
                // Index 0, or any index above Dimension, throws IndexOutOfRangeException.
                return Vec[index - 1];
            }
            set
            {
                Vec[index - 1] = value;
            }
        }
    }
}
