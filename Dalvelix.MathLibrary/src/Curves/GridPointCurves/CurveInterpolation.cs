using System;

namespace Dalvelix.MathLibrary.Curves.GridPointCurves
{
    /// <summary>
    /// Base of interpolations through grid points: keeps the labels (arguments) of the grid
    /// points by reference and finds the interval of a point.
    /// </summary>
    public abstract class CurveInterpolation
    {
        /// <summary>
        /// Set when a grid point changed after the last re-initialization.
        /// </summary>
        protected bool m_GridPointChanged;

        private double[] m_DoubleLabels;
        private int m_GridPointCount;

        public double LowerBound
        {
            get { return m_DoubleLabels[0]; }
        }

        public double UpperBound
        {
            get { return m_DoubleLabels[m_GridPointCount - 1]; }
        }

        /// <summary>
        /// Takes the ascending labels of the first gridPointCount grid points.
        /// </summary>
        protected void ReInitialize(double[] doubleLabels, int gridPointCount)
        {
            m_DoubleLabels = doubleLabels;
            m_GridPointCount = gridPointCount;
        }

        /// <summary>
        /// Index of the last grid point whose label is at most x; 0 for x below the first label.
        /// </summary>
        protected int GetLeftIndex(double x)
        {
            int index = Array.BinarySearch(m_DoubleLabels, 0, m_GridPointCount, x);
            if (index < 0)
                index = ~index - 1;
            return Math.Max(index, 0);
        }

        /// <summary>
        /// As <see cref="GetLeftIndex"/>, but at most the index of the last but one grid point.
        /// </summary>
        protected int GetNonLastLeftIndex(double x)
        {
            return Math.Min(GetLeftIndex(x), m_GridPointCount - 2);
        }
    }
}
