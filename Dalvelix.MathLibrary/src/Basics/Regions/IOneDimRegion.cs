using System;
using Dalvelix.BasicComponents;

namespace Dalvelix.MathLibrary.Basics.Regions
{
    /// <summary>
    /// Position of a point relative to a region.
    /// </summary>
    public enum PointRegionRelation
    {
        InsideOrBoundaryPoint,
        OutsidePoint
    }

    /// <summary>
    /// A region of the real line.
    /// </summary>
    public interface IOneDimRegion : IOperable
    {
        /// <summary>
        /// Gives a point of the region, as near to the wanted point as the region allows.
        /// </summary>
        bool TryGetFeasiblePoint(double wantedPoint, Random random, out double feasiblePoint);

        /// <summary>
        /// Gives the boundaries of the part of the region that holds the point.
        /// </summary>
        bool TryGetBoundaries(double point, out double lowerBound, out double upperBound);

        PointRegionRelation GetPointPosition(double point);
    }
}
