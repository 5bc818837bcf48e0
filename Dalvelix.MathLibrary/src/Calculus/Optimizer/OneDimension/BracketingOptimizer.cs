using System;
using System.Globalization;
using Dalvelix.BasicComponents;
using Dalvelix.MathLibrary.Basics;
using Dalvelix.MathLibrary.Basics.Regions;


namespace Dalvelix.MathLibrary.Calculus.Optimizer.OneDimension
{
    /// <summary>
    ///     Basic interface class for optimizer in one dimension.
    /// </summary>
    /// <typeparam name="TConstraint"> The domain of the function to minimize. </typeparam>
    public abstract class BracketingOptimizer<TConstraint> : BuildInOptimizer<OneDimOptimizerResult>, IOneDimOptimizer<TConstraint> where TConstraint : IOneDimRegion
    {
        /// <summary>
        /// One shared stateless instance, available to all subclasses.
        /// </summary>
        protected static readonly DownhillBracketing sm_DownhillBracketing = new DownhillBracketing();
        protected readonly IOneDimConstraintFunction<TConstraint, RealAxis> m_ConstraintFunction;
        private IMinimumBracketing m_BracketingApproach;
        private double m_InitialGuess;
        private tOneDimOptimizerDelegate m_AsyncOptimizerDelegate;


        /// <summary>
        /// Basic constructor for optimizers in one dimension.
        /// </summary>
        /// <param name="defaultMaxIterations"> Maximal number of iterations. </param>
        /// <param name="defaultMaxEvaluations"> Maximal number of evaluations. </param>
        /// <param name="constraintFunction"> Constraint function which is to minimize. </param>
        /// <param name="bracketingApproach"> Approach to get a bracketing triple. </param>
        protected BracketingOptimizer(int defaultMaxIterations, int defaultMaxEvaluations, IOneDimConstraintFunction<TConstraint, RealAxis> constraintFunction, IMinimumBracketing bracketingApproach)
            : base(defaultMaxIterations, defaultMaxEvaluations)
        {
            m_InitialGuess = double.NaN;
            if (constraintFunction == null)
                throw new ArgumentNullException("constraintFunction",
                  string.Format(CultureInfo.InvariantCulture, ExceptionMessages.ArgumentNull, "Constraint function"));
            if (bracketingApproach == null)
                throw new ArgumentNullException("bracketingApproach",
                  string.Format(CultureInfo.InvariantCulture, ExceptionMessages.ArgumentNull, "Bracketing approach"));

            m_ConstraintFunction = constraintFunction;
            m_BracketingApproach = bracketingApproach;
            // The delegate binds to the parameterless FindMinimum, so the asynchronous path runs
            // the same bracketing steps.
            m_AsyncOptimizerDelegate = FindMinimum;
        }


        /// <summary>
        /// Sets a flag if this optimizer operable.
        /// </summary>
        public bool IsOperable
        {
            get
            {
                return (m_ConstraintFunction.ContainsFunction &&
                        m_ConstraintFunction.Constraint != null &&
                        m_ConstraintFunction.Constraint.IsOperable &&
                        m_ConstraintFunction.SolvingSpaceConstraint.IsOperable &&
                        m_BracketingApproach.IsOperable);
            }
        }

        IOneDimRegion IOneDimOptimizer.Constraint
        {
            get { return m_ConstraintFunction.Constraint; }
        }

        /// <summary>
        /// Returns the domain constraint of the current function.
        /// </summary>
        public TConstraint Constraint
        {
            get { return m_ConstraintFunction.Constraint; }
        }

        /// <summary>
        /// Sets a flag if this optimizer algorithm is a random process.
        /// </summary>
        public bool IsRandomAlgorithm
        {
            get { return GetIsRandomAlgorithm(); }
        }


        /// <summary>
        /// Find a minimum for the added function in this optimizer.
        /// </summary>
        /// <returns> The result of the optimizer. </returns>
        public OneDimOptimizerResult FindMinimum()
        {
            if (!IsOperable)
                throw new NotOperableException(
                  string.Format(CultureInfo.InvariantCulture, ExceptionMessages.ObjectIsNotOperable, "Brent Optimizer"));
            Reset();
            {
                double a, b, c;
                // Without an initial guess, a feasible point of the constraint is the start point.
                if (!double.IsNaN(m_InitialGuess))
                {
                    c = m_InitialGuess;
                }
                else
                {
                    TConstraint constraint = m_ConstraintFunction.Constraint;
                    if (!constraint.TryGetFeasiblePoint(0, null, out c))
                        throw new Exception("No feasible point found of the constraint");
                }
                // The boundaries around the start point limit the bracketing search; failing here
                // usually means the start point lies on the border.
                if (!m_ConstraintFunction.Constraint.TryGetBoundaries(c, out a, out b))
                    throw new Exception(string.Format(CultureInfo.InvariantCulture, ExceptionMessages.ArgumentIsInvalidForObject, "Initial guess " + m_InitialGuess, "Bracketing optimizer [perhaps no interior point of the constraint]"));

                {
                    double fa, fb, fc;
                    BracketingTriple bracketingTriple;
                    int evaluationsNeeded;
                    switch (m_BracketingApproach.TryGetBracketingTriple(m_ConstraintFunction.GetFunction(), a, b, c, out bracketingTriple, out fa, out fb, out fc, out evaluationsNeeded))
                    {
                        case BracketingResultState.ProperResult:
                            {
                                double solvingSpaceA, solvingSpaceB, solvingSpaceC;
                                // Only A goes through the initializing evaluation, which also
                                // gives fa again; B and C are only mapped into the solving space.
                                if (!m_ConstraintFunction.EvaluatingInitialization(bracketingTriple.A, out solvingSpaceA, out fa))
                                    throw new Exception(string.Format(CultureInfo.InvariantCulture, ExceptionMessages.ObjectIsInvalid, "Constraint function", "Initialization with " + bracketingTriple.A));
                                solvingSpaceB = m_ConstraintFunction.GetPointInSolvingSpace(bracketingTriple.B);
                                solvingSpaceC = m_ConstraintFunction.GetPointInSolvingSpace(bracketingTriple.C);
                                return FindMinimum(solvingSpaceA, fa, solvingSpaceB, fb, solvingSpaceC, fc, evaluationsNeeded);
                            }
                        case BracketingResultState.FlatBracketingTriple:
                            {
                                // A flat triple is returned as a proper result at A, mapped
                                // into the solving space.
                                var result = new OneDimOptimizerResult(fa, m_ConstraintFunction.GetPointInSolvingSpace(bracketingTriple.A));
                                SetResultProperties(result, OptimizerState.ProperResult, 1, evaluationsNeeded, double.NaN, double.NaN, double.NaN, double.NaN);
                                return result;
                            }
                        case BracketingResultState.OutOfBounds:
                        default:
                            {
                                // With no bracket found, the best of the three points is returned,
                                // and the largest spread of the triple is reported as the error.
                                double topDist = Math.Max(Math.Abs(bracketingTriple.B - bracketingTriple.A), Math.Max(Math.Abs(bracketingTriple.C - bracketingTriple.A), Math.Abs(bracketingTriple.B - bracketingTriple.C)));
                                OneDimOptimizerResult result;
                                // Ties go to B first, then to C over A.
                                if (fa < fb)
                                {
                                    if (fa < fc)
                                    {
                                        result = new OneDimOptimizerResult(fa, m_ConstraintFunction.GetPointInSolvingSpace(bracketingTriple.A));
                                    }
                                    else
                                    {
                                        result = new OneDimOptimizerResult(fc, m_ConstraintFunction.GetPointInSolvingSpace(bracketingTriple.C));
                                    }
                                }
                                else
                                {
                                    if (fc < fb)
                                    {
                                        result = new OneDimOptimizerResult(fc, m_ConstraintFunction.GetPointInSolvingSpace(bracketingTriple.C));
                                    }
                                    else
                                    {
                                        result = new OneDimOptimizerResult(fb, m_ConstraintFunction.GetPointInSolvingSpace(bracketingTriple.B));
                                    }
                                }
                                SetResultProperties(result, OptimizerState.NoBracketingTripleFound, 1, evaluationsNeeded, double.NaN, double.NaN, topDist, double.NaN);
                                return result;
                            }
                    }
                }
            }
        }

        /// <summary>
        /// Bring this optimizer into his Begin - End mode.
        /// </summary>
        /// <param name="asyncCallBack"> Async Call back object. </param>
        /// <returns> An IAsyncResult object which is an implementation
        /// of the AsyncResult class, to track the states of the optimizer. </returns>
        public IAsyncResult BeginFindMinimum(AsyncCallback asyncCallBack)
        {
            Reset();
            // The result is kept so Result can serve callers that call EndFindMinimum again.
            m_AsyncOptimizerResult = m_AsyncOptimizerDelegate.BeginInvoke(asyncCallBack, null);
            return m_AsyncOptimizerResult;
        }

        /// <summary>
        /// End an asynchronous objective function evaluation operation.
        /// </summary>
        /// <param name="asyncResult"> An IAsyncResult that stores state information and any user defined data for this asynchronous
        /// operation. </param>
        /// <returns> The result from an asynchronous evaluation. </returns>
        public OneDimOptimizerResult EndFindMinimum(IAsyncResult asyncResult)
        {
            {
                var asyncObject = asyncResult as System.Runtime.Remoting.Messaging.AsyncResult;
                // EndInvoke may be called only once; later calls return the stored Result.
                if (asyncObject == null || !asyncObject.EndInvokeCalled)
                    return m_AsyncOptimizerDelegate.EndInvoke(asyncResult);
                return Result;
            }
        }

        /// <summary>
        /// Sets the domain of the function to minimize, if it is of the expected constraint type.
        /// </summary>
        /// <param name="constraint"> The new domain of the funciton. </param>
        /// <returns> If the setting was successful then true otherwise false. </returns>
        bool IOneDimOptimizer.TrySetContraint(IOneDimRegion constraint)
        {
            // Region types that are not TConstraint are refused instead of throwing.
            return constraint is TConstraint && TrySetContraint((TConstraint)constraint);
        }

        /// <summary>
        /// Sets the function to minimize.
        /// </summary>
        /// <param name="function"> The one dimensional function to minimize. </param>
        public void SetFunction(tRealFunction function)
        {
            m_ConstraintFunction.SetFunction(function);
        }

        /// <summary>
        /// Sets the function to minimize with its derivative.
        /// </summary>
        /// <param name="function"> The one dimensional function to minimize. </param>
        /// <param name="derivative"> The derivative of the function. </param>
        public void SetFunction(tRealFunction function, tRealFunction derivative)
        {
            m_ConstraintFunction.SetFunction(function, derivative);
        }

        /// <summary>
        /// Sets the initial guess to allows the optimizer algorithm (e.g. Brents algorithm) to converge
        /// into a minimum form the side of the initial guess. If the given initial guess is not in
        /// side the constraint the it will not be set.
        /// </summary>
        /// <param name="initialGuess"> The initial guess. </param>
        /// <returns> If the initial guess was accepted then true otherwise false. </returns>
        public bool TrySetInitialGuess(double initialGuess)
        {
            if (!double.IsNaN(initialGuess))
            {
                TConstraint constraint = m_ConstraintFunction.Constraint;
                if (constraint.IsOperable)
                {
                    // Only guesses inside or on the boundary are kept, and the constraint must be
                    // operable to check this.
                    if (m_ConstraintFunction.Constraint.GetPointPosition(initialGuess) == PointRegionRelation.InsideOrBoundaryPoint)
                    {
                        m_InitialGuess = initialGuess;
                        return true;
                    }
                }
            }
            return false;
        }

        public void ResetInitialGuess()
        {
            m_InitialGuess = double.NaN;
        }

        /// <summary>
        /// Sets the domain of the function to minimize.
        /// </summary>
        /// <param name="constraint"> The new constraint of the function. </param>
        /// <returns> If the new constraint was set then true otherwise false. </returns>
        public bool TrySetContraint(TConstraint constraint)
        {
            return m_ConstraintFunction.TrySetConstraint(constraint);
        }


        /// <summary>
        /// Find a minimum for the added function in this optimizer.
        /// </summary>
        /// <param name="a"> The left side value of the bracketing triple. </param>
        /// <param name="fa"> Function evaluation in a. </param>
        /// <param name="b"> The middle value of the bracketing triple. </param>
        /// <param name="fb"> Function evaluation in b. </param>
        /// <param name="c"> The right side value of the bracketing triple. </param>
        /// <param name="fc"> Function evaluation in c. </param>
        /// <param name="evaluationsNeeded"> Number of evaluations needed to find a bracketing local minimum triple. </param>
        /// <returns> The result of the optimizer. </returns>
        protected abstract OneDimOptimizerResult FindMinimum(double a, double fa, double b, double fb, double c, double fc, int evaluationsNeeded);

        protected abstract bool GetIsRandomAlgorithm();
    }
}
