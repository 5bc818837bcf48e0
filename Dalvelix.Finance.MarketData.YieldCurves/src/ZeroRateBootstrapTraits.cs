using System;

using Dalvelix.MathLibrary;
using Dalvelix.MathLibrary.GridPointCurves;

namespace Dalvelix.Finance.MarketData.YieldCurves
{
	/// <summary>
	/// Bootstrap traits that hold the curve as continuously compounded zero rates r(t), so the
	/// zero-coupon bond value is exp(-t r(t)) and the forward rate r(t) + t r'(t). An added price
	/// is met exactly.
	/// </summary>
	class ZeroRateBootstrapTraits : RateBootstrapTraits
	{
		protected internal ZeroRateBootstrapTraits(GridPointCurve.Interpolator interpolator, GridPointCurve.Extrapolator extrapolator) : base("Zero rate", true, interpolator, extrapolator)
		{
		}

		protected internal ZeroRateBootstrapTraits(YieldCurve.Parametrisation.ZeroRate parametrization)
			: base("Zero rate", parametrization, bootstrapTraits => parametrization.Create(bootstrapTraits))
		{
		}

		protected override double GetZCBondValue(IRealValuedCurve rates, double t)
		{
			return Math.Exp(-t * rates.GetValue(t));
		}

		protected override double GetZeroRate(IRealValuedCurve rates, double t)
		{
			return rates.GetValue(t);
		}

		protected override double GetForwardRate(IRealValuedCurve rates, double t)
		{
			var differentiableRates = rates as IDifferentiableRealValuedCurve;
			if (differentiableRates == null)
				throw new System.InvalidOperationException(string.Format(Dalvelix.BasicComponents.ExceptionMessages.ObjectIsInvalid, "Zero rate curve (" + rates.ToString() + ")", "instantaneous forward rate"));
			// f(t) = d/dt (t r(t)) = r(t) + t r'(t).
			return rates.GetValue(t) + t * differentiableRates.GetDerivative(t);
		}

		public static BootstrapTraits Create(GridPointCurve.Interpolator interpolator, GridPointCurve.Extrapolator extrapolator)
		{
			return new ZeroRateBootstrapTraits(interpolator, extrapolator);
		}

		public static BootstrapTraits Create(YieldCurve.Parametrisation.ZeroRate parametrization)
		{
			return new ZeroRateBootstrapTraits(parametrization);
		}
	}
}
