// Stand-in for AutoCAD's ribbon (AdWindows, Autodesk.Windows): holds what the plug-in sets, so that the host can
// list the buttons and execute their CommandHandler. The WPF-typed properties keep object fields: under Mono,
// which has no WPF, only the calls that name WPF fail.
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Autodesk.Windows
{
    public static class ComponentManager
    {
        public static RibbonControl Ribbon { get; set; }

        public static event EventHandler<RibbonItemEventArgs> ItemInitialized;

        /// <summary>
        /// Лента AutoCAD поднята: хост сообщает об этом, как AutoCAD.
        /// </summary>
        public static void RaiseItemInitialized()
        {
            ItemInitialized?.Invoke(Ribbon, new RibbonItemEventArgs());
        }
    }

    public class RibbonItemEventArgs : EventArgs
    {
    }

    public class RibbonControl
    {
        public List<RibbonTab> Tabs { get; } = new List<RibbonTab>();

        public void UpdateLayout()
        {
        }
    }

    public class RibbonTab
    {
        public string Title { get; set; }
        public string Id { get; set; }
        public bool IsActive { get; set; }
        public List<RibbonPanel> Panels { get; } = new List<RibbonPanel>();
    }

    public class RibbonPanel
    {
        public RibbonPanelSource Source { get; set; }
    }

    public class RibbonPanelSource
    {
        public string Title { get; set; }
        public List<RibbonItem> Items { get; } = new List<RibbonItem>();
    }

    public enum RibbonItemSize
    {
        Standard,
        Large
    }

    public class RibbonItem
    {
        private object largeImage;

        public string Text { get; set; }
        public string Name { get; set; }
        public bool ShowText { get; set; }
        public bool ShowImage { get; set; }
        public RibbonItemSize Size { get; set; }

        public ImageSource LargeImage
        {
            get { return (ImageSource)largeImage; }
            set { largeImage = value; }
        }
    }

    public class RibbonRowPanel : RibbonItem
    {
        public List<RibbonItem> Items { get; } = new List<RibbonItem>();
    }

    public class RibbonButton : RibbonItem
    {
        private object orientation;

        public ICommand CommandHandler { get; set; }

        public Orientation Orientation
        {
            get { return (Orientation)orientation; }
            set { orientation = value; }
        }
    }

    public class RibbonMenuItem : RibbonButton
    {
    }

    public class RibbonMenuButton : RibbonButton
    {
        public List<RibbonItem> Items { get; } = new List<RibbonItem>();
    }
}
