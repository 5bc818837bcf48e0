using Dalvelix.MathLibrary.Basics.BLAS;
using Dalvelix.MathLibrary.Basics.LowLevel;

namespace Dalvelix.MathLibrary.Basics.LAPACK
{
    /// <summary>
    /// Solvers of linear equations, handed on to the native LAPACK.
    /// </summary>
    public static class LinearEquations
    {
        /// <summary>
        /// LU factorization of a tridiagonal matrix; see <see cref="LowLevel.LaPack.ILapack.dgttrf"/>.
        /// </summary>
        public static void dgttrf(int n, double[] dl, double[] d, double[] du, double[] du2, double[] ipiv)
        {
            LowLevelMathLibrary.Lapack.dgttrf(n, dl, d, du, du2, ipiv);
        }

        /// <summary>
        /// Solves with the factors from dgttrf; see <see cref="LowLevel.LaPack.ILapack.dgttrs"/>.
        /// </summary>
        public static void dgttrs(MatrixTransposeState transpose, int n, int nrhs, double[] dl, double[] d, double[] du, double[] du2, double[] ipiv, double[] b)
        {
            LowLevelMathLibrary.Lapack.dgttrs(transpose, n, nrhs, dl, d, du, du2, ipiv, b);
        }
    }
}
