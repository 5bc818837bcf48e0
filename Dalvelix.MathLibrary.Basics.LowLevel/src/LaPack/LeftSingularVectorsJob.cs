namespace Dalvelix.MathLibrary.Basics.LowLevel.LaPack
{
    /// <summary>
    /// Which columns of U dgesvd computes: all ('A'), the first min(m,n) into u ('S'), the first
    /// min(m,n) over a ('O'), or none ('N').
    /// </summary>
    public enum LeftSingularVectorsJob
    {
        All,
        OutOfPlace,
        InPlace,
        NoLeftSingularVectors
    }
}
