/*
 * Builds and hosts a wizard dialog from an XML dataset and keeps it out of the way of other
 * windows. setDatabase subscribes to the remote-control and database events and then loads the XML
 * file. The file is read into a CTurboDataSet and turned into a data model, whose page tables are
 * created by reflection as inner pages and wrapped in CWizardPage objects, starting at the
 * configured start page. A dispatcher timer polls the application's window list every 250 ms and
 * animates this window away from a newly visible window, or back into the screen's client area.
 * The class also resolves links and "&%...%" variables to values, and routes error events to
 * message boxes or to closing the window.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Reflection;
using System.Globalization;
using System.Windows.Threading;

using IXRIRIO.CoreObjects;
using IXRIRIO.TV4Interfaces;
using IXRIRIO.CommonWPFControls;
using IXRIRIO.CommonWPFControls.Wizard;
using IXRIRIO.BaseLayoutEngine;
using IXRIRIO.BaseLayoutEngine.DataModel;
using IXRIRIO.BaseResourceManager;
using IXRIRIO.BaseInterfacesAndTypes;
using IXRIRIO.TurboDataSet;
using IXRIRIO.TWizard.DataModel;


namespace IXRIRIO.TWizard
{
    public partial class CTWizardWindow : Window, ILinkResolver
    {
        /// <summary>
        /// Taken from the database's additional values in setDatabase. It must be assigned before
        /// processDataset runs, because init calls its flash methods.
        /// </summary>
        private IApplicationRemoteControl m_applicationRemoteControl;
        /// <summary>
        /// Bound to this window. Event handlers queue their work through beginInvoke on it instead
        /// of running it inline.
        /// </summary>
        private CWPFInvokeWrapper m_invoker;
        /// <summary>
        /// The constructor overload that takes a callback and a dispatcher starts the timer at
        /// once. It keeps ticking until the Closed handler stops it.
        /// </summary>
        private DispatcherTimer m_windowEnumTimer;
        /// <summary>
        /// The window this dialog last moved away from. When the window count is unchanged, this
        /// keeps the same window from triggering a second move.
        /// </summary>
        private Window m_lastLastWindow = null;
        /// <summary>
        /// The window count seen at the previous tick. Starting at 1 means the first tick that
        /// finds two windows treats the second one as new.
        /// </summary>
        private int m_nLastCount = 1;
        /// <summary>
        /// A margin scaled by the global zoom factor and added around a foreign window's rectangle.
        /// At zoom 1 it grows the rectangle by 20 on every side.
        /// </summary>
        private const double RECT_EXTEND = 40;

        /// <summary>
        /// Inner pages keyed by their page table's name. loadPageTable fills it, and init and the
        /// Closed handler dispose every entry.
        /// </summary>
        private Dictionary<string, CTWizardPage> m_innerPagesDict = new Dictionary<string, CTWizardPage>();
        /// <summary>
        /// Outer wizard pages keyed by the inner page's Name, not by the table name. Both
        /// buildWizardPages' start-page lookup and getWizardPageByName use this key.
        /// </summary>
        private Dictionary<string, CWizardPage> m_pagesDict = new Dictionary<string, CWizardPage>();
        /// <summary>
        /// Choice tables keyed by layout table name. Adding a second table with the same name
        /// throws.
        /// </summary>
        private Dictionary<string, CChoiceTable> m_choiseTableDict = new Dictionary<string, CChoiceTable>();
        /// <summary>
        /// Pages the user has moved forward from. It is pushed before each next move and popped
        /// before each previous move, so its top is the page that was left most recently.
        /// </summary>
        private Stack<CWizardBasePage> m_pageStack = new Stack<CWizardBasePage>();
        /// <summary>
        /// Serves only as a sorted set of distinct page IDs; the values are always null. The index
        /// of an ID gives that page's number in the "n/m" text.
        /// </summary>
        private SortedList<Int32, object> m_pageIDList = new SortedList<Int32, object>();

        /// <summary>
        /// The start page name, copied from the main table's start-page link in processDataset.
        /// </summary>
        private string m_strStartPage = "";
        private ImageSource m_toolBarImageSource;
        private CTWizardDataModel m_dataModel = null;

        public CTWizardWindow()
        {
            this.InitializeComponent();
            m_invoker = new CWPFInvokeWrapper(this);
            m_windowEnumTimer = new DispatcherTimer(new TimeSpan(0, 0, 0, 0, 250), DispatcherPriority.Normal, enumTopLevelWindows, System.Windows.Application.Current.Dispatcher);
            // Gives the wizard control a one-second animation that eases out with a slight
            // BackEase overshoot (amplitude 0.3).
            m_ctrlWizard.animationPrototype = new DoubleAnimation()
            {
                Duration = TimeSpan.FromSeconds(1),
                EasingFunction = new BackEase { EasingMode = EasingMode.EaseOut, Amplitude = 0.3 }
            };

        }

        #region change notification

        /// <summary>
        /// This handler and the next two forward their remote-control notifications as a single
        /// applyDataEvent, with empty arguments.
        /// </summary>
        void m_applicationRemoteControl_isOnlineModeChangedEvent(object sender, EventArgs e)
        {
            if (applyDataEvent != null)
                applyDataEvent(this, new EventArgs());
        }

        void m_applicationRemoteControl_parametersRebuildAndTreeVisualsEvent(object sender, EventArgs e)
        {
            if (applyDataEvent != null)
                applyDataEvent(this, new EventArgs());
        }

        void m_applicationRemoteControl_allChangedEvent(object sender, CRebuildAllEventArgs e)
        {
            if (applyDataEvent != null)
                applyDataEvent(this, new EventArgs());
        }

        /// <summary>
        /// Queued through the invoker. It switches the resource manager's language, rebuilds the
        /// content of the current page only, and then re-resolves the titles and numbers of every
        /// page. The casts assume the current page is a CWizardPage whose innerContent is a
        /// CTWizardPage.
        /// </summary>
        void database_languageChangedEvent(object sender, EventArgs e)
        {
            PureBaseTools.MethodInvoker methodInvoker = new PureBaseTools.MethodInvoker(delegate()
            {
                ((CBaseLanguageResourceManager)m_dataModel.rm).setLanguage(database.language);
                ((CTWizardPage)((CWizardPage)this.m_ctrlWizard.currentPage).innerContent).rebuildContent();
                updatePageTitlesAndPageNumbers();
            }
            );

            m_invoker.beginInvoke(methodInvoker);
        }
        

        #endregion

        #region setup and const

        /// <summary>
        /// Raised for online-mode changes, parameter/tree rebuilds and rebuild-all notifications
        /// from the remote control.
        /// </summary>
        public event EventHandler applyDataEvent;

        internal AnimationType animationType
        {
            get { return m_ctrlWizard.animationType; }
            set { m_ctrlWizard.animationType = value; }
        }

        internal IBaseDatabase database
        {
            get;
            private set;
        }

        public CBaseValueResolver valueResolver
        {
            get;
            private set;
        }
        internal String xmlFileName
        {
            get;
            set;
        }



        /// <summary>
        /// Must run once, after construction. The remote control has to come first, because
        /// loadXMLFile leads to init, which calls its flash methods. The database must supply an
        /// IApplicationRemoteControl under the "ApplicationRemoteControl" key for the subscriptions
        /// below to work.
        /// </summary>
        internal void setDatabase(IBaseDatabase a_database, string a_strXMLFile)
        {
            this.database = a_database;

            m_applicationRemoteControl = a_database.getAdditionalValue("ApplicationRemoteControl") as IApplicationRemoteControl;
            m_applicationRemoteControl.onlineModeProblemEvent += new EventHandler<COnlineProblemEventArgs>(m_applicationRemoteControl_onlineModeProblemEvent);
            m_applicationRemoteControl.versionChangedEvent += new EventHandler(m_applicationRemoteControl_versionChangedEvent);
            m_applicationRemoteControl.fatalCommunicationErrorEvent += new EventHandler(m_applicationRemoteControl_fatalCommunicationErrorEvent);

            m_applicationRemoteControl.allChangedEvent += new EventHandler<CRebuildAllEventArgs>(m_applicationRemoteControl_allChangedEvent);
            m_applicationRemoteControl.parametersRebuildAndTreeVisualsEvent += new EventHandler(m_applicationRemoteControl_parametersRebuildAndTreeVisualsEvent);
            m_applicationRemoteControl.isOnlineModeChangedEvent += new EventHandler(m_applicationRemoteControl_isOnlineModeChangedEvent);


            database.languageChangedEvent += new EventHandler(database_languageChangedEvent);
            // Closed is hooked here rather than in the constructor, so the cleanup in
            // CTWizardWindow_Closed is attached only to a window that has subscriptions to undo.
            Closed += new EventHandler(CTWizardWindow_Closed);

            loadXMLFile(a_strXMLFile);
        }




        /// <summary>
        /// Undoes everything setDatabase and processDataset set up. Removing a freshly created
        /// delegate with the same target and method detaches the earlier subscription. The current
        /// page is detached before the inner pages are disposed. The empty flash calls repeat the
        /// sequence init runs before a reload.
        /// </summary>
        void CTWizardWindow_Closed(object sender, EventArgs e)
        {
            m_windowEnumTimer.Stop();
            m_applicationRemoteControl.fatalCommunicationErrorEvent -= new EventHandler(m_applicationRemoteControl_fatalCommunicationErrorEvent);
            m_applicationRemoteControl.onlineModeProblemEvent -= new EventHandler<COnlineProblemEventArgs>(m_applicationRemoteControl_onlineModeProblemEvent);
            m_applicationRemoteControl.versionChangedEvent -= new EventHandler(m_applicationRemoteControl_versionChangedEvent);
            m_applicationRemoteControl.allChangedEvent -= new EventHandler<CRebuildAllEventArgs>(m_applicationRemoteControl_allChangedEvent);
            m_applicationRemoteControl.parametersRebuildAndTreeVisualsEvent -= new EventHandler(m_applicationRemoteControl_parametersRebuildAndTreeVisualsEvent);
            m_applicationRemoteControl.isOnlineModeChangedEvent -= new EventHandler(m_applicationRemoteControl_isOnlineModeChangedEvent);
            database.languageChangedEvent -= new EventHandler(database_languageChangedEvent);
            if (m_ctrlWizard.currentPage != null)
            {
                m_ctrlWizard.currentPage = null;
            }

            foreach (CTWizardPage win in m_innerPagesDict.Values)
            {
                win.Dispose();
            }
            m_applicationRemoteControl.flashTreeNodes(new IBaseTreeNode[] { });
            m_applicationRemoteControl.flashGUIElements(new string[] { });
        }


        /// <summary>
        /// Returns null for an unknown name. getInnerWizardPageByName instead throws
        /// KeyNotFoundException on a missing key.
        /// </summary>
        internal CWizardPage getWizardPageByName(string a_strName)
        {
            if (!m_pagesDict.ContainsKey(a_strName))
                return null;

            return m_pagesDict[a_strName];
        }

        internal CTWizardPage getInnerWizardPageByName(string a_strName)
        {
            return m_innerPagesDict[a_strName];
        }


        /// <summary>
        /// Without a links table, or for a name that is not in it, the name comes back unchanged.
        /// Otherwise the first character of the mapped raw link is dropped; for example, a raw link
        /// "#42" yields "42".
        /// </summary>
        internal string resolveLink(string a_strLinkName)
        {
            if (m_dataModel.linksTable == null)
                return a_strLinkName;

            if (m_dataModel.linksTable.linksDict.ContainsKey(a_strLinkName))
            {
                return m_dataModel.linksTable.linksDict[a_strLinkName].link.rawLink.Substring(1);
            }
            else
                return a_strLinkName;
        }

        internal CTurboDataSet dataset
        {
            get;
            set;
        }
        internal String wizardPath
        {
            get;
            set;
        }

        /// <summary>
        /// Rebuilds all state from the current dataset. Order matters: the resource manager's
        /// language and valueResolver must exist before buildWizardPages, because
        /// updatePageTitlesAndPageNumbers parses texts with them. The module key must contain a
        /// backslash, since the directory is the part before the first one; for example,
        /// "ModA\\Sub" gives "ModA". Without a backslash, Substring(0, -1) throws.
        /// </summary>
        internal void processDataset()
        {
            init();
            m_dataModel = new CTWizardDataModel();
            string fullKey = (string)database.getAdditionalValue(@"ModuleFullKey");
            string directory = fullKey.Substring(0, fullKey.IndexOf("\\"));
            m_dataModel.loadFromDataset(dataset, directory);
            ((CBaseLanguageResourceManager)m_dataModel.rm).setLanguage(database.language);


            valueResolver = new CBaseValueResolver(m_dataModel.rm, this);

            // A main table without a start-page link aborts loading, before any page is built.
            if (m_dataModel.mainTable.startPage.link != null)
            {
                m_strStartPage = m_dataModel.mainTable.startPage.link.name;
            }
            else
                throw new Exception("Missing Start-Page!");


            // Width and height are parsed with int.Parse under the current culture. Any value that
            // is not an integer throws a FormatException.
            this.m_ctrlWizard.Width = int.Parse(m_dataModel.mainTable.width);
            this.m_ctrlWizard.Height = int.Parse(m_dataModel.mainTable.height);

            string strIconFileName = m_dataModel.mainTable.icon;

            // The icon path is relative to the XML file's directory. BitmapCacheOption.OnLoad
            // decodes the image fully, so the stream can be closed when the using block ends.
            using (FileStream fs = File.OpenRead(Path.Combine(this.wizardPath, strIconFileName)))
            {
                BitmapFrame bmp = BitmapFrame.Create(fs, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
                this.Icon = bmp;
            }

            string strToolBarIconFileName = m_dataModel.mainTable.toolBarIcon;

            // Every page without its own logo falls back to this image in buildWizardPages.
            m_toolBarImageSource = CIconManager.getImage(strToolBarIconFileName, this.wizardPath);
            
            // Only choice tables and page tables are registered here; other layout table types are
            // passed over in this loop.
            foreach (CLayoutTable layoutTable in m_dataModel.layoutTables)
            {
                if (layoutTable is CChoiceTable)
                {
                    m_choiseTableDict.Add(layoutTable.name, (CChoiceTable)layoutTable);
                }
                if (layoutTable is CPageTable)
                {
                    loadPageTable((CPageTable)layoutTable, this.wizardPath);
                }
            }
            buildWizardPages();

        }

        /// <summary>
        /// Resets the window for a fresh load. Pages are disposed and every collection is cleared.
        /// m_dataModel and valueResolver are not reset here, because processDataset replaces them
        /// right afterwards.
        /// </summary>
        private void init()
        {
            if (m_ctrlWizard.currentPage != null)
            {
                m_ctrlWizard.currentPage = null;
            }
            foreach (CTWizardPage win in m_innerPagesDict.Values)
            {
                win.Dispose();
            }
            m_applicationRemoteControl.flashTreeNodes(new IBaseTreeNode[] { });
            m_applicationRemoteControl.flashGUIElements(new string[] { });
            
            m_innerPagesDict.Clear();
            m_choiseTableDict.Clear();
            m_pageIDList.Clear();
            m_pagesDict.Clear();
            m_pageStack.Clear();
            m_toolBarImageSource = null;
        }


        /// <summary>
        /// Icons and page resources are later resolved relative to wizardPath, which is the XML
        /// file's own directory.
        /// </summary>
        private void loadXMLFile(string a_strXMLFile)
        {
            this.xmlFileName = a_strXMLFile;

            this.dataset = new CTurboDataSet();

            dataset.readXml(a_strXMLFile);

            this.wizardPath = Path.GetDirectoryName(a_strXMLFile);

            processDataset();
        }

        #endregion

        #region utils

        /// <summary>
        /// Throws FileFormatException for an unknown name. This also makes getCurrentValueAsObject
        /// fail for any plain name that is not a choice table.
        /// </summary>
        internal CChoiceTable getChoiceTable(string a_strTableName)
        {
            if (!m_choiseTableDict.ContainsKey(a_strTableName))
                throw new FileFormatException("Unable to find the Choice-Table:" + a_strTableName);

            return m_choiseTableDict[a_strTableName];
        }

        /// <summary>
        /// Re-resolves the text of every page and numbers the pages by their position among the
        /// distinct IDs. For example, IDs 10, 20, 20 and 30 give the list {10, 20, 30}, so both
        /// pages with ID 20 show "2/3".
        /// </summary>
        private void updatePageTitlesAndPageNumbers()
        {
            foreach (CWizardPage page in m_pagesDict.Values)
            {
                CTWizardPage innerPage = (CTWizardPage)page.innerContent;
                page.title = valueResolver.parseText(innerPage.titleText, true);
                page.titleDesc = valueResolver.parseText(innerPage.titleDesc, true);
                page.bottomText = valueResolver.parseText(innerPage.bottomText, true);
                int pageNr = m_pageIDList.IndexOfKey(innerPage.pageID) + 1;
                page.pageText = pageNr + "/" + m_pageIDList.Count;
            }
        }

        /// <summary>
        /// Wraps each inner page in a CWizardPage and hooks up its enter and leave events.
        /// Duplicate inner-page Names make the dictionary Add throw. The start page must be among
        /// the built pages. It is made current before titles are filled in.
        /// </summary>
        private void buildWizardPages()
        {
            foreach (CTWizardPage innerPage in m_innerPagesDict.Values)
            {
                CWizardPage currentPage = new CWizardPage();
                currentPage.innerContent = innerPage;
                if (innerPage.logoImageSource == null)
                {
                    currentPage.logoImageSource = m_toolBarImageSource;
                }
                else
                {
                    currentPage.logoImageSource = innerPage.logoImageSource;
                }
                m_pagesDict.Add(innerPage.Name, currentPage);

                currentPage.enterPageEvent += new EventHandler(page_enterPageEvent);
                currentPage.leavePageEvent += new EventHandler(page_leavePageEvent);
                currentPage.leavePagePreviewEvent += new EventHandler(page_leavePagePreviewEvent);

                if (!m_pageIDList.ContainsKey(innerPage.pageID))
                { m_pageIDList.Add(innerPage.pageID, null); }
            }
            if (!m_pagesDict.ContainsKey(m_strStartPage))
            {
                throw new FileFormatException("Unable to find StartPage: " + m_strStartPage);
            }
            m_ctrlWizard.currentPage = m_pagesDict[m_strStartPage];

            updatePageTitlesAndPageNumbers();
        }

        /// <summary>
        /// This handler and the next two forward to the inner page. The sender must be a
        /// CWizardPage whose innerContent is a CTWizardPage.
        /// </summary>
        void page_leavePagePreviewEvent(object sender, EventArgs e)
        {
            ((sender as CWizardPage).innerContent as CTWizardPage).onPreviewLeavePage();
        }

        void page_leavePageEvent(object sender, EventArgs e)
        {
            ((sender as CWizardPage).innerContent as CTWizardPage).onLeavePage();
        }

        void page_enterPageEvent(object sender, EventArgs e)
        {
            ((sender as CWizardPage).innerContent as CTWizardPage).onEnterPage();
        }

        /// <summary>
        /// The table's class name has to name a type in this assembly with a public parameterless
        /// constructor. Any failure, including init errors, is rethrown as a plain Exception with "
        /// in Table &lt;name&gt;" appended to its message.
        /// </summary>
        private void loadPageTable(CPageTable a_table, string a_strDirectory)
        {
            try
            {
                string strClassName = a_table.getClass();
                // The page type is resolved by class name within this assembly's IXRIRIO.TWizard
                // namespace only.
                Type type = Assembly.GetExecutingAssembly().GetType("IXRIRIO.TWizard." + strClassName);
                if (type == null)
                {
                    throw new FileFormatException("Page Class " + strClassName + " not found");
                }
                // If the type is not a CTWizardPage, the as-cast yields null and the init call
                // throws. That error is then rewrapped below.
                CTWizardPage page = Activator.CreateInstance(type) as CTWizardPage;
                page.init(a_table, a_strDirectory, this);
                m_innerPagesDict.Add(a_table.name, page);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message + " in Table " + a_table.name);
            }
        }

        private bool isMainTable(CTurboDataTable a_table)
        {
            return a_table.name == "_MAIN";
        }
        private bool isLinkTable(CTurboDataTable a_table)
        {
            return a_table.name == "_LINKS";
        }

        private bool isLanguageTable(CTurboDataTable a_table)
        {
            return a_table.name == "_LANGUAGE";
        }

        /// <summary>
        /// A choice table and a panel table differ only in the Default column: choice tables have
        /// it and panel tables must not. No table can satisfy both checks.
        /// </summary>
        private bool isChoiceTable(CTurboDataTable a_table)
        {
            if (!a_table.containsColumn("ID")) return false;
            if (!a_table.containsColumn("ElementType")) return false;
            if (!a_table.containsColumn("ElementValue")) return false;
            if (!a_table.containsColumn("Default")) return false;

            return true;
        }
        private bool isPanelTable(CTurboDataTable a_table)
        {
            if (!a_table.containsColumn("ID")) return false;
            if (!a_table.containsColumn("ElementType")) return false;
            if (!a_table.containsColumn("ElementValue")) return false;
            if (a_table.containsColumn("Default")) return false;

            return true;
        }

        /// <summary>
        /// A page table needs ID, Type and Value columns, plus at least one row whose Type is
        /// "Class".
        /// </summary>
        private bool isPageTable(CTurboDataTable a_table)
        {
            if (!a_table.containsColumn("ID")) return false;
            if (!a_table.containsColumn("Type")) return false;
            if (!a_table.containsColumn("Value")) return false;

            if (a_table.findRowIndex("Type", "Class") < 0) return false;

            return true;
        }
        #endregion

        #region Window-Layouting

        /// <summary>
        /// Compares the current window count with the count from the previous tick. If it grew, the
        /// last entry in Application.Current.Windows is handled when it is visible. If it is
        /// unchanged, that entry is handled only when it is visible, is not the main window, and
        /// was not handled before. If it shrank, this window is queued to move back into the
        /// screen. Every move is queued on the invoker, with forcing turned on.
        /// </summary>
        private void enumTopLevelWindows(object sender, EventArgs args)
        {


            if (System.Windows.Application.Current.Windows.Count > m_nLastCount)
            {
                m_nLastCount = System.Windows.Application.Current.Windows.Count;

                Window win = System.Windows.Application.Current.Windows[System.Windows.Application.Current.Windows.Count - 1];
                if (win.IsVisible)
                {
                    m_lastLastWindow = win;
                    Rect rect = new Rect(win.Left, win.Top, win.RenderSize.Width, win.RenderSize.Height);
                    m_invoker.beginInvoke(new moveOutOfRectDelegate(this.moveOutOfRect), rect, true);
                }
            }
            else
                if (System.Windows.Application.Current.Windows.Count == this.m_nLastCount)
                {
                    Window win = System.Windows.Application.Current.Windows[Application.Current.Windows.Count - 1];

                    if (win.IsVisible && win != Application.Current.MainWindow && win != m_lastLastWindow)
                    {
                        m_lastLastWindow = win;
                        Rect rect = new Rect(win.Left, win.Top, win.RenderSize.Width, win.RenderSize.Height);
                        m_invoker.beginInvoke(new moveOutOfRectDelegate(this.moveOutOfRect), rect, true);
                    }
                }
                else
                {
                    m_invoker.beginInvoke(new PureBaseTools.MethodInvoker(this.moveIntoScreen));
                }
            // Stored on every tick, so a window that opened while invisible is not treated as new
            // again on later ticks.
            this.m_nLastCount = System.Windows.Application.Current.Windows.Count;
        }

        /// <summary>
        /// Computes the shift needed to bring this window inside the client rectangle. When the
        /// window is wider than that rectangle, the right-edge check runs last and wins. For
        /// example, with a right edge of 1920, Left 1800 and a width of 300, moveX is -180 and Left
        /// becomes 1620.
        /// </summary>
        private void moveIntoScreen()
        {
            Rect screenRect = CScreenSizeHelper.getClientRect(this);

            double moveX = 0;
            double moveY = 0;
            if (this.Left < screenRect.Left)
            {
                moveX = screenRect.Left - this.Left;
            }
            if (this.Left + this.ActualWidth > screenRect.Right)
            {
                moveX = screenRect.Right - (this.Left + this.ActualWidth);
            }
            if (this.Top < screenRect.Top)
            {
                moveY = screenRect.Top - this.Top;
            }
            if (this.Top + this.ActualHeight > screenRect.Bottom)
            {
                moveY = screenRect.Bottom - (this.Top + this.ActualHeight);
            }
            if (moveX != 0 || moveY != 0)
            {
                moveDialogTo(new Point(this.Left + moveX, this.Top + moveY));
            }
        }

        /// <summary>
        /// Animates Left and Top separately over one second at 30 frames per second. The horizontal
        /// animation uses acceleration 0.1 and deceleration 0.5, while the vertical one uses 0.5
        /// for both.
        /// </summary>
        private void moveDialogTo(Point a_location)
        {

            DoubleAnimation daX = new DoubleAnimation(a_location.X, new Duration(new TimeSpan(0, 0, 1)));
            daX.SetValue(Timeline.DesiredFrameRateProperty, 30);
            daX.AccelerationRatio = 0.1;
            daX.DecelerationRatio = 0.5;
            daX.From = this.Left;
            daX.Completed += new EventHandler(daX_Completed);

            DoubleAnimation daY = new DoubleAnimation(a_location.Y, new Duration(new TimeSpan(0, 0, 1)));
            daY.SetValue(Timeline.DesiredFrameRateProperty, 30);
            daY.AccelerationRatio = 0.5;
            daY.DecelerationRatio = 0.5;
            daY.From = this.Top;
            daY.Completed += new EventHandler(daY_Completed);

            this.BeginAnimation(Window.LeftProperty, daX);
            this.BeginAnimation(Window.TopProperty, daY);
        }

        /// <summary>
        /// Reading Top during the animation returns the animated value, and writing it back stores
        /// that value as the local value. Removing the animation then leaves the window where it
        /// is. Without the assignment, Top would snap back to its pre-animation value.
        /// daX_Completed does the same for Left.
        /// </summary>
        void daY_Completed(object sender, EventArgs e)
        {
            this.Top = this.Top;
            this.BeginAnimation(Window.TopProperty, null);
        }

        void daX_Completed(object sender, EventArgs e)
        {
            this.Left = this.Left;
            this.BeginAnimation(Window.LeftProperty, null);
        }

        #region moveOutOfRect

        private enum TMoveDirection
        { moveRight, moveLeft, moveUp, moveDown };
        internal enum TMoveRectResult
        {
            Ok, StillOverlapping, ForcedOutOfScreen
        };

        /// <summary>
        /// Orders distances from smallest to largest, so the shortest escape is tried first.
        /// </summary>
        private class KVPComparison :
            Comparer<KeyValuePair<double, TMoveDirection>>
        {
            public override int Compare(KeyValuePair<double, TMoveDirection> x,
              KeyValuePair<double, TMoveDirection> y)
            {
                return x.Key.CompareTo(y.Key);
            }
        }
        /// <summary>
        /// Matches moveOutOfRect so that the call can be queued on the invoker with a boxed Rect
        /// and a flag.
        /// </summary>
        private delegate TMoveRectResult moveOutOfRectDelegate(object o, bool b);


        /// <summary>
        /// Enlarges the foreign rectangle by the zoomed margin and, if it overlaps this window,
        /// tries each of the four moves that would just clear it, shortest first. For example, with
        /// this window at (250,120,300,200) and the enlarged rectangle at (80,80,240,190), the
        /// distances are right 70, left 470, up 240 and down 150. Moving right by 70 is therefore
        /// tried first.
        /// </summary>
        internal TMoveRectResult moveOutOfRect(object a_rect, bool a_bForceOutOfScreen = false)
        {
            if (a_rect == null) return TMoveRectResult.Ok;

            Rect rect = (Rect)a_rect;
            rect.Width += RECT_EXTEND * CZoomFactor.globalZoomFactor.zoomFactor;
            rect.Height += RECT_EXTEND * CZoomFactor.globalZoomFactor.zoomFactor;
            rect.X -= RECT_EXTEND * CZoomFactor.globalZoomFactor.zoomFactor / 2;
            rect.Y -= RECT_EXTEND * CZoomFactor.globalZoomFactor.zoomFactor / 2;
            Rect currentRect = new Rect(new Point(this.Left, this.Top), this.RenderSize);

            // Without an overlap nothing moves, and the result is Ok.
            if (!rect.IntersectsWith(currentRect))
            {

                return TMoveRectResult.Ok;

            }
            List<KeyValuePair<double, TMoveDirection>> distanceList = new List<KeyValuePair<double, TMoveDirection>>()
                {
                    new KeyValuePair<double, TMoveDirection>(
                        rect.Right - currentRect.Left, TMoveDirection.moveRight),
                    new KeyValuePair<double, TMoveDirection>(
                        currentRect.Right - rect.Left, TMoveDirection.moveLeft),
                    new KeyValuePair<double, TMoveDirection>(
                        currentRect.Bottom - rect.Top, TMoveDirection.moveUp),
                    new KeyValuePair<double, TMoveDirection>(
                        rect.Bottom - currentRect.Top, TMoveDirection.moveDown)
                };

            // Taken from the client area of this window's screen, the same one moveIntoScreen
            // uses.
            distanceList.Sort(new KVPComparison());
            Rect screenRect = CScreenSizeHelper.getClientRect(this);

            foreach (KeyValuePair<double, TMoveDirection> dist in distanceList)
            {
                // The first direction that keeps this window inside the screen is taken, and the
                // method returns right away.
                if (isMovePossibleWithoutClipping(dist.Value, dist.Key, screenRect))
                {
                    // move
                    switch (dist.Value)
                    {
                        case TMoveDirection.moveRight:
                            moveDialogTo(new Point(this.Left + dist.Key, this.Top));
                            return TMoveRectResult.Ok;
                        case TMoveDirection.moveLeft:
                            moveDialogTo(new Point(this.Left - dist.Key, this.Top));
                            return TMoveRectResult.Ok;
                        case TMoveDirection.moveUp:
                            moveDialogTo(new Point(this.Left, this.Top - dist.Key));
                            return TMoveRectResult.Ok;
                        case TMoveDirection.moveDown:
                            moveDialogTo(new Point(this.Left, this.Top + dist.Key));
                            return TMoveRectResult.Ok;
                    }
                    throw new Exception();
                }
            }
            // When no direction fits, forcing places the top edge at the enlarged rectangle's
            // bottom, whether or not that is off screen. Otherwise the window is pushed to the
            // screen's right edge only if its new Left would lie to the right of rect.Left.
            // StillOverlapping is returned in both of those cases.
            if (a_bForceOutOfScreen)
            {
                moveDialogTo(new Point(this.Left, rect.Bottom));
                return TMoveRectResult.ForcedOutOfScreen;
            }
            else
            {
                double fMove = screenRect.Right - (this.Left + this.ActualWidth);

                if ((this.Left + fMove - rect.Left) > 0)
                    moveDialogTo(new Point(this.Left + fMove, this.Top));
                return TMoveRectResult.StillOverlapping;
            }

        }

        /// <summary>
        /// The comparisons are strict, so a move that would end exactly on a screen edge counts as
        /// clipping.
        /// </summary>
        private bool isMovePossibleWithoutClipping(TMoveDirection a_MoveDirection, double a_fValue, Rect a_screenRect)
        {
            Rect currentRect = new Rect(new Point(this.Left, this.Top), this.RenderSize);

            switch (a_MoveDirection)
            {
                case TMoveDirection.moveRight:
                    return currentRect.Right + a_fValue < a_screenRect.Right;

                case TMoveDirection.moveLeft:
                    return currentRect.Left - a_fValue > a_screenRect.Left;

                case TMoveDirection.moveUp:
                    return currentRect.Top - a_fValue > a_screenRect.Top;

                case TMoveDirection.moveDown:
                    return currentRect.Bottom + a_fValue < a_screenRect.Bottom;
                default:
                    throw new Exception();
            }
        }


        #endregion
        #endregion

        #region error Handling

        /// <summary>
        /// Queued through the invoker. It reports the localized version-change texts as an exit
        /// error, which closes this window.
        /// </summary>
        void m_applicationRemoteControl_versionChangedEvent(object sender, EventArgs e)
        {
            PureBaseTools.MethodInvoker methodInvoker = new PureBaseTools.MethodInvoker(
                () =>
                {
                    reportError(valueResolver.parseText("$$$strVersionChangedError", true),
                        valueResolver.parseText("$$$strVersionChangedErrorDesc", true), true);
                }
                );
            m_invoker.beginInvoke(methodInvoker);

        }

        /// <summary>
        /// Queued through the invoker. A wrong parameter mode fetches the adapter's error text,
        /// splits it into title and description, disposes the adapter and reports an exit error.
        /// Both COM port problems just close the window. Any other value throws inside the queued
        /// delegate.
        /// </summary>
        void m_applicationRemoteControl_onlineModeProblemEvent(object sender, COnlineProblemEventArgs e)
        {
            PureBaseTools.MethodInvoker methodInvoker = new PureBaseTools.MethodInvoker(
                () =>
                {
                    switch (e.onlineModeProblem)
                    {
                        case COnlineProblemEventArgs.OnlineModeProblemType.wrongParameterMode:
                            string strText;
                            string strTextDesc;
                            IEasyCommunicationAdapter easyCommunicationAdapter = database.getAdditionalValue("EasyCommunicationAdapter") as IEasyCommunicationAdapter;

                            splitMessageBoxText(easyCommunicationAdapter.getParameterErrorEnumText(RWParameterErrorEnum.numberOfRWParameterErrorEnum), out strText, out strTextDesc);
                            easyCommunicationAdapter.Dispose();

                            reportError(strText, strTextDesc, true);
                            break;
                        case COnlineProblemEventArgs.OnlineModeProblemType.comPortError:
                            this.Close();
                            break;
                        case COnlineProblemEventArgs.OnlineModeProblemType.comPortLocked:
                            this.Close();
                            break;
                        default:
                            throw new Exception("Unknown onlineModeProblem!");

                    }
                });
            m_invoker.beginInvoke(methodInvoker);
        }

        /// <summary>
        /// Splits the text at its first '\r', but only when that character is neither the first nor
        /// the last one. For example, "Error\r\nDetails" gives "Error" and "\nDetails", with the
        /// description keeping the newline. Otherwise the whole text becomes the title and the
        /// description is empty.
        /// </summary>
        private static void splitMessageBoxText(string a_strText, out string a_strOutText, out string a_strOutDesc)
        {
            int idx = a_strText.IndexOf('\r');
            if (idx > 0 && idx < a_strText.Length - 1)
            {
                a_strOutText = a_strText.Substring(0, idx).Replace("\r", "").Replace("\n", "");
                a_strOutDesc = a_strText.Substring(idx + 1);
            }
            else
            {
                a_strOutText = a_strText;
                a_strOutDesc = "";
            }
        }

        /// <summary>
        /// Queued, so the window closes on its dispatcher rather than inside the raising call.
        /// </summary>
        void m_applicationRemoteControl_fatalCommunicationErrorEvent(object sender, EventArgs e)
        {
            PureBaseTools.MethodInvoker methodInvoker = new PureBaseTools.MethodInvoker(
                ()=>
                {
                    this.Close();
                }
                );
            m_invoker.beginInvoke(methodInvoker);
        }

        /// <summary>
        /// The message box provider comes from the database's additional values. For an exit error,
        /// the window is closed first and its title is captured beforehand. The error box is then
        /// shown through an invoker bound to the Application, not to this window. A warning lowers
        /// Topmost only for the duration of the Show call and restores it afterwards.
        /// </summary>
        internal void reportError(string a_strErrorText, string a_strErrorTextDesc, bool a_bExitError)
        {
            IMessageBoxProvider msgProvider = this.database.getAdditionalValue("MessageBoxProvider") as IMessageBoxProvider;

            if (a_bExitError)
            {
                this.Close();
                CWPFInvokeWrapper invoker = new CWPFInvokeWrapper(Application.Current);
                string title = this.Title;
                PureBaseTools.MethodInvoker methodInvoker = new PureBaseTools.MethodInvoker(
                    () =>
                    {
                        msgProvider.Show(
                            valueResolver.parseText(a_strErrorText, true),
                            valueResolver.parseText(a_strErrorTextDesc, true),
                            title, ProviderMessageBoxButtons.bOK, ProviderMessageBoxIcon.iError, ProviderMessageBoxDefaultButton.dBbtn1);
                    }
                );
                invoker.invoke(methodInvoker);
            }
            else
            {
                this.Topmost = false;

                msgProvider.Show(
                       valueResolver.parseText(a_strErrorText, true),
                       valueResolver.parseText(a_strErrorTextDesc, true),
                       this.Title, ProviderMessageBoxButtons.bOK, ProviderMessageBoxIcon.iWarning, ProviderMessageBoxDefaultButton.dBbtn1);
                this.Topmost = true;
            }
        }
        #endregion

        #region movement

        internal void moveNext()
        {
            this.m_ctrlWizard.moveNext();
        }

        /// <summary>
        /// Returns the page most recently left by a forward move, or null before any forward move.
        /// </summary>
        internal CWizardBasePage getLastWindow()
        {
            if (this.m_pageStack.Count == 0)
                return null;
            return m_pageStack.Peek();
        }

        /// <summary>
        /// Each backward move pops the entry pushed by the matching forward move. The stack must
        /// not be empty here.
        /// </summary>
        private void m_ctrlWizard_previewMovePrevEvent(object sender, EventArgs e)
        {
            this.m_pageStack.Pop();
        }

        private void m_ctrlWizard_previewMoveNextEvent(object sender, EventArgs e)
        {
            this.m_pageStack.Push(this.m_ctrlWizard.currentPage);
        }

        private void m_ctrlWizard_finishedEvent(object sender, EventArgs e)
        {
            this.Close();
        }

        private void m_ctrlWizard_cancelEvent(object sender, EventArgs e)
        {
            this.Close();
        }

        #endregion
        #region parameter and treeNode resolving

        /// <summary>
        /// Drops the link's first character, splits the rest at its first '.' into item and column,
        /// and resolves the item through the links table. A leading 'T' selects a tree node. For
        /// example, "&amp;T12.help" gives item "T12" and column "help", and then tree node 12,
        /// whose treeItemParameter is returned. A dot in first position is not treated as a
        /// separator.
        /// </summary>
        internal IBaseParameter getIBaseParameterFromLink(string a_strLink, out string a_strColumn, out IBaseTreeNode a_TreeNode)
        {
            a_TreeNode = null;
            string strLink = a_strLink;

            if (strLink.Length < 2)
            {
                throw new ArgumentException("Invalid Link: " + a_strLink);
            }
            strLink = strLink.Substring(1);

            string strItemID = "";
            a_strColumn = "";
            int nIdx = strLink.IndexOf(".");
            if (nIdx > 0)
            {
                strItemID = strLink.Substring(0, nIdx);
                a_strColumn = strLink.Substring(nIdx + 1);
            }
            else
                strItemID = strLink;

            strItemID = resolveLink(strItemID);

            bool bIsNode = false;

            if (strItemID.StartsWith("T"))
            {
                bIsNode = true;
                strItemID = strItemID.Substring(1);
            }


            // The resolved item must be numeric; otherwise int.Parse throws a FormatException.
            int nID = int.Parse(strItemID);
            IBaseParameter param;
            if (bIsNode)
            {
                if (!database.currentTreeTable.nodeDictionary.ContainsKey(nID))
                {
                    throw new ArgumentException("Can not find TreeNode ID=" + nID + " in current _TREE Table.");
                }
                a_TreeNode = database.currentTreeTable.nodeDictionary[nID];
                param = a_TreeNode.treeItemParameter;
            }
            else
            {
                if (!database.currentParameterTable.parameters.ContainsKey(nID))
                {
                    throw new ArgumentException("Can not find Parameter ID=" + nID + " in current _PARAMETER Table.");
                }
                param = database.currentParameterTable.parameters[nID];
            }
            return param;
        }
        #endregion
        #region ILinkResolver Members

        /// <summary>
        /// Names that start with "&amp;%" and end with "%" are system variables, and unknown ones
        /// come back unchanged. Other names starting with "&amp;" are parameter or tree-node links
        /// whose value is converted to a number where possible. All remaining names are looked up
        /// as choice tables. A "help" column is answered from treeNode, which is set only for 'T'
        /// links.
        /// </summary>
        public object getCurrentValueAsObject(string a_strVarName, object a_lastPropertyValue)
        {
            if (a_strVarName.StartsWith("&"))
            {
                if (a_strVarName.StartsWith("&%") && a_strVarName.EndsWith("%"))
                {
                    switch (a_strVarName)
                    {
                        case "&%UserLevel%":
                            return database.userLevel;
                        case "&%UserLevelName%":
                            // ids and names are searched as parallel arrays. A user level not
                            // found in ids throws.
                            for (int i = 0; i < database.currentLevelTable.ids.Length; i++)
                            {
                                if (database.currentLevelTable.ids[i] == database.userLevel)
                                {
                                    return database.currentLevelTable.names[i];
                                }
                            }
                            throw new Exception("Unknown UserLevel!");
                        case "&%Version%":
                            return database.versionTable.currentVersionNr;
                        case "&%VersionName%":
                            return database.versionTable.currentVersionName;
                        case "&%LastPropertyValue%":
                            return a_lastPropertyValue;
                        case "&%OnlineMode%":
                            return m_applicationRemoteControl.isOnlineMode;
                        default:
                            return a_strVarName;
                    }


                }
                else
                {
                    string strColumn;
                    IBaseTreeNode treeNode;
                    IBaseParameter param = getIBaseParameterFromLink(a_strVarName, out strColumn, out treeNode);
                    if (strColumn == "help")
                    {
                        return treeNode.help;
                    }
                    string strValue = param.getValue(strColumn);
                    return convertStringToObject(strValue);
                }
            }
            else
            {
                return getChoiceTable(a_strVarName).currentValue;
            }
        }

        /// <summary>
        /// Null becomes an empty string. Commas are turned into dots before an invariant-culture
        /// parse, so "3,5" yields 3.5. A value like "1,234.5" becomes "1.234.5", fails to parse and
        /// is returned as the original string.
        /// </summary>
        private object convertStringToObject(string a_strValue)
        {
            if (a_strValue == null)
                return string.Empty;
            double fVal;

            if (double.TryParse(a_strValue.Replace(",", "."), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out fVal))
                return fVal;
            else
                return a_strValue;
        }

        #endregion
    }

}
