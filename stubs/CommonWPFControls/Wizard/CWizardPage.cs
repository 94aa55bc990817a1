// Replaces part of the maker's CommonWPFControls library: the pages a CWizardControl shows.
using System;
using System.ComponentModel;
using System.Windows.Media;

namespace IXRIRIO.CommonWPFControls.Wizard
{
    public class CWizardBasePage : INotifyPropertyChanged
    {
        private CWizardBasePage m_nextPage;
        private CWizardBasePage m_prevPage;
        private bool m_bAllowMoveNext;
        private bool m_bAllowMovePrev;

        public event PropertyChangedEventHandler PropertyChanged;

        protected void onPropertyChanged(string a_strName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(a_strName));
        }

        /// <summary>
        /// Null makes the page the last one: Next finishes the wizard.
        /// </summary>
        public CWizardBasePage nextPage
        {
            get { return m_nextPage; }
            set { m_nextPage = value; onPropertyChanged("nextPage"); }
        }

        public CWizardBasePage prevPage
        {
            get { return m_prevPage; }
            set { m_prevPage = value; onPropertyChanged("prevPage"); }
        }

        public bool allowMoveNext
        {
            get { return m_bAllowMoveNext; }
            set { m_bAllowMoveNext = value; onPropertyChanged("allowMoveNext"); }
        }

        public bool allowMovePrev
        {
            get { return m_bAllowMovePrev; }
            set { m_bAllowMovePrev = value; onPropertyChanged("allowMovePrev"); }
        }
    }

    public class CWizardPage : CWizardBasePage
    {
        private object m_innerContent;
        private ImageSource m_logoImageSource;
        private string m_strTitle = "";
        private string m_strTitleDesc = "";
        private string m_strBottomText = "";
        private string m_strPageText = "";

        public event EventHandler enterPageEvent;
        public event EventHandler leavePageEvent;
        public event EventHandler leavePagePreviewEvent;

        private void raise(EventHandler a_event)
        {
            if (a_event != null)
                a_event(this, EventArgs.Empty);
        }

        internal void onEnterPage() { raise(enterPageEvent); }
        internal void onLeavePage() { raise(leavePageEvent); }
        internal void onLeavePagePreview() { raise(leavePagePreviewEvent); }

        public object innerContent
        {
            get { return m_innerContent; }
            set { m_innerContent = value; onPropertyChanged("innerContent"); }
        }

        public ImageSource logoImageSource
        {
            get { return m_logoImageSource; }
            set { m_logoImageSource = value; onPropertyChanged("logoImageSource"); }
        }

        public string title
        {
            get { return m_strTitle; }
            set { m_strTitle = value; onPropertyChanged("title"); }
        }

        public string titleDesc
        {
            get { return m_strTitleDesc; }
            set { m_strTitleDesc = value; onPropertyChanged("titleDesc"); }
        }

        public string bottomText
        {
            get { return m_strBottomText; }
            set { m_strBottomText = value; onPropertyChanged("bottomText"); }
        }

        public string pageText
        {
            get { return m_strPageText; }
            set { m_strPageText = value; onPropertyChanged("pageText"); }
        }
    }
}
