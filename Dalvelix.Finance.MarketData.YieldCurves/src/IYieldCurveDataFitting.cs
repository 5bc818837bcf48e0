using System.Collections.Generic;
using Dalvelix.BasicComponents;
using Dalvelix.Finance.MarketData.YieldCurves.Instruments;
using Dalvelix.MathLibrary;
using Dalvelix.MathLibrary.GridPointCurves;

namespace Dalvelix.Finance.MarketData.YieldCurves
{
    /// <summary>
    /// A parametric curve fitted to all instruments of a yield curve at once; its values are the
    /// quantity of its parametrisation (discount factors, zero rates or forward rates).
    /// </summary>
    public interface IYieldCurveDataFitting : IDifferentiableRealValuedCurve, IOperable
    {
        GridPointCurve.Parametrization Factory { get; }

        int GridPointCount { get; }

        /// <summary>
        /// Fits the curve to the instruments and their maturities (ascending); state tells whether
        /// they changed since the last fit. The curve's reference point is handed on as well: time
        /// 0, rate 0, discount factor 1 and note value 1.
        /// </summary>
        void Update(int gridPointCount, IList<double> maturities, IList<IYieldCurveInstrument> instruments, GridPointCurve.State state,
            double referenceTime, double referenceRate, double referenceDiscountFactor, double referenceNoteValue);

        void FillInfoOutput(InfoOutput infoOutput, string categoryName);
    }
}
