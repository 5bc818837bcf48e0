using System;
using Dalvelix.MathLibrary.Basics;

namespace Dalvelix.MathLibrary.Calculus.Optimizer.OneDimension
{
    /// <summary>
    /// Stateless bracketing: from the start point it steps downhill with steps growing by the
    /// golden ratio, inside the given boundaries, until the function rises again.
    /// </summary>
    public class DownhillBracketing : IMinimumBracketing
    {
        private const double GoldenRatio = 1.618033988749895;
        private const int MaxEvaluations = 100;

        public bool IsOperable
        {
            get { return true; }
        }

        /// <summary>
        /// ProperResult when the function rises again, FlatBracketingTriple when the three values
        /// are equal, OutOfBounds with the last three points when a boundary or the cap on
        /// evaluations comes first.
        /// </summary>
        public BracketingResultState TryGetBracketingTriple(tRealFunction function, double lowerBound, double upperBound, double startPoint, out BracketingTriple bracketingTriple, out double fa, out double fb, out double fc, out int evaluationsNeeded)
        {
            double step = 0.01 * Math.Max(1.0, Math.Abs(startPoint));
            double a = startPoint;
            double b = Math.Min(startPoint + step, upperBound);
            if (b == a)
                b = Math.Max(startPoint - step, lowerBound);
            fa = function(a);
            fb = function(b);
            evaluationsNeeded = 2;
            // Walk from a to b downhill.
            if (fb > fa)
            {
                Swap(ref a, ref b);
                Swap(ref fa, ref fb);
            }
            BracketingResultState state;
            double c;
            while (true)
            {
                c = Math.Max(lowerBound, Math.Min(upperBound, b + GoldenRatio * (b - a)));
                if (c == b)
                {
                    fc = fb;
                }
                else
                {
                    fc = function(c);
                    ++evaluationsNeeded;
                    if (fc >= fb)
                    {
                        state = fa == fb && fb == fc ? BracketingResultState.FlatBracketingTriple : BracketingResultState.ProperResult;
                        break;
                    }
                }
                if (c == lowerBound || c == upperBound || evaluationsNeeded >= MaxEvaluations)
                {
                    state = BracketingResultState.OutOfBounds;
                    break;
                }
                a = b;
                fa = fb;
                b = c;
                fb = fc;
            }
            if (a > c)
            {
                Swap(ref a, ref c);
                Swap(ref fa, ref fc);
            }
            bracketingTriple = new BracketingTriple(a, b, c);
            return state;
        }

        private static void Swap(ref double x, ref double y)
        {
            double z = x;
            x = y;
            y = z;
        }
    }
}
