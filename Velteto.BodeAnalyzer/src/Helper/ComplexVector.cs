using System.Linq;
using Velteto.BodeAnalyzer.BodeLibrary;

namespace Velteto.BodeAnalyzer.Helper
{
    /// <summary>
    /// A vector whose public indices run from 1 to Dimension and map to storage indices 0 to n-1.
    /// </summary>
    public class ComplexVector
    {
        private Complex[] CVec;

        public ComplexVector(int n)
        {
            this.CVec = new Complex[n];
        }
        /// <summary>
        /// The new vector copies its elements, so later writes to it do not change a.
        /// </summary>
        public ComplexVector(ComplexVector a)
        {
            int n = a.Dimension;

            this.CVec = new Complex[n];
            for(int i=1; i<=n; i++)
            {
                this[i] = a[i];
            }
        }

        /// <summary>
        ///  Get/(Set) the dimension of the complex vector
        /// </summary>
        public int Dimension
        {
            get { return this.CVec.Length; }
        }

        /// <summary>
        /// Get/(Set) the element at location i
        /// </summary>
        /// <param name="index">index of the Vector - from 1..n </param>
        public Complex this[int index]
        {
            // Index 0 or an index above Dimension throws IndexOutOfRangeException.
            get { return this.CVec[index - 1]; }
            set { this.CVec[index - 1] = value; }
        }
    }
}
