// The start: does the part of the markup parser that would create the DockingManager, and no more.
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

using MyXaml.Core;
using MyXaml.DockingManager;
using WinFormsUIDockingManager;

namespace Example
{
    public class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            Form form = new Form();
            form.Text = "DockingManager example";
            form.ClientSize = new Size(800, 600);

            DockingManager manager = CreateManager();
            // Each docked site sets only the size across its edge, 200 wide at the sides and 150
            // high at the bottom; the floating site alone has a location and both dimensions.
            AddWindow(manager, "Toolbox", new DockSite("Left", Point.Empty, new Size(200, 0), DockEdge.Left, false));
            AddWindow(manager, "Output", new DockSite("Bottom", Point.Empty, new Size(0, 150), DockEdge.Bottom, false));
            AddWindow(manager, "Properties", new DockSite("Right", Point.Empty, new Size(200, 0), DockEdge.Right, true));
            AddWindow(manager, "Find", new DockSite("Float", new Point(100, 100), new Size(300, 200), DockEdge.Floating, false));
            DockSite documents = new DockSite("Document", Point.Empty, Size.Empty, DockEdge.Document, false);
            AddWindow(manager, "Document1", documents);
            AddWindow(manager, "Document2", documents);

            // The manager is initialized here, before the form is shown, but its windows are only
            // created or loaded in the Load handler below.
            manager.Initialize(form);
            // With no argument path stays null, so CreateAll makes the windows on load and nothing
            // is saved on close; with a path that does not exist yet, CreateAll runs and the
            // layout is written there on close, so the next run loads it.
            string path = (args.Length > 0 ? args[0] : null);
            // Under Mono a float window made before its form is shown stays behind that form.
            form.Load += delegate
            {
                if (path != null && File.Exists(path))
                {
                    manager.Load(path);
                }
                else
                {
                    manager.CreateAll();
                }
            };
            // The layout is written while the windows are still open, and CloseAll runs after it
            // whether or not there is a path.
            form.FormClosed += delegate
            {
                if (path != null)
                {
                    manager.Save(path);
                }
                manager.CloseAll();
            };
            Application.Run(form);
        }

        //
        // Creates the manager and fills each field marked [MyXamlAutoInitialize], as the parser does
        //
        // ==================================================
        public static DockingManager CreateManager()
        {
            DockingManager manager = new DockingManager();
            // Without DeclaredOnly this also returns public and protected fields of base classes,
            // but not their private ones; SetValue throws if a marked field cannot hold a Parser.
            foreach (FieldInfo field in typeof(DockingManager).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (field.IsDefined(typeof(MyXamlAutoInitializeAttribute), true))
                {
                    field.SetValue(manager, new Parser());
                }
            }
            return manager;
        }

        //
        // Declares a window showing the stubs' Content, as the markup would
        //
        // ==================================================
        public static DockWindow AddWindow(DockingManager manager, string name, DockSite site)
        {
            DockWindow win = new DockWindow();
            win.Name = name;
            win.Caption = name;
            // DockWindow.CreateContent resolves this name with Type.GetType, which finds a name
            // given without its assembly only in the calling assembly or the core library.
            win.ContentType = typeof(Content).FullName;
            win.DockSite = site;
            manager.DockWindows.Add(win);
            return win;
        }
    }
}
