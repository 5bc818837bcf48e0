/*
 * Supplies yield-curve bootstrap traits that hold the curve as discount factors. The curve is
 * either an exact grid-point curve filled one instrument at a time, or a parametric curve fitted
 * to all instruments at once. A traits object is built from an interpolator/extrapolator pair or
 * from a discount-factor parametrisation, and its constructor stores a delegate that
 * Create(referenceDate, currency) calls to build a new ExactCurve or ParametricCurve. Both curve
 * types keep discount factors P(t) internally, convert them to zero rates as -ln(P(t))/t and to
 * instantaneous forward rates as -P'(t)/P(t).
 */
using System;

using Dalvelix.MathLibrary;
using Dalvelix.MathLibrary.GridPointCurves;
using Dalvelix.BasicComponents;
using Dalvelix.BasicComponents.Containers;
using Dalvelix.BasicComponents.Logging;
using Dalvelix.BasicComponents.Utilities;
using Dalvelix.Finance.MarketData.YieldCurves.Instruments;

namespace Dalvelix.Finance.MarketData.YieldCurves
{
	class DiscountBootstrapTraits : BootstrapTraits
	{
		private IdentifierString m_Name;
		/// <summary>
		/// Set by whichever constructor runs; it captures the interpolator/extrapolator or the
		/// parametrisation, so every Create call builds a separate curve with the same settings.
		/// </summary>
		private Func<DateTime, Currency, IBootstrapTraits> m_CreateMethod;
		private FittingQuality m_FittingQuality;

		/// <summary>
		/// Discount-factor curve backed by a grid-point curve: each added instrument becomes a grid
		/// point whose value is a zero-coupon bond price.
		/// </summary>
		class ExactCurve : IBootstrapTraits
		{
			private IGridPointCurve<IYieldCurveInstrument> m_GridPointCurve;
			private IDifferentiableRealValuedCurve m_DifferentiableCurveRepresentation;

			private DiscountBootstrapTraits m_Factory;

			internal ExactCurve(DateTime referenceDate, Currency currency, IGridPointCurveFactory<IYieldCurveInstrument> gridPointCurveFactory, DiscountBootstrapTraits discountBootstrapTraits)
			{
				m_Factory = discountBootstrapTraits;

				m_GridPointCurve = gridPointCurveFactory.Create();
				// Null when the grid-point curve cannot supply derivatives; GetForwardRate then
				// throws instead of computing.
				m_DifferentiableCurveRepresentation = m_GridPointCurve as IDifferentiableRealValuedCurve;

				// Anchors the curve before any market instrument is added: a null-quote instrument
				// at time 0.0 with discount factor 1.0, so P(0) = 1.
				m_GridPointCurve.Add(new NullYieldQuote(currency).Create(referenceDate), 0.0, 1.0);

				Currency = currency;
				ReferenceDate = referenceDate;

				Instruments = new YieldCurveInstrumentCollection(m_GridPointCurve.GridPointLabels);
			}

			public bool IsOperable { get { return m_GridPointCurve.IsOperable; } }

			public BootstrapTraits Factory { get { return m_Factory; } }

			public Currency Currency { get; private set; }

			public DateTime ReferenceDate { get; private set; }

			public YieldCurveInstrumentCollection Instruments { get; private set; }

			public System.Collections.Generic.IList<double> GridPointTimes
			{
				get { return m_GridPointCurve.GridPointArguments; }
			}

			public InfoOutputDetailLevel InfoOutputDetailLevel { get { return InfoOutputDetailLevel.Full; } }

			public int Add(IYieldCurveInstrument yieldCurveInstrument, double zeroCouponBondPrice, out bool exactValueAdded)
			{
				// Every price is stored as given, so the value is always reported as exact.
				exactValueAdded = true;

				// The grid coordinate is the raw distance from ReferenceDate to the instrument's
				// maturity, and the price is stored directly as the discount factor.
				return m_GridPointCurve.Add(yieldCurveInstrument, ReferenceDate.GetRawDistanceTo(yieldCurveInstrument.Maturity), zeroCouponBondPrice);
			}

			public void AddRange(System.Collections.Generic.IEnumerable<IYieldCurveInstrument> yieldCurveInstruments)
			{
				throw new NotSupportedException();
			}

			public int GetLeftLocalnessLevel(int gridPointIndex)
			{
				return m_GridPointCurve.GetLeftLocalnessLevel(gridPointIndex);
			}

			public double GetValue(double t)
			{
				return GetZeroRate(t);
			}

            public double GetZCBondValue(double t)
            {
                // Returns the interpolated discount factor itself, without converting it to a
                // rate.
                return m_GridPointCurve.GetValue(t);
            }

			public double GetZeroRate(double t)
			{
				// Near t = 0 the quotient -ln(P)/t becomes 0/0, so any |t| below 1E-8 throws;
				// negative t beyond that bound passes.
				if (Math.Abs(t) < 1E-8)
				{
					throw new ArgumentOutOfRangeException("t", string.Format(Dalvelix.BasicComponents.ExceptionMessages.ArgumentOutOfRangeGreater, "t", 0.0));
				}

				// Example: P(2) = 0.95 gives -ln(0.95)/2 = 0.051293/2 ≈ 0.025647.
				return -Math.Log(m_GridPointCurve.GetValue(t)) / t;
			}

			public double GetForwardRate(double t)
			{
				if (m_DifferentiableCurveRepresentation != null)
				{
					return -m_DifferentiableCurveRepresentation.GetDerivative(t) / m_GridPointCurve.GetValue(t);
				}
				else
					throw new System.InvalidOperationException(string.Format(Dalvelix.BasicComponents.ExceptionMessages.ObjectIsInvalid, "Discount curve (" + m_GridPointCurve.ToString() + ")", "instantaneous forward rate"));
			}

			/// <summary>
			/// Takes a zero rate and stores exp(-t·r), the inverse of GetZeroRate. Example: t = 2,
			/// r = 0.03 gives exp(-0.06) ≈ 0.94176.
			/// </summary>
			public void SetValue(int gridPointIndex, double value)
			{
				m_GridPointCurve.SetValue(gridPointIndex, Math.Exp(-m_GridPointCurve.GridPointArguments[gridPointIndex] * value));
			}

			/// <summary>
			/// The logger stream is not passed on; only the grid-point curve is recomputed.
			/// </summary>
			public void Update(ILoggerStream loggerStream = null)
			{
				m_GridPointCurve.Update();
			}

			public bool TrySetInfoOutputDetailLevel(InfoOutputDetailLevel infoOutputDetailLevel)
			{
				return infoOutputDetailLevel == InfoOutputDetailLevel.Full;
			}

			public void FillInfoOutput(InfoOutput infoOutput, string categoryName = "General")
			{

				m_GridPointCurve.FillInfoOutput(infoOutput, categoryName);
			}
		}

		/// <summary>
		/// Discount-factor curve fitted by a parametrisation; instruments arrive only through
		/// AddRange and take effect after Update.
		/// </summary>
		class ParametricCurve : IBootstrapTraits
		{
			private IYieldCurveDataFitting m_CurveDataFitting;

			/// <summary>
			/// Starts as Different so that the first Update reports changed data to the fitting;
			/// AddRange resets it to Different.
			/// </summary>
			private GridPointCurve.State m_State = GridPointCurve.State.Different;

			private System.Collections.Generic.IList<double> m_Maturities;
			private System.Collections.Generic.IList<IYieldCurveInstrument> m_Instruments;

			private DiscountBootstrapTraits m_Factory;

			internal ParametricCurve(DateTime referenceDate, Currency currency, YieldCurve.Parametrisation.DiscountFactor parametrization, DiscountBootstrapTraits discountBootstrapTraits)
			{
				m_Factory = discountBootstrapTraits;

				m_CurveDataFitting = parametrization.Create(this);

				m_Maturities = new System.Collections.Generic.List<double>();
				m_Instruments = new System.Collections.Generic.List<IYieldCurveInstrument>();

				Currency = currency;
				ReferenceDate = referenceDate;

				// Read-only view over m_Maturities.
				GridPointTimes = new System.Collections.ObjectModel.ReadOnlyCollection<double>(m_Maturities);
				Instruments = new YieldCurveInstrumentCollection(m_Instruments);
			}

			/// <summary>
			/// False until Update has run after the latest AddRange, and also while fewer than two
			/// maturities are held.
			/// </summary>
			public bool IsOperable { get { return (m_State == GridPointCurve.State.Updated) && (m_Maturities.Count >= 2) && m_CurveDataFitting.IsOperable; } }

			public BootstrapTraits Factory { get { return m_Factory; } }

			public Currency Currency { get; private set; }

			public DateTime ReferenceDate { get; private set; }

			public YieldCurveInstrumentCollection Instruments { get; private set; }

			public System.Collections.Generic.IList<double> GridPointTimes { get; private set; }

			public InfoOutputDetailLevel InfoOutputDetailLevel { get { return InfoOutputDetailLevel.Full; } }

			public int Add(IYieldCurveInstrument yieldCurveInstrument, double zeroCouponBondPrice, out bool exactValueAdded)
			{
				throw new NotSupportedException();
			}

			public void AddRange(System.Collections.Generic.IEnumerable<IYieldCurveInstrument> yieldCurveInstruments)
			{
				foreach (IYieldCurveInstrument curveInstrument in yieldCurveInstruments)
				{
					// Maturity is measured from ReferenceDate in the same raw distance that
					// ExactCurve uses.
					double rawMaturity = ReferenceDate.GetRawDistanceTo(curveInstrument.Maturity);

					// The complement of a negative result is the insertion point, which keeps both
					// lists in the same ascending order. Example: maturities [1, 5] and a new 3
					// give ~1, so 3 is inserted at index 1. An equal maturity is inserted at the
					// matching index.
					int index = m_Maturities.BinarySearch(rawMaturity);

					if (index < 0)
					{
						index = ~index;
					}

					m_Instruments.Insert(index, curveInstrument);
					m_Maturities.Insert(index, rawMaturity);
				}

				m_State = GridPointCurve.State.Different;
			}

			public int GetLeftLocalnessLevel(int gridPointIndex)
			{
				// The localness level comes from the parametrisation's factory for the current
				// number of grid points, not from a stored curve.
				return m_CurveDataFitting.Factory.GetLeftLocalnessLevel(m_CurveDataFitting.GridPointCount, gridPointIndex);
			}

			public double GetValue(double t)
			{
				return GetZeroRate(t);
			}

            public double GetZCBondValue(double t)
            {
                 return m_CurveDataFitting.GetValue(t);
            }

			public double GetZeroRate(double t)
			{
				if (Math.Abs(t) < 1E-8)
				{
					throw new ArgumentOutOfRangeException("t", string.Format(Dalvelix.BasicComponents.ExceptionMessages.ArgumentOutOfRangeGreater, "t", 0.0));
				}

				return -Math.Log(m_CurveDataFitting.GetValue(t)) / t;
			}

			public double GetForwardRate(double t)
			{
				// Unlike ExactCurve, the fitting always supplies a derivative, so no null check is
				// needed.
				return -m_CurveDataFitting.GetDerivative(t) / m_CurveDataFitting.GetValue(t);
			}

			public void SetValue(int gridPointIndex, double value)
			{
				// Values come from the fit, so single grid points cannot be set.
				throw new System.InvalidOperationException();
			}

			public void Update(ILoggerStream loggerStream = null)
			{
				// The stored state tells the fitting whether the data changed since the last fit;
				// afterwards the state is Updated until the next AddRange.
				m_CurveDataFitting.Update(m_Maturities.Count, m_Maturities, m_Instruments, m_State, 0, 0, 1, 1);

				m_State = GridPointCurve.State.Updated;
			}

			public bool TrySetInfoOutputDetailLevel(InfoOutputDetailLevel infoOutputDetailLevel)
			{
				return infoOutputDetailLevel == InfoOutputDetailLevel.Full;
			}

			public void FillInfoOutput(InfoOutput infoOutput, string categoryName = "General")
			{

				m_CurveDataFitting.FillInfoOutput(infoOutput, categoryName);
			}
		}

		protected internal DiscountBootstrapTraits(GridPointCurve.Interpolator interpolator, GridPointCurve.Extrapolator extrapolator) : base(String.Empty)
		{
			if(interpolator == null)
			{
				throw new ArgumentNullException("interpolator");
			}
			if(extrapolator == null)
			{
				throw new ArgumentNullException("extrapolator");
			}

			// The name joins the interpolator and extrapolator names and is used as both the short
			// and the long name.
			m_Name = new IdentifierString(string.Format("Discount factor representation: {0}; {1}", interpolator.Name, extrapolator.Name));

			m_FittingQuality = interpolator.FittingQuality;

			m_CreateMethod = new Func<DateTime, Currency, IBootstrapTraits>(
				delegate(DateTime referenceDate, Currency currency)
				{
					// Currency is checked on each Create call, not when the traits object is
					// built.
					if(currency == null)
					{
						throw new ArgumentNullException("currency");
					}

					// A new grid-point factory is built on every call, so curves share no grid
					// state; the caller's extrapolator is paired with
					// GridPointCurve.Extrapolator.None.First.
					IGridPointCurveFactory<IYieldCurveInstrument> gpcFactory = GridPointCurve.Factory.Create<IYieldCurveInstrument>(
						interpolator,
						GridPointCurve.Extrapolator.None.First,
						extrapolator);

				     return new ExactCurve(referenceDate, currency, gpcFactory, this);
				});
		}

		protected internal DiscountBootstrapTraits(YieldCurve.Parametrisation.DiscountFactor parametrization) : base(String.Empty)
		{
			if(parametrization == null)
			{
				throw new ArgumentNullException("parametrization");
			}

			// Fitting quality and name are taken from the parametrisation; the same
			// parametrisation instance is passed to every ParametricCurve this traits object
			// creates.
			m_FittingQuality = parametrization.FittingQuality;
			m_Name = new IdentifierString(string.Format("Discount factor representation: {0}", parametrization.Name));

			m_CreateMethod = new Func<DateTime, Currency, IBootstrapTraits>(
				delegate(DateTime referenceDate, Currency currency)
				{
					if(currency == null)
					{
						throw new ArgumentNullException("currency");
					}

					return new ParametricCurve(referenceDate, currency, parametrization, this);
				});
		}

		public override InfoOutputDetailLevel InfoOutputDetailLevel { get { return InfoOutputDetailLevel.Full; } }

		public override bool TrySetInfoOutputDetailLevel(InfoOutputDetailLevel infoOutputDetailLevel)
		{
			return infoOutputDetailLevel == InfoOutputDetailLevel.Full;
		}

		public override void FillInfoOutput(InfoOutput infoOutput, string categoryName = "General")
		{
			// Writes only the name and the fixed mode "Discount factor", not the curve data.
			InfoOutputPackage package = infoOutput.AcquirePackage(categoryName);

			package.Add("Name", m_Name.String);
			package.Add("Mode", "Discount factor");
		}

		/// <summary>
		/// Throws ArgumentNullException on a null currency, raised by the stored delegate.
		/// </summary>
		public override IBootstrapTraits Create(System.DateTime referenceDate, Currency currency)
		{
			return m_CreateMethod(referenceDate, currency);
		}

		protected override IdentifierString GetLongName()
		{
			return m_Name;
		}

		protected override IdentifierString GetName()
		{
			return m_Name;
		}

		protected override FittingQuality GetFittingQuality()
		{
			return m_FittingQuality;
		}

		/// <summary>
		/// Null interpolator or extrapolator throws ArgumentNullException from the constructor.
		/// </summary>
		public static BootstrapTraits Create(GridPointCurve.Interpolator interpolator, GridPointCurve.Extrapolator extrapolator)
		{
			return new DiscountBootstrapTraits(interpolator, extrapolator);
		}

		public static BootstrapTraits Create(YieldCurve.Parametrisation.DiscountFactor parametrization)
		{
			return new DiscountBootstrapTraits(parametrization);
		}
	}
}
