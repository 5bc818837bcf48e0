namespace Dalvelix.MathLibrary.Basics.LowLevel.LaPack
{
    /// <summary>
    /// The balancing job of dgebal and zgebal: 'N', 'P', 'S' or 'B'.
    /// </summary>
    public enum MatrixBalancesType
    {
        NeitherPermutedNorScaled,
        Permuted,
        Scaled,
        PermutedAndScaled
    }
}
