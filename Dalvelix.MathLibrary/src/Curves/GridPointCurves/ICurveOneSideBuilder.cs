using Dalvelix.BasicComponents;

namespace Dalvelix.MathLibrary.Curves.GridPointCurves
{
    /// <summary>
    /// The side of the core curve that a one side builder extends.
    /// </summary>
    public enum eCurveOneSideBuilderDirection
    {
        ToMinusInfinity,
        ToPlusInfinity
    }

    /// <summary>
    /// Extends a core curve beyond its first or last grid point.
    /// </summary>
    public interface ICurveOneSideBuilder : IRealValuedCurve, IIdentifierNameable, IOperable
    {
        eCurveOneSideBuilderDirection BuildingDirection { get; set; }

        /// <summary>
        /// A new object with the same settings.
        /// </summary>
        ICurveOneSideBuilder GetDeepWrapperCopy();

        void ReInitialize(double[] doubleLabels, int gridPointCount, ICurveFitting coreCurveBuilder);
    }
}
