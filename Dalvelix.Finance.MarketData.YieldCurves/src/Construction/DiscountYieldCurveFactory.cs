namespace Dalvelix.Finance.MarketData.YieldCurves.Construction
{
    /// <summary>
    /// Construction of 'discount factor'-specific curves; one shared instance is
    /// <see cref="YieldCurve.Discounting"/>.
    /// </summary>
    public class DiscountYieldCurveFactory
    {
    }

    /// <summary>
    /// Construction of 'forward rate'-specific curves; one shared instance is
    /// <see cref="YieldCurve.Forward"/>.
    /// </summary>
    public class ForwardYieldCurveFactory
    {
    }
}
