/*
 * Holds the Type/Value rows of the main table, with one class for each kind of value. Each entry
 * keeps its value in entryValue and raises PropertyChanged on every set. text turns the value into
 * its file text and back, and subclasses override it so the edited string becomes a CLString or a
 * CPageTableLink, or is checked against a number range.
 */
using System.ComponentModel;
using IXRIRIO.BaseLayoutEngine.DataModel;
using IXRIRIO.CommonWPFControls;

namespace IXRIRIO.TWizard.DataModel
{
    /// <summary>
    /// One Type/Value row of the _MAIN table. text is the value as the file holds it, which the
    /// editor edits.
    /// </summary>
    public class CMainTableEntry : INotifyPropertyChanged
    {
        private object m_entryValue;

        public event PropertyChangedEventHandler PropertyChanged;

        public string typeName { get; set; }

        public object entryValue
        {
            get { return m_entryValue; }
            set
            {
                m_entryValue = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("entryValue"));
            }
        }

        public virtual string text
        {
            get { return entryValue.ToString(); }
            // The base class stores the edited string itself as the value.
            set { entryValue = value; }
        }
    }

    public class CStringMainTableEntry : CMainTableEntry
    {
    }

    /// <summary>
    /// The value stays text; text outside minValue..maxValue is reported as an error.
    /// </summary>
    public class CNumberMainTableEntry : CMainTableEntry, IDataErrorInfo
    {
        public int minValue { get; set; }
        public int maxValue { get; set; }

        string IDataErrorInfo.Error { get { return null; } }

        /// <summary>
        /// Every property name gets the same answer: the text must parse as a long and lie within
        /// minValue..maxValue inclusive. With 0..100, "100" gives null, while "101" and "abc" both
        /// give "A number from 0 to 100".
        /// </summary>
        string IDataErrorInfo.this[string a_strPropertyName]
        {
            get
            {
                long nValue;
                if (long.TryParse(text, out nValue) && nValue >= minValue && nValue <= maxValue)
                    return null;
                return "A number from " + minValue + " to " + maxValue;
            }
        }
    }

    public class CLanguageStringMainTableEntry : CMainTableEntry
    {
        private CWPFLanguageResourceManager m_rm;

        public CLanguageStringMainTableEntry(string a_strTypeName, string a_strRawValue, CWPFLanguageResourceManager a_rm)
        {
            m_rm = a_rm;
            typeName = a_strTypeName;
            entryValue = new CLString(a_strRawValue, a_rm);
        }

        public override string text
        {
            // Returns the raw text kept in the CLString, so the file gets back what it held.
            get { return ((CLString)entryValue).rawValue; }
            set { entryValue = new CLString(value, m_rm); }
        }
    }

    public class CPageTableLinkMainTableEntry : CMainTableEntry
    {
        private CTWizardDataModel m_dataModel;

        public CPageTableLinkMainTableEntry(string a_strTypeName, string a_strPageName, CTWizardDataModel a_dataModel)
        {
            m_dataModel = a_dataModel;
            typeName = a_strTypeName;
            entryValue = new CPageTableLink(a_strPageName, a_dataModel);
        }

        /// <summary>
        /// Only the setter is overridden; the getter stays the base's entryValue.ToString(), which
        /// for a CPageTableLink is the page name.
        /// </summary>
        public override string text
        {
            // Each edit makes a new link; the page is looked up only when link is read, so the
            // name may refer to a page that does not exist yet.
            set { entryValue = new CPageTableLink(value, m_dataModel); }
        }
    }
}
