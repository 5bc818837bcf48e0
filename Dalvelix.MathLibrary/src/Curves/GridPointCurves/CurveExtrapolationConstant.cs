/*
 * Continues a fitted core curve on one side with the constant value that the core curve takes at
 * its outer bound. ReInitialize uses the building direction to pick the core curve's upper or
 * lower bound and stores the value there. Until then the value is NaN and the object reports
 * itself not operable. Bounds, value and integral all follow from that one stored point.
 */
using System;
using Dalvelix.BasicComponents;


namespace Dalvelix.MathLibrary.Curves.GridPointCurves
{
    public class CurveExtrapolationConstant : ICurveOneSideBuilder
    {
        public static readonly IdentifierString Name = new IdentifierString("Constant");


        public CurveExtrapolationConstant()
        {
            m_GridPointValue = double.NaN;
        }

        protected CurveExtrapolationConstant(CurveExtrapolationConstant curveExtrapolationConstant)
        {
            // A copy keeps only the direction. Its value is reset, so the copy must be
            // reinitialized against its own core curve.
            m_CurveDirection = curveExtrapolationConstant.m_CurveDirection;
            m_GridPointValue = double.NaN;
        }


        public static string LongName
        {
            get { return CurveTypeNames.ConstantExtrapolation; }
        }

        public bool IsPreparedForOperation
        {
            get { return true; }
        }

        public bool IsOperable
        {
            // NaN marks a value not yet initialized; both constructors set it.
            get { return !double.IsNaN(m_GridPointValue); }
        }

        IdentifierString IIdentifierNameable.Name
        {
            get { return Name; }
        }

        IdentifierString IIdentifierNameable.LongName
        {
            get { return ToString().ToIdentifierString(); }
        }

        double IRealValuedCurve.LowerBound
        {
            get
            {
                // Toward plus infinity the piece starts at the stored bound; only toward minus
                // infinity is it unbounded below.
                if (m_CurveDirection != eCurveOneSideBuilderDirection.ToMinusInfinity)
                    return m_GridPointBound;
                return double.NegativeInfinity;
            }
        }

        double IRealValuedCurve.UpperBound
        {
            get
            {
                if (m_CurveDirection != eCurveOneSideBuilderDirection.ToPlusInfinity)
                    return m_GridPointBound;
                return double.PositiveInfinity;
            }
        }

        eCurveOneSideBuilderDirection ICurveOneSideBuilder.BuildingDirection
        {
            get { return m_CurveDirection; }
            set { m_CurveDirection = value; }
        }

        ICurveOneSideBuilder ICurveOneSideBuilder.GetDeepWrapperCopy()
        {
            return new CurveExtrapolationConstant(this);
        }

        void ICurveOneSideBuilder.ReInitialize(double[] doubleLabels, int gridPointCount, ICurveFitting coreCurveBuilder)
        {
            // The grid labels and count are not used; only the core curve's outer bound and its
            // value there matter. Any direction other than the two infinities is rejected.
            if (m_CurveDirection == eCurveOneSideBuilderDirection.ToPlusInfinity)
            {
                m_GridPointBound = coreCurveBuilder.UpperBound;
            }
            else if (m_CurveDirection == eCurveOneSideBuilderDirection.ToMinusInfinity)
            {
                m_GridPointBound = coreCurveBuilder.LowerBound;
            }
            else
            {
                throw new NotImplementedException(m_CurveDirection.ToString());
            }
            m_GridPointValue = coreCurveBuilder.GetValue(m_GridPointBound);
        }

        double IRealValuedCurve.GetValue(double pointToEvaluate)
        {
            return m_GridPointValue;
        }

        double IRealValuedCurve.GetIntegral(double lowerBound, double upperBound)
        {
            // Width times the constant. Reversed bounds give a negative result, and before
            // ReInitialize the result is NaN.
            return (upperBound - lowerBound) * m_GridPointValue;
        }

        public override string ToString()
        {
            if (IsOperable)
                return CurveTypeNames.ConstantExtrapolation + "(" + m_GridPointValue + ")";
            return CurveTypeNames.ConstantExtrapolation;
        }


        private double m_GridPointBound;
        private double m_GridPointValue;
        private eCurveOneSideBuilderDirection m_CurveDirection;
    }
}
