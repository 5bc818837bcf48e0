namespace Dalvelix.MathLibrary.Curves.GridPointCurves
{
    /// <summary>
    /// Long names of the curve types.
    /// </summary>
    public static class CurveTypeNames
    {
        public const string CubicSplineInterpolation = "Cubic spline interpolation";

        public const string ConstantExtrapolation = "Constant extrapolation";
    }
}
