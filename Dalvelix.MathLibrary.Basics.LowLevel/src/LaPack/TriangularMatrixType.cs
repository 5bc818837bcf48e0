namespace Dalvelix.MathLibrary.Basics.LowLevel.LaPack
{
    /// <summary>
    /// Which triangle of a symmetric matrix is stored or computed.
    /// </summary>
    public enum TriangularMatrixType
    {
        Upper,
        Lower
    }
}
