/*
 * Holds the _MAIN table's fixed set of settings as typed entries read from its Type/Value rows,
 * exposes each one through a named property, and writes them back in the same order. The
 * constructor looks up one row per setting by its Type value and creates a string, bounded number,
 * language string or page-link entry. It then subscribes to every entry, so any property change
 * raises mainTableChangedEvent. The properties find their entry by type name and cast its value,
 * so each property and the entry created for it must agree on the value type. CommandName is the
 * only optional setting: it defaults to empty and is left out when saving while empty.
 */
using System;
using System.Collections.ObjectModel;
using IXRIRIO.TurboDataSet;
using IXRIRIO.CommonWPFControls;
using System.ComponentModel;
using IXRIRIO.BaseLayoutEngine.DataModel;

namespace IXRIRIO.TWizard.DataModel
{
    public class CMainTable
    {
        #region Events

        public event EventHandler mainTableChangedEvent;

        private void onMainTableChangedEvent()
        {
            if (this.mainTableChangedEvent != null)
                this.mainTableChangedEvent(this, EventArgs.Empty);
        }
        #endregion

        /// <summary>
        /// Filled once in the constructor; lookups by typeName take the first match.
        /// </summary>
        public ObservableCollection<CMainTableEntry> mainTableEntries { get; private set; }

        /// <summary>
        /// The DataModel that created this instance
        /// </summary>
        public CTWizardDataModel dataModel { get; private set; }

        #region Construction
        public CMainTable(CTurboDataTable a_mainTable, CWPFLanguageResourceManager a_rm, CTWizardDataModel a_dataModel)
        {
            this.dataModel = a_dataModel;
            this.mainTableEntries = new ObservableCollection<CMainTableEntry>();

            this.mainTableEntries.Add(new CStringMainTableEntry()
                {
                    typeName = "ToolBarIcon",
                    entryValue = a_mainTable.getItem("Value", a_mainTable.findRowIndex("Type", "ToolBarIcon"))
                });
            
            this.mainTableEntries.Add(new CStringMainTableEntry()
                {
                    typeName = "ToolBarName",
                    entryValue = a_mainTable.getItem("Value", a_mainTable.findRowIndex("Type", "ToolBarName"))
                });

            this.mainTableEntries.Add(new CStringMainTableEntry()
            {
                typeName = "Icon",
                entryValue = a_mainTable.getItem("Value", a_mainTable.findRowIndex("Type", "Icon"))
            });

            string strCommandName = "";
            // Checked first so that a table with no CommandName row yields an empty value, which
            // saveToTable then omits.
            if (a_mainTable.findRowIndex("Type", "CommandName") >= 0)
            {
                strCommandName = a_mainTable.getItem("Value", a_mainTable.findRowIndex("Type", "CommandName"));
            }
            this.mainTableEntries.Add(new CStringMainTableEntry()
            {
                typeName = "CommandName",
                entryValue = strCommandName
            });

            // Order is bounded to 0..499, and Width and Height to 0..Int32.MaxValue; the order,
            // width and height properties read the value back as a string.
            this.mainTableEntries.Add(new CNumberMainTableEntry()
            {
                typeName = "Order",
                minValue = 0,
                maxValue = 499,
                entryValue = a_mainTable.getItem("Value", a_mainTable.findRowIndex("Type", "Order"))
            });

            this.mainTableEntries.Add(new CNumberMainTableEntry()
            {
                typeName = "Width",
                minValue = 0,
                maxValue = Int32.MaxValue,
                entryValue = a_mainTable.getItem("Value", a_mainTable.findRowIndex("Type", "Width"))
            });

            this.mainTableEntries.Add(new CNumberMainTableEntry()
            {
                typeName = "Height",
                minValue = 0,
                maxValue = Int32.MaxValue,
                entryValue = a_mainTable.getItem("Value", a_mainTable.findRowIndex("Type", "Height"))
            });

            // Language entries receive the raw cell text plus the resource manager; their value is
            // read back as a CLString, whose rawValue is what saveToTable writes.
            this.mainTableEntries.Add(new CLanguageStringMainTableEntry("ToolBarTitle",
                a_mainTable.getItem("Value", a_mainTable.findRowIndex("Type", "ToolBarTitle")), a_rm));

            this.mainTableEntries.Add(new CLanguageStringMainTableEntry("ToolTip",
                a_mainTable.getItem("Value", a_mainTable.findRowIndex("Type", "ToolTip")), a_rm));

            this.mainTableEntries.Add(new CLanguageStringMainTableEntry("Title",
                a_mainTable.getItem("Value", a_mainTable.findRowIndex("Type", "Title")), a_rm));

            // The start page entry receives the owning data model; its value is read back as a
            // CPageTableLink and saved through ToString.
            this.mainTableEntries.Add(new CPageTableLinkMainTableEntry("StartPage",
                a_mainTable.getItem("Value", a_mainTable.findRowIndex("Type", "StartPage")), a_dataModel));

            // Subscribed only after all entries exist, so building the list raises no change
            // events.
            foreach (CMainTableEntry entry in this.mainTableEntries)
                entry.PropertyChanged += new PropertyChangedEventHandler(entry_PropertyChanged);
        }

        /// <summary>
        /// Forwards a change of any property of any entry, without saying which entry changed.
        /// </summary>
        void entry_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            onMainTableChangedEvent();
        }
        #endregion

        #region Public Accessors

        public string toolBarIcon
        {
            // Each getter and setter goes through getMainTableEntry, a linear search by name; the
            // cast throws InvalidCastException if the entry holds a different type.
            get { return (string)getMainTableEntry("ToolBarIcon").entryValue; }
            set { getMainTableEntry("ToolBarIcon").entryValue = value; }
        }

        public string toolBarName
        {
            get { return (string)getMainTableEntry("ToolBarName").entryValue; }
            set { getMainTableEntry("ToolBarName").entryValue = value; }
        }

        public string icon
        {
            get { return (string)getMainTableEntry("Icon").entryValue; }
            set { getMainTableEntry("Icon").entryValue = value; }
        }

        public string commandName
        {
            get { return (string)getMainTableEntry("CommandName").entryValue; }
            set { getMainTableEntry("CommandName").entryValue = value; }
        }

        public string order
        {
            get { return (string)getMainTableEntry("Order").entryValue; }
            set { getMainTableEntry("Order").entryValue = value; }
        }

        public string width
        {
            get { return (string)getMainTableEntry("Width").entryValue; }
            set { getMainTableEntry("Width").entryValue = value; }
        }

        public string height
        {
            get { return (string)getMainTableEntry("Height").entryValue; }
            set { getMainTableEntry("Height").entryValue = value; }
        }

        public CLString toolBarTitle
        {
            get { return (CLString)getMainTableEntry("ToolBarTitle").entryValue; }
            set { getMainTableEntry("ToolBarTitle").entryValue = value; }
        }

        public CLString toolTip
        {
            get { return (CLString)getMainTableEntry("ToolTip").entryValue; }
            set { getMainTableEntry("ToolTip").entryValue = value; }
        }

        public CLString title
        {
            get {return (CLString)getMainTableEntry("Title").entryValue;}
            set {getMainTableEntry("Title").entryValue = value;}
        }

        public CPageTableLink startPage
        {
            get { return (CPageTableLink)getMainTableEntry("StartPage").entryValue; }
            set { getMainTableEntry("StartPage").entryValue = value; }
        }

        #endregion
        #region Internal Accessors
        /// <summary>
        /// Returns the first entry whose typeName matches, and throws ArgumentException for a name
        /// not created in the constructor.
        /// </summary>
        private CMainTableEntry getMainTableEntry(string a_strTypeName)
        {
            foreach (CMainTableEntry entry in mainTableEntries)
                if (entry.typeName == a_strTypeName)
                    return entry;
            throw new ArgumentException();
        }
        #endregion

        #region Saving to Dataset
        internal void saveToTable(CTurboDataTable a_table)
        {
            a_table.addColumn("Type");
            a_table.addColumn("Value");

            foreach (CMainTableEntry entry in mainTableEntries)
            {
                // For example, a CommandName of "Run" is saved as the row CommandName/Run, while
                // "" produces no row at all.
                if ((entry.typeName == "CommandName") && ((string)entry.entryValue == ""))
                    continue;

                object value = entry.entryValue;
                // CLString values are saved in their raw form; every other value, including
                // numbers and the start page link, goes through ToString.
                if (value is CLString)
                    a_table.addRow(new string[] { entry.typeName, ((CLString)value).rawValue });
                else
                    a_table.addRow(new string[] { entry.typeName, value.ToString() });
            }
        }
        #endregion
    }
}
