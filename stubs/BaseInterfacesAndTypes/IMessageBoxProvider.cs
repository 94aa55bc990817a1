// Replaces part of the maker's BaseInterfacesAndTypes library: the host's message box service,
// with the members TWizard uses. The host implements it; see example/.
namespace IXRIRIO.BaseInterfacesAndTypes
{
    public enum ProviderMessageBoxButtons
    {
        bOK
    }

    public enum ProviderMessageBoxIcon
    {
        iError,
        iWarning
    }

    public enum ProviderMessageBoxDefaultButton
    {
        dBbtn1
    }

    public interface IMessageBoxProvider
    {
        void Show(string a_strText, string a_strDescription, string a_strCaption,
            ProviderMessageBoxButtons a_buttons, ProviderMessageBoxIcon a_icon,
            ProviderMessageBoxDefaultButton a_defaultButton);
    }
}
