namespace Dalvelix.BasicComponents
{
    /// <summary>
    /// An object that tells whether it is ready to be used.
    /// </summary>
    public interface IOperable
    {
        bool IsOperable { get; }
    }
}
