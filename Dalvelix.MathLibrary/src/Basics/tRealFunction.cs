namespace Dalvelix.MathLibrary.Basics
{
    /// <summary>
    /// A real function of one real argument.
    /// </summary>
    public delegate double tRealFunction(double x);
}
