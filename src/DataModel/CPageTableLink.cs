namespace IXRIRIO.TWizard.DataModel
{
    /// <summary>
    /// A page table named in another table, found when read.
    /// </summary>
    public class CPageTableLink
    {
        private string m_strName;
        private CTWizardDataModel m_dataModel;

        public CPageTableLink(string a_strName, CTWizardDataModel a_dataModel)
        {
            m_strName = a_strName;
            m_dataModel = a_dataModel;
        }

        /// <summary>
        /// The page table of that name, or null.
        /// </summary>
        public CPageTable link
        {
            get { return m_dataModel.getPageFromName(m_strName); }
        }

        public override string ToString()
        {
            return m_strName;
        }
    }
}
