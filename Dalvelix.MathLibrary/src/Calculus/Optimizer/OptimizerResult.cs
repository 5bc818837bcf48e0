namespace Dalvelix.MathLibrary.Calculus.Optimizer
{
    /// <summary>
    /// How an optimizer run ended.
    /// </summary>
    public enum OptimizerState
    {
        ProperResult,
        NoBracketingTripleFound,
        MaximalIterationsExceeded
    }

    /// <summary>
    /// The outcome of an optimizer run, set by <see cref="BuildInOptimizer{TResult}"/>; an error
    /// that the run did not measure is NaN.
    /// </summary>
    public abstract class OptimizerResult
    {
        public OptimizerState State { get; internal set; }

        public int IterationsNeeded { get; internal set; }

        public int EvaluationsNeeded { get; internal set; }

        public double FunctionValueError { get; internal set; }

        public double FunctionValueRelativeError { get; internal set; }

        public double ArgumentError { get; internal set; }

        public double ArgumentRelativeError { get; internal set; }
    }
}
