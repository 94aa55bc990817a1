// Replaces part of the maker's TurboDataSet library: one named table of string cells.
using System;
using System.Data;

namespace IXRIRIO.TurboDataSet
{
    public class CTurboDataTable
    {
        public CTurboDataTable(string a_strName)
        {
            dataTable = new DataTable(a_strName);
        }

        internal CTurboDataTable(DataTable a_table)
        {
            dataTable = a_table;
        }

        internal DataTable dataTable { get; private set; }

        public string name { get { return dataTable.TableName; } }

        public int rowCount { get { return dataTable.Rows.Count; } }

        /// <summary>
        /// Adds a text column; a column that exists already is kept as it is.
        /// </summary>
        public void addColumn(string a_strName)
        {
            if (!containsColumn(a_strName))
                dataTable.Columns.Add(a_strName, typeof(string));
        }

        public bool containsColumn(string a_strName)
        {
            return dataTable.Columns.Contains(a_strName);
        }

        /// <summary>
        /// The values fill the columns in their order; columns left over stay empty.
        /// </summary>
        public void addRow(string[] a_values)
        {
            dataTable.Rows.Add(a_values);
        }

        /// <summary>
        /// The first row whose cell in a_strColumn is a_strValue, or -1.
        /// </summary>
        public int findRowIndex(string a_strColumn, string a_strValue)
        {
            if (!containsColumn(a_strColumn))
                return -1;
            for (int i = 0; i < rowCount; i++)
                if (getItem(a_strColumn, i) == a_strValue)
                    return i;
            return -1;
        }

        /// <summary>
        /// An empty cell gives "".
        /// </summary>
        public string getItem(string a_strColumn, int a_nRow)
        {
            object value = dataTable.Rows[a_nRow][a_strColumn];
            return value == DBNull.Value ? "" : (string)value;
        }

        public void setItem(string a_strColumn, int a_nRow, string a_strValue)
        {
            dataTable.Rows[a_nRow][a_strColumn] = a_strValue;
        }

        internal CTurboDataTable copy()
        {
            return new CTurboDataTable(dataTable.Copy());
        }
    }
}
