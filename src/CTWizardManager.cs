/*
 * Owns one wizard's settings and its window, which runs on a dedicated STA background thread.
 * setDatabase must come before setFile. setFile loads the XML description, localized texts, icon,
 * toolbar name and order, registers an optional remote command and starts the thread. The thread
 * waits for showWizard, builds and shows the window, then blocks in a nested dispatcher frame
 * until the window closes, raises closeEvent and waits again. Shared flags stop the show and close
 * events from looping back through the toggle controls that listen to them.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.ComponentModel;
using System.Threading;

using IXRIRIO.PureBaseTools;
using IXRIRIO.CoreObjects;
using IXRIRIO.TurboDataSet;
using IXRIRIO.TWizard.DataModel;
using IXRIRIO.CommonWPFControls;
using System.Windows.Media;
using IXRIRIO.BaseResourceManager;
using IXRIRIO.TWizard.Editor;
using IXRIRIO.TV4Interfaces;
using System.Windows.Threading;

namespace IXRIRIO.TWizard
{
  public class CTWizardManager : 
    INotifyPropertyChanged
  {
    private IBaseDatabase m_database;
    private CWPFLanguageResourceManager m_rm;
    private bool m_bInShow;
    private string m_strToolBarTitle;
    private string m_strTitle;
    private string m_strToolbarToolTip;
    private bool m_bEditor;
    private CTWizardWindow m_wizardDlg;
    private CTWizardEditorDlg m_editorDlg;
    private Thread m_thread;
    private bool m_bInClosed;
    private bool m_bInUncheck;
    private string m_strXMLFile;
    private CWPFInvokeWrapper m_invokeObject;
    private IApplicationRemoteControl m_applicationRemoveControl;
    private AutoResetEvent m_showEvent = new AutoResetEvent(false);
    private bool m_bShowing;
    private DispatcherFrame m_dispatcherFrame;

    public string toolBarName { get; private set; }

    public int order { get; private set; }

    /// <summary>
    /// A raw value starting with "$" is a resource key, so "$Foo" is looked up as "Foo" in the
    /// wizard's resource manager. Any other value is returned as written.
    /// </summary>
    public string toolBarTitle
    {
      get 
      {
        if(m_strToolBarTitle.StartsWith("$"))
          return m_rm.getString(m_strToolBarTitle.Substring(1));

        return m_strToolBarTitle;
      }
    }

    public string toolBarToolTip
    {
      get
      {
        if(m_strToolbarToolTip.StartsWith("$"))
          return m_rm.getString(m_strToolbarToolTip.Substring(1));

        return m_strToolbarToolTip;
      }
    }
    
    public string title
    {
      get
      {
        if(m_strTitle.StartsWith("$"))
          return m_rm.getString(m_strTitle.Substring(1));

        return m_strTitle;
      }
    }

    public ImageSource toolBarImageSource { get; private set; }

    internal void enableEditor(bool a_bEnable)
    {
      m_bEditor = a_bEnable;
    }

    public event EventHandler showEvent;
    public event EventHandler closeEvent;
    public event EventHandler languageChangedEvent; 

    /// <summary>
    /// This dictionary is static, so every manager in the process shares it. It maps each toolbar
    /// name to the lowest order loaded for that name.
    /// </summary>
    private static Dictionary<string, int> m_ToolBarNamesDict = new Dictionary<string, int>();

    internal void setDatabase(IBaseDatabase a_database)
    {
      m_database = a_database;
      m_database.languageChangedEvent += new EventHandler(m_database_languageChangedEvent);
      m_applicationRemoveControl =
        (IApplicationRemoteControl)m_database.getAdditionalValue("ApplicationRemoteControl");
    }

    void m_database_languageChangedEvent(object sender, EventArgs e)
    {
      updateLanguage();
    }

    private void updateLanguage()
    {
      m_rm.setLanguage(m_database.language);
      // languageChangedEvent is raised inside this check, so it fires only while PropertyChanged
      // has a subscriber, such as the bindings set up by the menu entry and toolbar button.
      if(PropertyChanged != null)
      {
        PropertyChanged(this, new PropertyChangedEventArgs("toolBarTitle"));
        PropertyChanged(this, new PropertyChangedEventArgs("title"));
        PropertyChanged(this, new PropertyChangedEventArgs("toolBarToolTip"));
        if(languageChangedEvent != null)
          languageChangedEvent(this, EventArgs.Empty);
      }
    }

    internal bool newToolBar
    {
      get
      {
        // Orders 5 and 2 sharing one name store 2, so only the order-2 wizard reports a new
        // toolbar. The name must already have been added by setFile.
        return (m_ToolBarNamesDict[toolBarName] == order);
      }
    }

    internal void setFile(string a_strXMLFile, string a_strFamily)
    {
      CTurboDataSet ds = new CTurboDataSet();
      ds.readXml(a_strXMLFile);
      m_strXMLFile = a_strXMLFile;
      CTWizardDataModel dataModel = new CTWizardDataModel();
      dataModel.loadFromDataset(ds, a_strFamily);
      CMainTable maintabel = dataModel.mainTable;
      m_rm = dataModel.rm;
      m_strToolBarTitle = maintabel.toolBarTitle.rawValue;
      m_strTitle = maintabel.title.rawValue;
      this.toolBarName = maintabel.toolBarName;
      // The order text has to be an integer; int.Parse throws otherwise.
      this.order = int.Parse(maintabel.order);
      string iconName = maintabel.toolBarIcon;
      string strPath = System.IO.Path.GetDirectoryName(a_strXMLFile);
      toolBarImageSource = CIconManager.getImage(iconName, strPath);
      m_strToolbarToolTip = maintabel.toolTip.rawValue;

      // The remote command "TWizard." plus the name opens the wizard; it needs the remote control
      // object fetched in setDatabase.
      if(!string.IsNullOrEmpty(maintabel.commandName))
      {
        m_applicationRemoveControl.registerCommand(
          "TWizard." + maintabel.commandName,
          new MethodInvoker(showWizard));
      }

      // A repeated name keeps the smaller order, so newToolBar can change until every wizard
      // sharing the name has been loaded.
      if(!m_ToolBarNamesDict.ContainsKey(toolBarName))
        m_ToolBarNamesDict.Add(toolBarName, order);
      else
      {
        if(m_ToolBarNamesDict[toolBarName] > order)
          m_ToolBarNamesDict[toolBarName] = order;
      }

      // Sets the resource manager to the database language before the texts are first read.
      updateLanguage();

      m_thread = new Thread(dispatchThread);
      // WPF windows need an STA thread; as a background thread, it does not keep the process
      // alive.
      m_thread.TrySetApartmentState(ApartmentState.STA);

      m_thread.Name = "TWizardThread";
      m_thread.IsBackground = true;
      m_thread.Start();
    }

    private void wizardClosed()
    {
      // When closeWizard is already closing the window, it has raised closeEvent itself, so this
      // second notification is skipped.
      if(m_bInUncheck)
        return;
      // While this is set, a closeWizard delegate that runs only clears m_bShowing and does not
      // close the window again.
      m_bInClosed = true;
      if(closeEvent != null)
        closeEvent(this, EventArgs.Empty);
      m_bInClosed = false;
    }

    public event PropertyChangedEventHandler PropertyChanged;

    private void dispatchThread()
    {
      string moduleFullKey = (string)m_database.getAdditionalValue("ModuleFullKey");
      string family = moduleFullKey.Substring(0, moduleFullKey.IndexOf("\\"));
      m_invokeObject = null;
      while(true)
      {
        try
        {
          // Waits in 50 ms steps and pumps the previous window's wrapper in between, so queued
          // delegates still run while no window is open.
          while(m_showEvent.WaitOne(50) == false)
          {
            if(m_invokeObject != null)
              m_invokeObject.pumpInvokes();
          }
          m_wizardDlg = new CTWizardWindow();

          // closeWizard queues its work on this wrapper, so it needs a window to have been shown
          // at least once.
          m_invokeObject = new CWPFInvokeWrapper(m_wizardDlg);
          
          if(m_strTitle.StartsWith("$"))
            m_wizardDlg.Title = m_rm.getString(m_strTitle.Substring(1));
          else
            m_wizardDlg.Title = m_strTitle;

          m_wizardDlg.setDatabase(m_database, m_strXMLFile);
          
          if(m_bEditor)
          {
            m_editorDlg = new CTWizardEditorDlg();
            m_editorDlg.Show();
            m_editorDlg.setTWizard(m_wizardDlg, family);
          }
          m_wizardDlg.Show();
          // The Closed handler ends the dispatcher frame pushed below.
          m_wizardDlg.Closed += new EventHandler(m_wizardDlg_Closed);
          
          m_dispatcherFrame = new DispatcherFrame();
          // PushFrame runs this thread's message loop until m_wizardDlg_Closed clears Continue;
          // then the finally block notifies listeners and the outer loop waits for the next show.
          Dispatcher.PushFrame(m_dispatcherFrame);
        }
        catch(Exception ex)
        {
          // Errors are shown on the application's main dispatcher, and the loop keeps going so
          // that a later show can still open a window.
          Application.Current.Dispatcher.BeginInvoke((MethodInvoker)delegate()
          {
            CHandledExceptionDlg.show(ex);
          });
        }
        finally
        {
          wizardClosed();
        }
      }
    }

    void m_wizardDlg_Closed(object sender, EventArgs e)
    {
      if(m_bEditor)
      {
        m_editorDlg.allowClose = true;
        m_editorDlg.Close();
      }
      // Ending the frame returns control to dispatchThread's loop.
      m_dispatcherFrame.Continue = false;
    }

    internal void closeWizard()
    {
      // The window belongs to the wizard thread, so this body is queued to run there.
      MethodInvoker invoker = delegate()
      {
        m_bShowing = false;
        if(m_bInClosed)
          return;
        // wizardClosed returns at once while this flag is set, so closeEvent is not raised twice.
        m_bInUncheck = true;
        if(closeEvent != null)
          closeEvent(this, EventArgs.Empty);
        m_wizardDlg.Close();
        m_bInUncheck = false;
      };
      m_invokeObject.beginInvoke(invoker);
    }

    internal void showWizard()
    {
      // m_bInShow blocks the nested call from the listeners' Checked handlers, and m_bShowing
      // ignores requests while the window is open.
      if(m_bInShow)
        return;
      if(m_bShowing)
          return;
      m_bInShow = true;
      m_bShowing = true;
      if(showEvent != null)
        showEvent(this, EventArgs.Empty);
      // Wakes the wizard thread. Because the event is auto-reset, one Set lets the thread open one
      // fresh window.
      m_showEvent.Set();
      m_bInShow = false;
    }
  }
}
