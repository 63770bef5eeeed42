/*
 * Drives the plug-in from the console the way AutoCAD would, with the XML drawing named by the
 * only argument. It opens that drawing, starts the MagiCAD server over the same file, loads
 * CylaTra.dll from the executable's folder and initializes its first IExtensionApplication type.
 * It then sets a new ribbon and raises the item-initialized event over it. Every tab, panel item
 * and nested item is printed, and the buttons are collected along the way. Labels are then read
 * from standard input until an empty line or end of input, and each one runs the CommandHandler of
 * the first matching button.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Windows;
using MAGICOMSRVLib;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace Example
{
    /// <summary>
    /// Пример хоста: делает за AutoCAD то, что он делает с плагином. Открывает чертеж, запускает MagiCAD,
    /// загружает CylaTra.dll, инициализирует его и поднимает ленту, затем нажимает кнопки, названные на входе.
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            // Prints a usage line and exits with 1 when there is not exactly one argument; the
            // normal exit, after input ends, is 0.
            if (args.Length != 1)
            {
                Console.WriteLine("example <drawing.xml>");
                return 1;
            }
            string drawing = Path.GetFullPath(args[0]);
            // The file becomes the active document first, and Start then loads the same path for
            // MagiCAD.
            Application.DocumentManager.Open(drawing);
            MagiCADServer.Start(drawing);

            Assembly plugin = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CylaTra.dll"));
            // First throws when no type implements IExtensionApplication, and GetTypes throws when
            // some type in the assembly cannot be loaded.
            Type application = plugin.GetTypes().First(t => typeof(IExtensionApplication).IsAssignableFrom(t));
            ((IExtensionApplication)Activator.CreateInstance(application)).Initialize();
            ComponentManager.Ribbon = new RibbonControl();
            ComponentManager.RaiseItemInitialized();

            List<RibbonButton> buttons = new List<RibbonButton>();
            foreach (RibbonTab tab in ComponentManager.Ribbon.Tabs)
            {
                Console.WriteLine($"Вкладка «{tab.Title}» ({tab.Id}), панелей: {tab.Panels.Count}");
                foreach (RibbonPanel panel in tab.Panels)
                    foreach (RibbonItem item in panel.Source.Items)
                        List(item, buttons, "  ");
            }

            string label;
            while (!string.IsNullOrEmpty(label = Console.ReadLine()))
            {
                // Text is tested before Name on each button in listing order, so with duplicate
                // labels the first listed button wins. A button found without a CommandHandler is
                // reported the same as no button.
                RibbonButton button = buttons.FirstOrDefault(b => b.Text == label || b.Name == label);
                if (button?.CommandHandler == null)
                    Console.WriteLine("Нет такой кнопки: " + label);
                else
                    button.CommandHandler.Execute(null);
            }
            return 0;
        }

        /// <summary>
        /// Prints Name, or Text when Name is null, one indent level deeper per nesting step, and
        /// recurses into row panels and menu buttons. A RibbonMenuButton derives from RibbonButton,
        /// so it is collected as well as its items.
        /// </summary>
        static void List(RibbonItem item, List<RibbonButton> buttons, string indent)
        {
            Console.WriteLine(indent + (item.Name ?? item.Text));
            if (item is RibbonButton button)
                buttons.Add(button);
            IEnumerable<RibbonItem> items = (item as RibbonRowPanel)?.Items ?? (item as RibbonMenuButton)?.Items ?? new List<RibbonItem>();
            foreach (RibbonItem child in items)
                List(child, buttons, indent + "  ");
        }
    }
}
