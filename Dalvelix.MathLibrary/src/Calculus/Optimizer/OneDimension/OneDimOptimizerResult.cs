namespace Dalvelix.MathLibrary.Calculus.Optimizer.OneDimension
{
    /// <summary>
    /// The minimum found by a one-dimensional optimizer.
    /// </summary>
    public class OneDimOptimizerResult : OptimizerResult
    {
        public OneDimOptimizerResult(double functionValue, double argument)
        {
            FunctionValue = functionValue;
            Argument = argument;
        }

        public double FunctionValue { get; private set; }

        public double Argument { get; private set; }
    }

    /// <summary>
    /// A run of a one-dimensional optimizer, as started asynchronously.
    /// </summary>
    public delegate OneDimOptimizerResult tOneDimOptimizerDelegate();
}
