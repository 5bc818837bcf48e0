using System.Collections.Generic;
using Dalvelix.BasicComponents;

namespace Dalvelix.MathLibrary.GridPointCurves
{
    /// <summary>
    /// A curve through labelled grid points, kept sorted by argument.
    /// </summary>
    public interface IGridPointCurve<TLabel> : IRealValuedCurve, IOperable
    {
        IList<TLabel> GridPointLabels { get; }

        IList<double> GridPointArguments { get; }

        /// <summary>
        /// Adds a grid point and returns its index.
        /// </summary>
        int Add(TLabel label, double argument, double value);

        void SetValue(int gridPointIndex, double value);

        /// <summary>
        /// Fits the curve to the grid points as they are now.
        /// </summary>
        void Update();

        int GetLeftLocalnessLevel(int gridPointIndex);

        void FillInfoOutput(InfoOutput infoOutput, string categoryName);
    }

    public interface IGridPointCurveFactory<TLabel>
    {
        IGridPointCurve<TLabel> Create();
    }
}
