/*
 * Supplies a checkable menu item under the device menu that mirrors whether the wizard is open.
 * Checking or unchecking it asks the manager to show or close the wizard. In the other direction,
 * the manager's show and close events set the check mark, which keeps this entry and the toolbar
 * button in step. Header and tooltip are bound to the manager's localized properties, so they
 * follow language changes.
 */
using System;
using System.Windows.Controls;

using IXRIRIO.TV4Interfaces;
using System.Windows.Data;
using System.Windows;
using IXRIRIO.CommonWPFControls;
using IXRIRIO.PureBaseTools;

namespace IXRIRIO.TWizard
{
  public class CTWizardAddOnMenuEntry : 
    IAddOnMenuItem
  {
    private MenuItem m_menuItem;
    private CTWizardManager m_manager;

    internal void init(CTWizardManager a_manager)
    {
      m_manager = a_manager;
      m_menuItem = new MenuItem();
      Image image = new Image() { Height = 16, Source = m_manager.toolBarImageSource };
      m_menuItem.Icon = image;
      // A GUID formatted without hyphens gives each instance a distinct control name, so several
      // wizard add-ons do not clash.
      m_menuItem.Name = "m_ctrl" + Guid.NewGuid().ToString("N");
      m_menuItem.IsCheckable = true;
      m_menuItem.Checked += new RoutedEventHandler(m_ctrlMenuItem_Checked);
      m_menuItem.Unchecked += new RoutedEventHandler(m_ctrlMenuItem_Unchecked);
      Binding bindToolTip = new Binding()
      {
        Source = m_manager,
        Path = new PropertyPath("toolBarToolTip")
      };
      m_menuItem.SetBinding(MenuItem.ToolTipProperty, bindToolTip);
      Binding bindTitle = new Binding()
      {
        Source = m_manager,
        Path = new PropertyPath("title")
      };
      m_menuItem.SetBinding(MenuItem.HeaderProperty, bindTitle);
      m_manager.closeEvent += new EventHandler(m_manager_closeEvent);
      m_manager.showEvent += new EventHandler(m_manager_showEvent);
      // Doubling the manager order and adding 1001 places the entry right after its separator,
      // which uses +1000. For example, order 3 gives 1006 for the separator and 1007 for the
      // entry.
      order = m_manager.order * 2 + 1001;
    }

    public string parentMenuItemName
    {
      get
      {
        return "m_ctrlDeviceMenuItem";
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
      get;
      internal set;
    }

    public FrameworkElement menuItem
    {
      get
      {
        return m_menuItem;
      }
    }

    void m_ctrlMenuItem_Unchecked(object sender, RoutedEventArgs e)
    {
      m_manager.closeWizard();
    }

    void m_ctrlMenuItem_Checked(object sender, RoutedEventArgs e)
    {
      m_manager.showWizard();
    }

    void m_manager_showEvent(object sender, EventArgs e)
    {
      // Setting IsChecked raises Checked, which calls showWizard again; the manager's m_bInShow
      // flag makes that nested call return at once.
      m_menuItem.IsChecked = true;
    }

    void m_manager_closeEvent(object sender, EventArgs e)
    {
      // closeEvent is raised on the wizard's own thread, so the uncheck is queued through a
      // wrapper built on the menu item instead of being set directly.
      CWPFInvokeWrapper ii = new CWPFInvokeWrapper(m_menuItem);
      ii.beginInvoke((MethodInvoker)delegate()
        {
          m_menuItem.IsChecked = false;
        });
    }
  }
}
