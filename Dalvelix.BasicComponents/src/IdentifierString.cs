/*
 * Wraps a string so it can be passed around and shown as a name. The string is kept unchanged,
 * null included, and ToString returns it as it is.
 */
namespace Dalvelix.BasicComponents
{
    /// <summary>
    /// A string used as a name.
    /// </summary>
    public class IdentifierString
    {
        public IdentifierString(string value)
        {
            String = value;
        }

        public string String { get; private set; }

        public override string ToString()
        {
            return String;
        }
    }

    public static class IdentifierStringExtensions
    {
        /// <summary>
        /// Builds a new wrapper on each call and does not check the value.
        /// </summary>
        public static IdentifierString ToIdentifierString(this string value)
        {
            return new IdentifierString(value);
        }
    }
}
