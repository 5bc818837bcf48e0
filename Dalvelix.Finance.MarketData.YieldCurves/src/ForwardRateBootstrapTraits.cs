using System;

using Dalvelix.MathLibrary;
using Dalvelix.MathLibrary.GridPointCurves;

namespace Dalvelix.Finance.MarketData.YieldCurves
{
	/// <summary>
	/// Bootstrap traits that hold the curve as instantaneous forward rates f(t), so the
	/// zero-coupon bond value is exp(-integral of f from 0 to t) and the zero rate that integral
	/// over t. An added price P at t is stored as -ln(P)/t, the mean of f up to t, so it is met
	/// only where f is flat up to t.
	/// </summary>
	class ForwardRateBootstrapTraits : RateBootstrapTraits
	{
		protected internal ForwardRateBootstrapTraits(GridPointCurve.Interpolator interpolator, GridPointCurve.Extrapolator extrapolator) : base("Forward rate", false, interpolator, extrapolator)
		{
		}

		protected internal ForwardRateBootstrapTraits(YieldCurve.Parametrisation.ForwardRate parametrization)
			: base("Forward rate", parametrization, bootstrapTraits => parametrization.Create(bootstrapTraits))
		{
		}

		protected override double GetZCBondValue(IRealValuedCurve rates, double t)
		{
			return Math.Exp(-rates.GetIntegral(0.0, t));
		}

		protected override double GetZeroRate(IRealValuedCurve rates, double t)
		{
			// The zero rate divides by t, so times within 1E-8 of zero are rejected.
			if (Math.Abs(t) < 1E-8)
			{
				throw new ArgumentOutOfRangeException("t", string.Format(Dalvelix.BasicComponents.ExceptionMessages.ArgumentOutOfRangeGreater, "t", 0.0));
			}

			return rates.GetIntegral(0.0, t) / t;
		}

		protected override double GetForwardRate(IRealValuedCurve rates, double t)
		{
			return rates.GetValue(t);
		}

		public static BootstrapTraits Create(GridPointCurve.Interpolator interpolator, GridPointCurve.Extrapolator extrapolator)
		{
			return new ForwardRateBootstrapTraits(interpolator, extrapolator);
		}

		public static BootstrapTraits Create(YieldCurve.Parametrisation.ForwardRate parametrization)
		{
			return new ForwardRateBootstrapTraits(parametrization);
		}
	}
}
