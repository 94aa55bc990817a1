// Replaces part of the maker's BaseLayoutEngine library: what gives names in conditions and
// texts their values.
namespace IXRIRIO.BaseLayoutEngine
{
    public interface ILinkResolver
    {
        object getCurrentValueAsObject(string a_strVarName, object a_lastPropertyValue);
    }
}
