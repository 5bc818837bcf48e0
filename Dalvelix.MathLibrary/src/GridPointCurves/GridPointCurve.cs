using Dalvelix.BasicComponents;
using Dalvelix.MathLibrary.Curves.GridPointCurves;

namespace Dalvelix.MathLibrary.GridPointCurves
{
    /// <summary>
    /// How well a fitting meets its grid points.
    /// </summary>
    public enum FittingQuality
    {
        None
    }

    /// <summary>
    /// Curves through labelled grid points: an interpolation between the first and the last grid
    /// point, joined with an extrapolation on each side.
    /// </summary>
    public static class GridPointCurve
    {
        /// <summary>
        /// Whether a curve has been updated since its grid points last changed.
        /// </summary>
        public enum State
        {
            Different,
            Updated
        }

        /// <summary>
        /// The interpolation between the first and the last grid point, given as a template that
        /// each curve copies.
        /// </summary>
        public class Interpolator
        {
            public Interpolator(ICurveFitting curveFitting, FittingQuality fittingQuality = FittingQuality.None)
            {
                CurveFitting = curveFitting;
                FittingQuality = fittingQuality;
            }

            internal ICurveFitting CurveFitting { get; private set; }

            public IdentifierString Name
            {
                get { return CurveFitting.LongName; }
            }

            public FittingQuality FittingQuality { get; private set; }
        }

        /// <summary>
        /// The extrapolation beyond the first or the last grid point, given as a template that
        /// each curve copies.
        /// </summary>
        public class Extrapolator
        {
            public Extrapolator(ICurveOneSideBuilder curveOneSideBuilder)
            {
                CurveOneSideBuilder = curveOneSideBuilder;
            }

            internal ICurveOneSideBuilder CurveOneSideBuilder { get; private set; }

            public IdentifierString Name
            {
                get { return CurveOneSideBuilder == null ? new IdentifierString("None") : CurveOneSideBuilder.LongName; }
            }

            /// <summary>
            /// Extrapolators that extend nothing: a curve throws ArgumentOutOfRangeException there.
            /// </summary>
            public static class None
            {
                public static readonly Extrapolator First = new Extrapolator(null);
            }
        }

        public static class Factory
        {
            /// <summary>
            /// A factory of curves that join copies of the interpolator and of the two extrapolators.
            /// </summary>
            public static IGridPointCurveFactory<TLabel> Create<TLabel>(Interpolator interpolator, Extrapolator leftExtrapolator, Extrapolator rightExtrapolator)
            {
                return new CurveFactory<TLabel>(interpolator, leftExtrapolator, rightExtrapolator);
            }

            private class CurveFactory<TLabel> : IGridPointCurveFactory<TLabel>
            {
                private readonly Interpolator m_Interpolator;
                private readonly Extrapolator m_LeftExtrapolator;
                private readonly Extrapolator m_RightExtrapolator;

                internal CurveFactory(Interpolator interpolator, Extrapolator leftExtrapolator, Extrapolator rightExtrapolator)
                {
                    m_Interpolator = interpolator;
                    m_LeftExtrapolator = leftExtrapolator;
                    m_RightExtrapolator = rightExtrapolator;
                }

                public IGridPointCurve<TLabel> Create()
                {
                    return new ShiftableGridPointCurve<TLabel>(m_Interpolator.CurveFitting.GetDeepWrapperCopy(),
                        GetCopy(m_LeftExtrapolator, eCurveOneSideBuilderDirection.ToMinusInfinity),
                        GetCopy(m_RightExtrapolator, eCurveOneSideBuilderDirection.ToPlusInfinity));
                }

                private static ICurveOneSideBuilder GetCopy(Extrapolator extrapolator, eCurveOneSideBuilderDirection direction)
                {
                    if (extrapolator.CurveOneSideBuilder == null)
                        return null;
                    ICurveOneSideBuilder copy = extrapolator.CurveOneSideBuilder.GetDeepWrapperCopy();
                    copy.BuildingDirection = direction;
                    return copy;
                }
            }
        }

        /// <summary>
        /// Base of parametric curves that are fitted to all grid points at once.
        /// </summary>
        public abstract class Parametrization
        {
            protected Parametrization(int minimalRequiredNumberOfGridPoints, FittingQuality fittingQuality)
                : this(null, minimalRequiredNumberOfGridPoints, fittingQuality)
            {
            }

            /// <summary>
            /// The annotation is the name; without one the class name is.
            /// </summary>
            protected Parametrization(string annotation, int minimalRequiredNumberOfGridPoints, FittingQuality fittingQuality)
            {
                Name = new IdentifierString(string.IsNullOrEmpty(annotation) ? GetType().Name : annotation);
                MinimalRequiredNumberOfGridPoints = minimalRequiredNumberOfGridPoints;
                FittingQuality = fittingQuality;
            }

            public IdentifierString Name { get; private set; }

            public int MinimalRequiredNumberOfGridPoints { get; private set; }

            public FittingQuality FittingQuality { get; private set; }

            /// <summary>
            /// How many grid points to the left of the given one a change of it influences.
            /// </summary>
            public abstract int GetLeftLocalnessLevel(int gridPointCount, int gridPointIndex);
        }
    }
}
