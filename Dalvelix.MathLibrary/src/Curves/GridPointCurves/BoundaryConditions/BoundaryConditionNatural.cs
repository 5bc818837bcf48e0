/*
 * Fills the boundary rows of the cubic spline's tridiagonal system: the matrix and right-hand side
 * methods together give identity rows with zero right-hand sides. Copying, sharing and
 * re-initialization do no work because the class keeps no fields.
 */
using Dalvelix.BasicComponents;

namespace Dalvelix.MathLibrary.Curves.GridPointCurves.BoundaryConditions
{
    /// <summary>
    /// Natural boundary condition: the second derivative is zero at both ends, so c[0] = 0 and
    /// c[n-1] = 0.
    /// </summary>
    public class BoundaryConditionNatural : IBoundaryConditionCubicSpline
    {
        public static readonly IdentifierString Name = new IdentifierString("Natural");

        IdentifierString IIdentifierNameable.Name
        {
            get { return Name; }
        }

        IdentifierString IIdentifierNameable.LongName
        {
            get { return Name; }
        }

        public bool EqualSettings(IBoundaryConditionCubicSpline boundaryCondition)
        {
            // Any two natural conditions are equal because there are no settings to compare; the
            // type test also yields false for null.
            return boundaryCondition is BoundaryConditionNatural;
        }

        /// <summary>
        /// The condition holds no state, so copies and shared objects are the object itself.
        /// </summary>
        public IBoundaryConditionCubicSpline GetDeepCopy()
        {
            return this;
        }

        public IBoundaryConditionCubicSpline GetSharedObject()
        {
            return this;
        }

        /// <summary>
        /// The rows do not depend on labels or values, so there is nothing to recompute.
        /// </summary>
        public void ReInitialize(double[] doubleLabels, double[] values, int gridPointCount, ShiftableGridPointCurveState state)
        {
        }

        public void GetRemainingMatrixElements(out double firstDiagonalElement, out double firstSuperDiagonalElement, out double lastSubDiagonalElement, out double lastDiagonalElement)
        {
            // The first row reads 1·c[0] + 0·c[1], and the last reads 0·c[n-2] + 1·c[n-1].
            firstDiagonalElement = 1;
            firstSuperDiagonalElement = 0;
            lastSubDiagonalElement = 0;
            lastDiagonalElement = 1;
        }

        public void GetRemainingRightHandSideElements(out double firstElement, out double lastElement)
        {
            // These zeros pair with the identity rows to solve to c[0] = 0 and c[n-1] = 0.
            firstElement = 0;
            lastElement = 0;
        }
    }
}
