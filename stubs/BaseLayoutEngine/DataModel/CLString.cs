// Replaces part of the maker's BaseLayoutEngine library: a text that may be a language key.
using IXRIRIO.BaseResourceManager;

namespace IXRIRIO.BaseLayoutEngine.DataModel
{
    public class CLString
    {
        private CBaseLanguageResourceManager m_rm;

        public CLString(string a_strRawValue, CBaseLanguageResourceManager a_rm)
        {
            rawValue = a_strRawValue;
            m_rm = a_rm;
        }

        public string rawValue { get; private set; }

        /// <summary>
        /// Leading $ characters mark a language key: "$$$strTitle" gives the text of strTitle in
        /// the current language. Any other text is itself.
        /// </summary>
        public override string ToString()
        {
            if (rawValue.StartsWith("$"))
                return m_rm.getString(rawValue.TrimStart('$'));
            return rawValue;
        }
    }
}
