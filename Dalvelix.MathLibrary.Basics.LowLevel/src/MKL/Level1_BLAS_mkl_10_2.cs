/*
 * Overrides the Level1_BLAS member by calling the native IDAMIN routine on the first n entries of
 * x, returning the index of the entry with smallest absolute value as the routine gives it, with
 * no index conversion.
 */
using System;
using System.Numerics;
using System.Runtime.InteropServices;
using System.Security;
using Dalvelix.MathLibrary.Basics.LowLevel.BLAS;

namespace Dalvelix.MathLibrary.Basics.LowLevel.MKL
{
    internal class Level1_BLAS_mkl_10_2 : Level1_BLAS
    {
        internal Level1_BLAS_mkl_10_2() { }

        #region idamin
        /// <summary>
        /// For idamin
        /// </summary>
        [SuppressUnmanagedCodeSecurity]
        [DllImport("libBLAS.dll", EntryPoint = "IDAMIN", CallingConvention = CallingConvention.Cdecl)]
        private static extern int _idamin(ref Int32 n, IntPtr x, ref int incX);

        #endregion

        public override unsafe int idamin(int n, double[] x)
        {
            fixed (double* xp = x)
            {
                // Stride 1 reads consecutive elements and is passed by reference because the
                // native entry point takes every argument by address.
                int incX = 1;
                return _idamin(ref n, (IntPtr)xp, ref incX);
            }
        }
    }
}
