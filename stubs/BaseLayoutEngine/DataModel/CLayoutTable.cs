// Replaces part of the maker's BaseLayoutEngine library: a table of layout entries.
using System;
using System.Collections.Generic;
using IXRIRIO.TurboDataSet;

namespace IXRIRIO.BaseLayoutEngine.DataModel
{
    public class CLayoutTable
    {
        private string m_strTypeColumn;
        private string m_strValueColumn;
        private List<CLayoutTableEntry> m_layoutEntries = new List<CLayoutTableEntry>();

        public CLayoutTable(string a_strName, string a_strTypeColumn, string a_strValueColumn, CBaseLayoutEngineDataModel a_dataModel)
        {
            name = a_strName;
            table = new CTurboDataTable(a_strName);
            dataModel = a_dataModel;
            m_strTypeColumn = a_strTypeColumn;
            m_strValueColumn = a_strValueColumn;
        }

        public CLayoutTable(CTurboDataTable a_table, string a_strTypeColumn, string a_strValueColumn, CBaseLayoutEngineDataModel a_dataModel)
            : this(a_table.name, a_strTypeColumn, a_strValueColumn, a_dataModel)
        {
            table = a_table;
            for (int i = 0; i < a_table.rowCount; i++)
            {
                CLayoutTableEntry entry = (CLayoutTableEntry)Activator.CreateInstance(entryType);
                if (entry.load(this, a_table, i, a_strTypeColumn, a_strValueColumn))
                    m_layoutEntries.Add(entry);
            }
        }

        public string name { get; private set; }

        /// <summary>
        /// The table the entries were read from.
        /// </summary>
        public CTurboDataTable table { get; private set; }

        public CBaseLayoutEngineDataModel dataModel { get; private set; }

        public IList<CLayoutTableEntry> layoutEntries { get { return m_layoutEntries; } }

        /// <summary>
        /// The class made for each row.
        /// </summary>
        protected virtual Type entryType { get { return typeof(CLayoutTableEntry); } }

        /// <summary>
        /// The first entry of that type, or null.
        /// </summary>
        public CLayoutTableEntry getLayoutEntryByType(CLayoutEntryType a_type)
        {
            return m_layoutEntries.Find(entry => entry.layoutEntryType == a_type);
        }

        public bool containsLayoutEntry(CLayoutEntryType a_type)
        {
            return getLayoutEntryByType(a_type) != null;
        }

        /// <summary>
        /// Adds the columns the table lacks, then one row per entry with its text as read.
        /// </summary>
        public virtual void saveToTable(CTurboDataTable a_table)
        {
            a_table.addColumn("ID");
            a_table.addColumn(m_strTypeColumn);
            a_table.addColumn(m_strValueColumn);
            a_table.addColumn("Condition");
            foreach (CLayoutTableEntry entry in m_layoutEntries)
                a_table.addRow(new string[] { entry.id.ToString(), entry.layoutEntryType.ToString(), entry.Value.rawValue, entry.condition });
        }
    }
}
