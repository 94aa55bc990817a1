// Replaces part of the maker's TurboDataSet library: a set of named string tables kept in an XML
// file, read and written through System.Data's DataSet.
using System.Collections.Generic;
using System.Data;

namespace IXRIRIO.TurboDataSet
{
    public class CTurboDataSet
    {
        private DataSet m_dataSet = new DataSet("TWizard");
        private List<CTurboDataTable> m_tables = new List<CTurboDataTable>();

        /// <summary>
        /// The tables in the order the file or the addTable calls gave them.
        /// </summary>
        public IList<CTurboDataTable> tables { get { return m_tables; } }

        public void readXml(string a_strFileName)
        {
            m_dataSet = new DataSet();
            m_tables.Clear();
            m_dataSet.ReadXml(a_strFileName);
            foreach (DataTable table in m_dataSet.Tables)
                m_tables.Add(new CTurboDataTable(table));
        }

        public void writeXml(string a_strFileName)
        {
            m_dataSet.WriteXml(a_strFileName);
        }

        public void addTable(CTurboDataTable a_table)
        {
            m_dataSet.Tables.Add(a_table.dataTable);
            m_tables.Add(a_table);
        }

        public void addTable(CTurboDataTable a_table, string a_strName)
        {
            a_table.dataTable.TableName = a_strName;
            addTable(a_table);
        }
    }
}
