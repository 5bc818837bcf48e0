using System;
using System.Runtime.InteropServices;
using System.Security;
using Dalvelix.BasicComponents;
using Dalvelix.MathLibrary.Basics.BLAS;

namespace Dalvelix.MathLibrary.Basics.LowLevel.LaPack
{
    /// <summary>
    /// Wraps functions of the native LAPACK 3.4 library.
    /// </summary>
    internal class Lapack_3_4 : ILapack
    {
        internal Lapack_3_4() { }

        #region dgesvd
        /// <summary>
        /// For dgesvd
        /// </summary>
        /// <param name="jobu">
        /// Specifies options for computing all or part of the matrix U:<br/>
        /// = 'A':  all M columns of U are returned in array U:<br/>
        /// = 'S':  the first min(m,n) columns of U (the left singular vectors) are returned in the array U;<br/>
        /// = 'O':  the first min(m,n) columns of U (the left singular vectors) are overwritten on the array A;<br/>
        /// = 'N':  no columns of U (no left singular vectors) are computed.
        /// </param>
        /// <param name="jobvt">
        /// Specifies options for computing all or part of the matrix V**T:<br/>
        /// = 'A':  all N rows of V**T are returned in the array VT;<br/>
        /// = 'S':  the first min(m,n) rows of V**T (the right singular vectors) are returned in the array VT;<br/>
        /// = 'O':  the first min(m,n) rows of V**T (the right singular vectors) are overwritten on the array A;<br/>
        /// = 'N':  no rows of V**T (no right singular vectors) are computed.
        /// </param>
        /// <param name="m">The number of rows of the input matrix A.  m >= 0.</param>
        /// <param name="n">The number of columns of the input matrix A.  n >= 0.</param>
        /// <param name="a">On entry, the real matrix A. On exit, <br/>
        /// if jobu = 'O',  A is overwritten with the first min(m,n) columns of U (the left singular vectors, stored columnwise); <br/>
        /// if jobvt = 'O', A is overwritten with the first min(m,n) rows of V**T (the right singular vectors, stored rowwise);<br/>
        /// if jobu != 'O' and jobvt != 'O', the contents of a are destroyed.
        /// </param>
        /// <param name="s">The singular values of A, sorted so that S(i) >= S(i+1).</param>
        /// <param name="u">
        /// If jobu = 'A', u contains the M-by-M orthogonal matrix U;<br/>
        /// if jobu = 'S', u contains the first min(m,n) columns of U (the left singular vectors, stored columnwise);<br/>
        /// if jobu = 'N' or 'O', u is not referenced.
        /// </param>
        /// <param name="vt">
        /// If jobvt = 'A', vt contains the N-by-N orthogonal matrix
        /// V**T; if jobvt = 'S', VT contains the first
        /// min(m,n) rows of V**T (the right singular
        /// vectors, stored rowwise); if jobvt = 'N' or 'O', vt
        /// is not referenced.
        /// </param>
        [SuppressUnmanagedCodeSecurity]
        [DllImport("libLapack3_4.dll", EntryPoint = "DGESVD", CallingConvention = CallingConvention.Cdecl)]
        private static extern void _dgesvd(ref char jobu, ref char jobvt, ref Int32 m, ref Int32 n, IntPtr a, ref Int32 lda, IntPtr s, IntPtr u, ref Int32 ldu, IntPtr vt, ref Int32 ldvt, IntPtr work, ref Int32 lWork, ref Int32 info);

        /// <summary>
        /// Computes the full SVD with both job codes set to 'A', so u must hold m*m values, vt n*n
        /// values and s min(m,n) values, all column major with leading dimensions m and n.
        /// </summary>
        public unsafe void dgesvd(int m, int n, double[] a, double[] s, double[] u, double[] vt)
        {
            // Initial work size is the documented minimum plus one, e.g. m=4, n=3 gives max(3*3+4,
            // 5*3)+1 = 16.
            Int32 WorkSize = Math.Max(3 * Math.Min(m, n) + Math.Max(m, n), 5 * Math.Min(m, n));
            WorkSize += 1;
            double[] work = ArrayMemoryPool.New<double>(WorkSize);
            Int32 res = 0;
            char jobu = 'A';
            fixed (double* ap = a, sp = s, up = u, vtp = vt, workp = work)
            {
                // A work size of -1 makes the first call a workspace query that only writes the
                // optimal size into work[0].
                WorkSize = -1;
                _dgesvd(ref jobu, ref jobu, ref m, ref n, (IntPtr)ap, ref m, (IntPtr)sp, (IntPtr)up, ref m, (IntPtr)vtp, ref n, (IntPtr)workp, ref WorkSize, ref res);
                if (res == 0)
                {
                    // The array is grown only when the reported optimum exceeds its length, and
                    // the second call passes the actual length, which can be larger than the
                    // optimum.
                    if (work.Length < (int)work[0])
                        ArrayMemoryPool.Realloc<double>(ref work, (int)work[0], 0);
                    WorkSize = work.Length;
                    // Realloc may replace the array, so it is pinned again; the outer pin still
                    // covers the original array.
                    fixed (double* optimalWorkp = work)
                    {
                        _dgesvd(ref jobu, ref jobu, ref m, ref n, (IntPtr)ap, ref m, (IntPtr)sp, (IntPtr)up, ref m, (IntPtr)vtp, ref n, (IntPtr)optimalWorkp, ref WorkSize, ref res);
                    }
                }
            }
            // The scratch array goes back to the pool before the error check, so it is returned
            // even when the method throws.
            ArrayMemoryPool.RegisterObject(work);
            if (res != 0)
                throw new ArithmeticException("Return value " + res + " in dgesvd.");
        }
        /// <summary>
        /// For dgesvd
        /// </summary>
        /// <param name="m">The number of rows of the input matrix A.  m >= 0.</param>
        /// <param name="n">The number of columns of the input matrix A.  n >= 0.</param>
        /// <param name="a">On entry, the real matrix A. On exit, <br/>
        /// if jobu = 'O',  A is overwritten with the first min(m,n) columns of U (the left singular vectors, stored columnwise); <br/>
        /// if jobvt = 'O', A is overwritten with the first min(m,n) rows of V**T (the right singular vectors, stored rowwise);<br/>
        /// if jobu != 'O' and jobvt != 'O', the contents of a are destroyed.
        /// </param>
        /// <param name="s">The singular values of A, sorted so that S(i) >= S(i+1).</param>
        /// <param name="u">
        /// If jobu = 'A', u contains the M-by-M orthogonal matrix U;<br/>
        /// if jobu = 'S', u contains the first min(m,n) columns of U (the left singular vectors, stored columnwise);<br/>
        /// if jobu = 'N' or 'O', u is not referenced.
        /// </param>
        /// <param name="vt">
        /// If jobvt = 'A', vt contains the N-by-N orthogonal matrix
        /// V**T; if jobvt = 'S', VT contains the first
        /// min(m,n) rows of V**T (the right singular
        /// vectors, stored rowwise); if jobvt = 'N' or 'O', vt
        /// is not referenced.
        /// </param>
        public unsafe void dgesvd(LeftSingularVectorsJob uJob, RightSingularVectorsJob vtJob, int m, int n, double[] a, double[] s, double[] u, double[] vt)
        {
            // check for illegal combination
            if (uJob == LeftSingularVectorsJob.InPlace && vtJob == RightSingularVectorsJob.InPlace)
                throw new ArgumentException("Invalid argument combination!", "uJob/vtJob");
            // Same sizing as the full-job overload, e.g. m=n=5 gives max(20, 25)+1 = 26.
            Int32 WorkSize = Math.Max(3 * Math.Min(m, n) + Math.Max(m, n), 5 * Math.Min(m, n));
            WorkSize += 1;
            double[] work = ArrayMemoryPool.New<double>(WorkSize);
            Int32 res = 0;
            char uJobAsChar, vtJobAsChar;
            // Both 'O' jobs were rejected above, because only one of U or V**T can overwrite a.
            GetSVDJobs(uJob, vtJob, out uJobAsChar, out vtJobAsChar);
            fixed (double* ap = a, sp = s, up = u, vtp = vt, workp = work)
            {
                // The query call reads neither a nor the outputs, so the real results come only
                // from the second call.
                WorkSize = -1; // this forces 'dgesvd' to determine the right size of the 'work' array
                _dgesvd(ref uJobAsChar, ref vtJobAsChar, ref m, ref n, (IntPtr)ap, ref m, (IntPtr)sp, (IntPtr)up, ref m, (IntPtr)vtp, ref n, (IntPtr)workp, ref WorkSize, ref res);
                if (res == 0)
                {
                    if (work.Length < (int)work[0])
                        ArrayMemoryPool.Realloc<double>(ref work, (int)work[0], 0);
                    WorkSize = work.Length;
                    fixed (double* optimalWorkp = work)
                    {
                        _dgesvd(ref uJobAsChar, ref vtJobAsChar, ref m, ref n, (IntPtr)ap, ref m, (IntPtr)sp, (IntPtr)up, ref m, (IntPtr)vtp, ref n, (IntPtr)optimalWorkp, ref WorkSize, ref res);
                    }
                }
            }
            ArrayMemoryPool.RegisterObject(work);
            if (res != 0)
                throw new ArithmeticException("Return value " + res + " in dgesvd.");
        }
        /// <summary>
        /// For dgesvd
        /// </summary>
        /// <param name="m">The number of rows of the input matrix A.  m >= 0.</param>
        /// <param name="n">The number of columns of the input matrix A.  n >= 0.</param>
        /// <param name="a">On entry, the real matrix A. On exit, <br/>
        /// if jobu = 'O',  A is overwritten with the first min(m,n) columns of U (the left singular vectors, stored columnwise); <br/>
        /// if jobvt = 'O', A is overwritten with the first min(m,n) rows of V**T (the right singular vectors, stored rowwise);<br/>
        /// if jobu != 'O' and jobvt != 'O', the contents of a are destroyed.
        /// </param>
        /// <param name="s">The singular values of A, sorted so that S(i) >= S(i+1).</param>
        /// <param name="u">
        /// If jobu = 'A', u contains the M-by-M orthogonal matrix U;<br/>
        /// if jobu = 'S', u contains the first min(m,n) columns of U (the left singular vectors, stored columnwise);<br/>
        /// if jobu = 'N' or 'O', u is not referenced.
        /// </param>
        /// <param name="vt">
        /// If jobvt = 'A', vt contains the N-by-N orthogonal matrix
        /// V**T; if jobvt = 'S', VT contains the first
        /// min(m,n) rows of V**T (the right singular
        /// vectors, stored rowwise); if jobvt = 'N' or 'O', vt
        /// is not referenced.
        /// </param>
        /// <param name="work">A vector which may be used as scratch pad for dgesvd.</param>
        public unsafe void dgesvd(LeftSingularVectorsJob uJob, RightSingularVectorsJob vtJob, int m, int n, double[] a, double[] s, double[] u, double[] vt, double[] work)
        {
            // check for illegal combination
            if (uJob == LeftSingularVectorsJob.InPlace && vtJob == RightSingularVectorsJob.InPlace)
                throw new ArgumentException("Invalid argument combination!", "uJob/vtJob");
            // The caller's array is used as is, with no size query, so it must already meet the
            // routine's minimum size or the call fails with a nonzero info.
            Int32 WorkSize = work.Length;
            Int32 res = 0;
            char uJobAsChar, vtJobAsChar;
            GetSVDJobs(uJob, vtJob, out uJobAsChar, out vtJobAsChar);
            fixed (double* ap = a, sp = s, up = u, vtp = vt, workp = work)
            {
                // With uJob 'O' or vtJob 'O' the vectors are written into a, and u or vt is not
                // read, though it is still pinned.
                _dgesvd(ref uJobAsChar, ref vtJobAsChar, ref m, ref n, (IntPtr)ap, ref m, (IntPtr)sp, (IntPtr)up, ref m, (IntPtr)vtp, ref n, (IntPtr)workp, ref WorkSize, ref res);
            }
            if (res != 0)
                throw new ArithmeticException("Return value " + res + " in dgesvd.");
        }
        #endregion

        #region "dbbsvd"
        [SuppressUnmanagedCodeSecurity]
        [DllImport("libLapack3_4.dll", EntryPoint = "DGBBRD", CallingConvention = CallingConvention.Cdecl)]
        private static extern void _dgbbrd(ref char vect, ref Int32 m, ref Int32 n, ref Int32 ncc, ref Int32 kl, ref Int32 ku, IntPtr ab, ref Int32 ldab, IntPtr d, IntPtr e, IntPtr q, ref Int32 ldq, IntPtr pt, ref Int32 ldpt, IntPtr c, ref Int32 ldc, IntPtr work, ref Int32 info);

        [SuppressUnmanagedCodeSecurity]
        [DllImport("libLapack3_4.dll", EntryPoint = "DBDSQR", CallingConvention = CallingConvention.Cdecl)]
        private static extern void _dbdsqr(ref char uplo, ref Int32 n, ref Int32 ncvt, ref Int32 nru, ref Int32 ncc, IntPtr d, IntPtr e, IntPtr vt, ref Int32 ldvt, IntPtr u, ref Int32 ldu, IntPtr c, ref Int32 ldc, IntPtr work, ref Int32 info);

        /// <summary>Computes the singular value decomposition of a real matrix with banded form.</summary>
        public unsafe void dbbsvd(bool computeSingularVectors, int m, int n, int kl, int ku, double[] a, double[] s, double[] u, double[] vt)
        {
            // This function wraps the commands dgbbrd and dbdsqr from LAPACK
            int res, ncvt, nru, ncc;
            // All counts stay 0 when vectors are not wanted, so q, pt, u and vt are not referenced
            // by either native call.
            ncc = nru = ncvt = 0;
            char vect;
            if (computeSingularVectors)
            {
                ncvt = n;
                nru = m;
                // 'B' asks dgbbrd for both Q and P**T, which then seed u and vt for dbdsqr.
                vect = 'B';
            }
            else
            {
                vect = 'N';
            }
            res = 0;
            // Band storage leading dimension: kl sub-diagonals, ku super-diagonals and the
            // diagonal, e.g. kl=1, ku=2 gives 4 rows per column of a.
            int ldab = ku + kl + 1;
            // dgbbrd always gives an upper bidiagonal, of order min(m,n).
            char uplo = 'U';
            int order = Math.Min(m, n);
            // ncc is 0 so c is not referenced, but its leading dimension must still be at least 1.
            int ldc = 1;

            // temporary storage
            double[] work = ArrayMemoryPool.New<double>(2 * Math.Max(n, m) + 2 * n);
            // This array takes the off-diagonal of the bidiagonal from dgbbrd and passes it into
            // dbdsqr.
            double[] e = ArrayMemoryPool.New<double>(Math.Max(n, m));

            fixed (double* ap = a, sp = s, up = u, vtp = vt, workp = work, ep = e)
            {
                // The diagonal is written straight into s, and dbdsqr then refines it in place
                // into the singular values.
                _dgbbrd(ref vect, ref m, ref n, ref ncc, ref kl, ref ku, (IntPtr)ap, ref ldab, (IntPtr)sp, (IntPtr)ep, (IntPtr)up, ref m,
                    (IntPtr)vtp, ref n, IntPtr.Zero, ref ldc, (IntPtr)workp, ref res);
                // check result
                if (res != 0)
                    throw new ArithmeticException("Return value " + res + " in dgbbrd.");
                // compute decomposition
                _dbdsqr(ref uplo, ref order, ref ncvt, ref nru, ref ncc, (IntPtr)sp, (IntPtr)ep, (IntPtr)vtp, ref n, (IntPtr)up, ref m, IntPtr.Zero, ref ldc, (IntPtr)workp, ref res);
                // check result
                if (res != 0)
                    throw new ArithmeticException("Return value " + res + " in dbdsqr.");
            }
            // register unneeded memory in ArrayMemoryPool
            ArrayMemoryPool.RegisterObject(work);
            // If either native call throws, work and e are not returned to the pool.
            ArrayMemoryPool.RegisterObject(e);
        }
        #endregion

        [SuppressUnmanagedCodeSecurity]
        [DllImport("libLapack3_4.dll", EntryPoint = "DPOTRF", CallingConvention = CallingConvention.Cdecl)]
        private static extern void _dpotrf(ref char uplo, ref Int32 n, IntPtr a, ref Int32 lda, ref Int32 info);

        /// <summary>
        /// Cholesky factorization of an n-by-n symmetric positive definite a, overwritten in place
        /// with the chosen triangle; any value other than Lower maps to upper.
        /// </summary>
        public unsafe void dpotrf(TriangularMatrixType outputMatrixType, int n, double[] a)
        {
            char uplo;
            switch (outputMatrixType)
            {
                case TriangularMatrixType.Lower:
                    uplo = 'L';
                    break;
                case TriangularMatrixType.Upper:
                default:
                    uplo = 'U';
                    break;
            }
            int res = 0;
            fixed (double* ap = a)
            {
                _dpotrf(ref uplo, ref n, (IntPtr)ap, ref n, ref res);
            }
            // A positive return value means the leading minor of that order is not positive
            // definite.
            if (res != 0)
                throw new ArithmeticException("Return value " + res + " in dpotrf.");
        }

        [SuppressUnmanagedCodeSecurity]
        [DllImport("libLapack3_4.dll", EntryPoint = "DGETRF", CallingConvention = CallingConvention.Cdecl)]
        private static extern void _dgetrf(ref Int32 m, ref Int32 n, IntPtr a, ref Int32 lda, IntPtr iPivot, ref Int32 info);

        /// <summary>
        /// LU factorization with leading dimension m; iPivot must hold min(m,n) one-based pivot
        /// indices.
        /// </summary>
        public unsafe void dgetrf(int m, int n, double[] a, int[] iPivot)
        {
            int res = 0;
            fixed (double* ap = a)
            {
                fixed (int* pp = iPivot)
                {
                    // LAPACK's order: M, N, A, LDA, IPIV, INFO.
                    _dgetrf(ref m, ref n, (IntPtr)ap, ref m, (IntPtr)pp, ref res);
                }
            }
            if (res != 0)
                throw new ArithmeticException("Return value " + res + " in dgetrf.");
        }

        [SuppressUnmanagedCodeSecurity]
        [DllImport("libLapack3_4.dll", EntryPoint = "DGELSS", CallingConvention = CallingConvention.Cdecl)]
        private static extern void _dgelss(ref Int32 m, ref Int32 n, ref Int32 nrhs, IntPtr a, ref Int32 lda, IntPtr b, ref Int32 ldb, IntPtr s, ref double rcond, ref Int32 rank, IntPtr work, ref Int32 lwork, ref Int32 info);

        /// <summary>
        /// Least-squares solve by SVD; b needs max(m,n) rows per right-hand side and on exit holds
        /// the solution in its first n rows.
        /// </summary>
        public unsafe void dgelss(int m, int n, int nrhs, double[] a, double[] b)
        {
            int lda = m;
            int ldb = Math.Max(n, m);
            int ncol = Math.Min(m, n);
            double[] s = ArrayMemoryPool.New<double>(ncol);
            // Minimum workspace for dgelss plus one, e.g. m=6, n=4, nrhs=2 gives 3*4+max(8,6,2)+1
            // = 21.
            int lWork = 3 * Math.Min(m, n) + Math.Max(Math.Max(2 * Math.Min(m, n), Math.Max(m, n)), nrhs);
            lWork++;
            double[] work = ArrayMemoryPool.New<double>(lWork);
            // Singular values below 1e-11 times the largest are treated as zero when the rank is
            // chosen.
            double rcond = 1e-11;
            int res = 0;
            int rank = 0;
            fixed (double* ap = a, bp = b, sp = s, workp = work)
            {
                // The first call only reports the optimal workspace in work[0]; no solution is
                // computed yet.
                lWork = -1; // this forces 'dgelss' to determine the right size of the 'work' array
                _dgelss(ref m, ref n, ref nrhs, (IntPtr)ap, ref lda, (IntPtr)bp, ref ldb, (IntPtr)sp, ref rcond, ref rank, (IntPtr)workp, ref lWork, ref res);
                if (res == 0)
                {
                    if (work.Length < (int)work[0])
                        ArrayMemoryPool.Realloc<double>(ref work, (int)work[0], 0);
                    lWork = work.Length;
                    // finally: dgelss
                    fixed (double* optimalWorkp = work)
                    {
                        _dgelss(ref m, ref n, ref nrhs, (IntPtr)ap, ref lda, (IntPtr)bp, ref ldb, (IntPtr)sp, ref rcond, ref rank, (IntPtr)optimalWorkp, ref lWork, ref res);
                    }
                }
            }
            // s and work are not returned to the pool here, and the computed rank is discarded.
            if (res != 0)
                throw new ArithmeticException("Return value " + res + " in dgelss.");
        }

        [SuppressUnmanagedCodeSecurity]
        [DllImport("libLapack3_4.dll", EntryPoint = "DGEBAL", CallingConvention = CallingConvention.Cdecl)]
        private static extern void _dgebal(ref char job, ref Int32 n, IntPtr a, ref Int32 lda, ref Int32 ilo, ref Int32 ihi, IntPtr scale, ref Int32 info);

        /// <summary>
        /// Balances the n-by-n matrix a in place; ilo and ihi are one-based bounds of the block
        /// left after permutation.
        /// </summary>
        public unsafe void dgebal(MatrixBalancesType job, int n, double[] a, out int ilo, out int ihi, double[] scale)
        {
            char cJob;
            switch (job)
            {
                case MatrixBalancesType.NeitherPermutedNorScaled:
                    cJob = 'N';
                    break;
                case MatrixBalancesType.Permuted:
                    cJob = 'P';
                    break;
                case MatrixBalancesType.PermutedAndScaled:
                    cJob = 'B';
                    break;
                case MatrixBalancesType.Scaled:
                    cJob = 'S';
                    break;
                default:
                    throw new NotImplementedException();
            }
            int lda = n, res = 0;
            // Defaults cover the whole matrix in case the native call leaves them unchanged.
            ilo = 1;
            ihi = n;
            fixed (double* ap = a, sp = scale)
            {
                _dgebal(ref cJob, ref n, (IntPtr)ap, ref lda, ref ilo, ref ihi, (IntPtr)sp, ref res);
            }
            if (res != 0)
                throw new ArithmeticException("Return value " + res + " in dgebal.");
        }

        [SuppressUnmanagedCodeSecurity]
        [DllImport("libLapack3_4.dll", EntryPoint = "ZGEBAL", CallingConvention = CallingConvention.Cdecl)]
        private static extern void _zgebal(ref char job, ref Int32 n, IntPtr a, ref Int32 lda, ref Int32 ilo, ref Int32 ihi, IntPtr scale, ref Int32 info);

        /// <summary>
        /// Complex version of the balancing above; scale stays real, one entry per row.
        /// </summary>
        public unsafe void zgebal(MatrixBalancesType job, int n, Complex[] a, out int ilo, out int ihi, double[] scale)
        {
            char cJob;
            switch (job)
            {
                case MatrixBalancesType.NeitherPermutedNorScaled:
                    cJob = 'N';
                    break;
                case MatrixBalancesType.Permuted:
                    cJob = 'P';
                    break;
                case MatrixBalancesType.PermutedAndScaled:
                    cJob = 'B';
                    break;
                case MatrixBalancesType.Scaled:
                    cJob = 'S';
                    break;
                default:
                    throw new NotImplementedException();
            }
            int lda = n, res = 0;
            ilo = 1;
            ihi = n;
            fixed (Complex* ap = a)
            {
                fixed (double* sp = scale)
                {
                    _zgebal(ref cJob, ref n, (IntPtr)ap, ref lda, ref ilo, ref ihi, (IntPtr)sp, ref res);
                }
            }
            if (res != 0)
                throw new ArithmeticException("Return value " + res + " in zgebal.");
        }

        [SuppressUnmanagedCodeSecurity]
        [DllImport("libLapack3_4.dll", EntryPoint = "DHSEQR", CallingConvention = CallingConvention.Cdecl)]
        private static extern void _dhseqr(ref char job, ref char compz, ref Int32 n, ref Int32 ilo, ref Int32 ihi, IntPtr h, ref Int32 ldh, IntPtr wr, IntPtr wi, IntPtr z, ref Int32 ldz, IntPtr work, ref Int32 lwork, ref Int32 info);

        /// <summary>
        /// Eigenvalues only ('E', 'N'), so z is a null pointer and ldz is 1; the caller's work must
        /// hold at least lwork entries.
        /// </summary>
        public unsafe void dhseqr(int n, int ilo, int ihi, double[] h, double[] wr, double[] wi, double[] work, int lwork)
        {
            char job = 'E', compz = 'N';
            int ldh = n, ldz = 1, res = 0;
            fixed (double* hp = h, wrp = wr, wip = wi, workp = work)
            {
                _dhseqr(ref job, ref compz, ref n, ref ilo, ref ihi, (IntPtr)hp, ref ldh, (IntPtr)wrp, (IntPtr)wip, IntPtr.Zero, ref ldz, (IntPtr)workp, ref lwork, ref res);
            }
            if (res != 0)
                throw new ArithmeticException("Return value " + res + " in dhseqr.");
        }

        /// <summary>
        /// This overload asks for the workspace size first, starting from n+1 entries.
        /// </summary>
        public unsafe void dhseqr(int n, int ilo, int ihi, double[] h, double[] wr, double[] wi)
        {
            char job = 'E', compz = 'N';
            int ldh = n, ldz = 1, res = 0;
            int lwork = -1;
            double[] work = ArrayMemoryPool.New<double>(n + 1);
            fixed (double* hp = h, wrp = wr, wip = wi, workp = work)
            {
                _dhseqr(ref job, ref compz, ref n, ref ilo, ref ihi, (IntPtr)hp, ref ldh, (IntPtr)wrp, (IntPtr)wip, IntPtr.Zero, ref ldz, (IntPtr)workp, ref lwork, ref res);
                // variable work[0] contains the optimal size now! If all is well
                if (res == 0)
                {
                    // The optimal size comes back as a double in work[0] and is truncated to int.
                    if (work.Length < (int)work[0])
                        ArrayMemoryPool.Realloc<double>(ref work, (int)work[0], 0);
                    lwork = work.Length;
                    // final invocation of function
                    fixed (double* optimalWorkp = work)
                    {
                        _dhseqr(ref job, ref compz, ref n, ref ilo, ref ihi, (IntPtr)hp, ref ldh, (IntPtr)wrp, (IntPtr)wip, IntPtr.Zero, ref ldz, (IntPtr)optimalWorkp, ref lwork, ref res);
                    }
                }
                // The array is returned to the pool inside the fixed block, while still pinned,
                // and before any exception is raised.
                ArrayMemoryPool.RegisterObject(work);
            }
            if (res != 0)
                throw new ArithmeticException("Return value " + res + " in dhseqr.");
        }

        [SuppressUnmanagedCodeSecurity]
        [DllImport("libLapack3_4.dll", EntryPoint = "ZHSEQR", CallingConvention = CallingConvention.Cdecl)]
        private static extern void _zhseqr(ref char job, ref char compz, ref Int32 n, ref Int32 ilo, ref Int32 ihi, IntPtr h, ref Int32 ldh, IntPtr w, IntPtr z, ref Int32 ldz, IntPtr work, ref Int32 lwork, ref Int32 info);

        /// <summary>Computes all eigenvalues of a complex upper Hessenberg matrix H.</summary>
        public unsafe void zhseqr(int n, int ilo, int ihi, Complex[] h, Complex[] w, Complex[] work, int lwork)
        {
            char job = 'E', compz = 'N';
            int ldh = n, ldz = 1, res = 0;
            fixed (Complex* hp = h, wp = w, workp = work)
            {
                _zhseqr(ref job, ref compz, ref n, ref ilo, ref ihi, (IntPtr)hp, ref ldh, (IntPtr)wp, IntPtr.Zero, ref ldz, (IntPtr)workp, ref lwork, ref res);
            }
            if (res != 0)
                throw new ArithmeticException("Return value " + res + " in zhseqr.");
        }

        /// <summary>Computes all eigenvalues of a complex upper Hessenberg matrix H.</summary>
        public unsafe void zhseqr(int n, int ilo, int ihi, Complex[] h, Complex[] w)
        {
            char job = 'E', compz = 'N';
            int ldh = n, ldz = 1, res = 0;
            int lwork = -1;
            Complex[] work = ArrayMemoryPool.New<Complex>(n + 1);
            fixed (Complex* hp = h, wp = w, workp = work)
            {
                _zhseqr(ref job, ref compz, ref n, ref ilo, ref ihi, (IntPtr)hp, ref ldh, (IntPtr)wp, IntPtr.Zero, ref ldz, (IntPtr)workp, ref lwork, ref res);
                // variable work[0].Real contains the optimal size now! If all is well
                if (res == 0)
                {
                    // For the complex routine the optimal size is in the real part of work[0].
                    if (work.Length < (int)work[0].RealPart)
                        ArrayMemoryPool.Realloc<Complex>(ref work, (int)work[0].RealPart, 0);
                    lwork = work.Length;
                    // final invocation of function
                    fixed (Complex* optimalWorkp = work)
                    {
                        _zhseqr(ref job, ref compz, ref n, ref ilo, ref ihi, (IntPtr)hp, ref ldh, (IntPtr)wp, IntPtr.Zero, ref ldz, (IntPtr)optimalWorkp, ref lwork, ref res);
                    }
                }
                ArrayMemoryPool.RegisterObject(work);
            }
            if (res != 0)
                throw new ArithmeticException("Return value " + res + " in zhseqr.");
        }

        [SuppressUnmanagedCodeSecurity]
        [DllImport("libLapack3_4.dll", EntryPoint = "DGTTRF", CallingConvention = CallingConvention.Cdecl)]
        private static extern void _dgttrf(ref Int32 n, IntPtr dl, IntPtr d, IntPtr du, IntPtr du2, IntPtr ipiv, ref Int32 info);

        /// <summary>
        /// ipiv is declared double[] but is pinned as a raw pointer to integer pivot storage, so
        /// its size in doubles matters.
        /// </summary>
        public unsafe void dgttrf(int n, double[] dl, double[] d, double[] du, double[] du2, double[] ipiv)
        {
            int res = 0;
            fixed (double* dlp = dl, dp = d, dup = du, du2p = du2, ipivp = ipiv)
            {
                _dgttrf(ref n, (IntPtr)dlp, (IntPtr)dp, (IntPtr)dup, (IntPtr)du2p, (IntPtr)ipivp, ref res);
            }
            if (res != 0)
                throw new ArithmeticException("Return value " + res + " in dgttrf.");
        }

        [SuppressUnmanagedCodeSecurity]
        [DllImport("libLapack3_4.dll", EntryPoint = "DGTTRS", CallingConvention = CallingConvention.Cdecl)]
        private static extern void _dgttrs(ref char transpose, ref Int32 n, ref Int32 nrhs, IntPtr dl, IntPtr d, IntPtr du, IntPtr du2, IntPtr ipiv, IntPtr b, ref Int32 ldb, ref Int32 info);

        /// <summary>
        /// Solves with the factors from dgttrf; anything other than NoTranspose is sent as 'T'.
        /// </summary>
        public unsafe void dgttrs(MatrixTransposeState transpose, int n, int nrhs, double[] dl, double[] d, double[] du, double[] du2, double[] ipiv, double[] b)
        {
            int res = 0, ldb = n;
            char trans;
            switch (transpose)
            {
                case MatrixTransposeState.NoTranspose:
                    trans = 'N';
                    break;
                case MatrixTransposeState.Transpose:
                default:
                    trans = 'T';
                    break;
            }
            fixed (double* dlp = dl, dp = d, dup = du, bp = b, du2p = du2, ipivp = ipiv)
            {
                _dgttrs(ref trans, ref n, ref nrhs, (IntPtr)dlp, (IntPtr)dp, (IntPtr)dup, (IntPtr)du2p, (IntPtr)ipivp, (IntPtr)bp, ref ldb, ref res);
            }
            if (res != 0)
                throw new ArithmeticException("Return value " + res + " in dgttrs.");
        }

        [SuppressUnmanagedCodeSecurity]
        [DllImport("libLapack3_4.dll", EntryPoint = "DGESV", CallingConvention = CallingConvention.Cdecl)]
        private static extern void _dgesv(ref Int32 n, ref Int32 nrhs, IntPtr a, ref Int32 lda, IntPtr ipiv, IntPtr b, ref Int32 ldb, ref Int32 info);

        /// <summary>
        /// Single right-hand side; a is overwritten by its LU factors and b by the solution.
        /// </summary>
        public unsafe void dgesv(int n, double[] a, double[] b, int[] ipivot)
        {
            int nrhs = 1, lda = n, ldb = n, info = 0;
            fixed (double* ap = a, bp = b)
            {
                fixed (int* ip = ipivot)
                {
                    _dgesv(ref n, ref nrhs, (IntPtr)ap, ref lda, (IntPtr)ip, (IntPtr)bp, ref ldb, ref info);
                    if (info != 0)
                        throw new ArithmeticException("Return value " + info + " in dgesv.");
                }
            }
        }

        [SuppressUnmanagedCodeSecurity]
        [DllImport("libLapack3_4.dll", EntryPoint = "DGBSV", CallingConvention = CallingConvention.Cdecl)]
        private static extern void _dgbsv(ref Int32 n, ref Int32 kl, ref Int32 ku, ref Int32 nrhs, IntPtr ab, ref Int32 ldab, IntPtr ipiv, IntPtr b, ref Int32 ldb, ref Int32 info);

        /// <summary>
        /// a must be in band storage with ldab = 2*kl+ku+1 rows per column: the top kl rows are
        /// fill-in space for the native routine, and entry (i,j) of the matrix stands in row
        /// kl+ku+i-j of column j (zero-based); b has n entries.
        /// </summary>
        public unsafe void dgbsv(int n, int kl, int ku, double[] a, double[] b, int[] ipivot)
        {
            int nrhs = 1, ldab = 2 * kl + ku + 1, info = 0;
            fixed (double* ap = a, bp = b)
            {
                fixed (int* ip = ipivot)
                {
                    _dgbsv(ref n, ref kl, ref ku, ref nrhs, (IntPtr)ap, ref ldab, (IntPtr)ip, (IntPtr)bp, ref n, ref info);
                    if (info != 0)
                        throw new ArithmeticException("Return value " + info + " in dgbsv.");
                }
            }
        }

        [SuppressUnmanagedCodeSecurity]
        [DllImport("libLapack3_4.dll", EntryPoint = "DGETRS", CallingConvention = CallingConvention.Cdecl)]
        private static extern void _dgetrs(ref char trans, ref Int32 n, ref Int32 nrhs, IntPtr a, ref Int32 lda, IntPtr ipiv, IntPtr b, ref Int32 ldb, ref Int32 info);

        /// <summary>
        /// Solves with the LU factors and pivots from dgetrf; both leading dimensions are n.
        /// </summary>
        public unsafe void dgetrs(MatrixTransposeState transpose, int n, int nrhs, double[] a, int[] iPivot, double[] b)
        {
            char trans;
            switch (transpose)
            {
                case MatrixTransposeState.NoTranspose:
                    trans = 'N';
                    break;
                case MatrixTransposeState.Transpose:
                default:
                    trans = 'T';
                    break;
            }
            int lda = n, ldb = n, info = 0;
            fixed (double* ap = a, bp = b)
            {
                fixed (int* ipp = iPivot)
                {
                    _dgetrs(ref trans, ref n, ref nrhs, (IntPtr)ap, ref lda, (IntPtr)ipp, (IntPtr)bp, ref ldb, ref info);
                    if (info != 0)
                        throw new ArithmeticException("Return value " + info + " in dgetrs.");
                }
            }
        }

        [SuppressUnmanagedCodeSecurity]
        [DllImport("libLapack3_4.dll", EntryPoint = "DPOSV", CallingConvention = CallingConvention.Cdecl)]
        private static extern void _dposv(ref char uplo, ref Int32 n, ref Int32 nrhs, IntPtr a, ref Int32 lda, IntPtr b, ref Int32 ldb, ref Int32 info);

        /// <summary>
        /// Cholesky factorization and solve in one call; a is overwritten by the factor and b by
        /// the solution.
        /// </summary>
        public unsafe void dposv(TriangularMatrixType outputMatrixType, int n, int nrhs, double[] a, double[] b)
        {
            int info = 0;
            char uplo;
            switch (outputMatrixType)
            {
                case TriangularMatrixType.Lower:
                    uplo = 'L';
                    break;
                case TriangularMatrixType.Upper:
                default:
                    uplo = 'U';
                    break;
            }
            fixed (double* ap = a, bp = b)
            {
                _dposv(ref uplo, ref n, ref nrhs, (IntPtr)ap, ref n, (IntPtr)bp, ref n, ref info);
            }
            if (info != 0)
                throw new ArithmeticException("Return value " + info + " in dposv.");
        }

        [SuppressUnmanagedCodeSecurity]
        [DllImport("libLapack3_4.dll", EntryPoint = "DPOTRS", CallingConvention = CallingConvention.Cdecl)]
        private static extern void _dpotrs(ref char uplo, ref Int32 n, ref Int32 nrhs, IntPtr a, ref Int32 lda, IntPtr b, ref Int32 ldb, ref Int32 info);

        /// <summary>
        /// a must already hold the Cholesky factor from dpotrf with the same triangle.
        /// </summary>
        public unsafe void dpotrs(TriangularMatrixType inputMatrixType, int n, int nrhs, double[] a, double[] b)
        {
            int info = 0;
            char uplo;
            switch (inputMatrixType)
            {
                case TriangularMatrixType.Lower:
                    uplo = 'L';
                    break;
                case TriangularMatrixType.Upper:
                default:
                    uplo = 'U';
                    break;
            }
            fixed (double* ap = a, bp = b)
            {
                _dpotrs(ref uplo, ref n, ref nrhs, (IntPtr)ap, ref n, (IntPtr)bp, ref n, ref info);
            }
            if (info != 0)
                throw new ArithmeticException("Return value " + info + " in dpotrs.");
        }

        #region helper function
        /// <summary>
        /// Maps the job enums to the LAPACK character codes: 'A' all, 'O' overwrite a, 'N' none,
        /// 'S' first min(m,n).
        /// </summary>
        protected void GetSVDJobs(LeftSingularVectorsJob uJob, RightSingularVectorsJob vtJob, out char uJobAsChar, out char vtJobAsChar)
        {
            switch (uJob)
            {
                case LeftSingularVectorsJob.All:
                    uJobAsChar = 'A';
                    break;
                case LeftSingularVectorsJob.InPlace:
                    uJobAsChar = 'O';
                    break;
                case LeftSingularVectorsJob.NoLeftSingularVectors:
                    uJobAsChar = 'N';
                    break;
                case LeftSingularVectorsJob.OutOfPlace:
                    uJobAsChar = 'S';
                    break;
                default:
                    throw new NotImplementedException();
            }
            switch (vtJob)
            {
                case RightSingularVectorsJob.All:
                    vtJobAsChar = 'A';
                    break;
                case RightSingularVectorsJob.InPlace:
                    vtJobAsChar = 'O';
                    break;
                case RightSingularVectorsJob.NoLeftSingularVectors:
                    vtJobAsChar = 'N';
                    break;
                case RightSingularVectorsJob.OutOfPlace:
                    vtJobAsChar = 'S';
                    break;
                default:
                    throw new NotImplementedException();
            }
        }
        #endregion
    }
}
