using System;

namespace Dalvelix.MathLibrary.Calculus.Optimizer
{
    /// <summary>
    /// Base of the optimizers of this library: holds their limits and their last result.
    /// </summary>
    /// <typeparam name="TResult"> The result type of the optimizer. </typeparam>
    public abstract class BuildInOptimizer<TResult> where TResult : OptimizerResult
    {
        /// <summary>
        /// The pending or last asynchronous run.
        /// </summary>
        protected IAsyncResult m_AsyncOptimizerResult;

        protected BuildInOptimizer(int defaultMaxIterations, int defaultMaxEvaluations)
        {
            MaxIterations = defaultMaxIterations;
            MaxEvaluations = defaultMaxEvaluations;
        }

        public int MaxIterations { get; private set; }

        public int MaxEvaluations { get; private set; }

        /// <summary>
        /// The result of the last run; null before it has ended.
        /// </summary>
        public TResult Result { get; private set; }

        protected void Reset()
        {
            Result = null;
        }

        /// <summary>
        /// Stores the outcome of a run on its result and keeps that result as <see cref="Result"/>.
        /// </summary>
        protected void SetResultProperties(TResult result, OptimizerState state, int iterationsNeeded, int evaluationsNeeded, double functionValueError, double functionValueRelativeError, double argumentError, double argumentRelativeError)
        {
            result.State = state;
            result.IterationsNeeded = iterationsNeeded;
            result.EvaluationsNeeded = evaluationsNeeded;
            result.FunctionValueError = functionValueError;
            result.FunctionValueRelativeError = functionValueRelativeError;
            result.ArgumentError = argumentError;
            result.ArgumentRelativeError = argumentRelativeError;
            Result = result;
        }
    }
}
