// Stands in for the host application: its message boxes and its device communication adapter.
using System.Windows;

using IXRIRIO.BaseInterfacesAndTypes;
using IXRIRIO.TV4Interfaces;

namespace IXRIRIO.TWizard.Example
{
    /// <summary>
    /// Shows one WPF message box with the text and description separated by a blank line. It offers
    /// only OK, ignores the default button and shows every icon other than iError as a warning.
    /// </summary>
    public class CMessageBoxProvider : IMessageBoxProvider
    {
        public void Show(string a_strText, string a_strDescription, string a_strCaption,
            ProviderMessageBoxButtons a_buttons, ProviderMessageBoxIcon a_icon,
            ProviderMessageBoxDefaultButton a_defaultButton)
        {
            MessageBox.Show(a_strText + "\n\n" + a_strDescription, a_strCaption, MessageBoxButton.OK,
                a_icon == ProviderMessageBoxIcon.iError ? MessageBoxImage.Error : MessageBoxImage.Warning);
        }
    }

    public class CEasyCommunicationAdapter : IEasyCommunicationAdapter
    {
        /// <summary>
        /// Returns the same two-line text whatever error is passed.
        /// </summary>
        public string getParameterErrorEnumText(RWParameterErrorEnum a_error)
        {
            return "Wrong parameter mode\r\nThe device does not accept parameters in its current mode.";
        }

        public void Dispose()
        {
        }
    }
}
