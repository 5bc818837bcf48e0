/*
 * Abstract base for dense matrices of doubles: derived types set the row and column counts and the
 * flat m_Data array, while this class exposes the counts, tells whether the shape is square, and
 * checks operand shapes. Disposing hands m_Data to ArrayMemoryPool once and nulls the reference,
 * so a disposed matrix has no data left. The two Test helpers throw before any arithmetic, so
 * derived operations can assume compatible shapes.
 */
using System;
using System.Globalization;
using Dalvelix.BasicComponents;

namespace Dalvelix.MathLibrary.Basics.LinearAlgebra
{
    /// <summary>
    /// Derived types fill the counts and m_Data. Dispose releases m_Data to ArrayMemoryPool.
    /// </summary>
    public abstract class Matrix : IDisposable
    {
        #region Protected Member Variables

        protected int m_RowCount;
        protected int m_ColumnCount;
        protected double[] m_Data;
        protected int m_Length;

        #endregion

        #region Private Member Variables

        /// <summary>
        /// Set by the first real Dispose so the array is registered with the pool only once.
        /// </summary>
        private bool m_Disposed;

        #endregion

        #region Construction & Initialization

        protected Matrix()
        {
        }

        #endregion

        #region Public Properties

        public bool IsDisposed
        {
            get { return m_Disposed; }
        }

        public int RowCount
        {
            get { return m_RowCount; }
        }

        public int ColumnCount
        {
            get { return m_ColumnCount; }
        }

        /// <summary>
        /// True for any equal counts, including a 0 by 0 matrix.
        /// </summary>
        public bool IsQuadratic
        {
            get { return m_RowCount == m_ColumnCount; }
        }

        #endregion

        #region Public Methods

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// With disposing false nothing happens; with true, the first call registers m_Data with
        /// ArrayMemoryPool and later calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing && !m_Disposed)
            {
                ArrayMemoryPool.RegisterObject(m_Data);

                m_Data = null;
                m_Disposed = true;
            }
        }

        #endregion

        #region Protected & Private Methods

        protected static void TestMultiplicationInput(Matrix a, Matrix b)
        {
            if (a == null)
            {
                throw new ArgumentNullException("a", String.Format(CultureInfo.CurrentCulture,
                    ExceptionMessages.ArgumentNull, "\x27a\x27"));
            }

            if (b == null)
            {
                throw new ArgumentNullException("b", String.Format(CultureInfo.CurrentCulture,
                    ExceptionMessages.ArgumentNull, "\x27b\x27"));
            }

            // For a product, a's columns must equal b's rows: 2×3 times 3×4 passes, while 2×3
            // times 2×3 throws.
            if (a.m_ColumnCount != b.m_RowCount)
            {
                throw new ArgumentException(String.Format(CultureInfo.CurrentCulture,
                    ExceptionMessages.ArgumentCombinationInvalid,
                    "a.ColumnCount, b.RowCount"));
            }
        }

        protected static void TestAdditionInput(Matrix a, Matrix b)
        {
            if (a == null)
            {
                throw new ArgumentNullException("a", String.Format(CultureInfo.CurrentCulture,
                    ExceptionMessages.ArgumentNull, "\x27a\x27"));
            }

            if (b == null)
            {
                throw new ArgumentNullException("b", String.Format(CultureInfo.CurrentCulture,
                    ExceptionMessages.ArgumentNull, "\x27b\x27"));
            }

            // Addition needs identical shapes; columns are checked first, so 2×3 plus 3×4 reports
            // the column mismatch.
            if (a.m_ColumnCount != b.m_ColumnCount)
            {
                throw new ArgumentException(String.Format(CultureInfo.CurrentCulture,
                    ExceptionMessages.ArgumentCombinationInvalid,
                    "a.ColumnCount != b.ColumnCount"));
            }

            if (a.m_RowCount != b.m_RowCount)
            {
                throw new ArgumentException(String.Format(CultureInfo.CurrentCulture,
                    ExceptionMessages.ArgumentCombinationInvalid,
                    "a.RowCount != b.RowCount"));
            }
        }

        #endregion
    }
}
