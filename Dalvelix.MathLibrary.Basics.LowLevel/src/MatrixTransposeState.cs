namespace Dalvelix.MathLibrary.Basics.BLAS
{
    /// <summary>
    /// Whether a matrix argument is used as stored or transposed.
    /// </summary>
    public enum MatrixTransposeState
    {
        NoTranspose,
        Transpose
    }
}
