/*
 * Shows a page asking the user to switch the application to a target user level named in the page
 * table, and lets the wizard go forward only once the database's user level equals that target.
 * Each userLevelChangedEvent is queued through m_invoker. It redraws the text, re-checks
 * navigation and moves on by itself when the page is active and the level matches. Once the target
 * has been reached on leaving or auto-skipping, a later change away from it is reported as an
 * error. Dispose detaches the handler that init adds.
 */
using System;

using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;


using IXRIRIO.TV4Interfaces;
using IXRIRIO.CoreObjects;

using IXRIRIO.PureBaseTools;
using IXRIRIO.CommonWPFControls;

using IXRIRIO.BaseResourceManager;
using IXRIRIO.BaseLayoutEngine;


using IXRIRIO.CommonWPFControls.Wizard;
using IXRIRIO.BaseLayoutEngine.DataModel;

namespace IXRIRIO.TWizard
{
    public class CUserLevelPage : CTWizardPage
    {
      

   
        /// <summary>
        /// Level ID read from the page's UserLevel entry; compared with database.userLevel in
        /// update and in the event handler.
        /// </summary>
        private int m_nTargetUserLevel;
        private IApplicationRemoteControl m_applicationRemoteControl;
        /// <summary>
        /// Set once the user was at the target level when leaving or skipping the page, and never
        /// reset here; after that any change away from the target raises an error.
        /// </summary>
        private bool m_bWasInTarget = false;

        public override void init(DataModel.CPageTable a_PageTable, string a_strDirectory, CTWizardWindow a_wizardWindow)
        {
            base.init(a_PageTable, a_strDirectory, a_wizardWindow);
            // Requires a UserLevel entry whose value is an int.
            m_nTargetUserLevel = (int)a_PageTable.getLayoutEntryByType(DataModel.CTWizardLayoutEntryType.UserLevel).Value.entryValue;
            m_applicationRemoteControl = m_wizardWindow.database.getAdditionalValue("ApplicationRemoteControl") as IApplicationRemoteControl;

            // Subscribed for the page's whole life, not only while it is active; Dispose removes
            // it.
            m_wizardWindow.database.userLevelChangedEvent += new EventHandler(database_userLevelChangedEvent);

            // A plain TextBlock whose Text rebuildContent rewrites.
            Content = new TextBlock();
            
            Resources = new ResourceDictionary() { Source = new Uri("pack://application:,,,/TWizard;Component/images/User_Permissions.xaml") };            
        }

        internal override ImageSource logoImageSource
        {
            // The resource comes from the dictionary loaded in init, so this needs init to have
            // run.
            get { return this.FindResource("userPermissionsImage") as ImageSource; }            
        }

        void database_userLevelChangedEvent(object sender, EventArgs e)
        {
            // The work is queued through m_invoker instead of running directly in the event's
            // caller.
            MethodInvoker delg = delegate
            {
                if (m_bWasInTarget == true && m_wizardWindow.database.userLevel != m_nTargetUserLevel)
                {
                    m_wizardWindow.reportError("$$$strUserLevelChangedError", "$$$strUserLevelChangedErrorDesc", false);
                }

                if (m_bActivePage == true)
                {
                    // update recomputes allowMoveNext including the level check, so reaching the
                    // target level while the page is shown advances the wizard at once.
                    update();

                    CWizardPage thisSitePage = m_wizardWindow.getWizardPageByName(Name);
                    if (thisSitePage.allowMoveNext == true)
                    {
                        m_wizardWindow.moveNext();
                    }
                }

                

                // Runs even when the page is inactive, so the level names in the text stay
                // current.
                rebuildContent();
            };
            m_invoker.beginInvoke(delg);
        }

        internal override void onEnterPage()
        {
            base.onEnterPage();
            rebuildContent();

            // Flashes the user-level toolbar in the main window and moves the wizard window out of
            // that toolbar's rectangle.
            m_applicationRemoteControl.flashGUIElements(new string[] { "IXRIRIO.View4.CMainWindow.m_ctrlUserLevelToolBar" });

            m_wizardWindow.moveOutOfRect(m_applicationRemoteControl.getGUIElementRect("IXRIRIO.View4.CMainWindow.m_ctrlUserLevelToolBar"), false);
        }

        internal override void onLeavePage()
        {
            base.onLeavePage();

            // Only a level equal to the target at leave time arms the later error check.
            if (m_wizardWindow.database.userLevel == m_nTargetUserLevel)
            {
                m_bWasInTarget = true;
            }

            // An empty array stops the flashing started in onEnterPage.
            m_applicationRemoteControl.flashGUIElements(new string[] { });
        }

        internal override void rebuildContent()
        {
            TextBlock textBlockControl = (TextBlock)Content;
            // Both placeholders are replaced by level names; with current level 1 and target 3,
            // the text shows the names stored for IDs 1 and 3.
            textBlockControl.Text = m_wizardWindow.valueResolver.parseText("$$$strUserLevelPageContent").Replace(
                    "$currentUserLevel$", getLevelName(m_wizardWindow.database.currentLevelTable, m_wizardWindow.database.userLevel)).Replace(
                    "$targetUserLevel$", getLevelName(m_wizardWindow.database.currentLevelTable, m_nTargetUserLevel));
        }

        /// <summary>
        /// ids and names are parallel arrays; an ID not present yields a fallback such as
        /// "&lt;unknown user level:7&gt;" instead of throwing.
        /// </summary>
        private string getLevelName(IBaseLevelTable a_levelTable, int a_nLevelID)
        {
            for (int i = 0; i < a_levelTable.ids.Length; i++)
            {
                if (a_levelTable.ids[i] == a_nLevelID)
                {
                    return a_levelTable.names[i];
                }
            }

            return "<unknown user level:" + a_nLevelID + ">";
        }

        internal override void update()
        {
            base.update();

            CWizardPage nextSitePage = m_wizardWindow.getWizardPageByName(Name);

            if (nextSitePage == null)
                return;

            

            // Narrows but never widens the base result: blocked stays blocked, and an allowed move
            // stays allowed only when the level equals the target, so level 2 with target 3
            // disables it.
            if (nextSitePage.allowMoveNext == true)
            {
                nextSitePage.allowMoveNext = (m_wizardWindow.database.userLevel == m_nTargetUserLevel);
            }
        }

        internal override bool autoSkipPage()
        {
            update();
            // Skipping counts as having reached the target, so a later change away from it still
            // reports an error.
            if (m_wizardWindow.getWizardPageByName(Name).allowMoveNext == true)
            {
                m_bWasInTarget = true;
                return true;
            }

            return false;
        }

        internal override string titleText
        {
            get { return "$$$strUserLevelPageTitle"; }
        }

        internal override string bottomText
        {
            get { return "$$$strUserLevelPageBottom"; }
        }

        #region IDisposable Members

        public override void Dispose()
        {
            base.Dispose();

            // A new delegate for the same method and instance compares equal, so this removes the
            // handler added in init.
            m_wizardWindow.database.userLevelChangedEvent -= new EventHandler(database_userLevelChangedEvent);
        }

        #endregion
    }
}
