using Dalvelix.MathLibrary.Basics.Regions;

namespace Dalvelix.MathLibrary.Calculus.Optimizer.OneDimension
{
    /// <summary>
    /// An optimizer in one dimension on some region.
    /// </summary>
    public interface IOneDimOptimizer
    {
        IOneDimRegion Constraint { get; }

        bool TrySetContraint(IOneDimRegion constraint);
    }

    /// <summary>
    /// An optimizer in one dimension on a region of type TConstraint.
    /// </summary>
    public interface IOneDimOptimizer<TConstraint> : IOneDimOptimizer where TConstraint : IOneDimRegion
    {
        new TConstraint Constraint { get; }

        bool TrySetContraint(TConstraint constraint);
    }
}
