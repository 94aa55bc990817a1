// Replaces part of the maker's CoreObjects library: the host's database interfaces, with the
// members TWizard uses. The host implements them; see example/ for a stand-in.
using System;
using System.Collections.Generic;

namespace IXRIRIO.CoreObjects
{
    public interface IBaseDatabase
    {
        object getAdditionalValue(string a_strName);
        string language { get; }
        event EventHandler languageChangedEvent;
        int userLevel { get; }
        event EventHandler userLevelChangedEvent;
        IBaseLevelTable currentLevelTable { get; }
        IBaseVersionTable versionTable { get; }
        IBaseTreeTable currentTreeTable { get; }
        IBaseParameterTable currentParameterTable { get; }
    }

    public interface IBaseLevelTable
    {
        int[] ids { get; }
        string[] names { get; }
    }

    public interface IBaseVersionTable
    {
        int currentVersionNr { get; }
        string currentVersionName { get; }
    }

    public interface IBaseTreeTable
    {
        IDictionary<int, IBaseTreeNode> nodeDictionary { get; }
    }

    public interface IBaseParameterTable
    {
        IDictionary<int, IBaseParameter> parameters { get; }
    }

    public enum TTreeItemTypes
    {
        directory,
        parameter
    }

    public interface IBaseTreeNode
    {
        string name { get; }
        string help { get; }
        TTreeItemTypes treeItemType { get; }
        IBaseTreeNode treeItemDirectory { get; }
        IBaseParameter treeItemParameter { get; }
    }

    public interface IBaseParameter
    {
        string getValue(string a_strColumn);
    }
}
