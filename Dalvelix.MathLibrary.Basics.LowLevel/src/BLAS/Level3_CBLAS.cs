/*
 * Forwards matrix products C = alpha*op(A)*op(B) + beta*C on flat column-major double arrays to
 * native cblas_dgemm, which overwrites c in place. One overload assumes neither matrix is
 * transposed; the other maps each MatrixTransposeState to a CBLAS flag and the matching leading
 * dimension.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using Dalvelix.MathLibrary.Basics.BLAS;

namespace Dalvelix.MathLibrary.Basics.LowLevel.BLAS
{
    /// <summary>
    /// Wraps matrix multiplication.
    /// </summary>
    internal class Level3_CBLAS : ILevel3LinearAlgebra
    {
        internal Level3_CBLAS()
        {
        }

        #region REGION cblas_dgemm
        /// <summary>
        /// Enum values from the CBLAS standard interface, passed as plain integers because the
        /// native function takes them as ints.
        /// </summary>
        const int CblasColMajor = 102;
        const int CblasNoTrans = 111;
        const int CblasTrans = 112;

        [SuppressUnmanagedCodeSecurity]
        [DllImport("libCBLAS.dll", EntryPoint = "cblas_dgemm", CallingConvention = CallingConvention.Cdecl)]
        static extern void _cBlas_dgemm(Int32 order, Int32 transA, Int32 transB, Int32 m, Int32 n, Int32 k, double alpha, double[] a, Int32 lda, double[] b, Int32 ldb, double beta, double[] c, Int32 ldc);

        /// <summary>
        /// For dgemm
        /// </summary>
        public void dgemm(int m, int n, int k, double alpha, double[] a, double[] b, double beta, double[] c)
        {
            // Leading dimensions are the row counts of the stored column-major matrices: A is
            // m-by-k (lda=m), B is k-by-n (ldb=k) and C is m-by-n (ldc=m).
            _cBlas_dgemm(CblasColMajor, CblasNoTrans, CblasNoTrans, m, n, k, alpha, a, m, b, k, beta, c, m);
        }
        /// <summary>
        /// For dgemm
        /// </summary>
        public void dgemm(int m, int n, int k, double alpha, double[] a, MatrixTransposeState transA, double[] b, MatrixTransposeState transB, double beta, double[] c)
        {
            Int32 transAasC, transBasC;
            int lda, ldb;
            // A transposed A is stored k-by-m, so its leading dimension becomes k; e.g. m=2, k=4
            // gives lda=4 instead of 2.
            if (transA == MatrixTransposeState.NoTranspose)
            {
                transAasC = CblasNoTrans;
                lda = m;
            }
            else if (transA == MatrixTransposeState.Transpose)
            {
                transAasC = CblasTrans;
                lda = k;
            }    
            else
                throw new ArgumentException("transA");
            // Likewise a transposed B is stored n-by-k, so ldb is n rather than k.
            if (transB == MatrixTransposeState.NoTranspose)
            {
                transBasC = CblasNoTrans;
                ldb = k;
            }               
            else if (transB == MatrixTransposeState.Transpose)
            {
                transBasC = CblasTrans;
                ldb = n;
            }
            else
                throw new ArgumentException("transB");
            _cBlas_dgemm(CblasColMajor, transAasC, transBasC, m, n, k, alpha, a, lda, b, ldb, beta, c, m);
        }
        #endregion
    }
}
