using Dalvelix.MathLibrary.Basics;
using Dalvelix.MathLibrary.Basics.Regions;

namespace Dalvelix.MathLibrary.Calculus.Optimizer.OneDimension
{
    /// <summary>
    /// A function on the region TConstraint together with its map into the solving space
    /// TSolvingSpace, where the optimizer works.
    /// </summary>
    public interface IOneDimConstraintFunction<TConstraint, TSolvingSpace>
        where TConstraint : IOneDimRegion
        where TSolvingSpace : IOneDimRegion
    {
        bool ContainsFunction { get; }

        TConstraint Constraint { get; }

        TSolvingSpace SolvingSpaceConstraint { get; }

        tRealFunction GetFunction();

        /// <summary>
        /// Maps a point into the solving space and evaluates the function there.
        /// </summary>
        bool EvaluatingInitialization(double point, out double pointInSolvingSpace, out double value);

        double GetPointInSolvingSpace(double point);

        void SetFunction(tRealFunction function);

        void SetFunction(tRealFunction function, tRealFunction derivative);

        bool TrySetConstraint(TConstraint constraint);
    }
}
