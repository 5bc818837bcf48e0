using Dalvelix.BasicComponents;
using Dalvelix.MathLibrary.Basics;

namespace Dalvelix.MathLibrary.Calculus.Optimizer.OneDimension
{
    /// <summary>
    /// Outcome of a search for a bracketing triple.
    /// </summary>
    public enum BracketingResultState
    {
        ProperResult,
        FlatBracketingTriple,
        OutOfBounds
    }

    /// <summary>
    /// Three points A &lt; B &lt; C; for a proper triple f(B) is at most f(A) and f(C), so a
    /// local minimum lies between A and C.
    /// </summary>
    public struct BracketingTriple
    {
        public BracketingTriple(double a, double b, double c)
        {
            A = a;
            B = b;
            C = c;
        }

        public double A { get; private set; }

        public double B { get; private set; }

        public double C { get; private set; }
    }

    /// <summary>
    /// A way to find three points around a local minimum.
    /// </summary>
    public interface IMinimumBracketing : IOperable
    {
        /// <summary>
        /// Searches from startPoint inside [lowerBound, upperBound]; fa, fb and fc are the values at
        /// the triple's A, B and C.
        /// </summary>
        BracketingResultState TryGetBracketingTriple(tRealFunction function, double lowerBound, double upperBound, double startPoint, out BracketingTriple bracketingTriple, out double fa, out double fb, out double fc, out int evaluationsNeeded);
    }
}
