/*
 * Builds a discount-factor curve from three zero-coupon prices and prints its bond values and
 * rates at three times. It then minimises a parabola with a Brent optimizer on the real axis and
 * solves a 2 by 2 linear system through the LAPACK interface. Each part stands alone and writes
 * its results to the console.
 */
using System;
using System.Globalization;
using Dalvelix.Finance;
using Dalvelix.Finance.MarketData.YieldCurves;
using Dalvelix.Finance.MarketData.YieldCurves.Instruments;
using Dalvelix.MathLibrary.Basics.LowLevel;
using Dalvelix.MathLibrary.Basics.Regions;
using Dalvelix.MathLibrary.Calculus.Optimizer.OneDimension;
using Dalvelix.MathLibrary.Curves.GridPointCurves;
using Dalvelix.MathLibrary.Curves.GridPointCurves.BoundaryConditions;
using Dalvelix.MathLibrary.GridPointCurves;

namespace Dalvelix.Example
{
    /// <summary>
    /// Builds a discount-factor yield curve, minimises a function and solves a linear system.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            // The invariant culture makes the printed numbers use a decimal point on any machine.
            System.Threading.Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;

            // Yield curve: zero-coupon bond prices at 1, 2 and 3 years, cubic spline with natural
            // boundary, constant extrapolation after the last maturity.
            var spline = new CurveInterpolationCubicSpline();
            spline.Setup(new BoundaryConditionNatural());
            BootstrapTraits traits = YieldCurve.Representation.Create(new GridPointCurve.Interpolator(spline),
                new GridPointCurve.Extrapolator(new CurveExtrapolationConstant()), YieldCurve.Representation.Mode.DiscountFactor);
            var referenceDate = new DateTime(2026, 1, 1);
            var euro = new Currency("EUR");
            // A fresh curve for this date and currency; it holds nothing until instruments are
            // added.
            IBootstrapTraits curve = traits.Create(referenceDate, euro);
            double[] prices = { 0.96, 0.92, 0.88 };
            for (int year = 1; year <= prices.Length; ++year)
            {
                bool exactValueAdded;
                // Maturities 365, 730 and 1095 days after the reference date, priced 0.96, 0.92
                // and 0.88.
                curve.Add(new NullYieldQuote(euro).Create(referenceDate.AddDays(365 * year)), prices[year - 1], out exactValueAdded);
            }
            // Fits once, after all three additions and before any query.
            curve.Update();
            Console.WriteLine(traits.Name);
            Console.WriteLine("    t   bond value   zero rate   forward rate");
            foreach (double t in new[] { 0.5, 1.5, 2.5 })
                Console.WriteLine("{0,5:0.0}   {1,10:0.000000}   {2,9:0.000000}   {3,12:0.000000}", t, curve.GetZCBondValue(t), curve.GetZeroRate(t), curve.GetForwardRate(t));

            // Minimum of (x - 2)^2 + 1 with Brent's method on the real axis.
            var optimizer = new BrentOptimizer<RealAxis>(new RealAxisConstraintFunction());
            optimizer.SetFunction(x => (x - 2) * (x - 2) + 1);
            // (x - 2)^2 + 1 is smallest at x = 2, where it is 1.
            OneDimOptimizerResult minimum = optimizer.FindMinimum();
            Console.WriteLine("Minimum of (x-2)^2+1: f({0:0.000000}) = {1:0.000000} ({2})", minimum.Argument, minimum.FunctionValue, minimum.State);

            // [2 1; 4 3] x = [4 10], column major.
            double[] b = { 4, 10 };
            // Column-major {2, 4, 1, 3} is [2 1; 4 3]. dgesv overwrites b with x = [1 2], since 2
            // + 2 = 4 and 4 + 6 = 10.
            LowLevelMathLibrary.Lapack.dgesv(2, new double[] { 2, 4, 1, 3 }, b, new int[2]);
            Console.WriteLine("Solution of [2 1; 4 3] x = [4 10]: x = [{0:0.000000} {1:0.000000}]", b[0], b[1]);
        }
    }
}
