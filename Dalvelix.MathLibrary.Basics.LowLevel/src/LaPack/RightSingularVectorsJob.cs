namespace Dalvelix.MathLibrary.Basics.LowLevel.LaPack
{
    /// <summary>
    /// Which rows of V**T dgesvd computes: all ('A'), the first min(m,n) into vt ('S'), the first
    /// min(m,n) over a ('O'), or none ('N').
    /// </summary>
    public enum RightSingularVectorsJob
    {
        All,
        OutOfPlace,
        InPlace,
        NoLeftSingularVectors
    }
}
