/*
 * Adds a uniquely named separator to the device menu, ordered just before the wizard's menu entry.
 * CTWizardAddOn lists it only for the manager that starts a toolbar group.
 */
using System;
using System.Windows.Controls;

using IXRIRIO.TV4Interfaces;
using System.Windows;
using IXRIRIO.CommonWPFControls;
using IXRIRIO.PureBaseTools;

namespace IXRIRIO.TWizard
{
  public class CTWizardAddOnMenuSeparator : 
    IAddOnMenuItem
  {
    private Separator m_ctrlSeparator = new Separator() { Name = "m_ctrl" + Guid.NewGuid().ToString("N") };

    internal void init(CTWizardManager a_manager)
    {
      // 2n+1000 sits one below the menu entry's 2n+1001, so the separator comes directly above it.
      order = a_manager.order * 2 + 1000;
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
        return m_ctrlSeparator;
      }
    }
  }
}
