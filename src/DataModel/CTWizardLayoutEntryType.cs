/*
 * Declares the wizard's entry types as a fixed set of static instances. The private constructor
 * prevents any other instance from being created. Each name is the Type text of a table row, and
 * CTWizardLayoutTableEntry compares a row's type against these fields to choose how its Value text
 * is converted.
 */
using IXRIRIO.BaseLayoutEngine.DataModel;

namespace IXRIRIO.TWizard.DataModel
{
    /// <summary>
    /// The entry types of the wizard's page tables, beside the base layout types. The name of each
    /// is the text of the table's Type column.
    /// </summary>
    public class CTWizardLayoutEntryType : CLayoutEntryType
    {
        /// <summary>
        /// Among the types converted by CTWizardLayoutTableEntry, NextPage becomes a
        /// CPageTableLink, AutoNext a NextMode and Choice a choice table.
        /// </summary>
        public static readonly CTWizardLayoutEntryType NextPage = new CTWizardLayoutEntryType("NextPage");
        /// <summary>
        /// PrevPage, AutoChangeDir, Online and AutoOnlineModeChange are parsed as bool.
        /// </summary>
        public static readonly CTWizardLayoutEntryType PrevPage = new CTWizardLayoutEntryType("PrevPage");
        /// <summary>
        /// PageID, LastDeviceTimeDelay, UserLevel and WaitAnimation are parsed as int, so their
        /// text must be a whole number.
        /// </summary>
        public static readonly CTWizardLayoutEntryType PageID = new CTWizardLayoutEntryType("PageID");
        /// <summary>
        /// TitleText, TitleDesc, BottomText and MediaPlayer become CLString language strings.
        /// </summary>
        public static readonly CTWizardLayoutEntryType TitleText = new CTWizardLayoutEntryType("TitleText");
        public static readonly CTWizardLayoutEntryType TitleDesc = new CTWizardLayoutEntryType("TitleDesc");
        public static readonly CTWizardLayoutEntryType BottomText = new CTWizardLayoutEntryType("BottomText");
        public static readonly CTWizardLayoutEntryType AutoNext = new CTWizardLayoutEntryType("AutoNext");
        /// <summary>
        /// FlashTreeNode, WaitForParameterSourceUpdate, LogoImage, ClearParameterSource and
        /// DirTreeID fall through to the base conversion.
        /// </summary>
        public static readonly CTWizardLayoutEntryType FlashTreeNode = new CTWizardLayoutEntryType("FlashTreeNode");
        public static readonly CTWizardLayoutEntryType WaitForParameterSourceUpdate = new CTWizardLayoutEntryType("WaitForParameterSourceUpdate");
        public static readonly CTWizardLayoutEntryType LastDeviceTimeDelay = new CTWizardLayoutEntryType("LastDeviceTimeDelay");
        public static readonly CTWizardLayoutEntryType LogoImage = new CTWizardLayoutEntryType("LogoImage");
        public static readonly CTWizardLayoutEntryType ClearParameterSource = new CTWizardLayoutEntryType("ClearParameterSource");
        public static readonly CTWizardLayoutEntryType DirTreeID = new CTWizardLayoutEntryType("DirTreeID");
        public static readonly CTWizardLayoutEntryType AutoChangeDir = new CTWizardLayoutEntryType("AutoChangeDir");
        public static readonly CTWizardLayoutEntryType Online = new CTWizardLayoutEntryType("Online");
        public static readonly CTWizardLayoutEntryType AutoOnlineModeChange = new CTWizardLayoutEntryType("AutoOnlineModeChange");
        public static readonly CTWizardLayoutEntryType UserLevel = new CTWizardLayoutEntryType("UserLevel");
        public static readonly CTWizardLayoutEntryType WaitAnimation = new CTWizardLayoutEntryType("WaitAnimation");
        public static readonly CTWizardLayoutEntryType Choice = new CTWizardLayoutEntryType("Choice");
        public static readonly CTWizardLayoutEntryType MediaPlayer = new CTWizardLayoutEntryType("MediaPlayer");

        /// <summary>
        /// Private, so only the fields above exist, and each name maps to exactly one instance.
        /// </summary>
        private CTWizardLayoutEntryType(string a_strName)
            : base(a_strName) { }
    }
}
