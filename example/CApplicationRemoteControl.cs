// Stands in for the host application: its remote control, through which the wizard watches and
// drives the main window. The wizard calls it from its own thread, so control access is marshalled.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using IXRIRIO.CoreObjects;
using IXRIRIO.PureBaseTools;
using IXRIRIO.TV4Interfaces;

namespace IXRIRIO.TWizard.Example
{
    /// <summary>
    /// Implements the host's remote control for the example. The window calls the internal methods
    /// on its own thread to change state and raise events. The wizard calls the public interface
    /// members from its thread, so each one that touches a control does so inside
    /// m_window.Dispatcher.Invoke, which waits until the main thread has run the lambda.
    /// </summary>
    public class CApplicationRemoteControl : IApplicationRemoteControl
    {
        /// <summary>
        /// The window whose named controls the interface methods read and set; it is set once in
        /// the constructor.
        /// </summary>
        private CMainWindow m_window;

        public CApplicationRemoteControl(CMainWindow a_window)
        {
            m_window = a_window;
        }

        #region events

#pragma warning disable 67 // the example never raises this
        public event EventHandler<CRebuildAllEventArgs> allChangedEvent;
#pragma warning restore 67
        public event EventHandler<COnlineProblemEventArgs> onlineModeProblemEvent;
        public event EventHandler versionChangedEvent;
        public event EventHandler fatalCommunicationErrorEvent;
        public event EventHandler parametersRebuildAndTreeVisualsEvent;
        public event EventHandler isOnlineModeChangedEvent;
        public event EventHandler currentDirectoryChangedEvent;
        public event EventHandler resetLayoutEvent;

        // Called by the main window on the main thread.
        internal void setOnlineMode(bool a_bOnline)
        {
            // The property is set before the event is raised, so a handler that reads isOnlineMode
            // sees the new value.
            isOnlineMode = a_bOnline;
            raise(isOnlineModeChangedEvent);
        }

        internal void setCurrentDirectory(ITV4DirectoryTreeNode a_directory)
        {
            // Set before raising for the same reason: handlers read currentDirectory to learn the
            // new directory.
            currentDirectory = a_directory;
            raise(currentDirectoryChangedEvent);
        }

        internal void resetLayout()
        {
            raise(resetLayoutEvent);
        }

        internal void parametersChanged()
        {
            raise(parametersRebuildAndTreeVisualsEvent);
        }

        internal void versionChanged()
        {
            raise(versionChangedEvent);
        }

        /// <summary>
        /// Cannot use raise, which takes a plain EventHandler; the arguments are built only when
        /// there is a subscriber.
        /// </summary>
        internal void onlineModeProblem(COnlineProblemEventArgs.OnlineModeProblemType a_problem)
        {
            if (onlineModeProblemEvent != null)
                onlineModeProblemEvent(this, new COnlineProblemEventArgs(a_problem));
        }

        internal void fatalCommunicationError()
        {
            raise(fatalCommunicationErrorEvent);
        }

        /// <summary>
        /// The null check covers an event with no subscribers, where invoking it would throw a
        /// NullReferenceException; the delegate arrives as a parameter, so the check and the call
        /// use the same instance.
        /// </summary>
        private void raise(EventHandler a_event)
        {
            if (a_event != null)
                a_event(this, EventArgs.Empty);
        }

        #endregion

        #region IApplicationRemoteControl

        /// <summary>
        /// Only setOnlineMode changes this, so it follows the window's online button and not
        /// goOnline or goOffline directly.
        /// </summary>
        public bool isOnlineMode { get; private set; }

        public void goOnline()
        {
            // Only checks the toolbar button; isOnlineMode changes and the event is raised when
            // the window's handler for the button passes IsChecked to setOnlineMode.
            m_window.Dispatcher.Invoke(() => { m_window.m_ctrlOnlineModeToolbarButton.IsChecked = true; });
        }

        public void goOffline()
        {
            m_window.Dispatcher.Invoke(() => { m_window.m_ctrlOnlineModeToolbarButton.IsChecked = false; });
        }

        public ITV4DirectoryTreeNode currentDirectory { get; private set; }

        public void openDirectory(ITV4DirectoryTreeNode a_directory)
        {
            // Only selects the item in the directory combo box; currentDirectory changes when the
            // window's SelectionChanged handler calls setCurrentDirectory.
            m_window.Dispatcher.Invoke(() => { m_window.m_ctrlDirectoryComboBox.SelectedItem = a_directory; });
        }

        public void flashTreeNodes(IList<IBaseTreeNode> a_nodes)
        {
            // The text is built on the calling thread, so only the assignment to the control runs
            // on the main thread; nodes named "Set point" and "Actual value" give "Flashing nodes:
            // Set point, Actual value".
            string strText = "Flashing nodes: " + string.Join(", ", a_nodes.Select(node => node.name));
            m_window.Dispatcher.Invoke(() => { m_window.m_ctrlFlashTreeNodesText.Text = strText; });
        }

        public void flashGUIElements(string[] a_elementNames)
        {
            string strText = "Flashing elements: " + string.Join(", ", a_elementNames);
            m_window.Dispatcher.Invoke(() => { m_window.m_ctrlFlashGUIElementsText.Text = strText; });
        }

        public object getTreeNodeRect(IBaseTreeNode a_node)
        {
            // The example shows no tree.
            return null;
        }

        public object getGUIElementRect(string a_strElementName)
        {
            // Only the part after the last dot is looked up; with no dot, LastIndexOf returns -1
            // and the whole name is used, so "Main.m_ctrlResetLayoutButton" becomes
            // "m_ctrlResetLayoutButton".
            string strName = a_strElementName.Substring(a_strElementName.LastIndexOf('.') + 1);
            return m_window.Dispatcher.Invoke(() =>
            {
                // A name outside the window's name scope, an element that is not a
                // FrameworkElement, and a hidden element all give null.
                FrameworkElement element = m_window.FindName(strName) as FrameworkElement;
                if (element == null || !element.IsVisible)
                    return null;
                // The rectangle spans the screen points of the top-left and bottom-right corners;
                // the cast to object gives both branches of the lambda one return type, so Invoke
                // returns object.
                return (object)new Rect(element.PointToScreen(new Point(0, 0)),
                    element.PointToScreen(new Point(element.ActualWidth, element.ActualHeight)));
            });
        }

        /// <summary>
        /// Each call adds a new item under the Commands menu, so a name registered twice appears
        /// twice; a_command runs on the main thread when the item is clicked.
        /// </summary>
        public void registerCommand(string a_strName, MethodInvoker a_command)
        {
            m_window.Dispatcher.Invoke(() =>
            {
                MenuItem item = new MenuItem() { Header = a_strName };
                item.Click += (sender, e) => a_command();
                m_window.m_ctrlCommandsMenuItem.Items.Add(item);
            });
        }

        #endregion
    }
}
