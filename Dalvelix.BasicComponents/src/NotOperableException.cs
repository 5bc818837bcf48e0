using System;

namespace Dalvelix.BasicComponents
{
    /// <summary>
    /// Thrown when an object is used before it is operable.
    /// </summary>
    public class NotOperableException : InvalidOperationException
    {
        public NotOperableException(string message) : base(message) { }
    }
}
