using System;

namespace Dalvelix.Finance.MarketData.YieldCurves.Instruments
{
    /// <summary>
    /// An instrument that a yield curve is built from.
    /// </summary>
    public interface IYieldCurveInstrument
    {
        DateTime Maturity { get; }
    }
}
