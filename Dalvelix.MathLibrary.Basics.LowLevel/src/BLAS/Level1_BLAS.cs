namespace Dalvelix.MathLibrary.Basics.LowLevel.BLAS
{
    /// <summary>
    /// Level 1 BLAS routines.
    /// </summary>
    public abstract class Level1_BLAS
    {
        /// <summary>
        /// Index of the entry of x with the smallest absolute value.
        /// </summary>
        public abstract int idamin(int n, double[] x);
    }
}
