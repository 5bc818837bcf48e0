namespace Dalvelix.MathLibrary
{
    /// <summary>
    /// A real-valued curve on the interval from LowerBound to UpperBound.
    /// </summary>
    public interface IRealValuedCurve
    {
        double LowerBound { get; }

        double UpperBound { get; }

        double GetValue(double pointToEvaluate);

        double GetIntegral(double lowerBound, double upperBound);
    }

    /// <summary>
    /// A real-valued curve with a first derivative.
    /// </summary>
    public interface IDifferentiableRealValuedCurve : IRealValuedCurve
    {
        double GetDerivative(double pointToEvaluate);
    }
}
