using System;

using Dalvelix.MathLibrary.GridPointCurves;

namespace Dalvelix.Finance.MarketData.YieldCurves
{
	/// <summary>
	/// Static class for representation of yield curve.<br/>
	/// Contains <see cref="Representation"/>.<br/>
	/// Contains <see cref="Parametrisation"/>.
	/// </summary>
	public static class YieldCurve
	{
		/// <summary>
		/// <see cref="Construction.DiscountYieldCurveFactory"/> for construction of 'discount factor'-specific curve.
		/// </summary>
		public static readonly Construction.DiscountYieldCurveFactory Discounting;
		/// <summary>
		/// <see cref="Construction.ForwardYieldCurveFactory"/> for construction of 'forward rate'-specific curve.
		/// </summary>
		public static readonly Construction.ForwardYieldCurveFactory Forward;

		/// <summary>
		/// Runs once before YieldCurve is first used, so Discounting and Forward are single shared
		/// instances for the whole application domain.
		/// </summary>
		static YieldCurve()
		{
			Discounting = new Construction.DiscountYieldCurveFactory();
			Forward = new Construction.ForwardYieldCurveFactory();
		}

		/// <summary>
		/// Static class for creation of general <see cref="BootstrapTraits"/><br/>
		/// for discount factor, zero rate and forward rate representation.
		/// </summary>
		public static class Representation
		{
			/// <summary>
			/// Mode of representation.
			/// </summary>
			public enum Mode
			{
				/// <summary>
				/// Curve is represented by discount factors.
				/// </summary>
				DiscountFactor,
				/// <summary>
				/// Curve is represented by zero rates.
				/// </summary>
				ZeroRate,
				/// <summary>
				/// Curve is represented by forward rates.
				/// </summary>
				ForwardRate
			}

			/// <summary>
			/// Creates <see cref="BootstrapTraits"/> as a general yield curve interpolation/representation object.
			/// </summary>
			/// <param name="interpolator"><see cref="GridPointCurve.Interpolator"/></param>
			/// <param name="extrapolator"><see cref="GridPointCurve.Extrapolator"/></param>
			/// <param name="mode"><see cref="Mode"/></param>
			/// <returns><see cref="BootstrapTraits"/></returns>
			public static BootstrapTraits Create(GridPointCurve.Interpolator interpolator, GridPointCurve.Extrapolator extrapolator, Mode mode)
			{
				// Each mode maps to its own traits class. The same interpolator and extrapolator
				// are passed unchanged, so how they are applied depends on the chosen
				// representation.
				switch (mode)
				{
					case Mode.DiscountFactor:
						// Discount factor traits reject a null interpolator or extrapolator with
						// ArgumentNullException. A null currency is only detected later, when the
						// traits create a curve.
						return new DiscountBootstrapTraits(interpolator, extrapolator);
					case Mode.ZeroRate:
						return new ZeroRateBootstrapTraits(interpolator, extrapolator);
					case Mode.ForwardRate:
						return new ForwardRateBootstrapTraits(interpolator, extrapolator);
					default:
						// Reached only for values outside the three named modes, for example an
						// integer cast to Mode.
						throw new NotImplementedException();
				}
			}

			/// <summary>
			/// Creates discount factor <see cref="BootstrapTraits"/>.
			/// </summary>
			/// <param name="parametrisation"><see cref="Parametrisation.DiscountFactor"/></param>
			/// <returns><see cref="BootstrapTraits"/></returns> 
			public static BootstrapTraits Create(Parametrisation.DiscountFactor parametrisation)
			{
				// Discount factor traits built here create a new parametric curve on every Create
				// call. A null parametrisation throws ArgumentNullException.
				return new DiscountBootstrapTraits(parametrisation);
			}

			/// <summary>
			/// Creates zero rate <see cref="BootstrapTraits"/>.
			/// </summary>
			/// <param name="parametrisation"><see cref="Parametrisation.ZeroRate"/></param>
			/// <returns><see cref="BootstrapTraits"/></returns> 
			public static BootstrapTraits Create(Parametrisation.ZeroRate parametrisation)
			{
				return new ZeroRateBootstrapTraits(parametrisation);
			}

			/// <summary>
			/// Creates forward rate <see cref="BootstrapTraits"/>.
			/// </summary>
			/// <param name="parametrisation"><see cref="Parametrisation.ForwardRate"/></param>
			/// <returns><see cref="BootstrapTraits"/></returns> 
			public static BootstrapTraits Create(Parametrisation.ForwardRate parametrisation)
			{
				return new ForwardRateBootstrapTraits(parametrisation);
			}
		}

		/// <summary>
		/// Static class for definition of all available discount factor
		/// <see cref="GridPointCurve.Parametrization"/> that may be used
		/// for yield curve construction by parametric fitting approach.
		/// </summary>
		public static class Parametrisation
		{
			/// <summary>
			/// Complete class for definition of discount factor representations for yield curve parametrisation approach
			/// </summary>
			public abstract class DiscountFactor : GridPointCurve.Parametrization
			{
				/// <summary>
				/// Creates an <see cref="IYieldCurveDataFitting"/> interface.
				/// </summary>
                /// <param name="bootstrapTraits">IBootstrapTraits to be used for reference note value</param>
                /// <returns>IYieldCurveDataFitting</returns>
                public abstract IYieldCurveDataFitting Create(IBootstrapTraits bootstrapTraits);

                /// <summary>
                /// Derived parametrisations must state the minimal number of grid points they need.
                /// Fitting quality defaults to None when not given.
                /// </summary>
                protected DiscountFactor(int minimalRequiredNumberOfGridPoints, FittingQuality fittingQuality = FittingQuality.None) : base(minimalRequiredNumberOfGridPoints, fittingQuality) { }
                /// <summary>
                /// The annotation is passed on to the base parametrization. Grid point requirement
                /// and fitting quality behave as in the constructor above.
                /// </summary>
                protected DiscountFactor(string annotation, int minimalRequiredNumberOfGridPoints, FittingQuality fittingQuality = FittingQuality.None) : base(annotation, minimalRequiredNumberOfGridPoints, fittingQuality) { }
			}

			/// <summary>
			/// Complete class for definition of zero rate representations for yield curve parametrisation approach
			/// </summary>
			public abstract class ZeroRate : GridPointCurve.Parametrization
			{
				/// <summary>
				/// Creates an <see cref="IYieldCurveDataFitting"/> interface.
				/// </summary>
                /// <param name="bootstrapTraits">IBootstrapTraits to be used for reference note value</param>
                /// <returns>IYieldCurveDataFitting</returns>
                public abstract IYieldCurveDataFitting Create(IBootstrapTraits bootstrapTraits);

                /// <summary>
                /// Same constructor contract as the discount factor parametrisation, including the
                /// default fitting quality of None.
                /// </summary>
                protected ZeroRate(int minimalRequiredNumberOfGridPoints, FittingQuality fittingQuality = FittingQuality.None) : base(minimalRequiredNumberOfGridPoints, fittingQuality) { }
                protected ZeroRate(string annotation, int minimalRequiredNumberOfGridPoints, FittingQuality fittingQuality = FittingQuality.None) : base(annotation, minimalRequiredNumberOfGridPoints, fittingQuality) { }
			}

			/// <summary>
			/// Complete class for definition of forward rate representations for yield curve parametrisation approach
			/// </summary>
			public abstract class ForwardRate : GridPointCurve.Parametrization
			{
				/// <summary>
				/// Creates an <see cref="IYieldCurveDataFitting"/> interface.
				/// </summary>
                /// <param name="bootstrapTraits">IBootstrapTraits to be used for reference note value</param>
                /// <returns>IYieldCurveDataFitting</returns>
                public abstract IYieldCurveDataFitting Create(IBootstrapTraits bootstrapTraits);

                /// <summary>
                /// Same constructor contract as the discount factor parametrisation, including the
                /// default fitting quality of None.
                /// </summary>
                protected ForwardRate(int minimalRequiredNumberOfGridPoints, FittingQuality fittingQuality = FittingQuality.None) : base(minimalRequiredNumberOfGridPoints, fittingQuality) { }
                protected ForwardRate(string annotation, int minimalRequiredNumberOfGridPoints, FittingQuality fittingQuality = FittingQuality.None) : base(annotation, minimalRequiredNumberOfGridPoints, fittingQuality) { }
			}
		}
	}
}
