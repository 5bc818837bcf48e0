using System;

namespace Dalvelix.BasicComponents
{
    /// <summary>
    /// Thrown when an object lacks the setup it needs before it can be initialized.
    /// </summary>
    public class NotPreparedForOperationException : InvalidOperationException
    {
        public NotPreparedForOperationException(string message) : base(message) { }
    }
}
