/*
 * Builds the example host window. The constructor creates the remote control, the set point
 * parameter and the database, fills the selector controls, and then starts the wizard add-on and
 * inserts its menu and toolbar items. After that, the control handlers pass each user action to
 * the database, the remote control or the parameter, which raise the events the wizard listens
 * for.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;

using IXRIRIO.TV4Interfaces;

namespace IXRIRIO.TWizard.Example
{
    /// <summary>
    /// The host's main window: it loads the wizard add-on and offers the controls its pages wait for.
    /// </summary>
    public partial class CMainWindow : Window
    {
        /// <summary>
        /// The HKLM key that startAddOn fills with the wizard settings; its last segment matches
        /// the "TWizard" path passed to setRegistryPath.
        /// </summary>
        private const string REGISTRY_KEY = "Software\\IXRIRIO AG\\Trovis 6661 TROVIS-VIEW 4\\Modules\\Family\\Module\\AddOns\\TWizard";

        private CApplicationRemoteControl m_remoteControl;
        private CParameter m_parameter;
        private CDatabase m_database;
        private CTWizardAddOn m_addOn;

        public CMainWindow()
        {
            InitializeComponent();
            m_remoteControl = new CApplicationRemoteControl(this);
            // The wizard thread reads the value, so it is fetched through the window's dispatcher.
            m_parameter = new CParameter("Set point", () => Dispatcher.Invoke(() => m_ctrlParameterTextBox.Text));
            m_database = new CDatabase(m_remoteControl, m_parameter);

            m_ctrlUserLevelComboBox.ItemsSource = m_database.names;
            // Index 0 maps through ids to user level 0, "Operator".
            m_ctrlUserLevelComboBox.SelectedIndex = 0;
            m_ctrlLanguageComboBox.ItemsSource = new string[] { "en", "de" };
            m_ctrlLanguageComboBox.SelectedIndex = 0;
            m_ctrlDirectoryComboBox.ItemsSource = m_database.nodeDictionary.Values.OfType<ITV4DirectoryTreeNode>().ToList();
            m_ctrlDirectoryComboBox.SelectedIndex = 0;
            // The starting set point, which the parameter's getValue returns until the text box is
            // edited.
            m_ctrlParameterTextBox.Text = "40";

            // Called after the database and controls are filled, so they already hold values when
            // the add-on is started.
            startAddOn();
        }

        #region add-on

        private void startAddOn()
        {
            // "/editor" anywhere after the program path, in any case, turns on editor mode;
            // Skip(1) drops the executable path, which GetCommandLineArgs puts first.
            bool bEditor = Environment.GetCommandLineArgs().Skip(1).Contains("/editor", StringComparer.OrdinalIgnoreCase);
            // Writing HKLM needs an elevated prompt.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(REGISTRY_KEY))
            {
                key.SetValue("WizardDir", "wizard");
                key.SetValue("WizardFile", "Wizard.xml");
                // Stored as a DWORD, 1 for editor mode and 0 otherwise.
                key.SetValue("Editor", bEditor ? 1 : 0, RegistryValueKind.DWord);
            }

            // The add-on gets its registry path and the database before startAddOn, and
            // startAddOnsCompleted follows it in that order.
            m_addOn = new CTWizardAddOn();
            m_addOn.setRegistryPath("TWizard");
            m_addOn.setDatabase(m_database);
            m_addOn.startAddOn();
            m_addOn.startAddOnsCompleted();

            // Items are inserted in ascending order; each menu item goes under the window menu
            // whose name is parentMenuItemName.
            foreach (IAddOnMenuItem item in m_addOn.addOnMenuItems.OrderBy(item => item.order))
                ((MenuItem)FindName(item.parentMenuItemName)).Items.Add(item.menuItem);
            foreach (IAddOnToolBarItem item in m_addOn.addOnToolBarItems.OrderBy(item => item.order))
                m_ctrlAddOnToolBar.Items.Add(item.toolBarItem);
        }

        #endregion

        #region host controls

        private void m_ctrlUserLevelComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The selected index picks the id at the same position as the chosen name, so
            // "Administrator" gives level 2.
            m_database.setUserLevel(m_database.ids[m_ctrlUserLevelComboBox.SelectedIndex]);
        }

        private void m_ctrlLanguageComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            m_database.setLanguage((string)m_ctrlLanguageComboBox.SelectedItem);
        }

        private void m_ctrlOnlineModeToolbarButton_Changed(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, so "== true" counts the indeterminate state as
            // offline.
            m_remoteControl.setOnlineMode(m_ctrlOnlineModeToolbarButton.IsChecked == true);
        }

        private void m_ctrlDirectoryComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            m_remoteControl.setCurrentDirectory((ITV4DirectoryTreeNode)m_ctrlDirectoryComboBox.SelectedItem);
        }

        private void m_ctrlResetLayoutButton_Click(object sender, RoutedEventArgs e)
        {
            m_remoteControl.resetLayout();
        }

        private void m_ctrlParameterTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            m_remoteControl.parametersChanged();
        }

        private void m_ctrlSourceUpdateButton_Click(object sender, RoutedEventArgs e)
        {
            m_parameter.sourceUpdated();
        }

        private void m_ctrlHostEventMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // OriginalSource is the menu item that was clicked, and its Tag picks the event; any
            // tag other than the two names must name an OnlineModeProblemType member, or
            // Enum.Parse throws an ArgumentException.
            string strEvent = (string)((MenuItem)e.OriginalSource).Tag;
            if (strEvent == "versionChanged")
                m_remoteControl.versionChanged();
            else if (strEvent == "fatalCommunicationError")
                m_remoteControl.fatalCommunicationError();
            else
                m_remoteControl.onlineModeProblem((COnlineProblemEventArgs.OnlineModeProblemType)Enum.Parse(typeof(COnlineProblemEventArgs.OnlineModeProblemType), strEvent));
        }

        #endregion
    }
}
