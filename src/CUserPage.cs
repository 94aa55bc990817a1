/*
 * Implements the general content page: init reads the table's non-GUI entries, and rebuildContent
 * loads the visible content into a CTWizardUserPageControl. update adds page rules to the base
 * navigation. A page without a NextPage entry is a finish page, forward moves stay blocked while
 * parameters await a source report, and an auto-next mode can advance the wizard by itself. While
 * active, the page handles application and parameter events through m_invoker by calling update
 * again. onEnterPage adds handlers that only onLeavePage removes, so the two must be paired.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows.Controls;
using System.Diagnostics;
using System.Windows.Media;
using System.Windows;

using DataModel = IXRIRIO.TWizard.DataModel;

using IXRIRIO.TV4Interfaces;
using IXRIRIO.CoreObjects;

using IXRIRIO.PureBaseTools;
using IXRIRIO.CommonWPFControls;

using IXRIRIO.BaseResourceManager;
using IXRIRIO.BaseLayoutEngine;


using IXRIRIO.CommonWPFControls.Wizard;
using IXRIRIO.BaseLayoutEngine.DataModel;


namespace IXRIRIO.TWizard
{
    [DebuggerDisplay("CUserPage: Title={titleText}")]
    public class CUserPage : CTWizardPage
    {
      
        #region Public Functions

        public override void init(DataModel.CPageTable a_PageTable, String a_strDirectory, CTWizardWindow a_wizardWindow)
        {
            base.init(a_PageTable, a_strDirectory, a_wizardWindow);
            m_pageTable = a_PageTable;

            m_strTitleText = a_PageTable.name;

            // A null result means no NextPage entry, so the page ends the wizard and update always
            // allows finishing with no next page.
            m_bIsFinishPage = a_PageTable.getLayoutEntryByType(DataModel.CTWizardLayoutEntryType.NextPage) == null;

            StackPanel stackpanel = new StackPanel();
            // Placeholder content; rebuildContent replaces it with m_ctrlUserPageControl.
            Content = stackpanel;

            // Parsing needs only the window and page table, so it can run before
            // m_applicationRemoteControl is fetched; invalid FlashTreeNode or parameter entries
            // throw here and abort init.
            parseNonGUIElementTableRows();

         
            m_applicationRemoteControl = m_wizardWindow.database.getAdditionalValue("ApplicationRemoteControl") as IApplicationRemoteControl;


            

            // Any choice the user makes in the page control re-runs update, which can change
            // navigation or trigger auto-next.
            m_ctrlUserPageControl.choiceChangedEvent += new EventHandler(m_ctrlUserPageControl_choiceChangedEvent);
        }

        void m_ctrlUserPageControl_choiceChangedEvent(object sender, EventArgs e)
        {
            update();
        }

        private void parseNonGUIElementTableRows()
        {



            foreach (CLayoutTableEntry entry in m_pageTable.layoutEntries)
            {
                
                // Every entry gets a condition, but only FlashTreeNode entries keep theirs.
                CConditionEvaluator condition = new CConditionEvaluator(entry.condition, m_wizardWindow);

                parseNonGUIElementTableRow(entry, condition);
            }
        }

        

        internal override void update()
        {
            base.update();

            // While parameter source reports are still awaited, every visibility condition in the
            // control is forced false, so conditional content stays hidden until all awaited
            // parameters have reported.
            m_ctrlUserPageControl.forceAllVisibletyConditionsToFalse = (m_bWaitForParameterSourceUpdatedCompeted == false && m_waitForParameterSourceUpdateDict.Count > 0);

            m_ctrlUserPageControl.updateContent();
            
            // false refreshes which nodes flash without moving the window.
            updateFlashTreeNodes(false);

            CWizardPage thisStepPage = m_wizardWindow.getWizardPageByName(Name);

            // Finish pages override what base.update decided: next is allowed and has no target
            // page.
            if (m_bIsFinishPage == true)
            {
                if (thisStepPage == null)
                    return;

                thisStepPage.allowMoveNext = true; ;
                thisStepPage.nextPage = null;
            }

            // Also applies to finish pages, so finishing is held back until every awaited
            // parameter has reported.
            if (m_bWaitForParameterSourceUpdatedCompeted == false && m_waitForParameterSourceUpdateDict.Count > 0)
            {
                thisStepPage.allowMoveNext = false;
            }


            // Auto-advance needs a mode other than No, an active page and forward movement
            // allowed. FirstTime is switched to No before moving, so it fires once per page
            // instance; other modes fire on every update that meets these conditions.
            if (m_autoNextMode != DataModel.NextMode.No && m_bActivePage == true && thisStepPage.allowMoveNext == true )
            {
                if (m_autoNextMode == DataModel.NextMode.FirstTime)
                {
                    m_autoNextMode = DataModel.NextMode.No;
                }
                       
                m_wizardWindow.moveNext();
            }
        }

        internal override bool autoSkipPage()
        {
            // Only pages with an auto-next mode can be skipped. When the page is not active,
            // update only recomputes navigation: it neither moves the wizard, nor flashes nodes,
            // nor uses up a FirstTime mode.
            if (m_autoNextMode != DataModel.NextMode.No)
            {
                update();
                if (m_wizardWindow.getWizardPageByName(Name).allowMoveNext == true)
                {
                    return true;
                }
            }
            return base.autoSkipPage();
        }


        /// <summary>
        /// Both application-wide notifications are handled alike: queued through m_invoker and
        /// ignored unless the page is active when the queued work runs.
        /// </summary>
        void m_applicationRemoteControl_listViewRebuildAndTreeVisualsEvent(object sender, EventArgs e)
        {
            MethodInvoker delg = delegate
            {
                if (m_bActivePage == true)
                {
                    update();
                }
            };
            m_invoker.beginInvoke(delg); 
 
        }

        void m_applicationRemoteControl_allChangedEvent(object sender, CRebuildAllEventArgs e)
        {

            MethodInvoker delg = delegate
            {
                if (m_bActivePage == true)
                {
                    update();
                }
            };
            m_invoker.beginInvoke(delg); 
        }

        private void parseNonGUIElementTableRow(CLayoutTableEntry a_entry, CConditionEvaluator a_condition)
        {
            if (a_entry.layoutEntryType == DataModel.CTWizardLayoutEntryType.TitleText)
            {
                // The three text entries store the raw CLString value, replacing the defaults set
                // in init, where the title defaults to the table name.
                m_strTitleText = ((CLString)a_entry.Value.entryValue).rawValue;
            }
            else if (a_entry.layoutEntryType == DataModel.CTWizardLayoutEntryType.TitleDesc)
            {
                m_strTitleDesc = ((CLString)a_entry.Value.entryValue).rawValue;
            }
            else if (a_entry.layoutEntryType == DataModel.CTWizardLayoutEntryType.BottomText)
            {
                m_strBottomText = ((CLString)a_entry.Value.entryValue).rawValue;
            }
            else if (a_entry.layoutEntryType == DataModel.CTWizardLayoutEntryType.AutoNext)
            {
                // The value must already be a NextMode; a later AutoNext entry overwrites an
                // earlier one.
                m_autoNextMode = (DataModel.NextMode)a_entry.Value.entryValue;
            }
            else if (a_entry.layoutEntryType == DataModel.CTWizardLayoutEntryType.FlashTreeNode)
            {
                // The accepted form is & followed by a link that resolveLink turns into T plus a
                // number; if it yielded "T12", node 12 of the current tree table is flashed. Each
                // failed check throws ArgumentException.
                String strParam = (string)a_entry.Value.entryValue;
                if (!strParam.StartsWith("&"))
                {
                    throw new ArgumentException("FlashTreeNode values must be of Type &T");
                }

                strParam = strParam.Substring(1);
                strParam = m_wizardWindow.resolveLink(strParam);

                if (!strParam.StartsWith("T"))
                {
                    throw new ArgumentException("FlashTreeNode values must be of Type &T");
                }

                int id;
                if (!Int32.TryParse(strParam.Substring(1), out id))
                {
                    throw new ArgumentException("FlashTreeNode link value is not a number");
                }

                if (!m_wizardWindow.database.currentTreeTable.nodeDictionary.ContainsKey(id))
                    throw new ArgumentException("ID "+id+" not found in the _TREE Table");

                // Nodes and conditions go into parallel lists so updateFlashTreeNodes can pair
                // them by index.
                m_flashNodes.Add(m_wizardWindow.database.currentTreeTable.nodeDictionary[id]);
                m_flashNodeConditions.Add(a_condition);
                
            }
            else if (a_entry.layoutEntryType == DataModel.CTWizardLayoutEntryType.WaitForParameterSourceUpdate)
            {
                String extraColumn;
                IBaseTreeNode node;
                // The link must resolve to a parameter without a column part; a non-empty
                // extraColumn throws.
                ITV4Parameter param = m_wizardWindow.getIBaseParameterFromLink((string)a_entry.Value.entryValue, out extraColumn, out node) as ITV4Parameter;

                if (extraColumn != "")
                    throw new Exception("No column is allowed a WaitForParameterSourceUpdate");            
                
                // Starts as not yet reported; Dictionary.Add throws if the same parameter is
                // listed twice.
                m_waitForParameterSourceUpdateDict.Add(param, false);
            }
            else if (a_entry.layoutEntryType == DataModel.CTWizardLayoutEntryType.LastDeviceTimeDelay)
            {
                // Milliseconds after entering the page during which source reports are ignored.
                m_nLastDeviceTimeDelay = (int)a_entry.Value.entryValue;
            }
            else if (a_entry.layoutEntryType == DataModel.CTWizardLayoutEntryType.LogoImage)
            {
                // The image path is resolved with the page's directory.
                m_logoImageSource = CIconManager.getImage((string)a_entry.Value.entryValue, m_strDirectory);                
            }
            else if (a_entry.layoutEntryType == DataModel.CTWizardLayoutEntryType.ClearParameterSource)
            {
                String extraColumn;
                IBaseTreeNode node;
                ITV4Parameter param = m_wizardWindow.getIBaseParameterFromLink((string)a_entry.Value.entryValue, out extraColumn, out node) as ITV4Parameter;

                if (extraColumn != "")
                    throw new Exception("No column is allowed a ClearParameterSource");

                
                // These parameters get their source set to PDS_USER each time the page is entered.
                m_clearParameterSourceList.Add(param);
                
            }






        }

        internal override void onEnterPage()
        {
            // Runs before base.onEnterPage, so the reset is in place before the first update and
            // before monitoring starts.
            foreach (ITV4Parameter parameter in m_clearParameterSourceList)
            {
                parameter.parameterSource =  TParameterDataSource.PDS_USER;
            }

            base.onEnterPage();
            rebuildContent();

            // Start of the delay window checked in parameter_parameterSourceUpdate.
            m_enterTime = DateTime.Now;

            // update flash tree nodes
            updateFlashTreeNodes(true);            
            
            // Resets every awaited parameter to not reported and the completed flag to false, so
            // each visit waits afresh.
            startUpdateParameterSourceMonitoring();           

            // Runs again after monitoring starts so the waiting state is applied to navigation and
            // visibility.
            update();

            // Each entry adds these handlers once; onLeavePage removes them.
            m_applicationRemoteControl.allChangedEvent += m_applicationRemoteControl_allChangedEvent;
            m_applicationRemoteControl.parametersRebuildAndTreeVisualsEvent += m_applicationRemoteControl_listViewRebuildAndTreeVisualsEvent;

        }

        internal override void onLeavePage()
        {
            base.onLeavePage();

            // An empty list stops all tree-node flashing started by this page.
            m_applicationRemoteControl.flashTreeNodes(new List<IBaseTreeNode>());


            stopUpdateParameterSourceMonitoring();

            m_applicationRemoteControl.allChangedEvent -= m_applicationRemoteControl_allChangedEvent;
            m_applicationRemoteControl.parametersRebuildAndTreeVisualsEvent -= m_applicationRemoteControl_listViewRebuildAndTreeVisualsEvent;
        
        }

        /// <summary>
        /// Evaluates each flash node's condition and sends the nodes whose condition holds to the
        /// application; does nothing while the page is inactive.
        /// </summary>
        private void updateFlashTreeNodes(bool a_bMove)
        {
            if (m_bActivePage == false)
                return;

            List<IBaseTreeNode> flashNodes = new List<IBaseTreeNode>();

            for (int i= 0;i <m_flashNodes.Count;i++)
            {
                // While parameters are still awaited, only constant conditions are evaluated and
                // the rest are forced false, hiding state-dependent flashes until the wait
                // completes.
                if (m_bWaitForParameterSourceUpdatedCompeted == false && m_waitForParameterSourceUpdateDict.Count > 0)
                {
                    if (m_flashNodeConditions[i].isConst == false)
                        m_flashNodeConditions[i].setCurrentValue(false);
                    else
                        m_flashNodeConditions[i].updateResult();
                } 
                else
                {
                    m_flashNodeConditions[i].updateResult();
                }

                if (m_flashNodeConditions[i].currentValue == true)
                {
                    flashNodes.Add(m_flashNodes[i]);
                }
            }



            m_applicationRemoteControl.flashTreeNodes(flashNodes);

            // move nodes out of the way
            if (a_bMove)
            {
                // Builds the union of the screen rectangles of flashing nodes that report one;
                // (0,0,10,10) and (20,0,10,10) give (0,0,30,10). The first rectangle is taken as
                // it is, and with none the window is not moved.
                Rect rectAdd = Rect.Empty;
                int nCount = 0;

                foreach (IBaseTreeNode node in flashNodes)
                {
                    object rectObject = m_applicationRemoteControl.getTreeNodeRect(node);

                    if (rectObject != null)
                    {
                        Rect rect = (Rect)rectObject;
                        if (nCount == 0)
                        {
                            rectAdd = rect;
                        }
                        else
                        {
                            rectAdd = Rect.Union(rectAdd, rect);
                        }
                        nCount++;
                    }
                }

                if (nCount > 0)
                {
                    m_wizardWindow.moveOutOfRect(rectAdd, false);
                }
            }
        }

        

        void startUpdateParameterSourceMonitoring()
        {
            m_bWaitForParameterSourceUpdatedCompeted = false;
            // Keys are copied first, so the values can be reset inside the loop without changing
            // the dictionary while its Keys collection is enumerated.
            ITV4Parameter[] parameterArray = new ITV4Parameter[m_waitForParameterSourceUpdateDict.Count];
            m_waitForParameterSourceUpdateDict.Keys.CopyTo(parameterArray, 0);
            foreach (ITV4Parameter parameter in parameterArray)
            {
                m_waitForParameterSourceUpdateDict[parameter] = false;
                // Changed and not-changed reports go to the same handler, so either one counts as
                // the parameter having reported.
                parameter.parameterSourceChanged += new EventHandler(parameter_parameterSourceUpdate);
                parameter.parameterSourceNotChanged += new EventHandler(parameter_parameterSourceUpdate);
            }           
           
        }

        void stopUpdateParameterSourceMonitoring()
        {
            foreach (ITV4Parameter parameter in m_waitForParameterSourceUpdateDict.Keys)
            {
                // Detaches both handlers added in startUpdateParameterSourceMonitoring; a new
                // delegate for the same method and instance compares equal.
                parameter.parameterSourceChanged -= new EventHandler(parameter_parameterSourceUpdate);
                parameter.parameterSourceNotChanged -= new EventHandler(parameter_parameterSourceUpdate);
            }      
       
        }

        void parameter_parameterSourceUpdate(object sender, EventArgs e)
        {
            MethodInvoker delg = delegate
            {
                // Reports within m_nLastDeviceTimeDelay ms of entering are dropped and do not mark
                // the parameter; with a delay of 2000, a report at 1500 ms is ignored and one at
                // 2500 ms counts.
                if ((DateTime.Now - m_enterTime).TotalMilliseconds < m_nLastDeviceTimeDelay)
                    return;

                ITV4Parameter parameter = (ITV4Parameter)sender;
                m_waitForParameterSourceUpdateDict[parameter] = true;
                bool bCompleted = true;

                // Completion needs every awaited parameter marked true. With A reported and B not,
                // nothing changes; B's report then sets the completed flag and runs update, which
                // lifts the blocks on next and on visibility.
                foreach (KeyValuePair<ITV4Parameter, bool> value in m_waitForParameterSourceUpdateDict)
                {
                    if (value.Value == false)
                    {
                        bCompleted = false;
                        break;
                    }
                }

                if (bCompleted == true)
                {
                    m_bWaitForParameterSourceUpdatedCompeted = true;
                    update();
                }
            };
            m_invoker.beginInvoke(delg); 
        }

        internal override string titleText
        {
            get { return m_strTitleText; }
        }

        internal override string bottomText
        {
            get { return m_strBottomText; }
        }

        internal override string titleDesc
        {
            get { return m_strTitleDesc; }
        }

        internal override void rebuildContent()
        {
            // Reloads the control from the page table on every call, then makes it the content in
            // place of the initial StackPanel.
            m_ctrlUserPageControl.loadFromDataModel(m_pageTable, m_wizardWindow.valueResolver, m_wizardWindow, m_strDirectory);


            m_ctrlUserPageControl.rebuildContent();
            Content = m_ctrlUserPageControl;
        }

        internal override ImageSource logoImageSource
        {
            get { return m_logoImageSource; }
        }

        #endregion

        #region Private Members

        private bool m_bIsFinishPage;		
        /// <summary>
        /// Holds the enum's default until an AutoNext entry sets it; update may switch FirstTime to
        /// No.
        /// </summary>
        private DataModel.NextMode m_autoNextMode;

        private string m_strTitleText = "";
        private string m_strTitleDesc = "";
        private string m_strBottomText = "";

        private List<IBaseTreeNode> m_flashNodes = new List<IBaseTreeNode>();
        private List<CConditionEvaluator> m_flashNodeConditions = new List<CConditionEvaluator>();

        /// <summary>
        /// Parameters whose source report this page waits for, each mapped to whether it has
        /// reported since the page was entered.
        /// </summary>
        private Dictionary<ITV4Parameter, bool> m_waitForParameterSourceUpdateDict = new Dictionary<ITV4Parameter, bool>();

        private List<ITV4Parameter> m_clearParameterSourceList = new List<ITV4Parameter>();

        /// <summary>
        /// Set once all awaited parameters have reported in this visit; with none awaited it has no
        /// effect, since every check also needs a non-empty dictionary.
        /// </summary>
        private bool m_bWaitForParameterSourceUpdatedCompeted = false;

        private IApplicationRemoteControl m_applicationRemoteControl;

        /// <summary>
        /// Created with the page, so init can subscribe to its choiceChangedEvent before any
        /// content is loaded.
        /// </summary>
        private CTWizardUserPageControl m_ctrlUserPageControl = new CTWizardUserPageControl();

        private DateTime m_enterTime = DateTime.MinValue;
        private int m_nLastDeviceTimeDelay;
        private DataModel.CPageTable m_pageTable;

        private ImageSource m_logoImageSource;

        #endregion

    }
}
