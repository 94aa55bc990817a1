// Replaces part of the maker's BaseLayoutEngine library: the tables of a layout definition.
using System;
using System.Collections.Generic;
using IXRIRIO.CommonWPFControls;
using IXRIRIO.TurboDataSet;

namespace IXRIRIO.BaseLayoutEngine.DataModel
{
    public abstract class CBaseLayoutEngineDataModel
    {
        protected CTurboDataTable m_languageTable;
        private List<CLayoutTable> m_layoutTables = new List<CLayoutTable>();

        public event EventHandler modelChangedEvent;

        protected void onModelChanged()
        {
            if (modelChangedEvent != null)
                modelChangedEvent(this, EventArgs.Empty);
        }

        public CWPFLanguageResourceManager rm { get; private set; } = new CWPFLanguageResourceManager();

        public IList<CLayoutTable> layoutTables { get { return m_layoutTables; } }

        /// <summary>
        /// A table this model does not know gives false.
        /// </summary>
        protected abstract bool loadTable(CTurboDataTable a_table);

        /// <summary>
        /// Clears the model, takes _LANGUAGE for the texts and hands every other table, in file
        /// order, to loadTable.
        /// </summary>
        public void loadFromDataset(CTurboDataSet a_dataset)
        {
            m_layoutTables.Clear();
            m_languageTable = new CTurboDataTable("_LANGUAGE");
            m_languageTable.addColumn("ID");
            foreach (CTurboDataTable table in a_dataset.tables)
                if (table.name == "_LANGUAGE")
                    m_languageTable = table;
            rm.setTable(m_languageTable);

            foreach (CTurboDataTable table in a_dataset.tables)
                if (table.name != "_LANGUAGE")
                    loadTable(table);
        }

        /// <summary>
        /// The layout table of that name, or null.
        /// </summary>
        public CLayoutTable getLayoutTableFromName(string a_strName)
        {
            return m_layoutTables.Find(table => table.name == a_strName);
        }

        protected CTurboDataTable cloneTable(CTurboDataTable a_table)
        {
            return a_table.copy();
        }
    }
}
