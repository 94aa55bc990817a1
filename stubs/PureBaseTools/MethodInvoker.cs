// Replaces part of the maker's PureBaseTools library: the parameterless delegate TWizard queues.
namespace IXRIRIO.PureBaseTools
{
    public delegate void MethodInvoker();
}
