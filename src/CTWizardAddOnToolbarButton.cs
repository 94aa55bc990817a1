/*
 * Supplies a toggle button for the host toolbar that tracks the wizard's open state in the same
 * way as the menu entry. Toggling the button calls showWizard or closeWizard, and the manager's
 * show and close events set the button back. Name, title and order are taken from the manager.
 * When the manager reports a new language, the button re-announces toolBarTitle so the host can
 * pick up the translated text. init must run before any property that reads the manager.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.ComponentModel;

using IXRIRIO.TV4Interfaces;
using IXRIRIO.CommonWPFControls;
using IXRIRIO.PureBaseTools;

namespace IXRIRIO.TWizard
{
  public class CTWizardAddOnToolbarButton :
    IAddOnToolBarItem,
    INotifyPropertyChanged
  {
    private CTWizardManager m_manager;
    private ToggleButton m_ctrlToggleButton;

    internal void init(CTWizardManager a_manager)
    {
      m_manager = a_manager;
      m_ctrlToggleButton = new ToggleButton();
      Image image = new Image() { Height = 24, Source = m_manager.toolBarImageSource };
      m_ctrlToggleButton.Content = image;
      m_ctrlToggleButton.Name = "m_ctrl" + Guid.NewGuid().ToString("N");
      m_ctrlToggleButton.Checked += new RoutedEventHandler(m_ctrlToggleButton_Checked);
      m_ctrlToggleButton.Unchecked += new RoutedEventHandler(m_ctrlToggleButton_Unchecked);
      Binding bindToolTip = new Binding()
      {
        Source = m_manager,
        Path = new PropertyPath("toolBarToolTip")
      };
      m_ctrlToggleButton.SetBinding(ToggleButton.ToolTipProperty, bindToolTip);
      m_manager.closeEvent += new EventHandler(m_manager_closeEvent);
      m_manager.showEvent += new EventHandler(m_manager_showEvent);
      m_manager.languageChangedEvent += new EventHandler(m_manager_languageChangedEvent);
    }

    void m_manager_languageChangedEvent(object sender, EventArgs e)
    {
      // Only toolBarTitle is announced here; the tooltip follows the language through its own
      // binding to the manager.
      if(PropertyChanged != null)
        PropertyChanged(this, new PropertyChangedEventArgs("toolBarTitle"));
    }

    void m_manager_showEvent(object sender, EventArgs e)
    {
      // The resulting Checked event calls showWizard again, and the manager's m_bInShow flag stops
      // that nested call.
      m_ctrlToggleButton.IsChecked = true;
    }

    void m_manager_closeEvent(object sender, EventArgs e)
    {
      // closeEvent comes from the wizard thread, so the uncheck is queued through a wrapper on the
      // button rather than set directly.
      CWPFInvokeWrapper ii = new CWPFInvokeWrapper(m_ctrlToggleButton);
      ii.beginInvoke((MethodInvoker)delegate()
        {
          m_ctrlToggleButton.IsChecked = false;
        });
    }

    public string toolBarName
    {
      get
      {
        return m_manager.toolBarName;
      }
    }

    public string toolBarTitle
    {
      get
      {
        return m_manager.toolBarTitle;
      }
    }

    public string nextName
    {
      get 
      {
        return null;
      }
    }

    public int nextOffset
    {
      get 
      {
        return 0;
      }
    }

    public int order
    {
      get
      {
        // Unlike the menu items, the order is not doubled here; for example, manager order 3 gives
        // 1004.
        return m_manager.order + 1001;
      }
    }

    public FrameworkElement toolBarItem
    {
      get
      {
        return m_ctrlToggleButton;
      }
    }

    public event PropertyChangedEventHandler PropertyChanged;

    private void m_ctrlToggleButton_Unchecked(object sender, RoutedEventArgs e)
    {
      m_manager.closeWizard();
    }

    private void m_ctrlToggleButton_Checked(object sender, RoutedEventArgs e)
    {
      m_manager.showWizard();
    }
  }
}
