using System;
using IXRIRIO.BaseLayoutEngine.DataModel;

namespace IXRIRIO.TWizard.DataModel
{
    public enum NextMode
    {
        No,
        FirstTime,
        Always
    }

    /// <summary>
    /// An entry of a wizard table. Its Value text becomes the type its readers cast to; page and
    /// choice links are looked up when read, since the tables come in any order. It is saved back
    /// as the text it was read from.
    /// </summary>
    public class CTWizardLayoutTableEntry : CLayoutTableEntry
    {
        #region Value Types

        private static readonly CLayoutEntryType[] s_boolTypes = { CTWizardLayoutEntryType.PrevPage,
            CTWizardLayoutEntryType.AutoChangeDir, CTWizardLayoutEntryType.Online, CTWizardLayoutEntryType.AutoOnlineModeChange };

        private static readonly CLayoutEntryType[] s_intTypes = { CTWizardLayoutEntryType.PageID,
            CTWizardLayoutEntryType.LastDeviceTimeDelay, CTWizardLayoutEntryType.UserLevel, CTWizardLayoutEntryType.WaitAnimation };

        private static readonly CLayoutEntryType[] s_languageStringTypes = { CTWizardLayoutEntryType.TitleText,
            CTWizardLayoutEntryType.TitleDesc, CTWizardLayoutEntryType.BottomText, CTWizardLayoutEntryType.MediaPlayer };

        #endregion

        #region Inherited

        protected override Type entryTypeClass { get { return typeof(CTWizardLayoutEntryType); } }

        protected override object convertValue(string a_strRaw)
        {
            CTWizardDataModel dataModel = (CTWizardDataModel)layoutTable.dataModel;

            if (Array.IndexOf(s_boolTypes, layoutEntryType) >= 0)
                return bool.Parse(a_strRaw);
            if (Array.IndexOf(s_intTypes, layoutEntryType) >= 0)
                return int.Parse(a_strRaw);
            if (Array.IndexOf(s_languageStringTypes, layoutEntryType) >= 0)
                return new CLString(a_strRaw, dataModel.rm);
            if (layoutEntryType == CTWizardLayoutEntryType.AutoNext)
                return (NextMode)Enum.Parse(typeof(NextMode), a_strRaw);
            if (layoutEntryType == CTWizardLayoutEntryType.NextPage)
                return new CPageTableLink(a_strRaw, dataModel);
            if (layoutEntryType == CTWizardLayoutEntryType.Choice)
                return dataModel.getChoiceFromName(a_strRaw);

            return base.convertValue(a_strRaw);
        }

        #endregion
    }
}
