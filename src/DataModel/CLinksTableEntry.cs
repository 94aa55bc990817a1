using System.ComponentModel;
using IXRIRIO.CommonWPFControls;

namespace IXRIRIO.TWizard.DataModel
{
    /// <summary>
    /// One row of the _LINKS table: a symbolic name for a parameter or tree link.
    /// </summary>
    public class CLinksTableEntry : INotifyPropertyChanged
    {
        private string m_strSymbolicName = "";
        private CTroDBLink m_link = new CTroDBLink() { rawLink = "" };

        public event PropertyChangedEventHandler PropertyChanged;

        private void onPropertyChanged(string a_strName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(a_strName));
        }

        public string symbolicName
        {
            get { return m_strSymbolicName; }
            set { m_strSymbolicName = value; onPropertyChanged("symbolicName"); }
        }

        public CTroDBLink link
        {
            get { return m_link; }
            set { m_link = value; onPropertyChanged("link"); }
        }

        /// <summary>
        /// The link's text, which the editor edits.
        /// </summary>
        public string rawLink
        {
            get { return m_link.rawLink; }
            set { link = new CTroDBLink() { rawLink = value }; }
        }
    }
}
