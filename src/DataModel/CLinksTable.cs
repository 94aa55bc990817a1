/*
 * Wraps the _LINKS table as an observable list of entries, each pairing a symbolic name from the
 * ID column with a CTroDBLink built from the Link column, plus a name-keyed dictionary for
 * lookups. The constructor loads the rows and builds the dictionary, and only then watches the
 * collection, so the initial adds raise nothing. After that, any add, remove or entry property
 * change rebuilds the dictionary and raises linksTableChangedEvent, which the data model turns
 * into a model change. saveToTable writes the entries back in list order under the same two column
 * names.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using IXRIRIO.TurboDataSet;
using IXRIRIO.CommonWPFControls;

namespace IXRIRIO.TWizard.DataModel
{
    public class CLinksTable
    {
        #region Events

        /// <summary>
        /// Raised after each dictionary rebuild; it carries no detail of what changed.
        /// </summary>
        public event EventHandler linksTableChangedEvent;

        private void onLinksTableChangedEvent()
        {
            if (this.linksTableChangedEvent != null)
                this.linksTableChangedEvent(this, EventArgs.Empty);
        }
        #endregion

        #region Members

        /// <summary>
        /// The list is the source of truth; m_linksDict is derived from it and is only refilled by
        /// rebuildDict.
        /// </summary>
        private ObservableCollection<CLinksTableEntry> m_links = new ObservableCollection<CLinksTableEntry>();
        private Dictionary<string, CLinksTableEntry> m_linksDict = new Dictionary<string, CLinksTableEntry>();

        #endregion

        #region Construction
        public CLinksTable(CTurboDataTable a_table)
        {
            if (!a_table.containsColumn("ID"))
                throw new Exception("Missing ID Column in _LINKS Table!");
            if (!a_table.containsColumn("Link"))
                throw new Exception("Missing Link Column in _LINKS Table!"); 

            for (int i = 0; i < a_table.rowCount; i++)
            {
                string strName = a_table.getItem("ID", i);
                string strLink = a_table.getItem("Link", i);

                CLinksTableEntry newEntry = new CLinksTableEntry()
                {
                    symbolicName = strName,
                    link = new CTroDBLink()
                    {
                        rawLink = strLink
                    }
                };
                m_links.Add(newEntry);
                // Hooked here by hand because CollectionChanged is not subscribed yet while rows
                // are loading.
                newEntry.PropertyChanged += new PropertyChangedEventHandler(entry_PropertyChanged);
                
            }

            rebuildDict();

            m_links.CollectionChanged += new NotifyCollectionChangedEventHandler(m_links_CollectionChanged);
        }

        private void m_links_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Rebuilt first so the lookup matches the list even for moves or replacements that
            // change no hooks.
            rebuildDict();

            if (e.OldItems != null)
                foreach (CLinksTableEntry oldEntry in e.OldItems)
                    oldEntry.PropertyChanged -= entry_PropertyChanged;

            if (e.NewItems != null)
                foreach (CLinksTableEntry newEntry in e.NewItems)
                    newEntry.PropertyChanged += entry_PropertyChanged;
        }

        /// <summary>
        /// An edited symbolic name changes the dictionary key, so the lookup is rebuilt on every
        /// property change of any entry. An entry cleared from the list (a Reset names no old
        /// items) is unhooked here instead.
        /// </summary>
        void entry_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!m_links.Contains((CLinksTableEntry)sender))
            {
                ((CLinksTableEntry)sender).PropertyChanged -= entry_PropertyChanged;
                return;
            }
            rebuildDict();
        }
        
        #endregion
        #region Public Accessors


        private void rebuildDict()
        {
            this.m_linksDict.Clear();

            // On duplicate symbolic names the first entry in list order wins, and later ones stay
            // in the list but cannot be found by name; for example, entries A, B, A map A to the
            // first entry.
            foreach (CLinksTableEntry entry in this.links)
                if (!this.m_linksDict.ContainsKey(entry.symbolicName))
                    this.m_linksDict.Add(entry.symbolicName, entry);

            // Fires on every rebuild, including the one in the constructor, where no handler can
            // be attached yet.
            this.onLinksTableChangedEvent();
        }

        public IList<CLinksTableEntry> links { get { return this.m_links; } }

        /// <summary>
        /// Callers get the live dictionary; it is cleared and refilled on each rebuild, so edits
        /// made to it directly do not last.
        /// </summary>
        public Dictionary<string, CLinksTableEntry> linksDict { get { return m_linksDict; } }

        #endregion
        #region Saving to Dataset
        internal void saveToTable(CTurboDataTable a_table)
        {
            a_table.addColumn("ID");
            a_table.addColumn("Link");

            foreach(CLinksTableEntry entry in links)
                a_table.addRow(new string[] { entry.symbolicName, entry.link.rawLink });
        }
        #endregion
    }
}
