// Replaces part of the maker's BaseLayoutEngine library: one row of a layout table.
using System;
using IXRIRIO.TurboDataSet;

namespace IXRIRIO.BaseLayoutEngine.DataModel
{
    public class CLayoutTableEntry
    {
        public int id { get; private set; }
        public CLayoutEntryType layoutEntryType { get; private set; }
        public CLayoutEntryValue Value { get; private set; }
        /// <summary>
        /// The Condition column, "" without one.
        /// </summary>
        public string condition { get; private set; }
        public CLayoutTable layoutTable { get; private set; }

        /// <summary>
        /// The class whose static members name the entry types this entry knows.
        /// </summary>
        protected virtual Type entryTypeClass { get { return typeof(CLayoutEntryType); } }

        /// <summary>
        /// The typed value of the text a_strRaw; the base keeps the text.
        /// </summary>
        protected internal virtual object convertValue(string a_strRaw)
        {
            return a_strRaw;
        }

        /// <summary>
        /// Reads row a_nRow; false when its type names no entry type, as a page's Class row.
        /// </summary>
        internal bool load(CLayoutTable a_layoutTable, CTurboDataTable a_table, int a_nRow, string a_strTypeColumn, string a_strValueColumn)
        {
            layoutEntryType = CLayoutEntryType.fromName(entryTypeClass, a_table.getItem(a_strTypeColumn, a_nRow));
            if (layoutEntryType == null)
                return false;
            layoutTable = a_layoutTable;
            id = int.Parse(a_table.getItem("ID", a_nRow));
            condition = a_table.containsColumn("Condition") ? a_table.getItem("Condition", a_nRow) : "";
            Value = new CLayoutEntryValue(this, a_table.getItem(a_strValueColumn, a_nRow));
            return true;
        }
    }

    public class CLayoutEntryValue
    {
        private CLayoutTableEntry m_entry;

        internal CLayoutEntryValue(CLayoutTableEntry a_entry, string a_strRaw)
        {
            m_entry = a_entry;
            rawValue = a_strRaw;
        }

        public string rawValue { get; private set; }

        /// <summary>
        /// Converted on each read, so a link finds a table that was loaded after this one.
        /// </summary>
        public object entryValue { get { return m_entry.convertValue(rawValue); } }
    }
}
