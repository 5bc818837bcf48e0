/*
 * Wraps a real function for one-dimensional optimizers on the whole real axis. Points pass to the
 * solving space unchanged, and the function and its optional derivative are set after
 * construction. Constraint and SolvingSpaceConstraint return the same RealAxis object, so
 * replacing it through TrySetConstraint changes both.
 */
using Dalvelix.MathLibrary.Basics;
using Dalvelix.MathLibrary.Basics.Regions;

namespace Dalvelix.MathLibrary.Calculus.Optimizer.OneDimension
{
    /// <summary>
    /// A function on the whole real axis; its map into the solving space is the identity.
    /// </summary>
    public class RealAxisConstraintFunction : IOneDimConstraintFunction<RealAxis, RealAxis>
    {
        private tRealFunction m_Function;
        private RealAxis m_Constraint = new RealAxis();

        public bool ContainsFunction
        {
            // EvaluatingInitialization invokes m_Function directly, so a function must be set
            // before evaluating.
            get { return m_Function != null; }
        }

        public RealAxis Constraint
        {
            get { return m_Constraint; }
        }

        public RealAxis SolvingSpaceConstraint
        {
            get { return m_Constraint; }
        }

        public tRealFunction Derivative { get; private set; }

        public tRealFunction GetFunction()
        {
            return m_Function;
        }

        public bool EvaluatingInitialization(double point, out double pointInSolvingSpace, out double value)
        {
            pointInSolvingSpace = point;
            value = m_Function(point);
            return true;
        }

        public double GetPointInSolvingSpace(double point)
        {
            return point;
        }

        public void SetFunction(tRealFunction function)
        {
            // Also clears any derivative set earlier.
            SetFunction(function, null);
        }

        public void SetFunction(tRealFunction function, tRealFunction derivative)
        {
            m_Function = function;
            Derivative = derivative;
        }

        public bool TrySetConstraint(RealAxis constraint)
        {
            // A null constraint is refused, and the old one is kept.
            if (constraint == null)
                return false;
            m_Constraint = constraint;
            return true;
        }
    }
}
