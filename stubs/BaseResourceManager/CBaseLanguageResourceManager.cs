// Replaces part of the maker's BaseResourceManager library: texts by key and language, taken
// from a _LANGUAGE table (column ID for the key and one column per language code).
using IXRIRIO.TurboDataSet;

namespace IXRIRIO.BaseResourceManager
{
    public class CBaseLanguageResourceManager
    {
        private CTurboDataTable m_table;
        private string m_strLanguage = "";

        public void setTable(CTurboDataTable a_table)
        {
            m_table = a_table;
        }

        public void setLanguage(string a_strLanguage)
        {
            m_strLanguage = a_strLanguage;
        }

        /// <summary>
        /// The text of a_strKey in the current language; a key with no text there gives the key.
        /// </summary>
        public string getString(string a_strKey)
        {
            if (m_table == null || !m_table.containsColumn(m_strLanguage))
                return a_strKey;
            int nRow = m_table.findRowIndex("ID", a_strKey);
            if (nRow < 0 || m_table.getItem(m_strLanguage, nRow) == "")
                return a_strKey;
            return m_table.getItem(m_strLanguage, nRow);
        }
    }
}
