using System.Collections.Generic;
using System.Collections.ObjectModel;
using Dalvelix.Finance.MarketData.YieldCurves.Instruments;

namespace Dalvelix.Finance.MarketData.YieldCurves
{
    /// <summary>
    /// A read-only view of the instruments of a curve; it follows the list it is given.
    /// </summary>
    public class YieldCurveInstrumentCollection : ReadOnlyCollection<IYieldCurveInstrument>
    {
        public YieldCurveInstrumentCollection(IList<IYieldCurveInstrument> instruments) : base(instruments)
        {
        }
    }
}
