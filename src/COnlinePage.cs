/*
 * A wizard page that waits until the host application is in the online or offline mode named by
 * the page table, optionally switching the mode itself when an auto-change condition holds. The
 * mode-change handler is attached in init and detached in Dispose, so it runs whether or not the
 * page is shown. It reports an error when the mode differs from the target after the page was once
 * satisfied, and while the page is active it advances the wizard when update allows. onEnterPage
 * flashes the online-mode toolbar button and moves the wizard window out of its rectangle.
 */
using System.Windows;
using System.Windows.Media;
using IXRIRIO.CommonWPFControls;
using IXRIRIO.TV4Interfaces;
using IXRIRIO.BaseLayoutEngine;
using IXRIRIO.CommonWPFControls.Wizard;

namespace IXRIRIO.TWizard
{
    public class COnlinePage : CTWizardPage
    {
        #region Fields
        private IApplicationRemoteControl m_applicationRemoteControl;
        private bool m_bTargetOnlineMode;
        /// <summary>
        /// Set once the target mode was reached, either when autoSkipPage skips the page or when
        /// the page is left in the target mode. Nothing here resets it, so later changes away from
        /// the target keep raising the error.
        /// </summary>
        private bool m_bWasInTarget;

        /// <summary>
        /// True only when the page table has an AutoOnlineModeChange entry with a true value.
        /// update reads the evaluator only behind this flag, so the evaluator may stay null.
        /// </summary>
        private bool m_bAutoOnlineModeChange;
        private BaseLayoutEngine.CConditionEvaluator m_AutoOnlineModeCondition;      
        #endregion

        #region CWizardPage Overrides

        public override void init(DataModel.CPageTable a_PageTable, string a_strDirectory, CTWizardWindow a_wizardWindow)
        {
            base.init(a_PageTable, a_strDirectory, a_wizardWindow);
            m_applicationRemoteControl = m_wizardWindow.database.getAdditionalValue("ApplicationRemoteControl") as IApplicationRemoteControl;
            var entryOnline = a_PageTable.getLayoutEntryByType(DataModel.CTWizardLayoutEntryType.Online);
            m_bTargetOnlineMode = (bool)entryOnline.Value.entryValue;

            if(a_PageTable.containsLayoutEntry(DataModel.CTWizardLayoutEntryType.AutoOnlineModeChange))
            {
                var entry = a_PageTable.getLayoutEntryByType(DataModel.CTWizardLayoutEntryType.AutoOnlineModeChange);
                m_AutoOnlineModeCondition = new CConditionEvaluator(entry.condition, m_wizardWindow);
                m_bAutoOnlineModeChange = (bool)entry.Value.entryValue;
            }
           
            m_applicationRemoteControl.isOnlineModeChangedEvent += new System.EventHandler(m_applicationRemoteControl_isOnlineModeChangedEvent);

            Content = new System.Windows.Controls.TextBlock();
            Resources = new System.Windows.ResourceDictionary() { Source = new System.Uri("pack://application:,,,/TWizard;Component/images/Online.xaml") };
        }

        private void m_applicationRemoteControl_isOnlineModeChangedEvent(object sender, System.EventArgs e)
        {
            var method = new PureBaseTools.MethodInvoker(delegate
            {
                // The error check runs before the active-page check, so leaving the target mode is
                // reported even after this page has been passed.
                if (m_bWasInTarget && m_applicationRemoteControl.isOnlineMode != m_bTargetOnlineMode)
                    m_wizardWindow.reportError("$$$strOnlineOfflineWizardError", "$$$strOnlineOfflineWizardErrorDesc", true);

                if (m_bActivePage)
                {
                    update();
                    var curPage = m_wizardWindow.getWizardPageByName(this.Name);
                    if (curPage.allowMoveNext)
                        m_wizardWindow.moveNext();
                }
            });
            m_invoker.beginInvoke(method);
        }

        internal override void rebuildContent()
        {
            ((System.Windows.Controls.TextBlock)Content).Text = m_wizardWindow.valueResolver.parseText("$$$strOnlinePageContent");
        }

        internal override ImageSource logoImageSource { get { return FindResource("OnlineImage") as ImageSource; } }
        internal override string titleText { get { return "$$$strOnlinePageTitle"; } }
        internal override string bottomText { get { return "$$$strOnlinePageBottom"; } }

        internal override void update()
        {
            base.update();

            var curPage = m_wizardWindow.getWizardPageByName(this.Name);
            if (curPage == null)
                return;

            // update acts only when allowMoveNext is still true after base.update. If the auto
            // condition is true, the mode is switched and the page may advance at once, without
            // waiting for the change event; for example, a page targeting online mode while
            // offline calls goOnline and sets allowMoveNext to true. Otherwise allowMoveNext stays
            // true only if the current mode already matches.
            if (curPage.allowMoveNext)
            {
                //automatisch ändern falls nötig
                if (m_bAutoOnlineModeChange)
                    m_AutoOnlineModeCondition.updateResult();
                if (m_bAutoOnlineModeChange && m_AutoOnlineModeCondition.currentValue)
                {
                    if (m_bTargetOnlineMode != m_applicationRemoteControl.isOnlineMode)
                    {
                        if (m_bTargetOnlineMode)
                            m_applicationRemoteControl.goOnline();
                        else
                            m_applicationRemoteControl.goOffline();
                    }

                    curPage.allowMoveNext = true;
                }
                else
                    curPage.allowMoveNext = (m_applicationRemoteControl.isOnlineMode == m_bTargetOnlineMode);
            }
        }

        internal override bool autoSkipPage()
        {
            // Skipping the page also counts as having reached the target, so the mode-change
            // handler reports a later change away from it.
            update();
            if (m_wizardWindow.getWizardPageByName(this.Name).allowMoveNext)
            {
                m_bWasInTarget = true;
                return true;
            }
            return false;
        }

        internal override void onEnterPage()
        {
            base.onEnterPage();
            m_applicationRemoteControl.flashGUIElements(new string[] { "IXRIRIO.View4.CMainWindow.m_ctrlOnlineModeToolbarButton" });
            m_wizardWindow.moveOutOfRect(m_applicationRemoteControl.getGUIElementRect("IXRIRIO.View4.CMainWindow.m_ctrlOnlineModeToolbarButton"));
            rebuildContent();
        }

        internal override void onLeavePage()
        {
            base.onLeavePage();
            // Leaving the page while the mode matches arms the error report in the mode-change
            // handler.
            if (m_applicationRemoteControl.isOnlineMode == m_bTargetOnlineMode)
                m_bWasInTarget = true;

            m_applicationRemoteControl.flashGUIElements(new string[] { });
        }

        public override void Dispose()
        {
            base.Dispose();
            // The handler lives as long as the page, so it is detached only here.
            m_applicationRemoteControl.isOnlineModeChangedEvent -= new System.EventHandler(m_applicationRemoteControl_isOnlineModeChangedEvent);
        }
        #endregion
    }
}
