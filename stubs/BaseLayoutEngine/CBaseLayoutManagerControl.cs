// Replaces part of the maker's BaseLayoutEngine library: the control that lays out the entries of
// a layout table, one element per visual entry.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using IXRIRIO.BaseLayoutEngine.DataModel;
using IXRIRIO.CommonWPFControls;

namespace IXRIRIO.BaseLayoutEngine
{
    public class CBaseLayoutManagerControl : ContentControl
    {
        #region Members

        protected CBaseValueResolver m_valueResolver;
        protected string m_strImageDirectory;
        /// <summary>
        /// One condition per element whose entry has a Condition, at the element's index in
        /// m_elements; an element without one is always shown.
        /// </summary>
        protected List<CConditionEvaluator> m_visibilityConditions = new List<CConditionEvaluator>();

        private List<FrameworkElement> m_elements = new List<FrameworkElement>();
        private List<KeyValuePair<FrameworkElement, CLayoutTableEntry>> m_volatileElements = new List<KeyValuePair<FrameworkElement, CLayoutTableEntry>>();
        private CLayoutTable m_table;
        private ILinkResolver m_linkResolver;

        #endregion

        #region Building

        public void loadFromDataModel(CLayoutTable a_table, CBaseValueResolver a_valueResolver, ILinkResolver a_linkResolver, string a_strImageDirectory)
        {
            m_table = a_table;
            m_valueResolver = a_valueResolver;
            m_linkResolver = a_linkResolver;
            m_strImageDirectory = a_strImageDirectory;
        }

        public void rebuildContent()
        {
            m_elements.Clear();
            m_visibilityConditions.Clear();
            m_volatileElements.Clear();
            Content = layoutEntries(m_table);
            updateContent();
        }

        private StackPanel layoutEntries(CLayoutTable a_table)
        {
            StackPanel panel = new StackPanel();
            foreach (CLayoutTableEntry entry in a_table.layoutEntries)
            {
                int nChildren;
                FrameworkElement element = parseFrameworkElementEntry(entry, out nChildren);
                if (element != null)
                    panel.Children.Add(element);
            }
            return panel;
        }

        /// <summary>
        /// The element of a_entry, with its visibility condition when it has one; null when the
        /// entry is not visual.
        /// </summary>
        protected FrameworkElement parseFrameworkElementEntry(CLayoutTableEntry a_entry, out int a_nAddChildrenCount)
        {
            bool bVolatile;
            FrameworkElement element = createFrameworkElement(a_entry, out bVolatile, out a_nAddChildrenCount);
            if (element == null)
                return null;
            if (!string.IsNullOrEmpty(a_entry.condition))
            {
                m_elements.Add(element);
                m_visibilityConditions.Add(new CConditionEvaluator(a_entry.condition, m_linkResolver));
            }
            if (bVolatile)
                m_volatileElements.Add(new KeyValuePair<FrameworkElement, CLayoutTableEntry>(element, a_entry));
            return element;
        }

        /// <summary>
        /// Knows Text, Image and Panel (its value names a panel table); any other type gives null.
        /// </summary>
        protected virtual FrameworkElement createFrameworkElement(CLayoutTableEntry a_entry, out bool a_bVolatile, out int a_nAddChildrenCount)
        {
            a_bVolatile = false;
            a_nAddChildrenCount = 0;
            string strValue = a_entry.Value.rawValue;

            if (a_entry.layoutEntryType == CLayoutEntryType.Text)
            {
                TextBlock textBlock = new TextBlock() { TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 0, 0, 6) };
                setValueForFrameworkElement(textBlock, a_entry);
                a_bVolatile = m_valueResolver.isVolatile(strValue);
                return textBlock;
            }

            if (a_entry.layoutEntryType == CLayoutEntryType.Image)
                return new Image() { Source = CIconManager.getImage(strValue, m_strImageDirectory), Stretch = Stretch.None, HorizontalAlignment = HorizontalAlignment.Left };

            if (a_entry.layoutEntryType == CLayoutEntryType.Panel)
            {
                CPanelTable panelTable = a_entry.layoutTable.dataModel.getLayoutTableFromName(strValue) as CPanelTable;
                if (panelTable == null)
                    throw new ArgumentException("Unable to find the Panel-Table:" + strValue);
                return layoutEntries(panelTable);
            }

            return null;
        }

        protected virtual void setValueForFrameworkElement(FrameworkElement a_frameworkElement, CLayoutTableEntry a_entry)
        {
            if (a_entry.layoutEntryType == CLayoutEntryType.Text)
                ((TextBlock)a_frameworkElement).Text = m_valueResolver.parseText(a_entry.Value.rawValue);
        }

        #endregion

        #region Updating

        /// <summary>
        /// Shows each conditional element whose condition holds and sets the texts that hold values
        /// again.
        /// </summary>
        public void updateContent()
        {
            updateVisiblityConditions();
            for (int i = 0; i < m_elements.Count; i++)
                m_elements[i].Visibility = m_visibilityConditions[i].currentValue ? Visibility.Visible : Visibility.Collapsed;
            foreach (KeyValuePair<FrameworkElement, CLayoutTableEntry> volatileElement in m_volatileElements)
                setValueForFrameworkElement(volatileElement.Key, volatileElement.Value);
        }

        protected virtual void updateVisiblityConditions()
        {
            foreach (CConditionEvaluator condition in m_visibilityConditions)
                condition.updateResult();
        }

        #endregion
    }
}
