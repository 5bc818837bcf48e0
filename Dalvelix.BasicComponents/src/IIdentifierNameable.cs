namespace Dalvelix.BasicComponents
{
    /// <summary>
    /// An object with a short and a long name.
    /// </summary>
    public interface IIdentifierNameable
    {
        IdentifierString Name { get; }

        IdentifierString LongName { get; }
    }
}
