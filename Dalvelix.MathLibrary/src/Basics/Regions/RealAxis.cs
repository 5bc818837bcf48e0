/*
 * A region covering every real number. Only NaN is rejected, every wanted point is already
 * feasible, and the bounds are the infinities for any point, so a search over it is unconstrained.
 */
using System;

namespace Dalvelix.MathLibrary.Basics.Regions
{
    /// <summary>
    /// The whole real line: every number lies inside, and the boundaries are the infinities.
    /// </summary>
    public class RealAxis : IOneDimRegion
    {
        public bool IsOperable
        {
            get { return true; }
        }

        public bool TryGetFeasiblePoint(double wantedPoint, Random random, out double feasiblePoint)
        {
            feasiblePoint = wantedPoint;
            return true;
        }

        public bool TryGetBoundaries(double point, out double lowerBound, out double upperBound)
        {
            lowerBound = double.NegativeInfinity;
            upperBound = double.PositiveInfinity;
            return true;
        }

        public PointRegionRelation GetPointPosition(double point)
        {
            // The infinities count as inside or boundary; only NaN is outside.
            return double.IsNaN(point) ? PointRegionRelation.OutsidePoint : PointRegionRelation.InsideOrBoundaryPoint;
        }
    }
}
