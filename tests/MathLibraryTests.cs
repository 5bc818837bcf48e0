/*
 * Checks the math library through its public behaviour: matrix storage pooling and shape checks, a
 * one-dimensional Brent minimiser, and a natural cubic spline with constant extrapolation. The
 * spline tests share a four-point data set whose piecewise coefficients are listed beside it.
 * Every expected number can be recomputed by hand from those coefficients. The pool test relies on
 * the array pool handing back the most recently returned array of a matching length first.
 */
using System;
using Dalvelix.BasicComponents;
using Dalvelix.MathLibrary;
using Dalvelix.MathLibrary.Basics.LinearAlgebra;
using Dalvelix.MathLibrary.Basics.Regions;
using Dalvelix.MathLibrary.Calculus.Optimizer;
using Dalvelix.MathLibrary.Calculus.Optimizer.OneDimension;
using Dalvelix.MathLibrary.Curves.GridPointCurves;
using Dalvelix.MathLibrary.Curves.GridPointCurves.BoundaryConditions;
using Xunit;

namespace Dalvelix.Tests
{
    public class MathLibraryTests
    {
        /// <summary>
        /// Exposes the protected storage and the protected shape checks of the base class, so the
        /// test can reach them without a full matrix implementation.
        /// </summary>
        private class SmallMatrix : Matrix
        {
            public SmallMatrix(int rowCount, int columnCount)
            {
                m_RowCount = rowCount;
                m_ColumnCount = columnCount;
                m_Length = rowCount * columnCount;
                // The array comes from the shared pool, so the disposal test can later see whether
                // it went back there.
                m_Data = ArrayMemoryPool.New<double>(m_Length);
            }

            public double[] Data
            {
                get { return m_Data; }
            }

            public static void CheckProduct(Matrix a, Matrix b)
            {
                TestMultiplicationInput(a, b);
            }

            public static void CheckSum(Matrix a, Matrix b)
            {
                TestAdditionInput(a, b);
            }
        }

        [Fact]
        public void MatrixGivesStorageBackOnceAndChecksShapes()
        {
            var matrix = new SmallMatrix(37, 41);
            double[] data = matrix.Data;
            // Disposing twice must still return the array to the pool only once.
            matrix.Dispose();
            matrix.Dispose();
            Assert.True(matrix.IsDisposed);
            // The first request of the same length gets the returned array back. The second gets a
            // different one, which shows the array was not pooled a second time.
            Assert.Same(data, ArrayMemoryPool.New<double>(37 * 41));
            Assert.NotSame(data, ArrayMemoryPool.New<double>(37 * 41));

            var a = new SmallMatrix(2, 3);
            SmallMatrix.CheckProduct(a, new SmallMatrix(3, 4));
            // A 2x3 times a 2x3 fails because 3 columns do not meet 2 rows.
            Assert.Contains("a.ColumnCount, b.RowCount", Assert.Throws<ArgumentException>(() => SmallMatrix.CheckProduct(a, a)).Message);
            SmallMatrix.CheckSum(a, new SmallMatrix(2, 3));
            // Both dimensions differ here (2x3 against 3x2), and the message names the columns, so
            // columns are compared before rows.
            Assert.Contains("a.ColumnCount != b.ColumnCount", Assert.Throws<ArgumentException>(() => SmallMatrix.CheckSum(a, new SmallMatrix(3, 2))).Message);
            // Columns agree (3 and 3), so the row mismatch of 2 against 3 is the one reported.
            Assert.Contains("a.RowCount != b.RowCount", Assert.Throws<ArgumentException>(() => SmallMatrix.CheckSum(a, new SmallMatrix(3, 3))).Message);
            Assert.Throws<ArgumentNullException>(() => SmallMatrix.CheckSum(a, null));
        }

        private static BrentOptimizer<RealAxis> NewOptimizer(Func<double, double> function)
        {
            var optimizer = new BrentOptimizer<RealAxis>(new RealAxisConstraintFunction());
            // Wraps the delegate in a lambda so the caller's function is adapted to whatever
            // delegate type the optimizer expects.
            optimizer.SetFunction(x => function(x));
            return optimizer;
        }

        [Fact]
        public void BrentOptimizerFindsMinimumWithAndWithoutInitialGuess()
        {
            // The parabola (x - 2)^2 + 1 has its minimum value 1 at x = 2.
            var optimizer = NewOptimizer(x => (x - 2) * (x - 2) + 1);
            OneDimOptimizerResult result = optimizer.FindMinimum();
            Assert.Equal(OptimizerState.ProperResult, result.State);
            Assert.Equal(2, result.Argument, 6);
            Assert.Equal(1, result.FunctionValue, 10);

            Assert.True(optimizer.TrySetInitialGuess(10));
            Assert.Equal(2, optimizer.FindMinimum().Argument, 6);
            // A NaN start point is refused, and the result shows it as false rather than throwing.
            Assert.False(optimizer.TrySetInitialGuess(double.NaN));

            IAsyncResult asyncResult = optimizer.BeginFindMinimum(null);
            result = optimizer.EndFindMinimum(asyncResult);
            Assert.Equal(2, result.Argument, 6);
            // Calling End a second time on the same async result hands back the identical result
            // object.
            Assert.Same(result, optimizer.EndFindMinimum(asyncResult));
        }

        [Fact]
        public void BrentOptimizerOutcomesWithoutProperBracket()
        {
            // A constant function counts as properly minimised after exactly 3 evaluations,
            // reporting its value 5.
            OneDimOptimizerResult flat = NewOptimizer(x => 5).FindMinimum();
            Assert.Equal(OptimizerState.ProperResult, flat.State);
            Assert.Equal(5, flat.FunctionValue);
            Assert.Equal(3, flat.EvaluationsNeeded);

            // The identity has no minimum. The search walks downhill past -1E6 and reports that no
            // bracketing triple was found.
            OneDimOptimizerResult unbounded = NewOptimizer(x => x).FindMinimum();
            Assert.Equal(OptimizerState.NoBracketingTripleFound, unbounded.State);
            Assert.True(unbounded.Argument < -1E6);

            var withoutFunction = new BrentOptimizer<RealAxis>(new RealAxisConstraintFunction());
            // Without SetFunction the optimizer is not operable, and FindMinimum throws instead of
            // returning a failed result.
            Assert.Throws<NotOperableException>(() => withoutFunction.FindMinimum());
        }

        // Natural spline through (0,0), (1,1), (2,0), (3,1): c = 0, -2, 2, 0, b = 5/3, -1/3, -1/3, d = -2/3, 4/3, -2/3.
        private static readonly double[] Labels = { 0, 1, 2, 3 };
        private static readonly double[] Values = { 0, 1, 0, 1 };

        private static ICurveFitting NewSpline()
        {
            var spline = new CurveInterpolationCubicSpline();
            // The boundary condition must be set before ReInitialize, as the shared-object test
            // shows.
            spline.Setup(new BoundaryConditionNatural());
            ((ICurveFitting)spline).ReInitialize(Labels, Values, 4, ShiftableGridPointCurveState.LabelsChanged);
            return spline;
        }

        [Fact]
        public void NaturalCubicSplineValuesDerivativesIntegrals()
        {
            var spline = (IDifferentiableCurveFitting)NewSpline();
            Assert.True(spline.IsOperable);
            // On the first piece s(x) = 5/3 x - 2/3 x^3. At 0.5 this gives 5/6 - 1/12 = 0.75, and
            // the derivative is 5/3 - 1/2 = 7/6.
            Assert.Equal(0.75, spline.GetValue(0.5), 12);
            Assert.Equal(0.5, spline.GetValue(1.5), 12);
            Assert.Equal(1, spline.GetValue(3), 12);
            Assert.Equal(7.0 / 6, spline.GetDerivative(0.5), 12);
            // The pieces integrate to 2/3 on [0,1], 1/2 on [1,2] and 1/3 on [2,3]. That gives 7/6
            // up to 2 and 3/2 up to 3.
            Assert.Equal(7.0 / 6, spline.GetIntegral(0, 2), 12);
            Assert.Equal(1.5, spline.GetIntegral(0, 3), 12);
            Assert.Equal(0, spline.GetIntegral(3, 3), 12);
            Assert.Equal("Cubic spline interpolation(Natural)", spline.LongName.String);

            // A set-up on 4 grid points, then on 9, keeps the coefficient arrays long enough.
            double[] labels = { 0, 1, 2, 3, 4, 5, 6, 7, 8 };
            spline.ReInitialize(labels, new double[9], 9, ShiftableGridPointCurveState.LabelsChanged);
            Assert.Equal(0, spline.GetValue(7.5), 12);
            // The test expects a partial re-initialisation over indices 1 to 8 with the
            // ValuesChanged state to be rejected with ArgumentException.
            Assert.Throws<ArgumentException>(() => spline.ReInitializePartially(labels, new double[9], 9, 1, 8, ShiftableGridPointCurveState.ValuesChanged));
        }

        [Fact]
        public void SharedSplineFollowsItsParent()
        {
            var parent = new CurveInterpolationCubicSpline();
            Assert.Throws<ArgumentNullException>(() => parent.Setup(null));
            // The shared object follows the parent's setup: it cannot be initialised before the
            // parent has a boundary condition, and it can afterwards.
            ICurveFitting shared = ((ICurveFitting)parent).GetSharedObject();
            Assert.Throws<NotPreparedForOperationException>(() => shared.ReInitialize(Labels, Values, 4, ShiftableGridPointCurveState.LabelsChanged));
            parent.Setup(new BoundaryConditionNatural());
            shared.ReInitialize(Labels, Values, 4, ShiftableGridPointCurveState.LabelsChanged);
            Assert.True(shared.IsOperable);
            Assert.Equal(0.75, shared.GetValue(0.5), 12);
            // Only the parent may be set up; a shared object refuses Setup.
            Assert.Throws<InvalidOperationException>(() => ((CurveInterpolationCubicSpline)shared).Setup(new BoundaryConditionNatural()));

            // A deep wrapper copy taken after setup works on its own with the same data.
            ICurveFitting copy = ((ICurveFitting)parent).GetDeepWrapperCopy();
            copy.ReInitialize(Labels, Values, 4, ShiftableGridPointCurveState.LabelsChanged);
            Assert.Equal(0.5, copy.GetValue(1.5), 12);
        }

        [Fact]
        public void ConstantExtrapolationOnBothSides()
        {
            ICurveFitting spline = NewSpline();
            ICurveOneSideBuilder left = new CurveExtrapolationConstant(), right = new CurveExtrapolationConstant();
            left.BuildingDirection = eCurveOneSideBuilderDirection.ToMinusInfinity;
            right.BuildingDirection = eCurveOneSideBuilderDirection.ToPlusInfinity;
            Assert.Equal("Constant extrapolation", right.LongName.String);
            left.ReInitialize(Labels, 4, spline);
            right.ReInitialize(Labels, 4, spline);
            // The left side holds the spline value at label 0, which is 0. The right side holds
            // the value at label 3, which is 1.
            Assert.Equal(0, left.GetValue(-5), 12);
            Assert.Equal(1, right.GetValue(10), 12);
            // A constant 1 over [3,5] integrates to 2.
            Assert.Equal(2, right.GetIntegral(3, 5), 12);
            Assert.Equal(new[] { double.NegativeInfinity, 0 }, new[] { left.LowerBound, left.UpperBound });
            Assert.Equal(new[] { 3, double.PositiveInfinity }, new[] { right.LowerBound, right.UpperBound });
            // After initialisation the long name also carries the held value.
            Assert.Equal("Constant extrapolation(1)", right.LongName.String);
        }
    }
}
