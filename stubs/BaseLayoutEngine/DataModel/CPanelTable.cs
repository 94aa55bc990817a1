// Replaces part of the maker's BaseLayoutEngine library: a table of entries laid out in a panel.
using IXRIRIO.TurboDataSet;

namespace IXRIRIO.BaseLayoutEngine.DataModel
{
    public class CPanelTable : CLayoutTable
    {
        public CPanelTable(CTurboDataTable a_table, CBaseLayoutEngineDataModel a_dataModel)
            : base(a_table, "ElementType", "ElementValue", a_dataModel) { }
    }
}
