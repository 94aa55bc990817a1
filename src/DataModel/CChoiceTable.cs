using System;
using IXRIRIO.BaseLayoutEngine.DataModel;
using IXRIRIO.TurboDataSet;

namespace IXRIRIO.TWizard.DataModel
{
    /// <summary>
    /// The options of a choice, one per entry; the Default column marks the default option with
    /// True. Conditions read currentValue under the table's name.
    /// </summary>
    public class CChoiceTable : CLayoutTable
    {
        public CChoiceTable(CTurboDataTable a_table, CTWizardDataModel a_dataModel)
            : base(a_table, "ElementType", "ElementValue", a_dataModel)
        {
            int nRow = a_table.findRowIndex("Default", "True");
            if (nRow >= 0)
                defaultValue = int.Parse(a_table.getItem("ID", nRow));
            currentValue = defaultValue;
        }

        protected override Type entryType { get { return typeof(CTWizardLayoutTableEntry); } }

        /// <summary>
        /// The ID of the default option.
        /// </summary>
        public int defaultValue { get; private set; }

        /// <summary>
        /// The ID of the option chosen on the page.
        /// </summary>
        public int currentValue { get; set; }

        public override void saveToTable(CTurboDataTable a_table)
        {
            base.saveToTable(a_table);
            a_table.addColumn("Default");
            int nRow = a_table.findRowIndex("ID", defaultValue.ToString());
            if (nRow >= 0)
                a_table.setItem("Default", nRow, "True");
        }
    }
}
