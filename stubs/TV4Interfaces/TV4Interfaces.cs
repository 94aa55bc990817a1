// Replaces part of the maker's TV4Interfaces library: the add-on and remote-control interfaces
// of the host, with the members TWizard uses. The host implements them; see example/.
using System;
using System.Collections.Generic;
using System.Windows;
using IXRIRIO.CoreObjects;
using IXRIRIO.PureBaseTools;

namespace IXRIRIO.TV4Interfaces
{
    public interface ITV4AddOn
    {
        IList<IAddOnWindow> addOnWindows { get; }
        IList<IAddOnMenuItem> addOnMenuItems { get; }
        IList<IAddOnToolBarItem> addOnToolBarItems { get; }
        IList<IAddOnListViewColumn> addOnListViewColumns { get; }
        void setDatabase(IBaseDatabase a_database);
        void setRegistryPath(string a_strRegistryPath);
        void startAddOn();
        void startAddOnsCompleted();
    }

    public interface IAddOnWindow
    {
    }

    public interface IAddOnListViewColumn
    {
    }

    public interface IAddOnMenuItem
    {
        string parentMenuItemName { get; }
        string nextName { get; }
        int nextOffset { get; }
        int order { get; }
        FrameworkElement menuItem { get; }
    }

    public interface IAddOnToolBarItem
    {
        string toolBarName { get; }
        string toolBarTitle { get; }
        string nextName { get; }
        int nextOffset { get; }
        int order { get; }
        FrameworkElement toolBarItem { get; }
    }

    public enum TParameterDataSource
    {
        PDS_USER
    }

    public interface ITV4Parameter : IBaseParameter
    {
        TParameterDataSource parameterSource { get; set; }
        event EventHandler parameterSourceChanged;
        event EventHandler parameterSourceNotChanged;
    }

    public interface ITV4DirectoryTreeNode : IBaseTreeNode
    {
    }

    public class CRebuildAllEventArgs : EventArgs
    {
    }

    public class COnlineProblemEventArgs : EventArgs
    {
        public enum OnlineModeProblemType
        {
            wrongParameterMode,
            comPortError,
            comPortLocked
        }

        public COnlineProblemEventArgs(OnlineModeProblemType a_problem)
        {
            onlineModeProblem = a_problem;
        }

        public OnlineModeProblemType onlineModeProblem { get; private set; }
    }

    public enum RWParameterErrorEnum
    {
        numberOfRWParameterErrorEnum
    }

    public interface IEasyCommunicationAdapter : IDisposable
    {
        string getParameterErrorEnumText(RWParameterErrorEnum a_error);
    }

    public interface IApplicationRemoteControl
    {
        event EventHandler<COnlineProblemEventArgs> onlineModeProblemEvent;
        event EventHandler versionChangedEvent;
        event EventHandler fatalCommunicationErrorEvent;
        event EventHandler<CRebuildAllEventArgs> allChangedEvent;
        event EventHandler parametersRebuildAndTreeVisualsEvent;
        event EventHandler isOnlineModeChangedEvent;
        event EventHandler currentDirectoryChangedEvent;
        event EventHandler resetLayoutEvent;

        bool isOnlineMode { get; }
        void goOnline();
        void goOffline();
        ITV4DirectoryTreeNode currentDirectory { get; }
        void openDirectory(ITV4DirectoryTreeNode a_directory);
        void flashTreeNodes(IList<IBaseTreeNode> a_nodes);
        void flashGUIElements(string[] a_elementNames);
        // Both give a Rect in screen coordinates, or null when the item is not shown.
        object getTreeNodeRect(IBaseTreeNode a_node);
        object getGUIElementRect(string a_strElementName);
        void registerCommand(string a_strName, MethodInvoker a_command);
    }
}
