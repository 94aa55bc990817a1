// Stands in for the host application: its database of the connected device, with the language,
// the user levels, the version, the parameter tree and the parameters, all in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

using IXRIRIO.CoreObjects;
using IXRIRIO.TV4Interfaces;

namespace IXRIRIO.TWizard.Example
{
    /// <summary>
    /// One object serves as the database and as all four tables, since each table property returns
    /// this. The constructor builds the tree and parameter dictionaries, and the main window sets
    /// the language and user level through setLanguage and setUserLevel.
    /// </summary>
    public class CDatabase : IBaseDatabase, IBaseLevelTable, IBaseVersionTable, IBaseTreeTable, IBaseParameterTable
    {
        /// <summary>
        /// Handed back by getAdditionalValue under the key "ApplicationRemoteControl".
        /// </summary>
        private IApplicationRemoteControl m_remoteControl;

        /// <summary>
        /// Holds directories 1 and 2, parameter nodes 10 and 11 and parameters 12 and 13.
        /// </summary>
        public CDatabase(IApplicationRemoteControl a_remoteControl, IBaseParameter a_setPoint)
        {
            m_remoteControl = a_remoteControl;
            language = "en";
            // Key 12 holds the parameter passed in by the window; key 13 always returns the fixed
            // text "21.5".
            parameters = new Dictionary<int, IBaseParameter>()
            {
                { 12, a_setPoint },
                { 13, new CParameter("Actual value", () => "21.5") }
            };
            CDirectoryNode operatingValues = new CDirectoryNode("Operating values");
            CDirectoryNode configuration = new CDirectoryNode("Configuration");
            // Built after parameters, because nodes 10 and 11 look up parameters 12 and 13. The
            // directories get a null parent, so CTreeNode makes each its own directory.
            nodeDictionary = new Dictionary<int, IBaseTreeNode>()
            {
                { 1, operatingValues },
                { 2, configuration },
                { 10, new CTreeNode("Set point", configuration, parameters[12]) },
                { 11, new CTreeNode("Actual value", operatingValues, parameters[13]) }
            };
        }

        #region IBaseDatabase

        /// <summary>
        /// Keys are matched exactly and case-sensitively, and an unknown key returns null; the
        /// message box provider and the adapter are new instances on each call.
        /// </summary>
        public object getAdditionalValue(string a_strName)
        {
            switch (a_strName)
            {
                case "ApplicationRemoteControl":
                    return m_remoteControl;
                case "ModuleFullKey":
                    return "Family\\Module";
                case "ModuleDirectory":
                    return Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
                case "MessageBoxProvider":
                    return new CMessageBoxProvider();
                case "EasyCommunicationAdapter":
                    return new CEasyCommunicationAdapter();
                default:
                    return null;
            }
        }

        public string language { get; private set; }
        public event EventHandler languageChangedEvent;

        /// <summary>
        /// Stays 0 until the window's user level combo box passes an id to setUserLevel.
        /// </summary>
        public int userLevel { get; private set; }
        public event EventHandler userLevelChangedEvent;

        public IBaseLevelTable currentLevelTable { get { return this; } }
        public IBaseVersionTable versionTable { get { return this; } }
        public IBaseTreeTable currentTreeTable { get { return this; } }
        public IBaseParameterTable currentParameterTable { get { return this; } }

        // Called by the main window on the main thread.
        internal void setLanguage(string a_strLanguage)
        {
            language = a_strLanguage;
            if (languageChangedEvent != null)
                languageChangedEvent(this, EventArgs.Empty);
        }

        internal void setUserLevel(int a_nUserLevel)
        {
            userLevel = a_nUserLevel;
            if (userLevelChangedEvent != null)
                userLevelChangedEvent(this, EventArgs.Empty);
        }

        #endregion

        #region tables

        /// <summary>
        /// ids and names pair by index, so index 1 gives level 1, "Specialist"; both return a new
        /// array on each read.
        /// </summary>
        public int[] ids { get { return new int[] { 0, 1, 2 }; } }
        public string[] names { get { return new string[] { "Operator", "Specialist", "Administrator" }; } }

        public int currentVersionNr { get { return 1; } }
        public string currentVersionName { get { return "1.00"; } }

        public IDictionary<int, IBaseTreeNode> nodeDictionary { get; private set; }
        public IDictionary<int, IBaseParameter> parameters { get; private set; }

        #endregion
    }
}
