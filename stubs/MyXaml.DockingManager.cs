// Stand-in for MyXaml.DockingManager, which no registry serves: only what src/DockingManager.cs
// uses, with its layout file written as plain XML.
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

using MyXaml.Core;

namespace MyXaml.DockingManager
{
    public enum DockEdge
    {
        None, Left, Right, Top, Bottom, Floating, Document
    }

    public class DockSite
    {
        public DockSite(string name, Point location, Size size, DockEdge edge, bool autoHide)
        {
            Name = name;
            Location = location;
            Size = size;
            Edge = edge;
            AutoHide = autoHide;
        }

        public string Name { get; set; }
        public Point Location { get; set; }
        public Size Size { get; set; }
        public int Width { get { return Size.Width; } }
        public int Height { get { return Size.Height; } }
        public DockEdge Edge { get; set; }
        public bool AutoHide { get; set; }
    }

    public class DockWindow
    {
        public DockWindow()
        {
        }

        public DockWindow(DockWindow win)
        {
            Name = win.Name;
            Caption = win.Caption;
            ContentType = win.ContentType;
            DockSite = win.DockSite;
        }

        public string Name { get; set; }
        public string Caption { get; set; }
        // Type name of the Content this window shows
        public string ContentType { get; set; }
        public DockSite DockSite { get; set; }

        //
        // Makes the Content this window shows
        //
        // ===============================
        public Content CreateContent()
        {
            Content content = (Content)Activator.CreateInstance(Type.GetType(ContentType, true));
            content.DockWindow = this;
            return content;
        }
    }

    // The control a DockWindow shows, filling its hosting DockContent.
    public class Content : UserControl
    {
        public event EventHandler ContentCreated;
        public event EventHandler ContentClosed;

        public Content()
        {
            Dock = DockStyle.Fill;
            BackColor = SystemColors.Window;
        }

        public IDockManager DockManager { get; set; }
        public DockWindow DockWindow { get; set; }

        public virtual void OnContentCreated()
        {
            if (ContentCreated != null)
            {
                ContentCreated(this, EventArgs.Empty);
            }
        }

        public virtual void OnContentClosed()
        {
            if (ContentClosed != null)
            {
                ContentClosed(this, EventArgs.Empty);
            }
        }
    }

    public interface IDockManager
    {
        void Initialize(Form form);
        void CreateAll();
        void CloseAll();
        void Load(string fn);
        void Save(string fn);
        void SetCaption(Content content, string caption);
    }

    public abstract class DockManager : IDockManager
    {
        protected Form form;

        // The windows the markup declares, in order
        public ArrayList DockWindows { get; } = new ArrayList();

        public abstract Parser Parser { get; }
        public abstract void Initialize(Form form);
        public abstract void CreateAll();
        public abstract void CloseAll();
        public abstract void Load(string fn);
        public abstract void Save(string fn);
        public abstract void SetCaption(Content content, string caption);
        protected abstract Content Create(DockWindow win);

        //
        // Writes the sites, then the windows with their site's name, as plain XML
        //
        // ==================================================
        protected void Serialize(string fn, ArrayList sites, ArrayList windows)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("DockLayout");
            doc.AppendChild(root);
            foreach (DockSite site in sites)
            {
                XmlElement e = doc.CreateElement("DockSite");
                e.SetAttribute("Name", site.Name);
                e.SetAttribute("X", site.Location.X.ToString());
                e.SetAttribute("Y", site.Location.Y.ToString());
                e.SetAttribute("Width", site.Width.ToString());
                e.SetAttribute("Height", site.Height.ToString());
                e.SetAttribute("Edge", site.Edge.ToString());
                e.SetAttribute("AutoHide", site.AutoHide.ToString());
                root.AppendChild(e);
            }
            foreach (DockWindow win in windows)
            {
                XmlElement e = doc.CreateElement("DockWindow");
                e.SetAttribute("Name", win.Name);
                e.SetAttribute("Caption", win.Caption);
                e.SetAttribute("ContentType", win.ContentType);
                e.SetAttribute("DockSite", win.DockSite.Name);
                root.AppendChild(e);
            }
            doc.Save(fn);
        }

        //
        // Reads a file written by Serialize back into DockWindows, each holding its DockSite
        //
        // ==================================================
        protected ArrayList Deserialize(string fn)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(fn);
            Hashtable sites = new Hashtable();
            foreach (XmlElement e in doc.DocumentElement.SelectNodes("DockSite"))
            {
                DockSite site = new DockSite(e.GetAttribute("Name"),
                    new Point(int.Parse(e.GetAttribute("X")), int.Parse(e.GetAttribute("Y"))),
                    new Size(int.Parse(e.GetAttribute("Width")), int.Parse(e.GetAttribute("Height"))),
                    (DockEdge)Enum.Parse(typeof(DockEdge), e.GetAttribute("Edge")), bool.Parse(e.GetAttribute("AutoHide")));
                sites.Add(site.Name, site);
            }
            ArrayList windows = new ArrayList();
            foreach (XmlElement e in doc.DocumentElement.SelectNodes("DockWindow"))
            {
                DockWindow win = new DockWindow();
                win.Name = e.GetAttribute("Name");
                win.Caption = e.GetAttribute("Caption");
                win.ContentType = e.GetAttribute("ContentType");
                win.DockSite = (DockSite)sites[e.GetAttribute("DockSite")];
                windows.Add(win);
            }
            return windows;
        }
    }
}
