using System;
using Dalvelix.MathLibrary.Basics;
using Dalvelix.MathLibrary.Basics.Regions;

namespace Dalvelix.MathLibrary.Calculus.Optimizer.OneDimension
{
    /// <summary>
    /// Brent's method: parabolic interpolation with golden section steps as fallback, inside a
    /// bracketing triple found by downhill bracketing.
    /// </summary>
    /// <typeparam name="TConstraint"> The domain of the function to minimize. </typeparam>
    public class BrentOptimizer<TConstraint> : BracketingOptimizer<TConstraint> where TConstraint : IOneDimRegion
    {
        /// <summary>
        /// (3 - sqrt(5)) / 2, the golden section step as a share of the larger interval part.
        /// </summary>
        private const double GoldenSection = 0.3819660112501051;
        private const double RelativeTolerance = 1.5E-8;
        private const double AbsoluteTolerance = 1E-12;

        public BrentOptimizer(IOneDimConstraintFunction<TConstraint, RealAxis> constraintFunction, int defaultMaxIterations = 100, int defaultMaxEvaluations = 1000)
            : base(defaultMaxIterations, defaultMaxEvaluations, constraintFunction, sm_DownhillBracketing)
        {
        }

        protected override OneDimOptimizerResult FindMinimum(double a, double fa, double b, double fb, double c, double fc, int evaluationsNeeded)
        {
            tRealFunction function = m_ConstraintFunction.GetFunction();
            // The minimum lies in [lower, upper]; x is the best point so far, w the second best
            // and v the one before w.
            double lower = Math.Min(a, c), upper = Math.Max(a, c);
            double x = b, w = b, v = b, fx = fb, fw = fb, fv = fb;
            double step = 0, previousStep = 0;
            for (int iteration = 1; iteration <= MaxIterations; ++iteration)
            {
                double middle = 0.5 * (lower + upper);
                double tolerance = RelativeTolerance * Math.Abs(x) + AbsoluteTolerance;
                if (Math.Abs(x - middle) <= 2 * tolerance - 0.5 * (upper - lower))
                {
                    var result = new OneDimOptimizerResult(fx, x);
                    SetResultProperties(result, OptimizerState.ProperResult, iteration, evaluationsNeeded, double.NaN, double.NaN, 0.5 * (upper - lower), double.NaN);
                    return result;
                }
                bool goldenSection = true;
                if (Math.Abs(previousStep) > tolerance)
                {
                    // Parabola through x, w and v; its vertex is x + p/q.
                    double r = (x - w) * (fx - fv);
                    double q = (x - v) * (fx - fw);
                    double p = (x - v) * q - (x - w) * r;
                    q = 2 * (q - r);
                    if (q > 0)
                        p = -p;
                    else
                        q = -q;
                    // The parabolic step is taken only when it stays inside the interval and is
                    // less than half the step before the last one.
                    if (Math.Abs(p) < Math.Abs(0.5 * q * previousStep) && p > q * (lower - x) && p < q * (upper - x))
                    {
                        previousStep = step;
                        step = p / q;
                        if (x + step - lower < 2 * tolerance || upper - (x + step) < 2 * tolerance)
                            step = middle >= x ? tolerance : -tolerance;
                        goldenSection = false;
                    }
                }
                if (goldenSection)
                {
                    previousStep = (x >= middle ? lower : upper) - x;
                    step = GoldenSection * previousStep;
                }
                double u = Math.Abs(step) >= tolerance ? x + step : x + (step >= 0 ? tolerance : -tolerance);
                double fu = function(u);
                ++evaluationsNeeded;
                if (fu <= fx)
                {
                    if (u >= x)
                        lower = x;
                    else
                        upper = x;
                    v = w; fv = fw;
                    w = x; fw = fx;
                    x = u; fx = fu;
                }
                else
                {
                    if (u < x)
                        lower = u;
                    else
                        upper = u;
                    if (fu <= fw || w == x)
                    {
                        v = w; fv = fw;
                        w = u; fw = fu;
                    }
                    else if (fu <= fv || v == x || v == w)
                    {
                        v = u; fv = fu;
                    }
                }
            }
            var lastResult = new OneDimOptimizerResult(fx, x);
            SetResultProperties(lastResult, OptimizerState.MaximalIterationsExceeded, MaxIterations, evaluationsNeeded, double.NaN, double.NaN, 0.5 * (upper - lower), double.NaN);
            return lastResult;
        }

        protected override bool GetIsRandomAlgorithm()
        {
            return false;
        }
    }
}
