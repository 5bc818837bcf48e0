/*
 * Composite format strings for string.Format, with {0} and {1} filled by the caller.
 * ShiftableGridPointCurve uses them with the invariant culture: ObjectIsNotOperable with "Grid
 * point curve (L)" gives "Grid point curve (L) is not operable.".
 */
namespace Dalvelix.BasicComponents
{
    /// <summary>
    /// Format strings of exception messages.
    /// </summary>
    public static class ExceptionMessages
    {
        public const string ArgumentNull = "{0} must not be null.";

        public const string ArgumentCombinationInvalid = "The combination of the arguments {0} is invalid.";

        public const string ObjectIsNotOperable = "{0} is not operable.";

        public const string ArgumentIsInvalidForObject = "{0} is invalid for {1}.";

        public const string ObjectIsInvalid = "{0} is invalid: {1}.";

        public const string ArgumentOutOfRangeGreater = "{0} must be greater than {1}.";
    }
}
