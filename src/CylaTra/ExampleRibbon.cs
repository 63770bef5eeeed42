/*
 * Adds a custom tab with one panel of estimating commands to the AutoCAD ribbon once the ribbon
 * exists, and rebuilds it when the workspace changes. Initialize subscribes to
 * ComponentManager.ItemInitialized; the first time that event fires with a ribbon present,
 * BuildRibbonTab runs and the handler unsubscribes itself. BuildRibbonTab checks isLoaded so the
 * tab is not added twice, then calls CreateRibbonTab, which creates the tab and lets ribbon fill
 * it, and hooks SystemVariableChanged so a WSCURRENT change repeats the check. Each button's
 * CommandHandler is a small nested ICommand that forwards a click to another class. RegisterMe
 * separately writes the per-user registry entries that describe how to load this assembly.
 */
using System;
using System.Reflection;

using Microsoft.Win32;

using Autodesk.Windows;

using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;

using System.Windows;
using System.Windows.Input;

using RibbonItem = Autodesk.Windows.RibbonItem;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Exception = System.Exception;

namespace CylaTra
{
  /// <summary>
  /// AutoCAD creates this class through IExtensionApplication when the assembly loads and calls
  /// Initialize, then Terminate at shutdown.
  /// </summary>
  public class ExampleRibbon : IExtensionApplication
  {
    /// <summary>
    /// The ribbon may not exist yet at load time, so tab creation is deferred to ItemInitialized
    /// instead of happening here.
    /// </summary>
    public void Initialize()
    {
      ComponentManager.ItemInitialized += new EventHandler<RibbonItemEventArgs>(ComponentManager_ItemInitialized);
    }

    /// <summary>
    /// Removes the workspace-change handler attached by BuildRibbonTab; removing a handler that was
    /// never attached does nothing for a .NET event.
    /// </summary>
    public void Terminate()
    {
      Application.SystemVariableChanged -= acadApp_SystemVariableChanged;
    }

    private void ComponentManager_ItemInitialized(object sender, RibbonItemEventArgs e)
    {
      // ItemInitialized fires for many ribbon items; while ComponentManager.Ribbon is null the
      // event is ignored and the subscription stays, so a later item retries.
      if (ComponentManager.Ribbon != null)
      {
        this.BuildRibbonTab();
        // Unsubscribing after the first build keeps later item initializations from rebuilding;
        // removal through a new delegate works because delegates compare by target and method.
        ComponentManager.ItemInitialized -= new EventHandler<RibbonItemEventArgs>(ComponentManager_ItemInitialized);
      }
    }

    private void BuildRibbonTab()
    {
     
      // Both the first build and every WSCURRENT change come through here, so this guard is what
      // stops a second copy of the tab when the workspace still holds it.
      if (!isLoaded())
      {
        #region Создание кнопок

        CreateRibbonTab();
        // Removing before adding keeps exactly one subscription, since this method runs again from
        // that very handler on each workspace switch; a plain += would add another handler each
        // time.
        Application.SystemVariableChanged -= acadApp_SystemVariableChanged;
        Application.SystemVariableChanged += acadApp_SystemVariableChanged;
        #endregion
      }
    }
    #region RegisterMe

    /// <summary>
    /// Регистрации приложения.
    /// </summary>
    public void RegisterMe()
    {

      // Registration is per user: the product root key comes from HostApplicationServices and is
      // opened under HKEY_CURRENT_USER, with Applications opened writable beneath it.
      RegistryKey baseKey = Registry.CurrentUser.OpenSubKey(HostApplicationServices.Current.MachineRegistryProductRootKey);
      RegistryKey subKey = baseKey.OpenSubKey("Applications", true);

      // The assembly's simple name, without version or culture, becomes the subkey name, while the
      // full display name is stored as DESCRIPTION.
      string key = Assembly.GetExecutingAssembly().GetName().Name;

      string loader = Assembly.GetExecutingAssembly().Location;
      string desc = Assembly.GetExecutingAssembly().GetName().FullName;

      // A linear scan with exact, case-sensitive comparison decides between updating an existing
      // entry and creating a new one.
      foreach (string subKeyName in subKey.GetSubKeyNames())
      {
        if (subKeyName.Equals(key))
        {
          // если ключ уже есть, меняем только его путь
          RegistryKey regKey = subKey.OpenSubKey(subKeyName, true);
          // For an existing entry only LOADER is rewritten, so a moved assembly is found again
          // while the other values stay as they were; all three keys are closed before the early
          // return.
          regKey.SetValue("LOADER", loader, RegistryValueKind.String);
          regKey.Close();
          subKey.Close();
          baseKey.Close();
          return;
        }
      }

      // создаем регистрационный ключ для приложения
      RegistryKey newKey = subKey.CreateSubKey(key);
      // A new entry gets four values: DESCRIPTION, LOADCTRLS as 14, LOADER as the assembly path,
      // and MANAGED as 1.
      newKey.SetValue("DESCRIPTION", desc, RegistryValueKind.String);
      newKey.SetValue("LOADCTRLS", 14, RegistryValueKind.DWord);
      newKey.SetValue("LOADER", loader, RegistryValueKind.String);
      newKey.SetValue("MANAGED", 1, RegistryValueKind.DWord);
      newKey.Close();
      subKey.Close();
      baseKey.Close();
    }
    #endregion
    /// <summary>
    /// Добавлена ли вкладка
    /// </summary>
    /// <returns></returns>
    private bool isLoaded()
    {
      // Returns true only when some tab has both the id SOLMEREN_ID and the title CreateRibbonTab
      // sets; an empty tab collection leaves the flag false. The loop breaks on the first match,
      // so the result is whether any tab matches.
      bool flag = false;
      RibbonControl ribbonControl = ComponentManager.Ribbon;
      foreach (RibbonTab tab in ribbonControl.Tabs)
      {
        if (tab.Id.Equals("SOLMEREN_ID") & tab.Title.Equals("Сметная система АВС"))
        {
          flag = true;
          break;
        }
        else
        {
          flag = false;
        }
      }
      return flag;
    }
    /// <summary>
    /// Событие при переключении полъзовательского окружения. Повторно вызываевается BuildRibbonTab.
    /// </summary>
    private void acadApp_SystemVariableChanged(object sender, SystemVariableChangedEventArgs e)
    {
      // Only a workspace switch, seen as a WSCURRENT change, triggers a rebuild; isLoaded inside
      // BuildRibbonTab makes it a no-op when the tab survived the switch.
      if (e.Name.Equals("WSCURRENT")) BuildRibbonTab();
    }

    private void CreateRibbonTab()
    {
      // The tab is added to the live ribbon before its panels exist, then ribbon fills it, then it
      // is made active and the layout refreshed. An exception is written to the active document's
      // command line instead of leaving the ribbon event.
      try
      {
        RibbonControl ribbonControl = ComponentManager.Ribbon;
        // add new tab to Ribbon Control
        RibbonTab tab = new RibbonTab();
        tab.Title = "Сметная система АВС";
        // Id and Title must stay equal to the strings isLoaded compares, or the duplicate check
        // stops matching and each workspace change adds another tab.
        tab.Id = "SOLMEREN_ID";
        ribbonControl.Tabs.Add(tab);
        ribbon(tab);
        tab.IsActive = true;
        ribbonControl.UpdateLayout();
      }
      catch (Exception ex)
      {
        Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage(ex.Message);
      }

    }
    /// <summary>
    /// Builds a single panel: one RibbonRowPanel holds three large drop-down menu buttons
    /// (property, structure, hide) followed by four large plain buttons (show all, export, find,
    /// settings), in that order. Each item gets a fresh instance of a nested command class as its
    /// handler.
    /// </summary>
    private void ribbon(RibbonTab tab)
    {
      try
      {
        #region Разбиение ленты на панели
        #region Панели
        RibbonMenuButton ribbonSetProperties = new RibbonMenuButton();
        ribbonSetProperties.Text = "Сметное свойство";
        ribbonSetProperties.ShowText = true;
        ribbonSetProperties.Size = RibbonItemSize.Large;
        RibbonMenuItem ribbonMenuItemSetProperties = new RibbonMenuItem();
        ribbonMenuItemSetProperties.Text = "Назначить сметное свойство";
        ribbonMenuItemSetProperties.Name = "Назначить сметное свойство";
        ribbonMenuItemSetProperties.LargeImage = Lib.GetImage(Properties.Resources.Link);
        ribbonMenuItemSetProperties.ShowText = true;
        ribbonMenuItemSetProperties.Size = RibbonItemSize.Large;
        ribbonSetProperties.Items.Add(ribbonMenuItemSetProperties);
        ribbonMenuItemSetProperties.ShowImage = true;
        // Handlers sit on the menu items; the parent RibbonMenuButton gets none, so a click runs
        // the command of whichever item was chosen.
        ribbonMenuItemSetProperties.CommandHandler = new CommandSet();
        ribbonMenuItemSetProperties.Size = RibbonItemSize.Large;

        RibbonMenuItem ribbonMenuItemCopyProperties = new RibbonMenuItem();
        ribbonMenuItemCopyProperties.Text = "Дублировать сметное свойство";
        ribbonMenuItemCopyProperties.Name = "Дублировать сметное свойство";
        ribbonMenuItemCopyProperties.LargeImage = Lib.GetImage(Properties.Resources.Fast_Clone);
        ribbonMenuItemCopyProperties.ShowImage = true;
        ribbonMenuItemCopyProperties.ShowText = true;
        ribbonMenuItemCopyProperties.CommandHandler = new CommandCopy();
        ribbonMenuItemCopyProperties.Size = RibbonItemSize.Large;
        ribbonSetProperties.Items.Add(ribbonMenuItemCopyProperties);

        RibbonMenuItem ribbonMenuItemDeleteProperties = new RibbonMenuItem();
        ribbonMenuItemDeleteProperties.Text = "Удалить сметное свойство";
        ribbonMenuItemDeleteProperties.Name = "Удалить сметное свойство";
        ribbonMenuItemDeleteProperties.LargeImage = Lib.GetImage(Properties.Resources.Delete1);
        ribbonMenuItemDeleteProperties.ShowImage = true;
        ribbonMenuItemDeleteProperties.ShowText = true;
        ribbonMenuItemDeleteProperties.CommandHandler = new CommandDelete();
        ribbonMenuItemDeleteProperties.Size = RibbonItemSize.Large;
        ribbonSetProperties.Items.Add(ribbonMenuItemDeleteProperties);
        
        // The row panel collects every button so all of them sit together inside the single panel
        // source.
        RibbonRowPanel panelStructure = new RibbonRowPanel();
        panelStructure.Items.Add(ribbonSetProperties);

        RibbonMenuButton ribbonSetStructure = new RibbonMenuButton();
        ribbonSetStructure.Text = "Сметная структурa";
        ribbonSetStructure.ShowText = true;
        ribbonSetStructure.Size = RibbonItemSize.Large;
        RibbonMenuItem ribbonMenuItemSetStructure = new RibbonMenuItem();
        ribbonMenuItemSetStructure.Text = "Отнести элементы в структуру";
        ribbonMenuItemSetStructure.Name = "Отнести элементы в структуру";
        ribbonMenuItemSetStructure.LargeImage = Lib.GetImage(Properties.Resources.Link);
        ribbonMenuItemSetStructure.ShowText = true;
        ribbonMenuItemSetStructure.Size = RibbonItemSize.Large;
        ribbonSetStructure.Items.Add(ribbonMenuItemSetStructure);
        ribbonMenuItemSetStructure.ShowImage = true;
        ribbonMenuItemSetStructure.CommandHandler = new SetStructure();
        ribbonMenuItemSetStructure.Size = RibbonItemSize.Large;

        RibbonMenuItem ribbonMenuItemViewStructure = new RibbonMenuItem();
        ribbonMenuItemViewStructure.Text = "Показать структуру";
        ribbonMenuItemViewStructure.Name = "Показать структуру";
        ribbonMenuItemViewStructure.LargeImage = Lib.GetImage(Properties.Resources.Fast_Clone);
        ribbonMenuItemViewStructure.ShowImage = true;
        ribbonMenuItemViewStructure.ShowText = true;
        ribbonMenuItemViewStructure.CommandHandler = new ViewStructure();
        ribbonMenuItemViewStructure.Size = RibbonItemSize.Large;
        ribbonSetStructure.Items.Add(ribbonMenuItemViewStructure);

        panelStructure.Items.Add(ribbonSetStructure);

        RibbonMenuButton ribbonHideObj = new RibbonMenuButton();
        ribbonHideObj.Text = "Скрыть готовые";
        ribbonHideObj.ShowText = true;
        ribbonHideObj.Size = RibbonItemSize.Large;
        RibbonMenuItem ribbonHideWithProp = new RibbonMenuItem();
        ribbonHideWithProp.Text = "Со сметным свойством";
        ribbonHideWithProp.Name = "Со сметным свойством";
        ribbonHideWithProp.LargeImage = Lib.GetImage(Properties.Resources.invisible);
        ribbonHideWithProp.ShowText = true;
        ribbonHideWithProp.Size = RibbonItemSize.Large;
        ribbonHideObj.Items.Add(ribbonHideWithProp);
        ribbonHideWithProp.ShowImage = true;
        ribbonHideWithProp.CommandHandler = new HideSOLMEREN();
        ribbonHideWithProp.Size = RibbonItemSize.Large;

        RibbonMenuItem ribbonMenuItemHideStructure = new RibbonMenuItem();
        ribbonMenuItemHideStructure.Text = "Отнесенные к сметной структуре";
        ribbonMenuItemHideStructure.Name = "Отнесенные к сметной структуре";
        ribbonMenuItemHideStructure.LargeImage = Lib.GetImage(Properties.Resources.invisible);
        ribbonMenuItemHideStructure.ShowImage = true;
        ribbonMenuItemHideStructure.ShowText = true;
        ribbonMenuItemHideStructure.CommandHandler = new HideStructure();
        ribbonMenuItemHideStructure.Size = RibbonItemSize.Large;
        ribbonHideObj.Items.Add(ribbonMenuItemHideStructure);

        panelStructure.Items.Add(ribbonHideObj);        

        RibbonButton ribbonUnHideObj = new RibbonButton();
        ribbonUnHideObj.Orientation = System.Windows.Controls.Orientation.Horizontal;
        ribbonUnHideObj.Text = "Показать все";
        ribbonUnHideObj.LargeImage = Lib.GetImage(Properties.Resources.visible);
        ribbonUnHideObj.Size = RibbonItemSize.Large;
        ribbonUnHideObj.ShowText = true;
        ribbonUnHideObj.CommandHandler = new UnHideSOLMEREN();
        panelStructure.Items.Add(ribbonUnHideObj);

        RibbonButton ribbonExportBut = new RibbonButton();
        ribbonExportBut.Orientation = System.Windows.Controls.Orientation.Horizontal;
        ribbonExportBut.Text = "Экспорт";
        ribbonExportBut.LargeImage = Lib.GetImage(Properties.Resources.recomposer_new_32);
        ribbonExportBut.Size = RibbonItemSize.Large;
        ribbonExportBut.ShowText = true;
        ribbonExportBut.CommandHandler = new Export();
        panelStructure.Items.Add(ribbonExportBut);

        RibbonButton ribbonFindCat = new RibbonButton();
        ribbonFindCat.Orientation = System.Windows.Controls.Orientation.Horizontal;
        ribbonFindCat.Text = "Найти элементы";
        ribbonFindCat.LargeImage = Lib.GetImage(Properties.Resources.find3);
        ribbonFindCat.Size = RibbonItemSize.Large;
        ribbonFindCat.ShowText = true;
        ribbonFindCat.CommandHandler = new FindCat();
        panelStructure.Items.Add(ribbonFindCat);

        RibbonButton ribbonSettingBut = new RibbonButton();
        ribbonSettingBut.Orientation = System.Windows.Controls.Orientation.Horizontal;
        ribbonSettingBut.Text = "Настройки";
        ribbonSettingBut.LargeImage = Lib.GetImage(Properties.Resources.setting);
        ribbonSettingBut.Size = RibbonItemSize.Large;
        ribbonSettingBut.ShowText = true;
        ribbonSettingBut.CommandHandler = new SetUserVar();
        panelStructure.Items.Add(ribbonSettingBut);

        // RibbonPanelSource carries the title and items; RibbonPanel only displays a source, so
        // the items reach the tab through drawingPanel.Source.
        RibbonPanelSource drawingPanelStructure = new RibbonPanelSource();

        drawingPanelStructure.Title = "Сметное свойство";
        drawingPanelStructure.Items.Add(panelStructure);

        RibbonPanel drawingPanel = new RibbonPanel();
        drawingPanel.Source = drawingPanelStructure;

        #endregion
        #endregion
        #region Добавление на ленту       
        tab.Title = "Сметная система АВС";
        // The panel joins the tab that CreateRibbonTab has already added to the live ribbon.
        tab.Panels.Add(drawingPanel);
        // add tab to temporary RibbonControl                        
        RibbonControl temp_control = new RibbonControl();
        temp_control.Tabs.Add(tab);
        #endregion
      }
      catch (Exception ex)
      {
        // Failures are reported on the active document's command line, the same way
        // CreateRibbonTab reports them.
        Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage(ex.Message);
      }
    }
    #region Классы для кнопок
    /// <summary>
    /// Every nested command below follows one pattern: CanExecute returns true so the button is
    /// always enabled, and Execute forwards to another class. CommandSet through CommandCopy catch
    /// only Autodesk.AutoCAD.Runtime.Exception, so any other exception type leaves Execute;
    /// SetUserVar, Export, SetStructure and ViewStructure also catch System.Exception.
    /// </summary>
    class CommandSet : ICommand
    {
      #region Члены ICommand

      public bool CanExecute(object parameter)
      {
        return true;
      }

      public event EventHandler CanExecuteChanged;

      public void Execute(object parameter)
      {
        try
        {
          SOLMEREN_MCad.SetAttributSOLMEREN(string.Empty);
        }
        catch (Autodesk.AutoCAD.Runtime.Exception ex)
        {
          MessageBox.Show(ex.Message, "SOLMEREN");
        }
      }
      #endregion
    }

    /// <summary>
    /// Backs the delete menu item and forwards to DeleteAttributSOLMEREN.
    /// </summary>
    class CommandDelete : ICommand
    {
      #region Члены ICommand

      public bool CanExecute(object parameter)
      {
        return true;
      }

      public event EventHandler CanExecuteChanged;

      public void Execute(object parameter)
      {
        try
        {
          SOLMEREN_MCad.DeleteAttributSOLMEREN();
        }
        catch (Autodesk.AutoCAD.Runtime.Exception ex)
        {
          MessageBox.Show(ex.Message, "SOLMEREN");
        }
      }
      #endregion
    }
    
    /// <summary>
    /// The hide items map to separate Hide methods: this one backs the structure item, HideSOLMEREN
    /// the property item, and UnHideSOLMEREN the single show-all button.
    /// </summary>
    class HideStructure : ICommand
    {
      #region Члены ICommand

      public bool CanExecute(object parameter)
      {
        return true;
      }

      public event EventHandler CanExecuteChanged;

      public void Execute(object parameter)
      {
        try
        {
          Hide.HideSmetStructure();
        }
        catch (Autodesk.AutoCAD.Runtime.Exception ex)
        {
          MessageBox.Show(ex.Message, "SOLMEREN");
        }
      }
      #endregion

    }

    class HideSOLMEREN : ICommand
    {
      #region Члены ICommand

      public bool CanExecute(object parameter)
      {
        return true;
      }

      public event EventHandler CanExecuteChanged;

      public void Execute(object parameter)
      {
        try
        {
          Hide.HideWithSOLMEREN();
        }
        catch (Autodesk.AutoCAD.Runtime.Exception ex)
        {
          MessageBox.Show(ex.Message, "SOLMEREN");
        }
      }
      #endregion
    }

    class UnHideSOLMEREN : ICommand
    {
      #region Члены ICommand

      public bool CanExecute(object parameter)
      {
        return true;
      }

      public event EventHandler CanExecuteChanged;

      public void Execute(object parameter)
      {
        try
        {
          Hide.UnHideWithSOLMEREN();
        }
        catch (Autodesk.AutoCAD.Runtime.Exception ex)
        {
          MessageBox.Show(ex.Message, "SOLMEREN");
        }
      }
      #endregion
    }

    /// <summary>
    /// Backs the find button by calling FindCatSOLMERENStart.
    /// </summary>
    class FindCat : ICommand
    {
      #region Члены ICommand

      public bool CanExecute(object parameter)
      {
        return true;
      }

      public event EventHandler CanExecuteChanged;

      public void Execute(object parameter)
      {
        try
        {
          FindCatSOLMEREN.FindCatSOLMERENStart();
        }
        catch (Autodesk.AutoCAD.Runtime.Exception ex)
        {
          MessageBox.Show(ex.Message, "SOLMEREN");
        }
      }
      #endregion
    }

    class CommandCopy : ICommand
    {
      #region Члены ICommand

      public bool CanExecute(object parameter)
      {
        return true;
      }

      public event EventHandler CanExecuteChanged;

      public void Execute(object parameter)
      {
        try
        {
          // A new CopySOLMEREN is created on every click, so this handler carries no instance
          // between copy operations.
          CopySOLMEREN copy = new CopySOLMEREN();
          copy.GetElementsForCopy();
        }
        catch (Autodesk.AutoCAD.Runtime.Exception ex)
        {
          MessageBox.Show(ex.Message, "SOLMEREN");
        }
      }
      #endregion
    }

    class SetUserVar : ICommand
    {
      #region Члены ICommand

      public bool CanExecute(object parameter)
      {
        return true;
      }

      public event EventHandler CanExecuteChanged;

      public void Execute(object parameter)
      {
        try
        {
          // A new UserVarSetting is created on each click before ShowDialog, so no instance is
          // reused between clicks.
          UserVarSetting settUser = new UserVarSetting();
          settUser.ShowDialog();
        }
        catch (Autodesk.AutoCAD.Runtime.Exception ex)
        {
          MessageBox.Show(ex.Message, "SOLMEREN");
        }
        catch (Exception ex)
        {
          MessageBox.Show(ex.Message, "SOLMEREN");
        }
      }
      #endregion
    }

    class Export : ICommand
    {
      #region Члены ICommand

      public bool CanExecute(object parameter)
      {
        return true;
      }

      public event EventHandler CanExecuteChanged;

      public void Execute(object parameter)
      {
        try
        {
          // The namespace-qualified name is needed because this nested class is itself called
          // Export and would otherwise shadow CylaTra.Export.
          CylaTra.Export export = new CylaTra.Export();
          export.Load();
        }
        catch (Autodesk.AutoCAD.Runtime.Exception ex)
        {
          MessageBox.Show(ex.Message, "SOLMEREN");
        }
        catch (Exception ex)
        {
          MessageBox.Show(ex.Message, "SOLMEREN");
        }
      }
      #endregion
    }

    /// <summary>
    /// Backs the menu item that assigns elements to the structure via SmetStructure.ToStructure;
    /// ViewStructure below calls the same class to display it.
    /// </summary>
    class SetStructure : ICommand
    {
      #region Члены ICommand

      public bool CanExecute(object parameter)
      {
        return true;
      }

      public event EventHandler CanExecuteChanged;

      public void Execute(object parameter)
      {
        try
        {
          SmetStructure.ToStructure();
        }
        catch (Autodesk.AutoCAD.Runtime.Exception ex)
        {
          MessageBox.Show(ex.Message, "SOLMEREN");
        }
        catch (Exception ex)
        {
          MessageBox.Show(ex.Message, "SOLMEREN");
        }
      }
      #endregion

    }

    class ViewStructure : ICommand
    {
      #region Члены ICommand

      public bool CanExecute(object parameter)
      {
        return true;
      }

      public event EventHandler CanExecuteChanged;

      public void Execute(object parameter)
      {
        try
        {
          SmetStructure.ViewStructure();
        }
        catch (Autodesk.AutoCAD.Runtime.Exception ex)
        {
          MessageBox.Show(ex.Message, "SOLMEREN");
        }
        catch (Exception ex)
        {
          MessageBox.Show(ex.Message, "SOLMEREN");
        }
      }
      #endregion

    }

    #endregion
  }
}
