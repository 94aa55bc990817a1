/*
 * Plugs the wizard into the host application as an add-on. The host first passes a registry path,
 * then a database. setDatabase reads the wizard directory, file name and editor flag from the
 * registry, resolves the wizard file against the module directory and hands it to the shared
 * CTWizardManager. Only after that are the toolbar button, menu entry and separator wired to the
 * manager, so the item lists should be read after setDatabase. No windows or list view columns are
 * contributed.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.IO;
using System.ComponentModel;
using Microsoft.Win32;

using IXRIRIO.PureBaseTools;
using IXRIRIO.BaseInterfacesAndTypes;
using IXRIRIO.BaseLayoutEngine;
using IXRIRIO.BaseResourceManager;
using IXRIRIO.CommonWPFControls;
using IXRIRIO.CoreObjects;
using IXRIRIO.TurboDataSet;
using IXRIRIO.TV4Interfaces;
using System.Windows.Controls;
using IXRIRIO.TWizard.Editor;
using System.Windows.Threading;

namespace IXRIRIO.TWizard
{
  public class CTWizardAddOn : 
    ITV4AddOn
  {
    private string m_strRegistryPath;
    private IBaseDatabase m_database;
    private CTWizardAddOnToolbarButton m_toolbarButton = new CTWizardAddOnToolbarButton();
    private CTWizardAddOnMenuEntry m_menuEntry = new CTWizardAddOnMenuEntry();
    private CTWizardAddOnMenuSeparator m_separator = new CTWizardAddOnMenuSeparator();
    private CTWizardManager m_manager = new CTWizardManager();

    public IList<IAddOnWindow> addOnWindows
    {
      get
      {
        return null;
      }
    }

    /// <summary>
    /// The separator is added only when this manager's order equals the lowest order stored for its
    /// toolbar name. That way a group of wizards sharing a toolbar gets a single separator. The
    /// check reads the dictionary that setFile fills, so it needs setDatabase to have run.
    /// </summary>
    public IList<IAddOnMenuItem> addOnMenuItems
    {
      get
      {
        if (m_manager.newToolBar)
          return new IAddOnMenuItem[2]
          {
            m_separator,
            m_menuEntry
          };
        else
          return new IAddOnMenuItem[1]
          {
            m_menuEntry
          };
      }
    }

    public IList<IAddOnToolBarItem> addOnToolBarItems
    {
      get
      {
        return new IAddOnToolBarItem[1]
        {
          m_toolbarButton
        };
      }
    }

    public IList<IAddOnListViewColumn> addOnListViewColumns
    {
      get
      {
        return null;
      }
    }

    public void setDatabase(IBaseDatabase a_database)
    {
      m_database = a_database;
      m_manager.setDatabase(a_database);
      // The key combines the module's full key with the path given through setRegistryPath, so
      // that call has to come first to reach the intended key.
      string subKeyName = "Software\\IXRIRIO AG\\Trovis 6661 TROVIS-VIEW 4\\Modules\\";
      subKeyName += m_database.getAdditionalValue("ModuleFullKey") as string;
      subKeyName += "\\AddOns\\";
      subKeyName += m_strRegistryPath;
      RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(subKeyName);
      string strWizardDir = registryKey.GetValue("WizardDir") as string;
      string strWizardFile = registryKey.GetValue("WizardFile") as string;
      // Editor is read as an integer and defaults to 0 when absent; any non-zero value enables the
      // editor window.
      m_manager.enableEditor((int)registryKey.GetValue("Editor", (object)0) != 0);
      registryKey.Close();
      // WizardDir is taken relative to the module directory, and WizardFile relative to WizardDir.
      strWizardDir = Path.Combine(m_database.getAdditionalValue("ModuleDirectory") as string, strWizardDir);
      strWizardFile = Path.Combine(strWizardDir, strWizardFile);

      string moduleFullKey = (string)m_database.getAdditionalValue("ModuleFullKey");
      // The family is the text before the first backslash of the module key, e.g. "A\B\C" gives
      // "A".
      string strFamily = moduleFullKey.Substring(0, moduleFullKey.IndexOf("\\"));

      // The manager must be loaded before the items are initialised, because their init reads its
      // image, order and events.
      m_manager.setFile(strWizardFile, strFamily);
      m_toolbarButton.init(m_manager);
      m_menuEntry.init(m_manager);
      m_separator.init(m_manager);
    }

    public void setRegistryPath(string a_strRegistryPath)
    {
      this.m_strRegistryPath = a_strRegistryPath;
    }

    public void startAddOn()
    {
    }

    public void startAddOnsCompleted()
    {
    }
  }
}
