/*
 * Fixed-length double vector with 1-based indexing: this[i] reads array slot i-1, and the copy
 * constructor duplicates every element.
 */
namespace Velteto.BodeAnalyzer.Helper
{
	public class Vector
	{
		public Vector(int n)
		{
			Vec = new double[n];
		}
		public Vector(Vector a)
		{
			int n = a.Dimension;
			Vec = new double[n];
			for(int i = 1; i <= n; ++i)
				this[i] = a[i];
		}
		public int Dimension
		{
			get { return Vec.Length; }
		}

		public double this[int index]
		{
			get { return Vec[index-1]; }
			set { Vec[index-1] =  value; }
		}

		private double[] Vec;
	}
}
