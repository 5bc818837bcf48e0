using Dalvelix.BasicComponents;

namespace Dalvelix.MathLibrary.Curves.GridPointCurves
{
    /// <summary>
    /// A curve fitted through grid points (labels and values), between the first and the last.
    /// </summary>
    public interface ICurveFitting : IRealValuedCurve, IIdentifierNameable, IOperable
    {
        bool SupportsGridPointParameters { get; }

        ICurveGridPointParameters GridPointParameters { get; }

        bool IsLocalApproach { get; }

        /// <summary>
        /// A new object with the same settings and no grid points.
        /// </summary>
        ICurveFitting GetDeepWrapperCopy();

        /// <summary>
        /// A new object that follows the settings of this one.
        /// </summary>
        ICurveFitting GetSharedObject();

        double GetValue(double pointToEvaluate, int nonLastLeftGridIndex);

        void MarkAsGridPointChanged();

        /// <summary>
        /// How many grid points to the left of the given one a change of it influences.
        /// </summary>
        int GetLeftLocalnessLevel(int gridPointIndex, int numberOfGridPoints);

        void ReInitialize(double[] doubleLabels, double[] values, int gridPointCount, ShiftableGridPointCurveState state);

        void GetNeededGridPointIndicesForReInitialization(int labelCount, int gridPointStartIndex, int gridPointCount, out int firstNeededGridPointIndex, out int lastNeededGridPointIndex);

        void ReInitializePartially(double[] doubleLabels, double[] values, int labelCount, int gridPointStartIndex, int gridPointCount, ShiftableGridPointCurveState state);
    }

    /// <summary>
    /// A curve fitting with a first derivative.
    /// </summary>
    public interface IDifferentiableCurveFitting : ICurveFitting, IDifferentiableRealValuedCurve
    {
        new IDifferentiableCurveFitting GetDeepWrapperCopy();
    }

    /// <summary>
    /// Parameters of a curve fitting per grid point.
    /// </summary>
    public interface ICurveGridPointParameters
    {
    }

    /// <summary>
    /// What changed in the grid points since the last re-initialization.
    /// </summary>
    [System.Flags]
    public enum ShiftableGridPointCurveState
    {
        ValuesChanged = 1,
        LabelsChanged = 2
    }
}
