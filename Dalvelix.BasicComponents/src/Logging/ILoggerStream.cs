namespace Dalvelix.BasicComponents.Logging
{
    /// <summary>
    /// A stream that an operation may log to.
    /// </summary>
    public interface ILoggerStream
    {
    }
}
