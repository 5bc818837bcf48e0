/*
 * The contract for LAPACK routines on dense, band and tridiagonal matrices, passed as column-major
 * double or Complex arrays that the routines overwrite with results. Overloads with work arrays
 * let callers supply scratch space. The tests read results back from a, b, s, u and vt after each
 * call, expect one-based pivot indexes, and expect ArithmeticException on singular or
 * non-positive-definite input.
 */
using Dalvelix.MathLibrary.Basics.BLAS;

namespace Dalvelix.MathLibrary.Basics.LowLevel.LaPack
{
    /// <summary>
    /// LAPACK routines on column major matrices.
    /// </summary>
    public interface ILapack
    {
        void dgesvd(int m, int n, double[] a, double[] s, double[] u, double[] vt);

        void dgesvd(LeftSingularVectorsJob uJob, RightSingularVectorsJob vtJob, int m, int n, double[] a, double[] s, double[] u, double[] vt);

        void dgesvd(LeftSingularVectorsJob uJob, RightSingularVectorsJob vtJob, int m, int n, double[] a, double[] s, double[] u, double[] vt, double[] work);

        /// <summary>
        /// kl and ku are the sub- and superdiagonal counts. a holds kl + ku + 1 entries per column,
        /// with the diagonal at row ku of each column.
        /// </summary>
        void dbbsvd(bool computeSingularVectors, int m, int n, int kl, int ku, double[] a, double[] s, double[] u, double[] vt);

        void dpotrf(TriangularMatrixType outputMatrixType, int n, double[] a);

        void dgetrf(int m, int n, double[] a, int[] iPivot);

        /// <summary>
        /// The least-squares solution overwrites the first n entries of b.
        /// </summary>
        void dgelss(int m, int n, int nrhs, double[] a, double[] b);

        void dgebal(MatrixBalancesType job, int n, double[] a, out int ilo, out int ihi, double[] scale);

        void zgebal(MatrixBalancesType job, int n, Complex[] a, out int ilo, out int ihi, double[] scale);

        void dhseqr(int n, int ilo, int ihi, double[] h, double[] wr, double[] wi, double[] work, int lwork);

        void dhseqr(int n, int ilo, int ihi, double[] h, double[] wr, double[] wi);

        void zhseqr(int n, int ilo, int ihi, Complex[] h, Complex[] w, Complex[] work, int lwork);

        void zhseqr(int n, int ilo, int ihi, Complex[] h, Complex[] w);

        /// <summary>
        /// du2 receives the second superdiagonal of U, which has n - 2 entries.
        /// </summary>
        void dgttrf(int n, double[] dl, double[] d, double[] du, double[] du2, double[] ipiv);

        void dgttrs(MatrixTransposeState transpose, int n, int nrhs, double[] dl, double[] d, double[] du, double[] du2, double[] ipiv, double[] b);

        void dgesv(int n, double[] a, double[] b, int[] ipivot);

        /// <summary>
        /// a needs kl extra rows per column for fill-in, 2kl + ku + 1 rows in all.
        /// </summary>
        void dgbsv(int n, int kl, int ku, double[] a, double[] b, int[] ipivot);

        void dgetrs(MatrixTransposeState transpose, int n, int nrhs, double[] a, int[] iPivot, double[] b);

        void dposv(TriangularMatrixType outputMatrixType, int n, int nrhs, double[] a, double[] b);

        void dpotrs(TriangularMatrixType inputMatrixType, int n, int nrhs, double[] a, double[] b);
    }
}
