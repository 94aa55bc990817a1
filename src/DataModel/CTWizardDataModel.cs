/*
 * Loads a dataset into the wizard's model and writes it back out. The loadTable override
 * recognises each table by name or column shape and builds the _MAIN table, the _LINKS table, a
 * page table whose type comes from its Class row, a panel table or a choice table. The main and
 * links tables are held in their own properties, whose setters move the change-event subscription
 * so that their edits raise onModelChanged; the other tables go into layoutTables. saveToDataset
 * writes _MAIN, then _LANGUAGE, then the optional _LINKS and then every layout table.
 */
using System;
using IXRIRIO.BaseLayoutEngine.DataModel;
using IXRIRIO.CommonWPFControls;
using IXRIRIO.TurboDataSet;

namespace IXRIRIO.TWizard.DataModel
{
    public class CTWizardDataModel : CBaseLayoutEngineDataModel
    {
        #region Event Handlers

        private void m_linksTable_linksTableChangedEvent(object sender, EventArgs e)
        {
            this.onModelChanged();
        }

        private void m_mainTable_mainTableChangedEvent(object sender, EventArgs e)
        {
            this.onModelChanged();
        }

        #endregion

        #region Members
        private CMainTable m_mainTable = null;
        private CLinksTable m_linksTable = null;
        #endregion

        #region Public Accessors
        public CLinksTable linksTable
        {
            get { return this.m_linksTable; }
            private set
            {
                // Unhooks the previous table first so a replaced or cleared links table no longer
                // raises model changes; null is allowed and leaves nothing hooked.
                if (m_linksTable != null)
                    m_linksTable.linksTableChangedEvent -= m_linksTable_linksTableChangedEvent;
                this.m_linksTable = value;
                if (m_linksTable != null)
                    m_linksTable.linksTableChangedEvent += m_linksTable_linksTableChangedEvent;
            }
        }

        public CMainTable mainTable
        {
            get { return this.m_mainTable; }
            private set 
            { 
                // Same swap as linksTable: the old main table is unhooked before the new one is
                // stored.
                if (m_mainTable != null)
                    mainTable.mainTableChangedEvent -= m_mainTable_mainTableChangedEvent;
                this.m_mainTable = value;
                if (m_mainTable != null)
                    m_mainTable.mainTableChangedEvent += m_mainTable_mainTableChangedEvent;
            }
        }

        public string family { get; private set; }
        #endregion

        #region Inherited
        /// <summary>
        /// The checks run in a fixed order and the first match wins. _MAIN and _LINKS are
        /// recognised by name and the rest by their columns, and panel and choice tables differ
        /// only in the Default column. Returns false for a table that matches none.
        /// </summary>
        protected override bool loadTable(CTurboDataTable a_table)
        {
            //There should be one _Main table per dataset
            if (isMainTable(a_table))
            {
                this.mainTable = new CMainTable(a_table, rm, this);
                return true;
            }

            if (isPageTable(a_table))
            {
                string strClass = a_table.getItem("Value", a_table.findRowIndex("Type", "Class"));

                // The concrete type is resolved by name: a Class value of X maps to
                // IXRIRIO.TWizard.DataModel.XTable. That type must derive from CPageTable and have
                // a (CTurboDataTable, CTWizardDataModel) constructor.
                Type classType = Type.GetType("IXRIRIO.TWizard.DataModel." + strClass + "Table");

                // Type.GetType with a namespace-qualified name and no assembly searches only the
                // calling assembly and mscorlib, so the XTable class must live in this assembly.
                if (classType == null)
                    throw new Exception("Unknown Class Type:" + strClass + " in PageTable:" + a_table.name);

                CPageTable newTable;
                try
                {
                    newTable = (CPageTable)Activator.CreateInstance(classType, new object[] { a_table, this });
                }
                catch (System.Reflection.TargetInvocationException ex)
                {
                    // Unwraps the reflection wrapper so a constructor failure, such as a missing
                    // column, reaches the caller as its own exception.
                    throw ex.InnerException;
                }

                this.layoutTables.Add(newTable);
                return true;
            }

            if (isPanelTable(a_table))
            {
                CPanelTable newTable = new CTWizardPanelTable(a_table, this);
                this.layoutTables.Add(newTable);
                return true;
            }

            //The links table defines the links used by the page tables
            if (isLinkTable(a_table))
            {
                // A later _LINKS table in the same dataset replaces an earlier one, and the same
                // holds for _MAIN.
                this.linksTable = new CLinksTable(a_table);
                return true;
            }

            if (isChoiceTable(a_table))
            {
                CChoiceTable newTable = new CChoiceTable(a_table, this);
                this.layoutTables.Add(newTable);
                return true;
            }

            return false;
        }
        #endregion

        #region Loading from Dataset
        public void loadFromDataset(CTurboDataSet a_dataset, string a_strFamily)
        {
            // Cleared first so tables from an earlier load do not survive; after loading, a
            // dataset with no _LINKS leaves linksTable null, while one with no _MAIN throws.
            this.mainTable = null;
            this.linksTable = null;
            this.family = a_strFamily;
            base.loadFromDataset(a_dataset);  
            
            if (this.mainTable == null)
                throw new Exception("Missing _MAIN Table!");
        }

        bool isMainTable(CTurboDataTable a_table)
        {
            return (a_table.name == "_MAIN");
        }

        bool isLinkTable(CTurboDataTable a_table)
        {
            return (a_table.name == "_LINKS");
        }

        bool isChoiceTable(CTurboDataTable a_table)
        {
            if (!a_table.containsColumn("ID"))
                return false;
            if (!a_table.containsColumn("ElementType"))
                return false;
            if (!a_table.containsColumn("ElementValue"))
                return false;
            if (!a_table.containsColumn("Default"))
                return false;

            return true;
        }

        bool isPanelTable(CTurboDataTable a_table)
        {
            if (!a_table.containsColumn("ID"))
                return false;
            if (!a_table.containsColumn("ElementType"))
                return false;
            if (!a_table.containsColumn("ElementValue"))
                return false;
            if (a_table.containsColumn("Default"))
                return false;
            return true;
        }

        bool isPageTable(CTurboDataTable a_table)
        {
            if (!a_table.containsColumn("ID"))
                return false;
            if (!a_table.containsColumn("Type"))
                return false;
            if (!a_table.containsColumn("Value"))
                return false;
            // A Class row is also required, because loadTable reads it to choose the concrete
            // type.
            if (a_table.findRowIndex("Type", "Class") < 0)
                return false;

            return true;
        }
        #endregion

        #region Saving to Dataset
        public void saveToDataset(CTurboDataSet a_ds)
        {
            //Save the Main Table
            CTurboDataTable newTable = new CTurboDataTable("_MAIN");
            // Needs a loaded main table; mainTable stays null until loadFromDataset has found
            // _MAIN.
            this.mainTable.saveToTable(newTable);
            a_ds.addTable(newTable);

            //Save the Language Table
            a_ds.addTable(base.cloneTable(m_languageTable), "_LANGUAGE");

            if (this.linksTable != null)
            {
                //Save the Links Table
                newTable = new CTurboDataTable("_LINKS");
                this.linksTable.saveToTable(newTable);
                a_ds.addTable(newTable);
            }

            //Save all the Layout Tables
            foreach (CLayoutTable layoutTable in this.layoutTables)
            {
                // Each layout table is saved under its own name, in layoutTables order.
                newTable = new CTurboDataTable(layoutTable.name);
                layoutTable.saveToTable(newTable);
                a_ds.addTable(newTable);
            }
        }
        #endregion

        #region PageTable Queries
        public CPageTable getPageFromName(string a_strName)
        {
            // The as cast yields null when the table found is not a page table, for example a
            // panel or choice table.
            return getLayoutTableFromName(a_strName) as CPageTable;
        }

        internal CChoiceTable getChoiceFromName(string a_strName)
        {
            return getLayoutTableFromName(a_strName) as CChoiceTable;
        }
        #endregion
    }
}
