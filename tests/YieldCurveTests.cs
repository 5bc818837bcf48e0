/*
 * Checks grid-point curves that join an interpolation with left and right extrapolations, and
 * yield curves bootstrapped in discount-factor, zero-rate and forward-rate modes. Each mode is
 * tried twice: once with a spline on the grid values and once with a parametric flat fitting.
 * Quotes are placed 365, 730 and 1095 days after a fixed reference date, so they land on times 1,
 * 2 and 3. The expected values are chosen so that the natural spline reproduces a straight line.
 * Each assertion can therefore be checked by hand from the resulting discount factors, zero rates
 * and forward rates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dalvelix.BasicComponents;
using Dalvelix.Finance;
using Dalvelix.Finance.MarketData.YieldCurves;
using Dalvelix.Finance.MarketData.YieldCurves.Instruments;
using Dalvelix.MathLibrary;
using Dalvelix.MathLibrary.Curves.GridPointCurves;
using Dalvelix.MathLibrary.Curves.GridPointCurves.BoundaryConditions;
using Dalvelix.MathLibrary.GridPointCurves;
using Xunit;

namespace Dalvelix.Tests
{
    public class YieldCurveTests
    {
        private static readonly DateTime ReferenceDate = new DateTime(2026, 1, 1);
        private static readonly Currency Euro = new Currency("EUR");

        /// <summary>
        /// Builds a fresh spline for each call, so curves never share interpolation state.
        /// </summary>
        private static GridPointCurve.Interpolator NewSpline()
        {
            var spline = new CurveInterpolationCubicSpline();
            spline.Setup(new BoundaryConditionNatural());
            return new GridPointCurve.Interpolator(spline);
        }

        /// <summary>
        /// One constant-extrapolation instance serves as both the left and the right side in these
        /// tests.
        /// </summary>
        private static readonly GridPointCurve.Extrapolator Constant = new GridPointCurve.Extrapolator(new CurveExtrapolationConstant());

        [Fact]
        public void GridPointCurveJoinsInterpolationAndExtrapolations()
        {
            IGridPointCurve<string> curve = GridPointCurve.Factory.Create<string>(NewSpline(), Constant, Constant).Create();
            // Added out of order: the natural spline of the cubic spline test, through (0,0), (1,1), (2,0), (3,1).
            Assert.Equal(0, curve.Add("c", 2, 0));
            curve.Update();
            // A single grid point is not enough for the curve to become operable.
            Assert.False(curve.IsOperable);
            Assert.Equal(1, curve.Add("d", 3, 1));
            Assert.Equal(0, curve.Add("a", 0, 0));
            Assert.Equal(1, curve.Add("b", 1, 5));
            // Points added since the last Update leave the curve unusable until Update runs again.
            Assert.Throws<NotOperableException>(() => curve.GetValue(1));
            // Index 1 is now "b", so its wrong value 5 is replaced by 1 before Update.
            curve.SetValue(1, 1);
            curve.Update();
            Assert.Equal(new[] { "a", "b", "c", "d" }, curve.GridPointLabels);
            Assert.Equal(0, curve.GetValue(-1), 12);
            Assert.Equal(0.75, curve.GetValue(0.5), 12);
            Assert.Equal(1, curve.GetValue(5), 12);
            Assert.Equal(7.0 / 6, ((IDifferentiableRealValuedCurve)curve).GetDerivative(0.5), 12);
            // Derivatives are available only inside the interpolated range; at 5 the point lies in
            // the extrapolated part.
            Assert.Throws<InvalidOperationException>(() => ((IDifferentiableRealValuedCurve)curve).GetDerivative(5));
            // Left piece 0, core 1.5, right piece 1.
            Assert.Equal(2.5, curve.GetIntegral(-1, 4), 12);
            // The test expects a left localness level of 3 for grid point 3.
            Assert.Equal(3, curve.GetLeftLocalnessLevel(3));

            // With None as the left side, anything left of the first grid point is out of range.
            // Two points make the natural spline a straight line, so 0.5 maps to 0.5.
            IGridPointCurve<string> open = GridPointCurve.Factory.Create<string>(NewSpline(), GridPointCurve.Extrapolator.None.First, Constant).Create();
            open.Add("a", 0, 0);
            open.Add("b", 1, 1);
            open.Update();
            Assert.Equal(0.5, open.GetValue(0.5), 12);
            Assert.Throws<ArgumentOutOfRangeException>(() => open.GetValue(-1));
            Assert.Throws<ArgumentOutOfRangeException>(() => open.GetIntegral(-1, 1));
        }

        /// <summary>
        /// Quote i matures after 365 * (i + 1) days, which the asserted grid times read as i + 1
        /// years. The exact flag is ignored here.
        /// </summary>
        private static IBootstrapTraits NewCurve(BootstrapTraits traits, params double[] prices)
        {
            IBootstrapTraits curve = traits.Create(ReferenceDate, Euro);
            for (int i = 0; i < prices.Length; ++i)
            {
                bool exact;
                curve.Add(new NullYieldQuote(Euro).Create(ReferenceDate.AddDays(365 * (i + 1))), prices[i], out exact);
            }
            curve.Update();
            return curve;
        }

        [Fact]
        public void DiscountFactorCurve()
        {
            BootstrapTraits traits = YieldCurve.Representation.Create(NewSpline(), Constant, YieldCurve.Representation.Mode.DiscountFactor);
            // With the anchor (0, 1) the prices lie on the line P(t) = 1 - 0.04 t, which the natural spline keeps.
            IBootstrapTraits curve = NewCurve(traits, 0.96, 0.92, 0.88);
            Assert.True(curve.IsOperable);
            // In discount-factor mode the grid gains an anchor point at time 0 ahead of the three
            // quotes.
            Assert.Equal(new[] { 0.0, 1, 2, 3 }, curve.GridPointTimes);
            Assert.Equal(0.92, curve.GetZCBondValue(2), 12);
            Assert.Equal(0.94, curve.GetZCBondValue(1.5), 12);
            Assert.Equal(-Math.Log(0.94) / 1.5, curve.GetZeroRate(1.5), 12);
            // The forward rate is -P'/P. With P'(t) = -0.04 and P(1.5) = 0.94, this gives 0.04 /
            // 0.94.
            Assert.Equal(0.04 / 0.94, curve.GetForwardRate(1.5), 12);
            // Past the last grid point the constant extrapolation holds P(3) = 0.88.
            Assert.Equal(0.88, curve.GetZCBondValue(5), 12);
            // A zero rate at time 0 is refused, since it would divide by zero time.
            Assert.Throws<ArgumentOutOfRangeException>(() => curve.GetZeroRate(0));

            // The test expects 0.05 set at index 3 (time 3) to become the discount factor
            // exp(-0.05 * 3) = exp(-0.15).
            curve.SetValue(3, 0.05);
            curve.Update();
            Assert.Equal(Math.Exp(-0.15), curve.GetZCBondValue(3), 12);

            var info = new InfoOutput();
            traits.FillInfoOutput(info);
            curve.FillInfoOutput(info);
            InfoOutputPackage package = info.AcquirePackage("General");
            Assert.Equal("Discount factor representation: Cubic spline interpolation(Natural); Constant extrapolation", package["Name"]);
            Assert.Equal("Discount factor", package["Mode"]);
            // The anchor value 1 is listed first among the grid values.
            Assert.Equal(new[] { 1, 0.96, 0.92, Math.Exp(-0.15) }, (double[])package["Grid point values"]);

            // A null currency is rejected when a curve is created.
            Assert.Throws<ArgumentNullException>(() => traits.Create(ReferenceDate, null));
        }

        [Fact]
        public void ZeroRateCurve()
        {
            BootstrapTraits traits = YieldCurve.Representation.Create(NewSpline(), Constant, YieldCurve.Representation.Mode.ZeroRate);
            // Zero rates 0.03, 0.04, 0.05 at 1, 2, 3 lie on r(t) = 0.02 + 0.01 t, so f(t) = 0.02 + 0.02 t inside.
            IBootstrapTraits curve = NewCurve(traits, Math.Exp(-0.03), Math.Exp(-0.08), Math.Exp(-0.15));
            Assert.Equal(Math.Exp(-0.08), curve.GetZCBondValue(2), 12);
            // Halfway between 0.03 and 0.04 on the line gives 0.035. The forward rate is d/dt (r
            // t) = r + t r', which is 0.04 + 2 * 0.01 = 0.06 at 2.
            Assert.Equal(0.035, curve.GetZeroRate(1.5), 12);
            Assert.Equal(0.06, curve.GetForwardRate(2), 12);
            // Before time 1 the zero rate stays at 0.03, so P(0.5) = exp(-0.03 * 0.5). After time
            // 3 it stays at 0.05, so P(5) = exp(-0.25).
            Assert.Equal(Math.Exp(-0.015), curve.GetZCBondValue(0.5), 12);
            Assert.Equal(Math.Exp(-0.25), curve.GetZCBondValue(5), 12);
            // Here index 0 is the point at time 1, so there is no anchor grid point in zero-rate
            // mode.
            curve.SetValue(0, 0.01);
            curve.Update();
            Assert.Equal(0.01, curve.GetZeroRate(1), 12);

            var info = new InfoOutput();
            traits.FillInfoOutput(info);
            Assert.Equal("Zero rate", info.AcquirePackage("General")["Mode"]);
        }

        [Fact]
        public void ForwardRateCurve()
        {
            BootstrapTraits traits = YieldCurve.Representation.Create(NewSpline(), Constant, YieldCurve.Representation.Mode.ForwardRate);
            IBootstrapTraits curve = traits.Create(ReferenceDate, Euro);
            bool exact;
            curve.Add(new NullYieldQuote(Euro).Create(ReferenceDate.AddDays(365)), Math.Exp(-0.03), out exact);
            // The test expects the add to report the fit as not exact.
            Assert.False(exact);
            curve.Add(new NullYieldQuote(Euro).Create(ReferenceDate.AddDays(730)), Math.Exp(-0.08), out exact);
            curve.Add(new NullYieldQuote(Euro).Create(ReferenceDate.AddDays(1095)), Math.Exp(-0.15), out exact);
            curve.Update();
            // Forward rates 0.03, 0.04, 0.05 at 1, 2, 3 lie on f(t) = 0.02 + 0.01 t, constant 0.03 before
            // and 0.05 after: the integral up to 4 is 0.03 + 0.08 + 0.05.
            Assert.Equal(0.04, curve.GetForwardRate(2), 12);
            Assert.Equal(0.03, curve.GetForwardRate(0.5), 12);
            // Integrating the forward rate to 4 gives 0.16, so P(4) = exp(-0.16) and the zero rate
            // is 0.16 / 4 = 0.04. Before 1 the rate is 0.03, so P(0.5) = exp(-0.015).
            Assert.Equal(Math.Exp(-0.16), curve.GetZCBondValue(4), 12);
            Assert.Equal(0.04, curve.GetZeroRate(4), 12);
            Assert.Equal(Math.Exp(-0.015), curve.GetZCBondValue(0.5), 12);
            Assert.Throws<ArgumentOutOfRangeException>(() => curve.GetZeroRate(0));
            // Index 2 is the point at time 3. Since the rate is held constant past the last point,
            // f(3) reads back 0.07.
            curve.SetValue(2, 0.07);
            curve.Update();
            Assert.Equal(0.07, curve.GetForwardRate(3), 12);

            var info = new InfoOutput();
            traits.FillInfoOutput(info);
            Assert.Equal("Forward rate", info.AcquirePackage("General")["Mode"]);
        }

        /// <summary>
        /// A bare instrument that carries only a maturity and a price. The flat fitting reads the
        /// price directly from it.
        /// </summary>
        private class PricedInstrument : IYieldCurveInstrument
        {
            public DateTime Maturity { get; set; }

            public double Price { get; set; }
        }

        // A flat continuously compounded rate: the mean of -ln(P)/t over the instruments.
        private class FlatFitting : IYieldCurveDataFitting
        {
            /// <summary>
            /// Decides whether GetValue yields a discount factor or a rate. Zero-rate and
            /// forward-rate modes both get the constant rate, because for a flat curve the two
            /// coincide.
            /// </summary>
            private readonly YieldCurve.Representation.Mode m_Mode;
            /// <summary>
            /// NaN marks a fitting that has not been updated yet, which is what IsOperable reports.
            /// </summary>
            private double m_Rate = double.NaN;

            public FlatFitting(GridPointCurve.Parametrization factory, YieldCurve.Representation.Mode mode)
            {
                Factory = factory;
                m_Mode = mode;
            }

            public GridPointCurve.Parametrization Factory { get; private set; }
            public int GridPointCount { get; private set; }
            public bool IsOperable { get { return !double.IsNaN(m_Rate); } }
            public double LowerBound { get { return 0; } }
            public double UpperBound { get { return double.PositiveInfinity; } }

            public double GetValue(double t)
            {
                return m_Mode == YieldCurve.Representation.Mode.DiscountFactor ? Math.Exp(-m_Rate * t) : m_Rate;
            }

            public double GetDerivative(double t)
            {
                return m_Mode == YieldCurve.Representation.Mode.DiscountFactor ? -m_Rate * Math.Exp(-m_Rate * t) : 0;
            }

            public double GetIntegral(double lowerBound, double upperBound)
            {
                // The integral of the constant forward rate. It is the same in every mode, so ln
                // P(a) - ln P(b) also equals r(b - a).
                return m_Rate * (upperBound - lowerBound);
            }

            public void Update(int gridPointCount, IList<double> maturities, IList<IYieldCurveInstrument> instruments, GridPointCurve.State state, double referenceTime, double referenceRate, double referenceDiscountFactor, double referenceNoteValue)
            {
                GridPointCount = gridPointCount;
                // Averages -ln(P) / t over the first gridPointCount instruments. Prices of
                // exp(-0.04 t) therefore give 0.04. The cast means only PricedInstrument inputs
                // work here.
                m_Rate = Enumerable.Range(0, gridPointCount).Average(i => -Math.Log(((PricedInstrument)instruments[i]).Price) / maturities[i]);
            }

            public void FillInfoOutput(InfoOutput infoOutput, string categoryName)
            {
                infoOutput.AcquirePackage(categoryName).Add("Rate", m_Rate);
            }
        }

        private class FlatDiscountFactor : YieldCurve.Parametrisation.DiscountFactor
        {
            /// <summary>
            /// The name "Flat" shows up in the representation name. The zero-rate and forward-rate
            /// subclasses pass no name, and the forward one is then named after its class.
            /// </summary>
            public FlatDiscountFactor() : base("Flat", 2) { }
            public override IYieldCurveDataFitting Create(IBootstrapTraits bootstrapTraits) { return new FlatFitting(this, YieldCurve.Representation.Mode.DiscountFactor); }
            /// <summary>
            /// Reports each grid point's own index as its left localness level.
            /// </summary>
            public override int GetLeftLocalnessLevel(int gridPointCount, int gridPointIndex) { return gridPointIndex; }
        }

        private class FlatZeroRate : YieldCurve.Parametrisation.ZeroRate
        {
            public FlatZeroRate() : base(2) { }
            public override IYieldCurveDataFitting Create(IBootstrapTraits bootstrapTraits) { return new FlatFitting(this, YieldCurve.Representation.Mode.ZeroRate); }
            public override int GetLeftLocalnessLevel(int gridPointCount, int gridPointIndex) { return gridPointIndex; }
        }

        private class FlatForwardRate : YieldCurve.Parametrisation.ForwardRate
        {
            public FlatForwardRate() : base(2) { }
            public override IYieldCurveDataFitting Create(IBootstrapTraits bootstrapTraits) { return new FlatFitting(this, YieldCurve.Representation.Mode.ForwardRate); }
            public override int GetLeftLocalnessLevel(int gridPointCount, int gridPointIndex) { return gridPointIndex; }
        }

        [Fact]
        public void ParametricCurvesOfTheThreeKinds()
        {
            BootstrapTraits[] kinds =
            {
                YieldCurve.Representation.Create(new FlatDiscountFactor()),
                YieldCurve.Representation.Create(new FlatZeroRate()),
                YieldCurve.Representation.Create(new FlatForwardRate())
            };
            Assert.Equal("Discount factor representation: Flat", kinds[0].Name.String);
            Assert.Equal("Forward rate representation: FlatForwardRate", kinds[2].Name.String);
            foreach (BootstrapTraits traits in kinds)
            {
                IBootstrapTraits curve = traits.Create(ReferenceDate, Euro);
                // Instruments arrive in the order 3, 1, 2, and the asserted grid times come back
                // sorted as 1, 2, 3 with no anchor point. Adding alone leaves the curve not
                // operable until Update runs.
                curve.AddRange(new[] { 3, 1, 2 }.Select(years => new PricedInstrument { Maturity = ReferenceDate.AddDays(365 * years), Price = Math.Exp(-0.04 * years) }));
                Assert.False(curve.IsOperable);
                curve.Update();
                Assert.True(curve.IsOperable);
                Assert.Equal(new[] { 1.0, 2, 3 }, curve.GridPointTimes);
                Assert.Equal(Math.Exp(-0.08), curve.GetZCBondValue(2), 12);
                Assert.Equal(0.04, curve.GetZeroRate(2), 12);
                // A flat 0.04 rate gives the same zero rate and forward rate in each of the three
                // kinds.
                Assert.Equal(0.04, curve.GetForwardRate(2), 12);
                Assert.Equal(1, curve.GetLeftLocalnessLevel(1));
                Assert.Throws<ArgumentNullException>(() => traits.Create(ReferenceDate, null));
            }
        }

        [Fact]
        public void SharedConstructionFactories()
        {
            // The two shared construction factories must exist without any set-up by the caller.
            Assert.NotNull(YieldCurve.Discounting);
            Assert.NotNull(YieldCurve.Forward);
        }
    }
}
