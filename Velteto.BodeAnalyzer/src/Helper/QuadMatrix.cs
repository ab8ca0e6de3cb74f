/*
 * Holds a square n-by-n matrix of doubles that callers address with 1-based row and column
 * indices, and solves linear systems with it. SolveLinearEquation copies A and builds x from b.
 * LUDecomposition then factors the copy in place using row scaling and partial pivoting, and
 * records the row swaps in indx. LUBacksubstitution uses those factors and swaps to turn x into
 * the solution. A true result means the matrix was found singular; back-substitution is then
 * skipped. Dimension mismatches are traced and thrown as InvalidOperationException.
 */
using System;
using System.Diagnostics;
using Velteto.BodeAnalyzer.BodeLibrary;

namespace Velteto.BodeAnalyzer.Helper
{
    /// <summary>
    /// Class of Quad Matrix
    /// </summary>
    public class QuadMatrix
    {
        /// <summary>
        /// Stands in for an exactly zero pivot so that the later 1.0 / A[j, j] does not divide by
        /// zero; the matrix is still reported as singular.
        /// </summary>
        public const double Tiny = 1e-200;

        #region Contructors
        public QuadMatrix(int n)
        {
            Qmat = new double[n, n];
        }

        /// <summary>
        /// Copies every element through the indexers, so later changes to the new matrix leave A
        /// untouched.
        /// </summary>
        public QuadMatrix(QuadMatrix A)
        {
            int n = A.Dimension;

            Qmat = new double[n, n];

            for (int i = 1; i <= n; ++i)
            {
                for (int j = 1; j <= n; ++j)
                {
                    this[i, j] = A[i, j];
                }
            }
        }
        #endregion

        #region Properties
        public int Dimension
        {
            get { return Qmat.GetLength(0); }
        }

        /// <summary>
        /// Index 1 maps to storage index 0; for example, this[1, 1] reads Qmat[0, 0]. Index 0 or
        /// n+1 falls outside the array.
        /// </summary>
        public double this[int row, int column]
        {
            get
            {
                return Qmat[row - 1, column - 1];
            }
            set
            {
                Qmat[row - 1, column - 1] = value;
            }
        }
        #endregion

        #region Operations
        /// <summary>
        /// Each x[i] is the sum over j of A[i, j] * b[j]. For example, A = [[1, 2], [3, 4]] and b =
        /// (1, 1) give x = (3, 7).
        /// </summary>
        public static Vector Matix_multiply(QuadMatrix A, Vector b)
        {
            int n = A.Dimension;
            if ((b.Dimension != n))
            {
                // Report error...
                InvalidOperationException E = new InvalidOperationException(
                    "QuadMatrix.Matix_multiply: dimension error");
                Trace.WriteLine(E);
                throw E;
            }

            Vector x = new Vector(n);   // Solution vector.

            for (int i = 1; i <= n; ++i)
            {
                x[i] = 0.0;

                for (int j = 1; j <= n; ++j)
                {
                    x[i] += A[i, j] * b[j];
                }
            }

            return x;
        }

        /// <summary>
        /// Overwrites A with its factors: L multipliers below the diagonal (unit diagonal implied)
        /// and U on and above it. indx[j] is the row swapped with row j at step j, and indx[0] is
        /// unused. Returns true if A is singular.
        /// </summary>
        private static bool LUDecomposition(QuadMatrix A, out int[] indx)
        {
            double big, dum, sum, temp;
            int imax = 0;
            bool result = false;
            int n = A.Dimension;

            indx = new int[n+1];

            Vector vv = new Vector(n);
            // Find largest elmenet per row for scaling.
            for (int i = 1; (i <= n) && !result; ++i)
            {
                big = 0.0;

                for (int j = 1; j <= n; ++j)
                {
                    temp = Math.Abs(A[i, j]);
                    if (temp > big)
                        big = temp;
                }

                // The loop stops at the first all-zero row, and the main loop is then skipped
                // entirely.
                result = (big == 0.0);    // All elements == 0 -> singular.

                if (!result)
                    vv[i] = 1.0 / big;
            }

            if (!result)
            {
                // The main loop...
                for (int j = 1; j <= n; ++j)
                {
                    if (j > 1)
                    {
                        for (int i = 1; i <= j - 1; ++i)
                        {
                            sum = A[i, j];

                            // Row 1 of U equals row 1 of A, so it is left as it is.
                            if (i > 1)
                            {
                                for (int k = 1; k <= i - 1; ++k)
                                    sum = sum - A[i, k] * A[k, j];

                                A[i, j] = sum;
                            }
                        }
                    }

                    big = 0.0;
                    imax = j;

                    // Finishes column j on and below the diagonal and picks the pivot with the
                    // largest scaled size vv[i] * |sum|.
                    for (int i = j; i <= n; ++i)
                    {
                        sum = A[i, j];

                        if (j > 1)
                        {
                            for (int k = 1; k <= j - 1; ++k)
                                sum -= A[i, k] * A[k, j];

                            A[i, j] = sum;
                        }

                        dum = vv[i] * Math.Abs(sum);

                        if (dum > big)
                        {
                            big = dum;
                            imax = i;
                        }
                    }

                    // The flag is set, but factoring continues.
                    if (big == 0.0)  // Got singular row vector...
                        result = true;

                    if (j != imax)
                    {
                        for (int k = 1; k <= n; ++k)
                        {
                            dum = A[imax, k];
                            A[imax, k] = A[j, k];
                            A[j, k] = dum;
                        }

                        // Only vv[imax] has to move, because vv[j] is not read again after step j.
                        vv[imax] = vv[j];
                    }

                    indx[j] = imax;

                    if (j != n)
                    {
                        if (A[j, j] == 0.0)
                        {
                            A[j, j] = Tiny;
                            result = true;
                        }

                        // Divides the entries below the pivot by it to form the L multipliers for
                        // column j.
                        dum = 1.0 / A[j, j];

                        for (int i = j + 1; i <= n; ++i)
                            A[i, j] *= dum;
                    }
                }

                // The last pivot is checked here because the loop skips j == n.
                if (A[n, n] == 0.0)
                {
                    A[n, n] = Tiny;
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Solves in place: b must hold the right-hand side, and A and indx must come from
        /// LUDecomposition. On return, b holds the solution.
        /// </summary>
        private static void LUBacksubstitution(QuadMatrix A, int[] indx,
            Vector b)
        {
            int ii, ip;
            double sum;
            int n = A.Dimension;

            ii = 0;

            // Do forward substitution.
            for (int i = 1; i <= n; ++i)
            {
                // Applies the row swaps in the same order as the decomposition did.
                ip = indx[i];
                sum = b[ip];
                b[ip] = b[i];

                // ii marks the first nonzero entry, so leading zeros in b skip their
                // multiplications.
                if (ii != 0)
                {
                    for (int j = ii; j <= i - 1; ++j)
                        sum -= A[i, j] * b[j];
                }
                else if (sum != 0.0)
                    ii = i;

                b[i] = sum;
            }

            // Do backsubstitution...
            for (int i = n; i >= 1; --i)
            {
                sum = b[i];

                if (i < n)
                {
                    for (int j = i + 1; j <= n; ++j)
                        sum -= A[i, j] * b[j];
                }

                // Divides by the U diagonal. This runs only after a non-singular result, so no
                // pivot here has been replaced by Tiny.
                b[i] = sum / A[i, i];
            }
        }

        public static bool SolveLinearEquation(QuadMatrix A, Vector b,
            out Vector x)
        {
            int n = A.Dimension;
            bool result;
            int[] indx;

            if ((n != b.Dimension))
            {
                // Report error...
                InvalidOperationException E = new InvalidOperationException(
                    "QuadMatrix.SolveLinearEquation: dimension error");
                Trace.WriteLine(E);
                throw E;
            }

            // Make a copy of A - input parameters must NOT be changed.
            QuadMatrix A1 = new QuadMatrix(A);
            x = new Vector(b);

            // Get LU decomposition of A...
            result = LUDecomposition(A1, out indx);

            // When the matrix is singular, x is returned as it was built from b, not as a
            // solution.
            if (!result)
                // Do back-substitution...
                LUBacksubstitution(A1, indx, x);

            return result;
        }
        #endregion

        #region Data members
        /// <summary>
        /// Stored with 0-based indices; Dimension is read from its first length.
        /// </summary>
        private double[,] Qmat;
        #endregion
    }
}
