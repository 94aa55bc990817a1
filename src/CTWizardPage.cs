/*
 * Serves as the abstract base for wizard pages hosted in a CTWizardWindow. init reads the page's
 * layout table into next-page and previous-page conditions plus a page ID. update re-evaluates
 * those conditions to set navigation on the host CWizardPage, which it finds by this control's
 * Name. onEnterPage and onLeavePage track whether the page is showing, and onPreviewLeavePage
 * moves this page's next link past following pages whose autoSkipPage returns true. init must run
 * before any other member, since it sets the window, invoker and Name that the rest depend on.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;

using DataModel = IXRIRIO.TWizard.DataModel;

using IXRIRIO.TV4Interfaces;
using IXRIRIO.CoreObjects;

using IXRIRIO.PureBaseTools;
using IXRIRIO.CommonWPFControls;

using IXRIRIO.BaseResourceManager;
using IXRIRIO.BaseLayoutEngine;
using IXRIRIO.BaseLayoutEngine.DataModel;


using IXRIRIO.CommonWPFControls.Wizard;

namespace IXRIRIO.TWizard
{
    public abstract class CTWizardPage : UserControl, IDisposable
    {
        #region Protected Members

        protected CTWizardWindow m_wizardWindow;
        protected CWPFInvokeWrapper m_invoker;
        protected String m_strDirectory;
        protected bool m_bActivePage = false;

        #endregion

        #region Abstract Members

        internal abstract string titleText { get; }

        internal abstract void rebuildContent();

        #endregion

        #region Public Properties

        /// <summary>
        /// Set only from a PageID layout entry in init; stays 0 when the table has none.
        /// </summary>
        public int pageID
        {
            get;
            private set;
        }

        #endregion

        #region Public Functions

        public virtual void init(DataModel.CPageTable a_PageTable, String a_strDirectory, CTWizardWindow a_wizardWindow)
        {
            // Name is the key passed to getWizardPageByName throughout, so it ties this control to
            // its host page.
            Name = a_PageTable.name;
            m_strDirectory = a_strDirectory;
            m_wizardWindow = a_wizardWindow;
            m_invoker = new CWPFInvokeWrapper(this);

            // Entries of other types are ignored here; subclasses read those themselves.
            foreach (CLayoutTableEntry entry in a_PageTable.layoutEntries)
                parseEntry(entry);
        }

        private void parseEntry(CLayoutTableEntry a_entry)
        {
            CConditionEvaluator condition = new CConditionEvaluator(a_entry.condition, m_wizardWindow);

            if (a_entry.layoutEntryType == DataModel.CTWizardLayoutEntryType.NextPage)
            {
                // Conditions and targets are added in pairs, so m_nextPages[i] is the target of
                // m_nextPageConditions[i]; table order decides priority in update.
                m_nextPageConditions.Add(condition);
                m_nextPages.Add((a_entry.Value.entryValue as DataModel.CPageTableLink).link);
            }
            else if (a_entry.layoutEntryType == DataModel.CTWizardLayoutEntryType.PrevPage)
            {
                // A PrevPage entry whose value is false adds nothing, so moving back stays
                // disabled unless a true entry's condition holds.
                if ((bool)a_entry.Value.entryValue == true)
                {
                    m_prevPageConditions.Add(condition);
                }
            }
            else if (a_entry.layoutEntryType == DataModel.CTWizardLayoutEntryType.PageID)
            {
                pageID = (int)a_entry.Value.entryValue;
            }
        }

        virtual internal string titleDesc
        {
            get { return ""; }
        }

        virtual internal string bottomText
        {
            get { return ""; }
        }

        virtual internal ImageSource logoImageSource
        {
            get { return null; }
        }
   
        virtual internal void update()
        {
            CWizardPage moveToPage = m_wizardWindow.getWizardPageByName(Name);
            if (moveToPage == null)
                return;

            // Starts from a closed state, with no moves allowed and both links pointing at the
            // page itself, then opens only what the first matching condition allows.
            moveToPage.allowMoveNext = false;
            moveToPage.nextPage = moveToPage;

            // update if we can move forward
            int index = 0;
            // For example, with two NextPage entries whose conditions are false and true, the loop
            // passes the first and links to the second's page; if that page's name is not found in
            // the window, the loop goes on to later entries.
            foreach (CConditionEvaluator condition in m_nextPageConditions)
            {
                condition.updateResult();

                // index advances in step with the foreach, so it picks the target paired with this
                // condition; a null link is passed over like a false condition.
                if (condition.currentValue == true && m_nextPages[index] != null)
                {
                    String strMoveToPage = m_nextPages[index].name;
                    CWizardPage newNextPage = m_wizardWindow.getWizardPageByName(strMoveToPage);
                    if (newNextPage != null)
                    {
                        moveToPage.nextPage = newNextPage;
                        moveToPage.allowMoveNext = true;
                        break;
                    }
                }
                index++;
            }

            moveToPage.allowMovePrev = false;
            moveToPage.prevPage = moveToPage;
            // update if we can move backwards
            foreach (CConditionEvaluator condition in m_prevPageConditions)
            {
                // Only the first true condition counts, and the previous page is whatever
                // getLastWindow returns, not a page named in the table.
                condition.updateResult();

                if (condition.currentValue == true)
                {                    
                    moveToPage.allowMovePrev = true;
                    moveToPage.prevPage = m_wizardWindow.getLastWindow();
                    break;
                }
            }
        }

        /// <summary>
        /// Follows nextPage links while each page's inner CTWizardPage says it can be skipped, and
        /// returns the first page that cannot be. The shown overrides call update before answering
        /// true, so each page's nextPage is recomputed before it is followed.
        /// </summary>
        private CWizardBasePage autoSkipNextPages(CWizardPage a_page)
        {
            CTWizardPage innerPage = (CTWizardPage)a_page.innerContent;
            while(innerPage.autoSkipPage())
            {
                a_page = (CWizardPage)a_page.nextPage;
                innerPage = (CTWizardPage)a_page.innerContent;
            }
            return a_page;
        }

        virtual internal void onEnterPage()
        {
            // Set before update so subclass update code already sees the page as active.
            m_bActivePage = true;
            update();
        }

        /// <summary>
        /// Only clears the active flag; navigation settings on the host page are left as they are.
        /// </summary>
        virtual internal void onLeavePage()
        {
            m_bActivePage = false;
        }

        virtual internal void onPreviewLeavePage()
        {
            processNextPageToAutoSkipPages();
        }

        private void processNextPageToAutoSkipPages()
        {
            CWizardPage thisPage = m_wizardWindow.getWizardPageByName(Name);
            // Nothing to skip when there is no next page or moving forward is not allowed.
            if (thisPage.nextPage == null)
                return;

            if (thisPage.allowMoveNext == false)
                return;

            thisPage.nextPage = autoSkipNextPages( (CWizardPage) thisPage.nextPage);
        }

        /// <summary>
        /// Base pages never auto-skip; overrides decide from their own state.
        /// </summary>
        virtual internal bool autoSkipPage()
        {
            return false;
        }

       

        #endregion

        #region Dispose

        /// <summary>
        /// Nothing to release here; CUserLevelPage overrides this to detach its event handler.
        /// </summary>
        virtual public void Dispose()
        { }

        #endregion

        #region Private Members

        /// <summary>
        /// Parallel lists filled in init: entry i of m_nextPages is the page table reached when
        /// condition i holds.
        /// </summary>
        private List<CConditionEvaluator> m_nextPageConditions = new List<CConditionEvaluator>();
        private List<DataModel.CPageTable> m_nextPages = new List<DataModel.CPageTable>();

        /// <summary>
        /// Conditions from PrevPage entries with a true value; the first one that holds enables
        /// moving back.
        /// </summary>
        private List<CConditionEvaluator> m_prevPageConditions = new List<CConditionEvaluator>();

        #endregion

    }
}
