/*
 * Fits an interpolating cubic spline through grid points and answers value, derivative and
 * integral queries through a CubicSpline that holds the coefficients. ReInitialize builds a
 * tridiagonal system for the C coefficients: inner rows come from the interval widths, and the
 * first and last rows and right-hand side entries come from the boundary condition. It factorizes
 * the system with dgttrf, solves it with dgttrs, then derives B and D for each interval. The
 * factorization is reused while neither the boundary condition nor the labels change, so new
 * values only cost a new right-hand side and solve. Shared objects follow a parent's boundary
 * condition but keep their own spline and matrix storage.
 */
using System;
using Dalvelix.BasicComponents;
using Dalvelix.MathLibrary.Basics;
using Dalvelix.MathLibrary.Basics.BLAS;
using Dalvelix.MathLibrary.Basics.LAPACK;
using Dalvelix.MathLibrary.Curves.GridPointCurves.BoundaryConditions;


namespace Dalvelix.MathLibrary.Curves.GridPointCurves
{
    public class CurveInterpolationCubicSpline : CurveInterpolation, IDifferentiableCurveFitting
    {
        public static readonly IdentifierString Name = new IdentifierString("CubicSpline");


        public CurveInterpolationCubicSpline()
        {
            m_ParentSpline = null;
            m_ParameterChanged = true;
            m_Spline = new CubicSpline();
        }


        public static string LongName
        {
            get { return CurveTypeNames.CubicSplineInterpolation; }
        }

        public static bool SupportsGridPointParameters
        {
            get { return false; }
        }

        public static bool IsLocalApproach
        {
            get { return false; }
        }

        IdentifierString IIdentifierNameable.Name
        {
            get { return Name; }
        }

        IdentifierString IIdentifierNameable.LongName
        {
            get { return ToString().ToIdentifierString(); }
        }

        public bool IsPreparedForOperation
        {
            get
            {
                if (m_ParentSpline == null)
                    return m_BoundaryCondition != null;
                return m_ParentSpline.m_BoundaryCondition != null;
            }
        }

        public bool IsOperable
        {
            get
            {
                // For a shared object, the comparison with the parent's boundary condition
                // replaces the object's own parameter flag. A missing or differently set parent
                // condition makes it not operable until ReInitialize takes over the parent's
                // settings.
                bool notOperable = m_ParameterChanged;
                if (m_ParentSpline != null)
                {
                    if (m_ParentSpline.m_BoundaryCondition == null)
                        notOperable = true;
                    else
                        notOperable = !m_ParentSpline.m_BoundaryCondition.EqualSettings(m_BoundaryCondition);
                }
                return !(notOperable ||
                        m_GridPointChanged ||
                        !m_Spline.IsOperable);
            }
        }

        bool ICurveFitting.SupportsGridPointParameters
        {
            get { return false; }
        }

        ICurveGridPointParameters ICurveFitting.GridPointParameters
        {
            get { return null; }
        }

        bool ICurveFitting.IsLocalApproach
        {
            get { return false; }
        }

        public bool IsSharedObject
        {
            get { return !(m_ParentSpline == null); }
        }

        ICurveFitting ICurveFitting.GetDeepWrapperCopy()
        {
            // The copy gets an independent boundary condition but no grid data or factorization,
            // so it must be reinitialized before use.
            var wrapperCopy = new CurveInterpolationCubicSpline();
            if (m_BoundaryCondition != null)
                wrapperCopy.m_BoundaryCondition = m_BoundaryCondition.GetDeepCopy();
            return wrapperCopy;
        }

        ICurveFitting ICurveFitting.GetSharedObject()
        {
            var shared = new CurveInterpolationCubicSpline();
            // The shared object builds its own CubicSpline and matrix arrays; only its boundary
            // condition settings are tied to this parent.
            shared.m_ParentSpline = this;
            if (m_BoundaryCondition != null)
                shared.m_BoundaryCondition = m_BoundaryCondition.GetSharedObject();
            return shared;
        }

        double ICurveFitting.GetValue(double pointToEvaluate, int nonLastLeftGridIndex)
        {
            return m_Spline.GetValue(pointToEvaluate, nonLastLeftGridIndex);
        }

        void ICurveFitting.MarkAsGridPointChanged()
        {
            m_GridPointChanged = true;
        }

        public int GetLeftLocalnessLevel(int gridPointIndex, int numberOfGridPoints)
        {
            // Returns the number of grid points to the left of gridPointIndex; for example, index
            // 2 of 5 gives 2 here and 2 on the right.
            return gridPointIndex;
        }

        public int GetRightLocalnessLevel(int gridPointIndex, int numberOfGridPoints)
        {
            return numberOfGridPoints - 1 - gridPointIndex;
        }

        void ICurveFitting.ReInitialize(double[] doubleLabels, double[] values, int gridPointCount, ShiftableGridPointCurveState state)
        {
            ReInitialize(doubleLabels, values, gridPointCount, state);
        }

        void ICurveFitting.GetNeededGridPointIndicesForReInitialization(int labelCount, int gridPointStartIndex, int gridPointCount, out int firstNeededGridPointIndex, out int lastNeededGridPointIndex)
        {
            // Every grid point enters the one linear system, so reinitialization always needs the
            // full label range.
            firstNeededGridPointIndex = 0;
            lastNeededGridPointIndex = labelCount - 1;
        }

        void ICurveFitting.ReInitializePartially(double[] doubleLabels, double[] values, int labelCount, int gridPointStartIndex, int gridPointCount, ShiftableGridPointCurveState state)
        {
            // Only a call that covers all labels from index 0 is accepted, and it then reruns the
            // full fit.
            if (gridPointStartIndex != 0)
                throw new ArgumentException("gridPointStartIndex");
            if (gridPointCount != labelCount)
                throw new ArgumentException("gridPointCount");
            ReInitialize(doubleLabels, values, gridPointCount, state);
        }

        double IRealValuedCurve.GetValue(double pointToEvaluate)
        {
            // GetNonLastLeftIndex selects the interval whose cubic is evaluated.
            return m_Spline.GetValue(pointToEvaluate, GetNonLastLeftIndex(pointToEvaluate));
        }

        double IRealValuedCurve.GetIntegral(double lowerBound, double upperBound)
        {
            // The integral starts from the interval that contains lowerBound, and CubicSpline
            // walks right from there.
            return m_Spline.GetIntegral(lowerBound, upperBound, GetNonLastLeftIndex(lowerBound));
        }

        IDifferentiableCurveFitting IDifferentiableCurveFitting.GetDeepWrapperCopy()
        {
            var wrapperCopy = new CurveInterpolationCubicSpline();
            if (m_BoundaryCondition != null)
                wrapperCopy.m_BoundaryCondition = m_BoundaryCondition.GetDeepCopy();
            return wrapperCopy;
        }

        double IDifferentiableRealValuedCurve.GetDerivative(double pointToEvaluate)
        {
            return m_Spline.GetDerivative(pointToEvaluate, GetNonLastLeftIndex(pointToEvaluate));
        }

        public void Setup(IBoundaryConditionCubicSpline boundaryCondition)
        {
            if (boundaryCondition == null)
                throw new ArgumentNullException("boundaryCondition", String.Format(ExceptionMessages.ArgumentNull, "Boundary condition"));
            if (m_ParentSpline == null)
            {
                m_BoundaryCondition = boundaryCondition;
                // Marks the factorization as stale, so the next ReInitialize rebuilds and
                // refactorizes the matrix.
                m_ParameterChanged = true;
            }
            else
            {
                throw new InvalidOperationException(String.Format(ExceptionMessages.ObjectIsInvalid, "Cubic spline curve", "Setup is not allowed for shared objects"));
            }
        }

        public override string ToString()
        {
            IBoundaryConditionCubicSpline boundaryCondition = m_BoundaryCondition;
            if (m_ParentSpline != null)
                boundaryCondition = m_ParentSpline.m_BoundaryCondition;
            if (boundaryCondition != null)
                return CurveTypeNames.CubicSplineInterpolation + "(" + boundaryCondition.LongName.String + ")";
            return CurveTypeNames.CubicSplineInterpolation;
        }

        private void ReInitialize(double[] doubleLabels, double[] values, int gridPointCount, ShiftableGridPointCurveState state)
        {
            ReInitialize(doubleLabels, gridPointCount);
            if (!IsPreparedForOperation)
                throw new NotPreparedForOperationException("CurveInterpolationCubicSpline");
            // A shared object whose parent has changed its boundary condition takes a fresh shared
            // condition and forces the matrix to be rebuilt.
            if (m_ParentSpline != null && !m_ParentSpline.m_BoundaryCondition.EqualSettings(m_BoundaryCondition))
            {
                m_ParameterChanged = true;
                m_BoundaryCondition = m_ParentSpline.m_BoundaryCondition.GetSharedObject();
            }
            // The boundary condition must see the new grid before it supplies the matrix and
            // right-hand side elements below.
            m_BoundaryCondition.ReInitialize(doubleLabels, values, gridPointCount, state);
            m_Spline.StoreGridPoints(doubleLabels, values, gridPointCount);
            double[] coefficientsB;
            double[] coefficientsC;
            double[] coefficientsD;
            m_Spline.GetCoefficientsReferences(out coefficientsB, out coefficientsC, out coefficientsD);
            int numberOfIntervals = gridPointCount - 1;
            double gridPointDelta;
            // The matrix depends only on the labels and the boundary condition, never on the
            // values.
            if (m_ParameterChanged || (state & ShiftableGridPointCurveState.LabelsChanged) == ShiftableGridPointCurveState.LabelsChanged)
            {
                m_ParameterChanged = false;
                ArrayMemoryPool.Realloc(ref m_DiagonalElements, gridPointCount, 5);
                ArrayMemoryPool.Realloc(ref m_SubDiagonalElements, numberOfIntervals, 5);
                ArrayMemoryPool.Realloc(ref m_SuperDiagonalElements, numberOfIntervals, 5);
                ArrayMemoryPool.Realloc(ref m_SecondSuperDiagonalElements, numberOfIntervals - 1, 5);
                ArrayMemoryPool.Realloc(ref m_PivotIndices, gridPointCount, 5);
                // This variable holds the previous interval width h[i-1].
                gridPointDelta = doubleLabels[1] - doubleLabels[0];
                // Inner row i (1 to n-2) holds h[i-1], 2*(h[i-1]+h[i]) and h[i] in the sub, main
                // and super diagonal. The sub-diagonal is stored shifted by one, as dgttrf
                // expects.
                for (int nonLastLeftIndex = 1; nonLastLeftIndex < numberOfIntervals; ++nonLastLeftIndex)
                {
                    double currentGridPointDelta = doubleLabels[nonLastLeftIndex + 1] - doubleLabels[nonLastLeftIndex];
                    m_SubDiagonalElements[nonLastLeftIndex - 1] = gridPointDelta;
                    m_DiagonalElements[nonLastLeftIndex] = 2 * (gridPointDelta + currentGridPointDelta);
                    m_SuperDiagonalElements[nonLastLeftIndex] = currentGridPointDelta;
                    gridPointDelta = currentGridPointDelta;
                }
                // The boundary condition supplies the first row's diagonal and super-diagonal and
                // the last row's sub-diagonal and diagonal.
                m_BoundaryCondition.GetRemainingMatrixElements(out m_DiagonalElements[0], out m_SuperDiagonalElements[0], out m_SubDiagonalElements[gridPointCount - 2], out m_DiagonalElements[numberOfIntervals]);
                // LU factorization with partial pivoting overwrites the diagonals in place and
                // fills the second super-diagonal and the pivots. dgttrs reuses this result on
                // later calls until the next refactorization.
                LinearEquations.dgttrf(gridPointCount, m_SubDiagonalElements, m_DiagonalElements, m_SuperDiagonalElements, m_SecondSuperDiagonalElements, m_PivotIndices);
            }
            gridPointDelta = doubleLabels[1] - doubleLabels[0];
            for (int index = 1; index < numberOfIntervals; ++index)
            {
                double currentGridPointDelta = doubleLabels[index + 1] - doubleLabels[index];
                // The inner right-hand side is three times the change of slope across grid point
                // i. It is written into coefficientsC, which dgttrs then overwrites with the
                // solution.
                coefficientsC[index] = 3 * ((values[index + 1] - values[index]) / currentGridPointDelta - (values[index] - values[index - 1]) / gridPointDelta);
                gridPointDelta = currentGridPointDelta;
            }
            // The boundary condition supplies the boundary rows of the right-hand side, matching
            // the matrix rows set above.
            m_BoundaryCondition.GetRemainingRightHandSideElements(out coefficientsC[0], out coefficientsC[numberOfIntervals]);
            LinearEquations.dgttrs(MatrixTransposeState.NoTranspose, gridPointCount, 1, m_SubDiagonalElements, m_DiagonalElements, m_SuperDiagonalElements, m_SecondSuperDiagonalElements, m_PivotIndices, coefficientsC);
            for (int index = 0; index < numberOfIntervals; ++index)
            {
                gridPointDelta = doubleLabels[index + 1] - doubleLabels[index];
                // Example with labels 0, 1, 2, values 0, 1, 0 and boundary rows giving C[0] = C[2]
                // = 0: the inner row reads 4*C[1] = 3*(-1 - 1) = -6, so C[1] = -1.5, D[0] = -0.5
                // and B[0] = 1 - (0 - 1.5)/3 = 1.5, which returns the value 1 at label 1.
                coefficientsD[index] = (coefficientsC[index + 1] - coefficientsC[index]) / (3 * gridPointDelta);
                coefficientsB[index] = (values[index + 1] - values[index]) / gridPointDelta - gridPointDelta * (2 * coefficientsC[index] + coefficientsC[index + 1]) / 3;
            }
            // Clears the flag set by MarkAsGridPointChanged, so IsOperable can report true again.
            m_GridPointChanged = false;
        }


        /// <summary>
        /// Each instance, shared or not, owns its spline and its factorization storage.
        /// </summary>
        private CubicSpline m_Spline;
        private IBoundaryConditionCubicSpline m_BoundaryCondition;
        private bool m_ParameterChanged;
        private CurveInterpolationCubicSpline m_ParentSpline;
        /// <summary>
        /// Factorization storage kept between calls: the three diagonals, the second super-diagonal
        /// and the pivots from dgttrf.
        /// </summary>
        private double[] m_DiagonalElements;
        private double[] m_SubDiagonalElements;
        private double[] m_SuperDiagonalElements;
        private double[] m_SecondSuperDiagonalElements;
        private double[] m_PivotIndices;
    }
}
