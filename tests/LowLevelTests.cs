/*
 * xUnit tests of the BLAS and LAPACK wrappers on small matrices whose results can be worked out by
 * hand. Matrices are written as column-major arrays. Results are compared entry by entry with Near
 * to an absolute tolerance of 1e-9. SVD results are also checked by multiplying U, S and V^T back
 * together with Reconstruct.
 */
using System;
using System.Linq;
using Dalvelix.MathLibrary.Basics;
using Dalvelix.MathLibrary.Basics.BLAS;
using Dalvelix.MathLibrary.Basics.LowLevel;
using Dalvelix.MathLibrary.Basics.LowLevel.LaPack;
using Xunit;

namespace Dalvelix.Tests
{
    public class LowLevelTests
    {
        private static readonly ILapack Lapack = LowLevelMathLibrary.Lapack;

        internal static void Near(double[] expected, double[] actual, int count = -1)
        {
            // A negative count means all of expected; LeastSquares passes 2 because b holds more
            // entries than the solution has.
            if (count < 0)
                count = expected.Length;
            for (int i = 0; i < count; ++i)
                Assert.True(Math.Abs(expected[i] - actual[i]) < 1e-9, "entry " + i + ": expected " + expected[i] + ", got " + actual[i]);
        }

        // Column major u (m x m) * diag(s) * vt (n x n), n <= m.
        private static double[] Reconstruct(int m, int n, double[] u, double[] s, double[] vt)
        {
            var a = new double[m * n];
            for (int i = 0; i < m; ++i)
                for (int j = 0; j < n; ++j)
                    for (int k = 0; k < Math.Min(m, n); ++k)
                        a[i + j * m] += u[i + k * m] * s[k] * vt[k + j * n];
            return a;
        }

        [Fact]
        public void MatrixProductWithAndWithoutTransposes()
        {
            // [1 2 3; 4 5 6] * [7 8; 9 10; 11 12] = [58 64; 139 154]
            var c = new double[] { 1, 1, 1, 1 };
            // c starts as ones and is scaled by 2 before the product is added, so 58 + 2 = 60 and
            // so on. The second call scales c by 0 and gets the bare product.
            LowLevelMathLibrary.Level3BLAS.dgemm(2, 2, 3, 1, new double[] { 1, 4, 2, 5, 3, 6 }, new double[] { 7, 9, 11, 8, 10, 12 }, 2, c);
            Near(new double[] { 60, 141, 66, 156 }, c);
            // Transposed inputs: {1..6} read as 3 x 2 and transposed is [1 2 3; 4 5 6], and
            // {7..12} read as 2 x 3 and transposed is [7 8; 9 10; 11 12].
            LowLevelMathLibrary.Level3BLAS.dgemm(2, 2, 3, 1, new double[] { 1, 2, 3, 4, 5, 6 }, MatrixTransposeState.Transpose,
                new double[] { 7, 8, 9, 10, 11, 12 }, MatrixTransposeState.Transpose, 0, c);
            Near(new double[] { 58, 139, 64, 154 }, c);
        }

        [Fact]
        public void IndexOfSmallestAbsoluteValueIsOneBased()
        {
            // -1 has the smallest absolute value, at zero-based index 1, so the result is 2.
            Assert.Equal(2, LowLevelMathLibrary.Level1BLAS.idamin(3, new double[] { 3, -1, 2 }));
        }

        [Fact]
        public void SingularValueDecompositionOfGeneralMatrix()
        {
            // [3 0; 4 5]: A^T A = [25 20; 20 25] has eigenvalues 45 and 5.
            var expected = new[] { Math.Sqrt(45), Math.Sqrt(5) };
            double[] s = new double[2], u = new double[4], vt = new double[4];
            // {3, 4, 0, 5} is [3 0; 4 5]. This overload also fills u and vt, which are checked by
            // rebuilding the matrix.
            Lapack.dgesvd(2, 2, new double[] { 3, 4, 0, 5 }, s, u, vt);
            Near(expected, s);
            Near(new double[] { 3, 4, 0, 5 }, Reconstruct(2, 2, u, s, vt));

            s = new double[2];
            // With no vectors requested, u and vt may be null and only s is checked.
            Lapack.dgesvd(LeftSingularVectorsJob.NoLeftSingularVectors, RightSingularVectorsJob.NoLeftSingularVectors, 2, 2, new double[] { 3, 4, 0, 5 }, s, null, null);
            Near(expected, s);

            s = new double[2];
            Lapack.dgesvd(LeftSingularVectorsJob.All, RightSingularVectorsJob.OutOfPlace, 2, 2, new double[] { 3, 4, 0, 5 }, s, u, vt, new double[20]);
            Near(expected, s);
            Near(new double[] { 3, 4, 0, 5 }, Reconstruct(2, 2, u, s, vt));

            // Both in-place jobs at once are expected to raise ArgumentException, with and without
            // a work array.
            Assert.Throws<ArgumentException>(() => Lapack.dgesvd(LeftSingularVectorsJob.InPlace, RightSingularVectorsJob.InPlace, 2, 2, new double[4], s, u, vt));
            Assert.Throws<ArgumentException>(() => Lapack.dgesvd(LeftSingularVectorsJob.InPlace, RightSingularVectorsJob.InPlace, 2, 2, new double[4], s, u, vt, new double[20]));
        }

        [Fact]
        public void SingularValuesOfBandMatrix()
        {
            // Tridiagonal [2 1 0; 1 2 1; 0 1 2] in band storage (kl = ku = 1): eigenvalues 2+sqrt2, 2, 2-sqrt2.
            double[] band = { 0, 2, 1, 1, 2, 1, 1, 2, 0 };
            double[] s = new double[3], u = new double[9], vt = new double[9];
            Lapack.dbbsvd(true, 3, 3, 1, 1, band, s, u, vt);
            // The matrix is symmetric positive definite, so its singular values are its
            // eigenvalues, listed in descending order.
            Near(new[] { 2 + Math.Sqrt(2), 2, 2 - Math.Sqrt(2) }, s);
            Near(new double[] { 2, 1, 0, 1, 2, 1, 0, 1, 2 }, Reconstruct(3, 3, u, s, vt));

            s = new double[3];
            Lapack.dbbsvd(false, 3, 3, 1, 1, new double[] { 0, 2, 1, 1, 2, 1, 1, 2, 0 }, s, null, null);
            Near(new[] { 2 + Math.Sqrt(2), 2, 2 - Math.Sqrt(2) }, s);

            // More columns than rows: [1 1 0; 0 1 1] (kl = 0, ku = 1) has singular values sqrt3 and 1.
            s = new double[2];
            u = new double[4];
            // Two entries per column, superdiagonal then diagonal: {0, 1}, {1, 1}, {1, 0} make [1
            // 1 0; 0 1 1], whose A A^T = [2 1; 1 2] has eigenvalues 3 and 1.
            Lapack.dbbsvd(true, 2, 3, 0, 1, new double[] { 0, 1, 1, 1, 1, 0 }, s, u, vt);
            Near(new[] { Math.Sqrt(3), 1 }, s);
            Near(new double[] { 1, 0, 1, 1, 0, 1 }, Reconstruct(2, 3, u, s, vt));
        }

        [Fact]
        public void CholeskyFactorisationAndSolves()
        {
            // [4 2; 2 3] = L L^T with L = [2 0; 1 sqrt2]; A [1 2]^T = [8 8]^T.
            var a = new double[] { 4, 2, 2, 3 };
            Lapack.dpotrf(TriangularMatrixType.Lower, 2, a);
            // L is written to the lower triangle; the upper entry at index 2 keeps its original 2.
            Near(new[] { 2, 1, 2, Math.Sqrt(2) }, a);
            var b = new double[] { 8, 8 };
            // dpotrs takes the factor from dpotrf, not the original matrix.
            Lapack.dpotrs(TriangularMatrixType.Lower, 2, 1, a, b);
            Near(new double[] { 1, 2 }, b);

            b = new double[] { 8, 8 };
            Lapack.dposv(TriangularMatrixType.Upper, 2, 1, new double[] { 4, 2, 2, 3 }, b);
            Near(new double[] { 1, 2 }, b);

            // [1 2; 2 1] has determinant -3 and is not positive definite, so the factorisation
            // throws ArithmeticException.
            Assert.Throws<ArithmeticException>(() => Lapack.dpotrf(TriangularMatrixType.Upper, 2, new double[] { 1, 2, 2, 1 }));
        }

        [Fact]
        public void LUFactorisationAndSolves()
        {
            // [2 1; 4 3]: rows swapped, L = [1 0; 0.5 1], U = [4 3; 0 -0.5].
            var a = new double[] { 2, 4, 1, 3 };
            var pivots = new int[2];
            Lapack.dgetrf(2, 2, a, pivots);
            // L and U share a; the unit diagonal of L is not stored.
            Near(new[] { 4, 0.5, 3, -0.5 }, a);
            // One-based pivots: row 1 is swapped with row 2, and row 2 with itself.
            Assert.Equal(new[] { 2, 2 }, pivots);
            var b = new double[] { 3, 7 };
            Lapack.dgetrs(MatrixTransposeState.NoTranspose, 2, 1, a, pivots, b);
            Near(new double[] { 1, 1 }, b);
            b = new double[] { 6, 4 };
            // The transpose [2 4; 1 3] times [1 1] is [6 4]; the same factors serve both solves.
            Lapack.dgetrs(MatrixTransposeState.Transpose, 2, 1, a, pivots, b);
            Near(new double[] { 1, 1 }, b);

            b = new double[] { 4, 10 };
            Lapack.dgesv(2, new double[] { 2, 4, 1, 3 }, b, new int[2]);
            Near(new double[] { 1, 2 }, b);
            // [1 2; 2 4] is singular, so dgesv throws ArithmeticException.
            Assert.Throws<ArithmeticException>(() => Lapack.dgesv(2, new double[] { 1, 2, 2, 4 }, new double[] { 1, 1 }, new int[2]));
        }

        [Fact]
        public void BandSolve()
        {
            // [2 1 0; 1 2 1; 0 1 2] x = [4 8 8] gives x = [1 2 3]; two fill-in rows on top of each column.
            double[] band = { 0, 0, 2, 1, 0, 1, 2, 1, 0, 1, 2, 0 };
            var b = new double[] { 4, 8, 8 };
            Lapack.dgbsv(3, 1, 1, band, b, new int[3]);
            Near(new double[] { 1, 2, 3 }, b);
        }

        [Fact]
        public void TridiagonalFactorisationAndSolve()
        {
            // The same tridiagonal matrix as BandSolve. dl, d and du are overwritten by the
            // factors, and du2 takes the single n - 2 entry.
            double[] dl = { 1, 1 }, d = { 2, 2, 2 }, du = { 1, 1 }, du2 = new double[1], pivots = new double[3];
            Lapack.dgttrf(3, dl, d, du, du2, pivots);
            var b = new double[] { 4, 8, 8 };
            Lapack.dgttrs(MatrixTransposeState.NoTranspose, 3, 1, dl, d, du, du2, pivots, b);
            Near(new double[] { 1, 2, 3 }, b);
        }

        [Fact]
        public void LeastSquares()
        {
            // Line c0 + c1 x through (0,0), (1,1), (2,1): normal equations give c0 = 1/6, c1 = 1/2.
            var b = new double[] { 0, 1, 1 };
            // A = [1 0; 1 1; 1 2]. A^T A = [3 3; 3 5] and A^T b = [2 3] give c1 = 1/2 and c0 = (2
            // - 1.5)/3 = 1/6.
            Lapack.dgelss(3, 2, 1, new double[] { 1, 1, 1, 0, 1, 2 }, b);
            Near(new[] { 1.0 / 6, 0.5 }, b, 2);
        }

        [Fact]
        public void Balancing()
        {
            // [1 64; 1 1] scaled by D = diag(8, 1): D^-1 A D = [1 8; 8 1].
            int ilo, ihi;
            var a = new double[] { 1, 1, 64, 1 };
            var scale = new double[2];
            Lapack.dgebal(MatrixBalancesType.Scaled, 2, a, out ilo, out ihi, scale);
            // {1, 1, 64, 1} is [1 64; 1 1]. The upper right entry becomes 64 / 8 and the lower
            // left becomes 1 * 8.
            Near(new double[] { 1, 8, 8, 1 }, a);
            Near(new double[] { 8, 1 }, scale);
            // ilo = 1 and ihi = 2, one-based, cover the whole matrix, so nothing was permuted
            // aside.
            Assert.Equal(new[] { 1, 2 }, new[] { ilo, ihi });

            var z = new[] { new Complex(1, 0), new Complex(0, 1), new Complex(64, 0), new Complex(1, 0) };
            Lapack.zgebal(MatrixBalancesType.Scaled, 2, z, out ilo, out ihi, scale);
            // The complex matrix is [1 64; i 1], so the lower left entry becomes 8i, flattened as
            // 0, 8.
            Near(new double[] { 1, 0, 0, 8, 8, 0, 1, 0 }, z.SelectMany(x => new[] { x.RealPart, x.ImaginaryPart }).ToArray());
            Near(new double[] { 8, 1 }, scale);
        }

        [Fact]
        public void EigenvaluesOfHessenbergMatrix()
        {
            // [1 2; 3 4] has eigenvalues (5 +- sqrt33)/2; [0 -2; 1 0] has +-i sqrt2, the positive first.
            double[] wr = new double[2], wi = new double[2];
            Lapack.dhseqr(2, 1, 2, new double[] { 1, 3, 2, 4 }, wr, wi);
            // Sorted before comparing, so the order in which the eigenvalues come back does not
            // matter.
            Near(new[] { (5 - Math.Sqrt(33)) / 2, (5 + Math.Sqrt(33)) / 2 }, wr.OrderBy(x => x).ToArray());
            Near(new double[] { 0, 0 }, wi);
            // {0, 1, -2, 0} is [0 -2; 1 0], with characteristic polynomial x^2 + 2. This overload
            // takes a work array and its length.
            Lapack.dhseqr(2, 1, 2, new double[] { 0, 1, -2, 0 }, wr, wi, new double[2], 2);
            Near(new double[] { 0, 0 }, wr);
            Near(new[] { Math.Sqrt(2), -Math.Sqrt(2) }, wi);

            // A triangular complex matrix has its diagonal as eigenvalues.
            var w = new Complex[2];
            // Column-major {1+i, 0, 2, 3-i} is the upper triangular [1+i 2; 0 3-i].
            Lapack.zhseqr(2, 1, 2, new[] { new Complex(1, 1), new Complex(0, 0), new Complex(2, 0), new Complex(3, -1) }, w);
            Near(new double[] { 1, 1, 3, -1 }, w.SelectMany(x => new[] { x.RealPart, x.ImaginaryPart }).ToArray());
            // The real [1 2; 3 4] given as complex input, with a work array, gives the same real
            // eigenvalues.
            Lapack.zhseqr(2, 1, 2, new[] { new Complex(1, 0), new Complex(3, 0), new Complex(2, 0), new Complex(4, 0) }, w, new Complex[2], 2);
            Near(new[] { (5 - Math.Sqrt(33)) / 2, (5 + Math.Sqrt(33)) / 2 }, w.Select(x => x.RealPart).OrderBy(x => x).ToArray());
            Near(new double[] { 0, 0 }, w.Select(x => x.ImaginaryPart).ToArray());
        }
    }
}
