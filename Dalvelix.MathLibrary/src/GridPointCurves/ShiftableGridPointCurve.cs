/*
 * Keeps grid points as three parallel lists sorted by argument, and evaluates them through one
 * interpolation plus optional left and right extrapolations. Add and SetValue change the lists,
 * record what changed in m_State and mark the interpolation as changed. Update then copies the
 * lists into arrays and refits the interpolation first, then the extrapolations from it. Value,
 * derivative and integral queries check IsOperable and throw NotOperableException otherwise. They
 * pick the piece by comparing the point with the first and last arguments.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using Dalvelix.BasicComponents;
using Dalvelix.MathLibrary.Curves.GridPointCurves;

namespace Dalvelix.MathLibrary.GridPointCurves
{
    /// <summary>
    /// A curve of labelled grid points: the interpolation serves the points from the first to the
    /// last grid point, the extrapolations the points before and after them. A missing
    /// extrapolation (null) extends nothing.
    /// </summary>
    internal class ShiftableGridPointCurve<TLabel> : IGridPointCurve<TLabel>, IDifferentiableRealValuedCurve
    {
        private readonly ICurveFitting m_Interpolation;
        private readonly ICurveOneSideBuilder m_LeftExtrapolation;
        private readonly ICurveOneSideBuilder m_RightExtrapolation;
        /// <summary>
        /// Parallel to m_Arguments and m_Values: the same index is the same grid point in all three
        /// lists.
        /// </summary>
        private readonly List<TLabel> m_Labels = new List<TLabel>();
        private readonly List<double> m_Arguments = new List<double>();
        private readonly List<double> m_Values = new List<double>();
        /// <summary>
        /// Flags collected since the last Update and handed to the interpolation's ReInitialize;
        /// Update resets them to none.
        /// </summary>
        private ShiftableGridPointCurveState m_State;
        // The interpolation keeps these by reference.
        private double[] m_DoubleLabels;
        private double[] m_DoubleValues;

        internal ShiftableGridPointCurve(ICurveFitting interpolation, ICurveOneSideBuilder leftExtrapolation, ICurveOneSideBuilder rightExtrapolation)
        {
            m_Interpolation = interpolation;
            m_LeftExtrapolation = leftExtrapolation;
            m_RightExtrapolation = rightExtrapolation;
            GridPointLabels = new ReadOnlyCollection<TLabel>(m_Labels);
            GridPointArguments = new ReadOnlyCollection<double>(m_Arguments);
        }

        public IList<TLabel> GridPointLabels { get; private set; }

        public IList<double> GridPointArguments { get; private set; }

        /// <summary>
        /// At least two grid points, and every piece fitted to the grid points as they are now.
        /// </summary>
        public bool IsOperable
        {
            get
            {
                return m_Arguments.Count >= 2 && m_Interpolation.IsOperable &&
                       (m_LeftExtrapolation == null || m_LeftExtrapolation.IsOperable) &&
                       (m_RightExtrapolation == null || m_RightExtrapolation.IsOperable);
            }
        }

        public double LowerBound
        {
            // With no left extrapolation, the curve starts at the first argument; an empty list
            // then throws ArgumentOutOfRangeException.
            get { return m_LeftExtrapolation == null ? m_Arguments[0] : m_LeftExtrapolation.LowerBound; }
        }

        public double UpperBound
        {
            get { return m_RightExtrapolation == null ? m_Arguments[m_Arguments.Count - 1] : m_RightExtrapolation.UpperBound; }
        }

        public int Add(TLabel label, double argument, double value)
        {
            // With arguments [1, 3], argument 2 gives ~1 = -2, which flips to insertion index 1
            // and yields [1, 2, 3]. An equal argument returns an existing index, so duplicates end
            // up side by side.
            int index = m_Arguments.BinarySearch(argument);
            if (index < 0)
                index = ~index;
            m_Labels.Insert(index, label);
            m_Arguments.Insert(index, argument);
            m_Values.Insert(index, value);
            // OR keeps the flags from earlier changes until Update clears them.
            m_State |= ShiftableGridPointCurveState.LabelsChanged;
            m_Interpolation.MarkAsGridPointChanged();
            // A later Add with a smaller argument shifts this index.
            return index;
        }

        public void SetValue(int gridPointIndex, double value)
        {
            // An index outside the list throws ArgumentOutOfRangeException from List.
            m_Values[gridPointIndex] = value;
            m_State |= ShiftableGridPointCurveState.ValuesChanged;
            m_Interpolation.MarkAsGridPointChanged();
        }

        /// <summary>
        /// Re-initializes the interpolation, then both extrapolations; with fewer than two grid
        /// points nothing is done.
        /// </summary>
        public void Update()
        {
            int count = m_Arguments.Count;
            // Fewer than two points leave m_State and the pieces as they were, and IsOperable
            // stays false.
            if (count < 2)
                return;
            ArrayMemoryPool.Realloc(ref m_DoubleLabels, count, 5);
            ArrayMemoryPool.Realloc(ref m_DoubleValues, count, 5);
            // CopyTo writes count entries from the start, so the arrays must hold at least that
            // many after Realloc; count tells the pieces how many entries are meaningful.
            m_Arguments.CopyTo(m_DoubleLabels);
            m_Values.CopyTo(m_DoubleValues);
            m_Interpolation.ReInitialize(m_DoubleLabels, m_DoubleValues, count, m_State);
            // The extrapolations are refitted after the interpolation and receive it, so this
            // order must be kept.
            if (m_LeftExtrapolation != null)
                m_LeftExtrapolation.ReInitialize(m_DoubleLabels, count, m_Interpolation);
            if (m_RightExtrapolation != null)
                m_RightExtrapolation.ReInitialize(m_DoubleLabels, count, m_Interpolation);
            // Cleared only after every piece has been refitted.
            m_State = 0;
        }

        public double GetValue(double pointToEvaluate)
        {
            return GetPiece(pointToEvaluate).GetValue(pointToEvaluate);
        }

        public double GetDerivative(double pointToEvaluate)
        {
            // A piece that is not differentiable gives InvalidOperationException, e.g. "Grid point
            // curve (L) is invalid: no derivative at 0.5." for long name L.
            var piece = GetPiece(pointToEvaluate) as IDifferentiableRealValuedCurve;
            if (piece == null)
                throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, ExceptionMessages.ObjectIsInvalid, ToString(), "no derivative at " + pointToEvaluate));
            return piece.GetDerivative(pointToEvaluate);
        }

        /// <summary>
        /// Adds up the integrals of the pieces between the bounds.
        /// </summary>
        public double GetIntegral(double lowerBound, double upperBound)
        {
            if (lowerBound > upperBound)
                return -GetIntegral(upperBound, lowerBound);
            CheckOperable();
            double first = m_Arguments[0], last = m_Arguments[m_Arguments.Count - 1];
            double integral = 0;
            // With grid [1, 3], bounds 0 to 5 add the left piece on [0, 1], the right piece on [3,
            // 5] and the interpolation on [1, 3]. Bounds 0 to 0.5 use only the left piece on [0,
            // 0.5], because the core interval [1, 0.5] is empty.
            if (lowerBound < first)
                integral += GetExtrapolation(m_LeftExtrapolation, lowerBound).GetIntegral(lowerBound, Math.Min(upperBound, first));
            if (upperBound > last)
                integral += GetExtrapolation(m_RightExtrapolation, upperBound).GetIntegral(Math.Max(lowerBound, last), upperBound);
            double coreLowerBound = Math.Max(lowerBound, first), coreUpperBound = Math.Min(upperBound, last);
            // Equal bounds add nothing.
            if (coreLowerBound < coreUpperBound)
                integral += m_Interpolation.GetIntegral(coreLowerBound, coreUpperBound);
            return integral;
        }

        public int GetLeftLocalnessLevel(int gridPointIndex)
        {
            return m_Interpolation.GetLeftLocalnessLevel(gridPointIndex, m_Arguments.Count);
        }

        public void FillInfoOutput(InfoOutput infoOutput, string categoryName)
        {
            InfoOutputPackage package = infoOutput.AcquirePackage(categoryName);
            package.Add("Interpolation", m_Interpolation.LongName.String);
            package.Add("Extrapolation before the first grid point", m_LeftExtrapolation == null ? "None" : m_LeftExtrapolation.LongName.String);
            package.Add("Extrapolation after the last grid point", m_RightExtrapolation == null ? "None" : m_RightExtrapolation.LongName.String);
            package.Add("Grid point labels", m_Labels.ToArray());
            package.Add("Grid point arguments", m_Arguments.ToArray());
            package.Add("Grid point values", m_Values.ToArray());
        }

        public override string ToString()
        {
            return "Grid point curve (" + m_Interpolation.LongName.String + ")";
        }

        private void CheckOperable()
        {
            if (!IsOperable)
                throw new NotOperableException(string.Format(CultureInfo.InvariantCulture, ExceptionMessages.ObjectIsNotOperable, ToString()));
        }

        private IRealValuedCurve GetPiece(double pointToEvaluate)
        {
            CheckOperable();
            // The first and last arguments themselves belong to the interpolation; NaN fails both
            // comparisons and also goes to it.
            if (pointToEvaluate < m_Arguments[0])
                return GetExtrapolation(m_LeftExtrapolation, pointToEvaluate);
            if (pointToEvaluate > m_Arguments[m_Arguments.Count - 1])
                return GetExtrapolation(m_RightExtrapolation, pointToEvaluate);
            return m_Interpolation;
        }

        private static IRealValuedCurve GetExtrapolation(ICurveOneSideBuilder extrapolation, double pointToEvaluate)
        {
            // A point beyond the grid on a side without an extrapolation lies outside the curve.
            if (extrapolation == null)
                throw new ArgumentOutOfRangeException("pointToEvaluate", pointToEvaluate, "No extrapolation extends the curve to this point.");
            return extrapolation;
        }
    }
}
