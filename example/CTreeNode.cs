// Stands in for the host application: the nodes of its parameter tree and its parameters.
using System;

using IXRIRIO.CoreObjects;
using IXRIRIO.TV4Interfaces;

namespace IXRIRIO.TWizard.Example
{
    /// <summary>
    /// A parameter node whose name, directory and parameter are fixed at construction.
    /// </summary>
    public class CTreeNode : IBaseTreeNode
    {
        public CTreeNode(string a_strName, IBaseTreeNode a_directory, IBaseParameter a_parameter)
        {
            name = a_strName;
            // A null directory makes the node its own directory, which is how CDirectoryNode
            // builds top-level directories.
            treeItemDirectory = a_directory ?? this;
            treeItemParameter = a_parameter;
        }

        public string name { get; private set; }
        public string help { get { return "Help on " + name; } }
        public virtual TTreeItemTypes treeItemType { get { return TTreeItemTypes.parameter; } }
        public IBaseTreeNode treeItemDirectory { get; private set; }
        public IBaseParameter treeItemParameter { get; private set; }
    }

    /// <summary>
    /// A directory node with no parent and no parameter, reporting the directory type.
    /// </summary>
    public class CDirectoryNode : CTreeNode, ITV4DirectoryTreeNode
    {
        public CDirectoryNode(string a_strName)
            : base(a_strName, null, null)
        {
        }

        public override TTreeItemTypes treeItemType { get { return TTreeItemTypes.directory; } }
    }

    public class CParameter : ITV4Parameter
    {
        private Func<string> m_getValue;

        public CParameter(string a_strName, Func<string> a_getValue)
        {
            name = a_strName;
            m_getValue = a_getValue;
        }

        public string name { get; private set; }

        public string getValue(string a_strColumn)
        {
            // The column "name" returns the name; any other column, null included, calls the value
            // delegate, which for the set point reads the text box through the dispatcher.
            return a_strColumn == "name" ? name : m_getValue();
        }

        public TParameterDataSource parameterSource { get; set; }
        public event EventHandler parameterSourceChanged;
#pragma warning disable 67 // the example never raises it
        public event EventHandler parameterSourceNotChanged;
#pragma warning restore 67

        // Called by the main window's source update button.
        internal void sourceUpdated()
        {
            // Raised only when the window's source update button calls this method.
            if (parameterSourceChanged != null)
                parameterSourceChanged(this, EventArgs.Empty);
        }
    }
}
