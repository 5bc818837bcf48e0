using System;
using System.Collections.Generic;
using Dalvelix.BasicComponents;
using Dalvelix.BasicComponents.Logging;
using Dalvelix.Finance.MarketData.YieldCurves.Instruments;

namespace Dalvelix.Finance.MarketData.YieldCurves
{
    /// <summary>
    /// A yield curve of one currency from its reference date on, built from instruments; times t
    /// are year fractions from the reference date.
    /// </summary>
    public interface IBootstrapTraits : IOperable
    {
        BootstrapTraits Factory { get; }

        Currency Currency { get; }

        DateTime ReferenceDate { get; }

        YieldCurveInstrumentCollection Instruments { get; }

        IList<double> GridPointTimes { get; }

        InfoOutputDetailLevel InfoOutputDetailLevel { get; }

        /// <summary>
        /// Adds an instrument with its zero-coupon bond price and returns its grid point index;
        /// exactValueAdded tells whether the curve meets the price exactly.
        /// </summary>
        int Add(IYieldCurveInstrument yieldCurveInstrument, double zeroCouponBondPrice, out bool exactValueAdded);

        void AddRange(IEnumerable<IYieldCurveInstrument> yieldCurveInstruments);

        int GetLeftLocalnessLevel(int gridPointIndex);

        double GetValue(double t);

        double GetZCBondValue(double t);

        double GetZeroRate(double t);

        double GetForwardRate(double t);

        void SetValue(int gridPointIndex, double value);

        void Update(ILoggerStream loggerStream = null);

        bool TrySetInfoOutputDetailLevel(InfoOutputDetailLevel infoOutputDetailLevel);

        void FillInfoOutput(InfoOutput infoOutput, string categoryName = "General");
    }
}
