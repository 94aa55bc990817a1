using IXRIRIO.TurboDataSet;

namespace IXRIRIO.TWizard.DataModel
{
    /// <summary>
    /// The page tables, one per page class; the Class row of a table names the class, and
    /// CTWizardDataModel.loadTable makes the table class of that name plus "Table".
    /// </summary>
    public class CUserPageTable : CPageTable
    {
        public CUserPageTable(CTurboDataTable a_table, CTWizardDataModel a_dataModel)
            : base(a_table, a_dataModel) { }

        internal override string getClass() { return "CUserPage"; }
    }

    public class CDirPageTable : CPageTable
    {
        public CDirPageTable(CTurboDataTable a_table, CTWizardDataModel a_dataModel)
            : base(a_table, a_dataModel) { }

        internal override string getClass() { return "CDirPage"; }
    }

    public class COnlinePageTable : CPageTable
    {
        public COnlinePageTable(CTurboDataTable a_table, CTWizardDataModel a_dataModel)
            : base(a_table, a_dataModel) { }

        internal override string getClass() { return "COnlinePage"; }
    }

    public class CUserLevelPageTable : CPageTable
    {
        public CUserLevelPageTable(CTurboDataTable a_table, CTWizardDataModel a_dataModel)
            : base(a_table, a_dataModel) { }

        internal override string getClass() { return "CUserLevelPage"; }
    }

    public class CResetLayoutPageTable : CPageTable
    {
        public CResetLayoutPageTable(CTurboDataTable a_table, CTWizardDataModel a_dataModel)
            : base(a_table, a_dataModel) { }

        internal override string getClass() { return "CResetLayoutPage"; }
    }
}
