using System.Collections.Generic;

namespace Dalvelix.BasicComponents
{
    /// <summary>
    /// How much an object writes into an <see cref="InfoOutput"/>.
    /// </summary>
    public enum InfoOutputDetailLevel
    {
        Full
    }

    /// <summary>
    /// Information that objects write about themselves, in packages named by category.
    /// </summary>
    public class InfoOutput
    {
        private readonly Dictionary<string, InfoOutputPackage> m_Packages = new Dictionary<string, InfoOutputPackage>();

        /// <summary>
        /// The package of the category, made on first use.
        /// </summary>
        public InfoOutputPackage AcquirePackage(string categoryName)
        {
            InfoOutputPackage package;
            if (!m_Packages.TryGetValue(categoryName, out package))
                m_Packages.Add(categoryName, package = new InfoOutputPackage());
            return package;
        }
    }

    /// <summary>
    /// Named values of one category; a name added again replaces its value.
    /// </summary>
    public class InfoOutputPackage
    {
        private readonly Dictionary<string, object> m_Entries = new Dictionary<string, object>();

        public object this[string name]
        {
            get { return m_Entries[name]; }
        }

        public void Add(string name, object value)
        {
            m_Entries[name] = value;
        }
    }
}
