/*
 * Base for page tables whose concrete class is named by a Class row. Subclasses name themselves
 * through getClass, and saving writes that name as the first row, before the base layout rows.
 */
using System;
using System.Windows;
using IXRIRIO.BaseLayoutEngine.DataModel;
using IXRIRIO.TurboDataSet;


namespace IXRIRIO.TWizard.DataModel
{
    public abstract class CPageTable : CLayoutTable
    {
        #region Abstract
        abstract internal string getClass();
        #endregion

        #region Inherited
        override protected Type entryType { get { return typeof(CTWizardLayoutTableEntry); } }
        #endregion

        #region Construction
        public CPageTable(string a_strTableName, CTWizardDataModel a_dataModel)
            : base(a_strTableName, "Type", "Value", a_dataModel) { }

        public CPageTable(CTurboDataTable a_table, CTWizardDataModel a_dataModel)
            : base(a_table, "Type", "Value", a_dataModel) { }
        #endregion

        #region Saving to Dataset
        public override void saveToTable(CTurboDataTable a_table)
        {
            a_table.addColumn("ID");
            a_table.addColumn("Type");
            a_table.addColumn("Value");
            // Written as row ID 0 so that the loader's Class lookup finds it and can map a name X
            // back to type XTable.
            a_table.addRow(new string[] { "0", "Class", this.getClass() });
            base.saveToTable(a_table);
        }
        #endregion
    }
}
