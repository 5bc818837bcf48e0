using System;

namespace Dalvelix.Finance.MarketData.YieldCurves.Instruments
{
    /// <summary>
    /// Makes instruments that carry no quote, only a maturity, such as the anchor point of a curve
    /// at its reference date.
    /// </summary>
    public class NullYieldQuote
    {
        public NullYieldQuote(Currency currency)
        {
            Currency = currency;
        }

        public Currency Currency { get; private set; }

        public IYieldCurveInstrument Create(DateTime maturity)
        {
            return new Instrument(maturity);
        }

        private class Instrument : IYieldCurveInstrument
        {
            internal Instrument(DateTime maturity)
            {
                Maturity = maturity;
            }

            public DateTime Maturity { get; private set; }
        }
    }
}
