/*
 * A wizard page that asks the user to open one directory in the host application and lets the
 * wizard advance once that directory is current. init resolves the page table's DirTreeID link to
 * a directory node in the current tree table and reads an optional auto-change entry. While the
 * page is shown, it listens for directory changes, flashes the target node and moves the wizard
 * window clear of it. Each change re-runs update, which can only keep or clear allowMoveNext, and
 * the wizard moves on when the flag stays set. autoSkipPage may open the directory itself before
 * making the same check.
 */
using System.Windows.Media;
using IXRIRIO.CoreObjects;
using IXRIRIO.TV4Interfaces;

namespace IXRIRIO.TWizard
{
    public class CDirPage : CTWizardPage
    {
        #region Fields
        private IBaseTreeNode m_targetTreeNode;
        private IApplicationRemoteControl m_applicationRemoteControl;
        /// <summary>
        /// True while the page is shown and the handler is attached, so Dispose detaches it only
        /// when the page is disposed without being left first.
        /// </summary>
        private bool m_bWatchingDirChangedEvent;
        /// <summary>
        /// Set only when the page table has an AutoChangeDir entry. The evaluator is read only when
        /// this flag is true, so it can stay null otherwise.
        /// </summary>
        private bool m_bAutoChangeDir;
        private BaseLayoutEngine.CConditionEvaluator m_autoChangeDirCondition;
        #endregion
        #region CWizardPage Overrides
        public override void init(DataModel.CPageTable a_PageTable, string a_strDirectory, CTWizardWindow a_wizardWindow)
        {
            base.init(a_PageTable, a_strDirectory, a_wizardWindow);
            m_applicationRemoteControl = m_wizardWindow.database.getAdditionalValue("ApplicationRemoteControl") as IApplicationRemoteControl;

            if (a_PageTable.containsLayoutEntry(DataModel.CTWizardLayoutEntryType.AutoChangeDir))
            {
                var entry = a_PageTable.getLayoutEntryByType(DataModel.CTWizardLayoutEntryType.AutoChangeDir);
                m_autoChangeDirCondition = new BaseLayoutEngine.CConditionEvaluator(entry.condition, m_wizardWindow);
                m_bAutoChangeDir = (bool)entry.Value.entryValue;
            }

            // The value must be a link: "&" plus a name that resolves to "T" followed by a node
            // id. For example, "&name" resolving to "T42" yields node 42, which must exist in the
            // current tree table and be a directory. Each failed step throws an ArgumentException
            // that names the page table.
            string strTreeItemID = (string)a_PageTable.getLayoutEntryByType(DataModel.CTWizardLayoutEntryType.DirTreeID).Value.entryValue;

            if (!strTreeItemID.StartsWith("&"))
                throw new System.ArgumentException("DirTreeID Entry in CDirPage-Table:" + a_PageTable.name + " is not a link!");

            strTreeItemID = m_wizardWindow.resolveLink(strTreeItemID.Substring(1));

            if (!strTreeItemID.StartsWith("T"))
                throw new System.ArgumentException("DirTreeID Entry in CDirPage-Table:" + a_PageTable.name + " is not a link to a Tree-Entry!");

            strTreeItemID = strTreeItemID.Substring(1);

            int nTreeItemID;
            if (!int.TryParse(strTreeItemID, out nTreeItemID))
                throw new System.ArgumentException("DirTreeID Entry in CDirPage-Table:" + a_PageTable.name + " is not a number!");

            if (!m_wizardWindow.database.currentTreeTable.nodeDictionary.ContainsKey(nTreeItemID))
                throw new System.ArgumentException("ID " + nTreeItemID + " not found in the _TREE Table!");
            
            if (m_wizardWindow.database.currentTreeTable.nodeDictionary[nTreeItemID].treeItemType != TTreeItemTypes.directory)
                throw new System.ArgumentException("ID " + nTreeItemID + " does not layoutTableEntry to a Directory!");

            m_targetTreeNode = m_wizardWindow.database.currentTreeTable.nodeDictionary[nTreeItemID];
            Content = new System.Windows.Controls.TextBlock();

            // Supplies the openFolderImage key that logoImageSource looks up.
            Resources = new System.Windows.ResourceDictionary() { Source=new System.Uri("pack://application:,,,/TWizard;Component/images/Folder.xaml") };
        }

        internal override ImageSource logoImageSource { get { return FindResource("openFolderImage") as ImageSource; } }

        internal override void onEnterPage()
        {
            base.onEnterPage();
            // The handler is attached only while the page is shown. onLeavePage and Dispose detach
            // it with an equal delegate, which removes this subscription.
            m_applicationRemoteControl.currentDirectoryChangedEvent += new System.EventHandler(m_applicationRemoteControl_currentDirectoryChangedEvent);
            m_bWatchingDirChangedEvent = true;

            m_applicationRemoteControl.flashTreeNodes(new IBaseTreeNode[] { m_targetTreeNode });
            m_wizardWindow.moveOutOfRect(m_applicationRemoteControl.getTreeNodeRect(m_targetTreeNode));

            rebuildContent();
        }

        internal override void onLeavePage()
        {
            base.onLeavePage();
            m_applicationRemoteControl.currentDirectoryChangedEvent -= new System.EventHandler(m_applicationRemoteControl_currentDirectoryChangedEvent);
            m_bWatchingDirChangedEvent = false;

            m_applicationRemoteControl.flashTreeNodes(new IBaseTreeNode[] { });
        }

        private void m_applicationRemoteControl_currentDirectoryChangedEvent(object sender, System.EventArgs e)
        {
            var method = new PureBaseTools.MethodInvoker(delegate
            {
                // The page may have been left by the time the delegate passed to m_invoker runs,
                // so the active check is made inside it.
                if (m_bActivePage)
                {
                    update();
                    if (m_wizardWindow.getWizardPageByName(this.Name).allowMoveNext)
                        m_wizardWindow.moveNext();
                }
            });
            m_invoker.beginInvoke(method);
        }

        internal override void update()
        {
            base.update();
            var curPage = m_wizardWindow.getWizardPageByName(this.Name);
            // update can only clear allowMoveNext. If base.update left it true, it stays true only
            // when the current directory is the target node; if it is already false, nothing here
            // sets it.
            if (curPage.allowMoveNext)
                curPage.allowMoveNext = m_applicationRemoteControl.currentDirectory == m_targetTreeNode;
        }

        internal override bool autoSkipPage()
        {
            // When auto-change is configured and its condition is currently true, the target
            // directory is opened through the host application before update checks it, so the
            // page can be skipped without user action.
            if (m_bAutoChangeDir)
            {
                var invoker = new CommonWPFControls.CWPFInvokeWrapper(System.Windows.Application.Current);
                var method = new PureBaseTools.MethodInvoker(delegate
                {
                    m_autoChangeDirCondition.updateResult();
                    if (m_autoChangeDirCondition.currentValue)
                        m_applicationRemoteControl.openDirectory((ITV4DirectoryTreeNode)m_targetTreeNode);
                });
                
                invoker.invoke(method);
            }

            update();
            // The page is skipped when allowMoveNext survives update, that is, when the current
            // directory is the target.
            return m_wizardWindow.getWizardPageByName(this.Name).allowMoveNext;
        }

        internal override string titleText { get { return "$$$strDirPageTitle"; } }
        internal override string bottomText { get { return "$$$strDirPageBottom"; } }

        /// <summary>
        /// The resolved content text has its "$targetDir$" placeholder replaced by the target
        /// directory's name.
        /// </summary>
        internal override void rebuildContent()
        {
            ((System.Windows.Controls.TextBlock)Content).Text = m_wizardWindow.valueResolver.parseText("$$$strDirPageContent").Replace("$targetDir$", m_targetTreeNode.treeItemDirectory.name);
        }

        public override void Dispose()
        {
            base.Dispose();
            if (m_bWatchingDirChangedEvent)
            {
                m_applicationRemoteControl.currentDirectoryChangedEvent -= new System.EventHandler(m_applicationRemoteControl_currentDirectoryChangedEvent);
                m_bWatchingDirChangedEvent = false;
            }
        }
        #endregion
    }
}
