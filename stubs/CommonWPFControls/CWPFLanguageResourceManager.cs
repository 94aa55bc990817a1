// Replaces part of the maker's CommonWPFControls library: the language texts of a WPF layout.
using IXRIRIO.BaseResourceManager;

namespace IXRIRIO.CommonWPFControls
{
    public class CWPFLanguageResourceManager : CBaseLanguageResourceManager
    {
    }
}
