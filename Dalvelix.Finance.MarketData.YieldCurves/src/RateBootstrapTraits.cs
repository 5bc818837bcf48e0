/*
 * Holds a yield curve as rates and builds, through Create, one of two nested curve kinds; which
 * one depends on the constructor that was used. An ExactCurve stores each added zero-coupon price
 * as the rate -ln(P)/t on an interpolated grid. A ParametricCurve collects instruments and refits
 * a data-fitting model on Update. Both keep a reference back to this object and route bond value,
 * zero rate and forward rate queries to its abstract conversions, passing their rate curve.
 * Instruments enter an exact curve one at a time through Add and a parametric curve in bulk
 * through AddRange; the other entry point throws.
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
	/// <summary>
	/// Base of the bootstrap traits that hold the curve as rates: zero rates or forward rates.
	/// Grid values are -ln(P)/t of the instruments' prices P, there is no anchor point, and the
	/// caller's extrapolator extends the curve on both sides. Subclasses say how the rate curve
	/// gives zero-coupon bond values, zero rates and forward rates.
	/// </summary>
	abstract class RateBootstrapTraits : BootstrapTraits
	{
		/// <summary>
		/// The rate kind's name, shown in the curve name and under "Mode" in the info output.
		/// </summary>
		private string m_Mode;
		/// <summary>
		/// ExactCurve.Add reports this for every price; the parametric constructor never sets it,
		/// so it stays false there.
		/// </summary>
		private bool m_ExactValueAdded;
		private IdentifierString m_Name;
		/// <summary>
		/// Set by whichever constructor ran; decides whether Create yields an ExactCurve or a
		/// ParametricCurve.
		/// </summary>
		private Func<DateTime, Currency, IBootstrapTraits> m_CreateMethod;
		private FittingQuality m_FittingQuality;

		/// <summary>
		/// Fit through grid points; each grid value is -ln(P)/t of an instrument's price P.
		/// </summary>
		class ExactCurve : IBootstrapTraits
		{
			/// <summary>
			/// Grid values are rates, not prices, and the labels are the instruments.
			/// </summary>
			private IGridPointCurve<IYieldCurveInstrument> m_GridPointCurve;

			private RateBootstrapTraits m_Factory;

			internal ExactCurve(DateTime referenceDate, Currency currency, IGridPointCurveFactory<IYieldCurveInstrument> gridPointCurveFactory, RateBootstrapTraits rateBootstrapTraits)
			{
				m_Factory = rateBootstrapTraits;

				m_GridPointCurve = gridPointCurveFactory.Create();

				Currency = currency;
				ReferenceDate = referenceDate;
				// Built from the grid point curve's labels rather than a separate list, so
				// instruments and grid points come from one source.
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
				// The flag comes from the traits, not from this price, so it is the same for every
				// addition.
				exactValueAdded = m_Factory.m_ExactValueAdded;

				// Distance from the reference date to maturity. For example, P = 0.96 at t = 1
				// stores -ln(0.96)/1 ≈ 0.040822. A maturity on the reference date gives t = 0 and
				// a non-finite value.
				double t = ReferenceDate.GetRawDistanceTo(yieldCurveInstrument.Maturity);
				// Returns the grid index where the point was inserted, the index SetValue takes.
				return m_GridPointCurve.Add(yieldCurveInstrument, t, -Math.Log(zeroCouponBondPrice) / t);
			}

			public void AddRange(System.Collections.Generic.IEnumerable<IYieldCurveInstrument> yieldCurveInstruments)
			{
				// Exact curves take instruments only through Add, because each one needs its own
				// price.
				throw new NotSupportedException();
			}

			public int GetLeftLocalnessLevel(int gridPointIndex)
			{
				return m_GridPointCurve.GetLeftLocalnessLevel(gridPointIndex);
			}

			public double GetValue(double t)
			{
				// The curve's value is its zero rate, whatever rate kind is stored.
				return GetZeroRate(t);
			}

			public double GetZCBondValue(double t)
			{
				return m_Factory.GetZCBondValue(m_GridPointCurve, t);
			}

			public double GetZeroRate(double t)
			{
				return m_Factory.GetZeroRate(m_GridPointCurve, t);
			}

			public double GetForwardRate(double t)
			{
				return m_Factory.GetForwardRate(m_GridPointCurve, t);
			}

			public void SetValue(int gridPointIndex, double value)
			{
				// The value is a rate, in the same -ln(P)/t terms that Add stores.
				m_GridPointCurve.SetValue(gridPointIndex, value);
			}

			public void Update(ILoggerStream loggerStream = null)
			{
				m_GridPointCurve.Update();
			}

			public bool TrySetInfoOutputDetailLevel(InfoOutputDetailLevel infoOutputDetailLevel)
			{
				// Only the full detail level is accepted; any other returns false and changes
				// nothing.
				return infoOutputDetailLevel == InfoOutputDetailLevel.Full;
			}

			public void FillInfoOutput(InfoOutput infoOutput, string categoryName = "General")
			{
				m_GridPointCurve.FillInfoOutput(infoOutput, categoryName);
			}
		}

		/// <summary>
		/// Fits a parametric rate model to all instruments at once. Instruments are kept
		/// sorted by raw maturity, and the model is refitted on Update.
		/// </summary>
		class ParametricCurve : IBootstrapTraits
		{
			/// <summary>
			/// Created by the traits' delegate with this curve as argument; it fits rates to all
			/// instruments at once.
			/// </summary>
			private IYieldCurveDataFitting m_CurveDataFitting;
			/// <summary>
			/// Starts as Different and returns to Different on every AddRange. Update passes it to
			/// the fitting and then sets Updated.
			/// </summary>
			private GridPointCurve.State m_State = GridPointCurve.State.Different;

			/// <summary>
			/// Parallel to m_Instruments and kept in ascending raw maturity, so index i of both
			/// lists is the same instrument.
			/// </summary>
			private System.Collections.Generic.IList<double> m_Maturities;
			private System.Collections.Generic.IList<IYieldCurveInstrument> m_Instruments;

			private RateBootstrapTraits m_Factory;

			internal ParametricCurve(DateTime referenceDate, Currency currency, Func<IBootstrapTraits, IYieldCurveDataFitting> createCurveDataFitting, RateBootstrapTraits rateBootstrapTraits)
			{
				m_Factory = rateBootstrapTraits;

				m_CurveDataFitting = createCurveDataFitting(this);

				m_Maturities = new System.Collections.Generic.List<double>();
				m_Instruments = new System.Collections.Generic.List<IYieldCurveInstrument>();

				Currency = currency;
				ReferenceDate = referenceDate;

				// A read-only view over m_Maturities, so later AddRange calls show through it.
				GridPointTimes = new System.Collections.ObjectModel.ReadOnlyCollection<double>(m_Maturities);
				Instruments = new YieldCurveInstrumentCollection(m_Instruments);
			}

			/// <summary>
			/// All three are needed: a fit after the last AddRange, at least two maturities, and an
			/// operable fitting.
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
				// Parametric curves are filled in bulk through AddRange; a single priced addition
				// is refused.
				throw new NotSupportedException();
			}

			public void AddRange(System.Collections.Generic.IEnumerable<IYieldCurveInstrument> yieldCurveInstruments)
			{
				foreach (IYieldCurveInstrument curveInstrument in yieldCurveInstruments)
				{
					double rawMaturity = ReferenceDate.GetRawDistanceTo(curveInstrument.Maturity);
					// Binary search needs m_Maturities sorted, and each insertion keeps it so.
					// With maturities [1, 3], a new 2 gives ~1 = -2, which is flipped back to 1,
					// so both lists insert at 1 and become [1, 2, 3]. An equal maturity returns an
					// existing index and is inserted beside it.
					int index = m_Maturities.BinarySearch(rawMaturity);
					if (index < 0)
					{
						index = ~index;
					}
					m_Instruments.Insert(index, curveInstrument);
					m_Maturities.Insert(index, rawMaturity);
				}
				// Any call, even with an empty sequence, marks the fit as out of date.
				m_State = GridPointCurve.State.Different;
			}

			public int GetLeftLocalnessLevel(int gridPointIndex)
			{
				// The localness comes from the fitting's factory, given the fitted grid point
				// count rather than the maturity list.
				return m_CurveDataFitting.Factory.GetLeftLocalnessLevel(m_CurveDataFitting.GridPointCount, gridPointIndex);
			}

			public double GetValue(double t)
			{
				return GetZeroRate(t);
			}

			public double GetZCBondValue(double t)
			{
				return m_Factory.GetZCBondValue(m_CurveDataFitting, t);
			}

			public double GetZeroRate(double t)
			{
				return m_Factory.GetZeroRate(m_CurveDataFitting, t);
			}

			public double GetForwardRate(double t)
			{
				return m_Factory.GetForwardRate(m_CurveDataFitting, t);
			}

			public void SetValue(int gridPointIndex, double value)
			{
				// A fitted model has no grid values that could be set one by one.
				throw new System.InvalidOperationException();
			}

			public void Update(ILoggerStream loggerStream = null)
			{
				// The state passed is the one from before this call, so the fitting sees whether
				// instruments were added since the last fit.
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

		/// <summary>
		/// mode names the rates ("Zero rate", "Forward rate"); exactValueAdded tells whether the
		/// curve meets an added price exactly.
		/// </summary>
		protected RateBootstrapTraits(string mode, bool exactValueAdded, GridPointCurve.Interpolator interpolator, GridPointCurve.Extrapolator extrapolator) : base(String.Empty)
		{
			// Checked at construction, so a missing interpolator or extrapolator fails before any
			// curve is created.
			if(interpolator == null)
			{
				throw new ArgumentNullException("interpolator");
			}
			if(extrapolator == null)
			{
				throw new ArgumentNullException("extrapolator");
			}

			m_Mode = mode;
			m_ExactValueAdded = exactValueAdded;
			// Name and long name share this text. Mode "Zero rate" with interpolator name A and
			// extrapolator name B gives "Zero rate representation: A; B".
			m_Name = new IdentifierString(string.Format("{0} representation: {1}; {2}", mode, interpolator.Name, extrapolator.Name));
			m_FittingQuality = interpolator.FittingQuality;

			m_CreateMethod = new Func<DateTime, Currency, IBootstrapTraits>(
				delegate(DateTime referenceDate, Currency currency)
				{
					// Currency is checked only when a curve is created; the reference date is not
					// checked.
					if(currency == null)
					{
						throw new ArgumentNullException("currency");
					}

					// Each call builds a new grid point curve factory for its new ExactCurve.
					IGridPointCurveFactory<IYieldCurveInstrument> gpcFactory = GridPointCurve.Factory.Create<IYieldCurveInstrument>(interpolator, extrapolator, extrapolator);
					// Passing this lets the curve call back for the rate conversions and the
					// exact-value flag.
					return new ExactCurve(referenceDate, currency, gpcFactory, this);
				});
		}

		/// <summary>
		/// createCurveDataFitting is the parametrization's Create.
		/// </summary>
		protected RateBootstrapTraits(string mode, GridPointCurve.Parametrization parametrization, Func<IBootstrapTraits, IYieldCurveDataFitting> createCurveDataFitting) : base(String.Empty)
		{
			if(parametrization == null)
			{
				throw new ArgumentNullException("parametrization");
			}

			// There is no interpolator or extrapolator here, so the name has no "; " part:
			// parametrization name P gives "Forward rate representation: P".
			m_FittingQuality = parametrization.FittingQuality;
			m_Mode = mode;
			m_Name = new IdentifierString(string.Format("{0} representation: {1}", mode, parametrization.Name));

			m_CreateMethod = new Func<DateTime, Currency, IBootstrapTraits>(
				delegate(DateTime referenceDate, Currency currency)
				{
					if(currency == null)
					{
						throw new ArgumentNullException("currency");
					}

					// createCurveDataFitting runs inside the ParametricCurve constructor, once per
					// created curve.
					return new ParametricCurve(referenceDate, currency, createCurveDataFitting, this);
				});
		}

		public override InfoOutputDetailLevel InfoOutputDetailLevel { get { return InfoOutputDetailLevel.Full; } }

		public override bool TrySetInfoOutputDetailLevel(InfoOutputDetailLevel infoOutputDetailLevel)
		{
			return infoOutputDetailLevel == InfoOutputDetailLevel.Full;
		}

		public override void FillInfoOutput(InfoOutput infoOutput, string categoryName = "General")
		{
			// Writes Name and Mode into the named category.
			InfoOutputPackage package = infoOutput.AcquirePackage(categoryName);

			package.Add("Name", m_Name.String);
			package.Add("Mode", m_Mode);
		}

		public override IBootstrapTraits Create(System.DateTime referenceDate, Currency currency)
		{
			// Either delegate throws ArgumentNullException for a null currency.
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
		/// These conversions receive either the grid point curve or the fitted model as
		/// IRealValuedCurve, and must read its values as the rate kind named by mode.
		/// </summary>
		protected abstract double GetZCBondValue(IRealValuedCurve rates, double t);

		protected abstract double GetZeroRate(IRealValuedCurve rates, double t);

		protected abstract double GetForwardRate(IRealValuedCurve rates, double t);
	}
}
