/*
 * A layout control that builds wizard page content from layout table entries, adding three entry
 * kinds to the base builder: a wait animation, a media player and a choice between options. A
 * choice keeps its CChoiceTable in the container's Tag and each option's entry id in the option's
 * Tag. Selecting an option writes that id into the table's currentValue and raises
 * choiceChangedEvent. Media player entries resolve their file text each time the value is set.
 * Visibility conditions can all be forced to false instead of being evaluated.
 */
using System.Windows;
using System.Windows.Controls;
using IXRIRIO.BaseLayoutEngine;
using IXRIRIO.CommonWPFControls;
using IXRIRIO.BaseLayoutEngine.DataModel;

namespace IXRIRIO.TWizard
{
    public class CTWizardUserPageControl : CBaseLayoutManagerControl
    {
        #region CBaseLayoutManagerControl Overrides

        protected override FrameworkElement createFrameworkElement(CLayoutTableEntry a_entry, out bool a_bVolatile, out int a_nAddChildrenCount)
        {
            // These are the defaults for the kinds handled here: not volatile and no following
            // entries to take as children. Unhandled kinds get both values from the base class.
            a_bVolatile = false;
            a_nAddChildrenCount = 0;
            if (a_entry.layoutEntryType == DataModel.CTWizardLayoutEntryType.WaitAnimation)
                return new CWaitAnimation() { roundTime = (int)a_entry.Value.entryValue };

            if (a_entry.layoutEntryType == DataModel.CTWizardLayoutEntryType.Choice)
            {
                if (a_entry.Value.entryValue == null)
                    throw new System.Exception("Missing Choice Table");

                DataModel.CChoiceTable choiceTable = (DataModel.CChoiceTable)a_entry.Value.entryValue;
                FrameworkElement el;
                // More than three rows give a drop-down, three or fewer a column of radio buttons;
                // for example, four options become a ComboBox.
                if (choiceTable.table.rowCount > 3)
                    el = makeComboboxChoice(choiceTable, m_strImageDirectory);
                else
                    el = makeRadioComboxChoice(choiceTable, m_strImageDirectory);

                // Marks the option that matches currentValue. For radio buttons, checking one
                // raises Checked, so the table receives the same id and choiceChangedEvent fires
                // during creation.
                updateChoice(choiceTable, el);
                return el;
            }

            if (a_entry.layoutEntryType == DataModel.CTWizardLayoutEntryType.MediaPlayer)
            {
                CMediaPlayer player = new CMediaPlayer();
                setValueForFrameworkElement(player, a_entry);
                // Volatility is judged from the raw, unparsed string, not from the resolved file
                // path.
                a_bVolatile = m_valueResolver.isVolatile(((CLString)a_entry.Value.entryValue).rawValue);
                return player;
            }

            return base.createFrameworkElement(a_entry, out a_bVolatile, out a_nAddChildrenCount);
        }

        protected override void setValueForFrameworkElement(FrameworkElement a_frameworkElement, CLayoutTableEntry a_entry)
        {
            if ((a_entry.layoutEntryType == DataModel.CTWizardLayoutEntryType.MediaPlayer))
            {
                string strFile = m_valueResolver.parseText(((CLString)a_entry.Value.entryValue).rawValue);
                // Text other than http and https URLs, compared case-insensitively, is taken
                // relative to the image directory. For example, "intro.mp4" with the directory
                // "C:\wiz" becomes "C:\wiz\intro.mp4", while Path.Combine keeps an already rooted
                // path as it is.
                if (!strFile.ToLower().StartsWith("http://") && !strFile.ToLower().StartsWith("https://"))
                    strFile = System.IO.Path.Combine(m_strImageDirectory, strFile);

                ((CMediaPlayer)a_frameworkElement).openFile(strFile);
            }
            base.setValueForFrameworkElement(a_frameworkElement, a_entry);
        }
        #endregion

        #region Choices
        private FrameworkElement makeRadioComboxChoice(DataModel.CChoiceTable a_choiceTable, string a_strDirectory)
        {
            var parent = new StackPanel();
            parent.Tag = a_choiceTable;

            foreach (CLayoutTableEntry entry in a_choiceTable.layoutEntries)
            {
                int nDummy;
                var el = parseFrameworkElementEntry(entry, out nDummy);
                // The out count is the number of following entries the element would take as
                // children. A nonzero count means a panel or decorator, which an option cannot
                // hold.
                if (nDummy != 0)
                    throw new System.Exception("Panels without PanelTable or Decorator like Borders or scrollviewer are not allowed in a CHOICE.");
                if (el == null)
                    throw new System.ArgumentException(entry.layoutEntryType + " is not valid in a CHOICE");

                // Radio buttons in the same panel form one group, so checking one unchecks the
                // others. The Tag holds the entry id that ChoiceRadioButton_Checked writes back.
                var rb = new RadioButton() {Margin = new System.Windows.Thickness(0,0,0,10) };
                rb.Checked += new RoutedEventHandler(ChoiceRadioButton_Checked);
                rb.Tag = entry.id;

                rb.Content = el;
                parent.Children.Add(rb);
            }
            
            return parent;
        }

        private void updateChoice(DataModel.CChoiceTable a_choiceTable, FrameworkElement a_choiceElement)
        {
            if(a_choiceElement is StackPanel)
            {
                foreach (RadioButton rb in ((StackPanel)a_choiceElement).Children)
                    rb.IsChecked = (((int)rb.Tag) == a_choiceTable.currentValue);
            }

            if (a_choiceElement is ComboBox)
            {
                foreach (ComboBoxItem item in ((ComboBox)a_choiceElement).Items)
                {
                    if ((int)item.Tag == a_choiceTable.currentValue)
                        ((ComboBox)a_choiceElement).SelectedItem = item;
                }
            }        
        }

        private void ChoiceRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            var rb = (RadioButton)sender;
            (((StackPanel)rb.Parent).Tag as DataModel.CChoiceTable).currentValue = (int)rb.Tag;
            onChoiceChanged();    
        }

        private FrameworkElement makeComboboxChoice(DataModel.CChoiceTable a_choiceTable, string a_strDirectory)
        {
            
            var parent = new ComboBox();
            parent.Tag = a_choiceTable;
            // The handler is attached before the items are added, so selecting the current option
            // below already raises SelectionChanged and choiceChangedEvent.
            parent.SelectionChanged += new SelectionChangedEventHandler(combobox_SelectionChanged);

            foreach (CLayoutTableEntry entry in a_choiceTable.layoutEntries)
            {
                int nDummy;
                var el = parseFrameworkElementEntry(entry, out nDummy);
                if (nDummy != 0)
                    throw new System.Exception("Panels without PanelTable or Decorator like Borders or scrollviewer are not allowed in a CHOICE.");
                if (el == null)
                    throw new System.ArgumentException(entry.layoutEntryType + " is not valid in a CHOICE");

                var cbItem = new ComboBoxItem() {Margin = new Thickness(0,2,0,2)};
                cbItem.Tag = entry.id;

                cbItem.Content = el;
                parent.Items.Add(cbItem);

                if (entry.id == a_choiceTable.currentValue)
                        parent.SelectedItem = cbItem;
            }

            return parent;
        }

        private void combobox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var cb = ((ComboBox)sender);
            // The selected item's Tag is the entry id stored when the combo box was built.
            int ntest = (int)((ComboBoxItem)cb.SelectedItem).Tag;
            ((DataModel.CChoiceTable)cb.Tag).currentValue = ntest;
            onChoiceChanged();
        }

        public event System.EventHandler choiceChangedEvent;
        private void onChoiceChanged()
        {
            if (choiceChangedEvent != null)
                choiceChangedEvent(this, System.EventArgs.Empty);
        }
        #endregion

        /// <summary>
        /// When true, every visibility condition is set to false instead of being evaluated, so
        /// each condition reads false until the flag is cleared and the conditions are updated
        /// again.
        /// </summary>
        public bool forceAllVisibletyConditionsToFalse { get; set; }
        protected override void updateVisiblityConditions()
        {
            if (forceAllVisibletyConditionsToFalse)
            {
                foreach (CConditionEvaluator el in m_visibilityConditions)
                    el.setCurrentValue(false);
            }
            else //if normal
                base.updateVisiblityConditions();
        }
    }
}
