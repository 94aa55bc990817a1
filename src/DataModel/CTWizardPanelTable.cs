using System;
using IXRIRIO.BaseLayoutEngine.DataModel;
using IXRIRIO.TurboDataSet;

namespace IXRIRIO.TWizard.DataModel
{
    /// <summary>
    /// A panel table whose entries may use the wizard's entry types.
    /// </summary>
    public class CTWizardPanelTable : CPanelTable
    {
        public CTWizardPanelTable(CTurboDataTable a_table, CTWizardDataModel a_dataModel)
            : base(a_table, a_dataModel) { }

        protected override Type entryType { get { return typeof(CTWizardLayoutTableEntry); } }
    }
}
