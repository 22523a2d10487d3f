// DockingManager's jobs, through the stubs as example/ joins them.
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;

using MyXaml.DockingManager;
using WeifenLuo.WinFormsUI.Docking;
using WinFormsUIDockingManager;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    // A Content that records what it is told
    public class Probe : Content
    {
        /// <summary>
        /// Shared by every Probe and every test, so Start clears it, and the assembly turns off
        /// parallel tests.
        /// </summary>
        public static ArrayList Told = new ArrayList();

        public Probe()
        {
            // DockWindow is read only when the event fires; it is still null while this
            // constructor runs, because CreateContent sets it after Activator.CreateInstance
            // returns.
            ContentCreated += delegate { Told.Add("created " + DockWindow.Name); };
            ContentClosed += delegate { Told.Add("closed " + DockWindow.Name); };
        }
    }

    public class DockingManagerTests : IDisposable
    {
        private Form form;
        private DockingManager manager;
        private DockPanel panel;
        /// <summary>
        /// GetTempFileName already creates an empty file, and xUnit makes a new instance for each
        /// test, so each test gets its own file, which Dispose removes.
        /// </summary>
        private string file = Path.GetTempFileName();

        public DockingManagerTests()
        {
            Start();
        }

        public void Dispose()
        {
            form.Dispose();
            File.Delete(file);
        }

        private void Start()
        {
            Probe.Told.Clear();
            form = new Form();
            form.ClientSize = new Size(800, 600);
            manager = Example.Program.CreateManager();
            manager.Initialize(form);
            // Relies on Initialize having put the DockPanel first among the form's controls;
            // otherwise the cast throws.
            panel = (DockPanel)form.Controls[0];
            // The form is shown before any test calls CreateAll or Load, as Program does from its
            // Load handler.
            form.Show();
        }

        // Declares one window per state, two of them tabbed in the left pane, and documents A, B, C
        private void AddAll()
        {
            // Four edges, each docked and auto-hidden, then Tool, Float, A, B and C: 13 windows in
            // all.
            foreach (DockEdge edge in new DockEdge[] { DockEdge.Left, DockEdge.Right, DockEdge.Top, DockEdge.Bottom })
            {
                Add(edge.ToString(), edge, false);
                Add(edge + "AutoHide", edge, true);
            }
            Add("Tool", DockEdge.Left, false);
            Add("Float", DockEdge.Floating, false);
            Add("A", DockEdge.Document, false);
            Add("B", DockEdge.Document, false);
            Add("C", DockEdge.Document, false);
        }

        private void Add(string name, DockEdge edge, bool autoHide)
        {
            // Every site gets the same location and size; the names given here are not what Save
            // writes, since it builds them from the edge and a counter.
            DockSite site = new DockSite(name, new Point(100, 120), new Size(200, 150), edge, autoHide);
            // Assembly-qualified, so Type.GetType in CreateContent finds Probe, which lives in
            // this assembly.
            Example.Program.AddWindow(manager, name, site).ContentType = typeof(Probe).AssemblyQualifiedName;
        }

        private DockContent Host(string name)
        {
            foreach (DockContent dc in panel.Contents)
            {
                // A host is matched through the Content it holds as its first control; Host gives
                // null if none matches.
                if (((Content)dc.Controls[0]).DockWindow.Name == name)
                {
                    return dc;
                }
            }
            return null;
        }

        // Each pane's state and its tabs in order
        private string Layout()
        {
            // For one left pane holding Left and Tool this adds "DockLeft: Left Tool; ".
            string layout = "";
            foreach (DockPane dp in panel.Panes)
            {
                layout += dp.DockState + ":";
                foreach (DockContent dc in dp.Contents)
                {
                    layout += " " + dc.Text;
                }
                layout += "; ";
            }
            return layout;
        }

        private const string All = "DockLeft: Left Tool; DockLeftAutoHide: LeftAutoHide; DockRight: Right; " +
            "DockRightAutoHide: RightAutoHide; DockTop: Top; DockTopAutoHide: TopAutoHide; DockBottom: Bottom; " +
            "DockBottomAutoHide: BottomAutoHide; Float: Float; Document: A B C; ";

        [Fact]
        public void CreateAllPutsEachWindowInItsSiteAndTellsItsContent()
        {
            AddAll();
            manager.CreateAll();

            Assert.Equal(All, Layout());
            // Sites are 200 by 150 in an 800 by 600 client area: 200 / 800 and 150 / 600 both give
            // 0.25.
            Assert.Equal(0.25, panel.DockLeftPortion);
            Assert.Equal(0.25, panel.DockRightPortion);
            Assert.Equal(0.25, panel.DockTopPortion);
            Assert.Equal(0.25, panel.DockBottomPortion);
            Assert.Equal(new Rectangle(100, 120, 200, 150), Host("Float").Pane.FloatWindow.Bounds);
            // One created message for each of the 13 windows.
            Assert.Equal(13, Probe.Told.Count);
        }

        [Fact]
        public void SaveNumbersSitesFromOneCounterWithDocumentsLast()
        {
            Add("A", DockEdge.Document, false);
            Add("Toolbox", DockEdge.Left, false);
            Add("Find", DockEdge.Floating, false);
            Add("B", DockEdge.Document, false);
            Add("Properties", DockEdge.Right, true);
            manager.CreateAll();
            manager.Save(file);

            string saved = "";
            foreach (XmlElement e in new XmlDocument { InnerXml = File.ReadAllText(file) }.DocumentElement.ChildNodes)
            {
                // Sites come out as their name plus AutoHide, windows as their name, @ and their
                // site's name.
                saved += e.GetAttribute("Name") + (e.Name == "DockSite" ? e.GetAttribute("AutoHide") : "@" + e.GetAttribute("DockSite")) + " ";
            }
            // Sites take numbers from one counter in order of first use, with documents last:
            // Toolbox's Left is 1, Find's Float 2, Properties' Right 3, and Document 4 although A
            // was added first; A and B share Document4, and windows are written in the order of
            // their sites' numbers.
            Assert.Equal("Left1False Float2False Right3True Document4False Toolbox@Left1 Find@Float2 Properties@Right3 A@Document4 B@Document4 ", saved);
            Assert.Contains("X=\"100\" Y=\"120\" Width=\"200\" Height=\"150\" Edge=\"Floating\"", File.ReadAllText(file));
        }

        [Fact]
        public void LoadBringsBackASavedLayout()
        {
            AddAll();
            manager.CreateAll();
            manager.Save(file);
            form.Dispose();
            // Start gives a new form and manager with no windows declared, so Load alone must
            // rebuild all 13 windows from the file.
            Start();
            manager.Load(file);

            Assert.Equal(All, Layout());
            Assert.Equal(new Rectangle(100, 120, 200, 150), Host("Float").Pane.FloatWindow.Bounds);
        }

        [Fact]
        public void SetCaptionRenamesOnlyTheHostOfTheContent()
        {
            Add("A", DockEdge.Document, false);
            Add("Toolbox", DockEdge.Left, false);
            manager.CreateAll();
            manager.SetCaption((Content)Host("Toolbox").Controls[0], "Tools");
            // A Content that no host holds must change nothing and must not throw.
            manager.SetCaption(new Content(), "Lost");

            Assert.Equal("Document: A; DockLeft: Tools; ", Layout());
        }

        [Fact]
        public void CloseAllClosesEveryPaneAndTellsEachContentOnce()
        {
            AddAll();
            manager.CreateAll();
            // Cleared so that only the closing messages are counted.
            Probe.Told.Clear();
            manager.CloseAll();

            Assert.Empty(panel.Panes);
            // Sorted, so the order in which CloseAll closes the windows is not checked.
            Probe.Told.Sort();
            Assert.Equal("closed A,closed B,closed Bottom,closed BottomAutoHide,closed C,closed Float,closed Left,closed LeftAutoHide," +
                "closed Right,closed RightAutoHide,closed Tool,closed Top,closed TopAutoHide", string.Join(",", Probe.Told.ToArray()));
        }

        [Fact]
        public void ClosingAWindowTellsItsContent()
        {
            Add("Toolbox", DockEdge.Left, false);
            manager.CreateAll();
            Host("Toolbox").Close();

            Assert.Equal("created Toolbox,closed Toolbox", string.Join(",", Probe.Told.ToArray()));
        }

        [Fact]
        public void CreateAllAfterCloseAllMakesThePanesAnew()
        {
            AddAll();
            manager.CreateAll();
            manager.CloseAll();
            manager.CreateAll();

            Assert.Equal(All, Layout());
        }
    }
}
