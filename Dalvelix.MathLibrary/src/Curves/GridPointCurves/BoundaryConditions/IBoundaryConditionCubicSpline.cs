using Dalvelix.BasicComponents;

namespace Dalvelix.MathLibrary.Curves.GridPointCurves.BoundaryConditions
{
    /// <summary>
    /// Gives the first and last rows of the tridiagonal system of a cubic spline, whose unknowns
    /// are the second-order coefficients c[i].
    /// </summary>
    public interface IBoundaryConditionCubicSpline : IIdentifierNameable
    {
        bool EqualSettings(IBoundaryConditionCubicSpline boundaryCondition);

        IBoundaryConditionCubicSpline GetDeepCopy();

        IBoundaryConditionCubicSpline GetSharedObject();

        void ReInitialize(double[] doubleLabels, double[] values, int gridPointCount, ShiftableGridPointCurveState state);

        void GetRemainingMatrixElements(out double firstDiagonalElement, out double firstSuperDiagonalElement, out double lastSubDiagonalElement, out double lastDiagonalElement);

        void GetRemainingRightHandSideElements(out double firstElement, out double lastElement);
    }
}
