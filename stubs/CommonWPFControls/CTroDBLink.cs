// Replaces part of the maker's CommonWPFControls library: a link into the device database, a
// marker character and a parameter id or T and a tree id, as "&12" or "&T5".
namespace IXRIRIO.CommonWPFControls
{
    public class CTroDBLink
    {
        public string rawLink { get; set; }
    }
}
