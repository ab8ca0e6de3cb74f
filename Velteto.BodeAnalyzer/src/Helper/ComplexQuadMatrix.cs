using System;
using System.Linq;
using Velteto.BodeAnalyzer.BodeLibrary;

namespace Velteto.BodeAnalyzer.Helper
{
    public class ComplexQuadMatrix
    {
        private Complex[,] CQmat;

        public ComplexQuadMatrix(int n)
        {
            this.CQmat = new Complex[n, n];
        }

        public ComplexQuadMatrix(ComplexQuadMatrix A)
        {
            int n = A.Dimension;
            this.CQmat = new Complex[n, n];
            for (int i = 1; i <= n; i++)
            {
                for (int k = 1; k <= n; k++)
                {
                    this[i, k] = A[i, k];
                }
            }
        }

        public int Dimension
        {
            get { return this.CQmat.GetLength(0); }
        }

        public Complex this[int row, int column]
        {
            get {return this.CQmat[row - 1, column - 1]; }
            set { this.CQmat[row - 1, column - 1] = value;}
        }

        public static ComplexVector MatixMultiply(ComplexQuadMatrix A, ComplexVector b)
        {
            int n = A.Dimension;
            if (b.Dimension != n)
            {
                throw new System.InvalidOperationException("Qmatrix.Matix_multiply: dimension error");
            }
            else
            {
                ComplexVector x = new ComplexVector(n);

                for (int k = 1; k <= n; k++)
                {
                    x[k] = new Complex(0.0);
                    for (int j = 1; j <= n; j++)
                    {
                        x[k] = x[k] + A[k, j] * b[j];
                    }
                }
                
               return x;
            }

        }
        /// <summary>
        /// Given a matrix, a[1..n][1..n], this function replaces it by the LU decomposition of a 
        /// rowwise permutation of itself. a and n are input. a is its LU decomposition and indx is
        ///  an output vector which records the row permutation effected by partial pivoting. 
        /// </summary>
        /// <param name="A"></param>
        /// <param name="indx"></param>
        private static bool LUDecomposition(ComplexQuadMatrix A, out int[] indx)
        {
            Complex sum, swap;
            double temp, big;
            int n, k, j;
            int imaxs = 0;
            bool sing = false;

            n = A.Dimension;
            // indx[0] is never used; indx[k] for k in 1..n holds the row swapped with row k at
            // column k.
            indx = new int[n + 1];// indx to LinQs indx

            
            Velteto.BodeAnalyzer.BodeLibrary.Vector vv = new Velteto.BodeAnalyzer.BodeLibrary.Vector(n);
            // A row that is entirely zero makes the matrix singular, and the loop stops at once,
            // so vv stays partly unfilled.
            for (n = 1;n <= A.Dimension && !sing;n++)
            {    
                // loop over rows to get the implicit scaling information.
                big = 0.0; 
                for (k = 1; k <= A.Dimension; k++)
                {
                    temp = A[n, k].Abs;
                    if (temp > big) 
                    {
                        big = temp;
                    }
                }
                sing = big == 0.0;
                if (!sing)
                {
                    // vv[n] is 1 over the largest magnitude in row n, so pivots are compared
                    // relative to their own row. Row (2, 4) gives vv = 0.25.
                    vv[n] = 1.0 / big; // Save the scaling
                }
            }   
            if (!sing)
            {
                for (k = 1; k <= A.Dimension; k++) 
                {   
                    // loop ober columns of Crout's method
                    for (n = 1; n <= k - 1; n++)
                    {   
                        // this is equation (2.3.12) except for i=j
                        sum = A[n, k];
                        // For n = 1 there is nothing to subtract, so A[1, k] is already final.
                        if (n > 1)
                        {
                            for (j = 1; j <= n - 1; j++)
                            {
                                sum -= A[n, j] * A[j, k];
                            }
                            A[n, k] = sum;
                        }
                  
                     }
                        // next two loops search for largest pivot element
                    big = 0.0;      
                    for (n = k; n <= A.Dimension; n++)
                    {  
                        // this is i = j of equation (2.3.12)
                        sum = A[n, k];
                        if (k > 1)
                        {
                            for (j = 1; j <= k - 1; j++)
                            {
                                sum -= A[n, j] * A[j, k];
                            }
                            A[n, k] = sum;
                        }
                        // Pivot choice uses the scaled magnitude. An entry 3 in a row whose
                        // largest entry is 6 scores 0.5.
                        temp = vv[n] * sum.Abs;
                        if (temp > big)
                        {		
                            // is the figure of merit for the pivot better than the best so far?
                            big = temp;
                            imaxs = n;
                        }
                    }
                    // A column with no nonzero candidate marks the matrix singular, but the
                    // reduction still runs to the end.
                    if (big == 0.0)
                    {
                        sing = true;
                        imaxs = k;
                    }
                    // imaxs is k when big stays 0, so no rows are swapped.
                    if (k != imaxs)
                    {  
                        // do we need to interchange rows?
                        for (j = 1; j <= A.Dimension; j++)
                        {   
                            // yes, do so...
                            swap = A[imaxs, j];
                            A[imaxs, j] = A[k, j];
                            A[k, j] = swap;
                        }
                        // The scale of row k is not copied back, because row k is not looked at
                        // again after this column.
                        vv[imaxs] = vv[k]; // and also interchange the scale factor
                    }
                    indx[k] = imaxs;
                    if (k != A.Dimension)
                    {
                        // now, finally, divide by the pivot element
                        if (A[k, k] == new Complex(0.0, 0.0))
                        {
                            // A zero pivot is replaced by a tiny value so the division below stays
                            // finite; the result is still reported as singular.
                            A[k, k] = new Complex(1e-200, 0.0);
                            sing = true;
                        }
                        swap = 1.0 / A[k, k];
                        for (n = k + 1; n <= A.Dimension; n++)
                        {
                            A[n, k] = A[n, k] * swap;
                        }
                    }
                
                }// go back for the next column in the reduction
                // The last pivot is never divided by inside the loop, so it is checked separately
                // here.
                if (A[A.Dimension, A.Dimension] == new Complex(0.0, 0.0))
                {
                    A[A.Dimension, A.Dimension] = new Complex(1e-200, 0.0);
                    sing = true;
                }
            }
            // Returns true when the matrix is singular. The matrix is overwritten in either case.
            return sing;
        }

        /// <summary>
        /// Solves the set of n linear equations A * X = b.  
        /// Here a is input, not as the matrix A but rather as its LU decomposition, 
        /// determined by the routine LUDecomposition. indx is input as the permutation vector returned by LUDecomposition.  
        /// b is input as the right-hand side vector B, and returns with the solution vector X. 
        /// a,n,r and indx are not modified by this routine and can be left in place for successive calls with different right-hand sides b. 
        /// </summary>
        /// <param name="A"></param>
        /// <param name="indx"></param>
        /// <param name="b"></param>
        private static void LUBacksubstitution(ComplexQuadMatrix A, int[] indx, ComplexVector b)
        {
            // i is the first index of b that became nonzero during forward substitution; 0 means
            // none has yet.
            int i = 0, il, j;
            Complex sum;
            int n = A.Dimension;
            
            for (int m = 1; m <= n; m++)
            {
                // Undoes the row swaps in the same order they were made. This relies on indx from
                // LUDecomposition on the same matrix.
                il = indx[m];
                sum = b[il];

                b[il] = b[m];
                if (i != 0)
                {
                    // Leading zero entries of b are skipped, because they add nothing to the sum.
                    for (j = i; j <= m - 1; j++)
                    {
                        sum -= A[m, j] * b[j];
                    }
                }
                // A nonzero element was encountered so from now on we do the sums
                else if (sum != new Complex(0.0, 0.0))
                {
                     i = m;
                }
                b[m] = sum;
            }
            // Back substitution with U; the unit diagonal of L is implicit and never stored.
            for (int m = n; 1 <= m; m--) //Backsubstitution
            {
                sum = b[m]; // get the sum 
                if (m < n)
                {
                    for (int xi = m + 1; xi <= n; xi++)
                    {
                        sum -= A[m, xi] * b[xi];
                    }
                }
                // Divides by the stored pivot, which is never exactly zero after LUDecomposition.
                b[m] = sum / A[m, m]; // Store a component of the solution vector X
            }
        }

        /// <summary>
        /// Returns true if A is singular; x is then an unsolved copy of b. A and b are copied and
        /// never changed.
        /// </summary>
        public static bool SolveLinearEquation(ComplexQuadMatrix A, ComplexVector b, out ComplexVector x)
        {
            int n;
            bool result;
            int[] indx;
            ComplexQuadMatrix q;
            n = A.Dimension;
            if (n != b.Dimension)
            {
                throw new System.InvalidOperationException("Qmatrix.SolveLinearEquation: dimension error");
            }
            else
            {
                // The copy is needed because LUDecomposition overwrites its matrix in place.
                q = new ComplexQuadMatrix(A);
                x = new ComplexVector(b);
                result = LUDecomposition(q, out indx);
                if (!result)
                {
                    LUBacksubstitution(q, indx, x);
                }
                return result;
            }
        }

    }
}
