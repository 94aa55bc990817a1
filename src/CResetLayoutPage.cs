/*
 * A wizard page that asks the user to reset the host application's layout and moves on when that
 * is done. init attaches a handler to the reset-layout event, and it stays attached until Dispose.
 * When the event arrives and the page is active, update runs and the wizard advances if
 * allowMoveNext stays set. While the page is shown, it flashes the view menu item and moves the
 * wizard window clear of it.
 */
using System.Windows;
using System.Windows.Media;
using IXRIRIO.CommonWPFControls;
using IXRIRIO.TV4Interfaces;
using IXRIRIO.CommonWPFControls.Wizard;

namespace IXRIRIO.TWizard
{
    public class CResetLayoutPage : CTWizardPage
    {
        private IApplicationRemoteControl m_applicationRemoteControl;

        public override void init(DataModel.CPageTable a_PageTable, string a_strDirectory, CTWizardWindow a_wizardWindow)
        {
            base.init(a_PageTable, a_strDirectory, a_wizardWindow);
            m_applicationRemoteControl = m_wizardWindow.database.getAdditionalValue("ApplicationRemoteControl") as IApplicationRemoteControl;
            m_applicationRemoteControl.resetLayoutEvent += new System.EventHandler(m_applicationRemoteControl_resetLayoutEvent);
            Content = new System.Windows.Controls.TextBlock();

            Resources = new System.Windows.ResourceDictionary() { Source = new System.Uri("pack://application:,,,/TWizard;Component/images/Startup.xaml") };
        }

        private void m_applicationRemoteControl_resetLayoutEvent(object sender, System.EventArgs e)
        {
            var method = new PureBaseTools.MethodInvoker(delegate
            {
                // The event may arrive at any time, so the wizard advances only when the delegate
                // finds this page active.
                if (m_bActivePage)
                {
                    update();
                    if (m_wizardWindow.getWizardPageByName(this.Name).allowMoveNext)
                        m_wizardWindow.moveNext();
                }
            });
            m_invoker.beginInvoke(method);
        }

        internal override ImageSource logoImageSource { get { return FindResource("startupImage") as ImageSource; } }

        internal override void onEnterPage()
        {
            base.onEnterPage();

            rebuildContent();
            m_applicationRemoteControl.flashGUIElements(new string[] { "IXRIRIO.View4.CMainWindow.m_ctrlViewMenuItem" });
            // The rectangle is looked up by the same element name that is flashed, so the wizard
            // window does not cover the menu item.
            m_wizardWindow.moveOutOfRect(m_applicationRemoteControl.getGUIElementRect("IXRIRIO.View4.CMainWindow.m_ctrlViewMenuItem"));
        }

        internal override void onLeavePage()
        {
            base.onLeavePage();
            // An empty array clears the flashing started in onEnterPage.
            m_applicationRemoteControl.flashGUIElements(new string[] { });
        }

        internal override void rebuildContent()
        {
            ((System.Windows.Controls.TextBlock)Content).Text = m_wizardWindow.valueResolver.parseText("$$$strResetLayoutPageContent");
        }

        internal override string titleText { get { return "$$$strResetLayoutPageTitle"; } }
        internal override string bottomText { get { return "$$$strResetLayoutPageBottom"; } }

        public override void Dispose()
        {
            base.Dispose();
            m_applicationRemoteControl.resetLayoutEvent -= new System.EventHandler(m_applicationRemoteControl_resetLayoutEvent);
        }
    }
}
