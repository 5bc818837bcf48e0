namespace Dalvelix.Finance
{
    /// <summary>
    /// A currency, named by its code (for example "EUR").
    /// </summary>
    public class Currency
    {
        public Currency(string code)
        {
            Code = code;
        }

        public string Code { get; private set; }

        public override string ToString()
        {
            return Code;
        }
    }
}
