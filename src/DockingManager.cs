/*
 * Hosts MyXaml dock windows in a WeifenLuo DockPanel and saves and restores their layout.
 * Initialize fills the form with a themed DockPanel. Create wraps each DockWindow's content in a
 * DockContent and puts it in a pane chosen by the window's DockState, so windows that share a
 * state end up tabbed together. Save walks the live panes and rebuilds DockSite and DockWindow
 * lists, docked and floating sites first and documents last, and Load sends deserialized windows
 * back through Create. Initialize must run first, because every other method uses the DockPanel
 * and the stored form.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;

using MyXaml.Core;
using MyXaml.DockingManager;
using WeifenLuo.WinFormsUI.Docking;
using DockWindow = MyXaml.DockingManager.DockWindow;
using System.Diagnostics;

namespace WinFormsUIDockingManager
{
	/// <summary>
	/// Adapts the MyXaml DockManager contract to the WeifenLuo docking library.
	/// </summary>
	public class DockingManager : MyXaml.DockingManager.DockManager, IDockManager
	{
        /// <summary>
        /// Maps a DockState to the pane created for it. Later windows with the same state join that
        /// pane instead of opening a new one. Entries are never removed; one is only replaced when
        /// its pane has lost its DockPanel.
        /// </summary>
        protected Hashtable panes;
        /// <summary>
        /// Created by Initialize and null until then.
        /// </summary>
        protected DockPanel dockMgr;

        [MyXamlAutoInitialize]
        private Parser MyXamlParser = null;
        public override Parser Parser { get { return MyXamlParser; } }

        public DockingManager()
        {
            panes = new Hashtable();
        }

        // IDockManager

        public override void Initialize(Form form)
        {
            // Kept because GetDockLocation divides site sizes by this form's client size.
            this.form = form;
            dockMgr = new DockPanel();
            dockMgr.Dock = DockStyle.Fill;
            dockMgr.Theme = new VS2005Theme();
            form.Controls.Add(dockMgr);
        }

        //
        // Displays all dock content
        //
        // ===========================================================
        public override void CreateAll()
        {
            // Walks the list in order, since each window is added at the end of its pane, so that
            // documents end up tabbed in left-to-right order, the same as Load.
            for (int i = 0; i < DockWindows.Count; i++)
            {
                // Each DockWindows entry is assumed to be a DockWindow; any other type throws
                // InvalidCastException.
                DockWindow win = (DockWindow)DockWindows[i];
                Create(win);
            }
        }

        public override void CloseAll()
        {
            // Always works on the first pane. Each pass closes one content, and the loop ends only
            // once closing has removed every pane from the collection.
            while (dockMgr.Panes.Count > 0)
            {
                // An auto-hide pane has no active content until it is shown.
                if (GetAutoHide(dockMgr.Panes[0].DockState))
                {
                    // Assumes the auto-hide pane still holds at least one content.
                    dockMgr.ActiveAutoHideContent = dockMgr.Panes[0].Contents[0];
                }
                dockMgr.Panes[0].CloseActiveContent();
            }
        }

        //
        // Displays the specified content
        //
        // ===================================================================
        protected override Content Create(DockWindow win)
        {
            DockContent dc = new DockContent();

            Content content = win.CreateContent();
            // Links the content back to this manager before it is shown.
            content.DockManager = this;

            dc.Controls.Add(content);
            dc.Text = win.Caption;
            // Registers the DockContent with the panel before a pane is chosen for it.
            dc.DockPanel = dockMgr;
            // Stays hidden while its pane is chosen or created below; only after that is it shown.
            dc.IsHidden = true;

            dc.Closed += new EventHandler(OnDockContentClosed);

            // Besides mapping the edge, this also sets the panel's portion for that edge, so sizes
            // are in place before the pane is created.
            DockState dockLocation = GetDockLocation(win.DockSite);

            DockPane dp = null;
            // The first window for a state creates the pane with dc as its content. Later windows
            // are attached to the cached pane through PanelPane.
            if (panes.Contains(dockLocation) == false)
            {
                dp = dockMgr.Theme.Extender.DockPaneFactory.CreateDockPane(dc, dockLocation, true);
                panes.Add(dockLocation, dp);
            }
            else
            {
                dp = (DockPane)panes[dockLocation];

                //
                // if pane has been deleted, create a new one
                //
                if (dp.DockPanel == null)
                {
                    dp = dockMgr.Theme.Extender.DockPaneFactory.CreateDockPane(dc, dockLocation, true);
                    panes[dockLocation] = dp;
                }
                else
                {
                    dc.PanelPane = dp;
                }
            }
            dc.IsHidden = false;

            // Only floating panes take an explicit location and size from the DockSite; docked
            // panes are sized through the portions.
            if (dp.DockState == DockState.Float)
            {
                dp.FloatWindow.Location = win.DockSite.Location;
                dp.FloatWindow.Size = win.DockSite.Size;
            }
            content.OnContentCreated();

            return content;
        }

        //
        // Convert the MyXaml DockSite edge to a WeifenLuo.WinFormsUI.Docking.DockState
        //
        // =====================================================
        protected DockState GetDockLocation(DockSite site)
        {
            // Stays Unknown for any edge not matched below.
            DockState location = DockState.Unknown;
            switch (site.Edge)
            {
                case DockEdge.Left:
                    location = (site.AutoHide == true ? DockState.DockLeftAutoHide : DockState.DockLeft);
                    // Worked example: a site 200 wide on a form whose client area is 800 wide
                    // gives 0.25. The double cast avoids integer division, which would give 0.
                    dockMgr.DockLeftPortion = (double)site.Width / form.ClientSize.Width;
                    break;
                case DockEdge.Right:
                    location = (site.AutoHide == true ? DockState.DockRightAutoHide : DockState.DockRight);
                    dockMgr.DockRightPortion = (double)site.Width / form.ClientSize.Width;
                    break;
                case DockEdge.Top:
                    location = (site.AutoHide == true ? DockState.DockTopAutoHide : DockState.DockTop);
                    dockMgr.DockTopPortion = (double)site.Height / form.ClientSize.Height;
                    break;
                case DockEdge.Bottom:
                    location = (site.AutoHide == true ? DockState.DockBottomAutoHide : DockState.DockBottom);
                    dockMgr.DockBottomPortion = (double)site.Height / form.ClientSize.Height;
                    break;
                // Floating and document sites leave the portions unchanged.
                case DockEdge.Floating:
                    location = DockState.Float;
                    break;
                case DockEdge.Document:
                    location = DockState.Document;
                    break;

            }

            return location;
        }

        //
        // Notify the content that its hosting DockContent has been closed
        //
        // ===============================
        private void OnDockContentClosed(object sender, EventArgs e)
        {
            // containing DockContent
            DockContent dc = (DockContent)sender;

            // content inside it
            Content content = (Content)dc.Controls[0];
            // Controls[0] is the Content added in Create, since it is the only control put there.
            content.OnContentClosed();
        }

        //
        // Load the local file specified
        //
        // =====================================
        public override void Load(string fn)
        {
            // Windows come back in file order, so documents are retabbed in the order they were
            // saved.
            ArrayList windows = Deserialize(fn);

            // NOTE: process left->right to keep documents in left->right order
            for (int i = 0; i < windows.Count; i++)
            {
                DockWindow win = (DockWindow)windows[i];
                Create(win);
            }
        }

        //
        // Sets the caption (Control.Text) of the hosting DockContent to the specified value
        //
        // =============================================================
        public override void SetCaption(Content content, string caption)
        {
            // Linear search over every pane. It does nothing if the content is not hosted in any
            // pane.
            foreach (DockPane dp in dockMgr.Panes)
            {
                foreach (DockContent dc in dp.Contents)
                {
                    Content c = (Content)dc.Controls[0];
                    if (content == c)
                    {
                        dc.Text = caption;
                        return;
                    }
                }
            }
        }

        //
        // Save the current DockLayout to the specified file
        //
        // ==================================================
        public override void Save(string fn)
        {
            ArrayList sites = new ArrayList();
            ArrayList windows = new ArrayList();

            // Numbers each saved site so names stay distinct, for example "Left1", "Float2". The
            // document site takes the next number.
            int site_count = 1;

            foreach (DockPane dp in dockMgr.Panes)
            {
                // Skips document panes, which are collected in the second loop, and panes showing
                // no content.
                if ((dp.DockState == DockState.Document) == false && dp.DisplayingContents.Count > 0)
                {
                    if (dp.DockState != DockState.Float)
                    {
                        Trace.WriteLine("DockSite: " + GetEdgeLocation(dp.DockState).ToString() +
                                        " size=" + dp.DockWindow.Size.ToString());
                        // Docked sites are saved at the origin with the size of the pane's dock
                        // window; edge and auto-hide are both derived from the pane's state.
                        DockSite site = new DockSite(GetEdgeLocation(dp.DockState).ToString() + site_count.ToString(), new Point(0, 0),
                            dp.DockWindow.Size, GetEdgeLocation(dp.DockState), GetAutoHide(dp.DockState));
                        sites.Add(site);

                        //
                        // Save all of the dock windows that are in this DockSite
                        //
                        foreach (DockContent dc in dp.Contents)
                        {
                            Content content = (Content)dc.Controls[0];
                            // Works on a copy, so the saved window can point at the new site while
                            // the live content's DockWindow is left unchanged.
                            DockWindow win = new DockWindow(content.DockWindow);
                            Trace.WriteLine("  DockWindow: " + content.DockWindow.Name +
                                            "  AutoHide=" + GetAutoHide(dp.DockState).ToString());
                            win.DockSite = site;
                            windows.Add(win);
                        }
                    }
                    else
                    {
                        Trace.WriteLine("Float: " + dp.FloatWindow.Location.ToString() + "  " + dp.FloatWindow.Size.ToString());
                        // Keeps the float window's location and size, which Create restores for
                        // Float panes.
                        DockSite site = new DockSite("Float" + site_count.ToString(), dp.FloatWindow.Location, dp.FloatWindow.Size,
                            DockEdge.Floating, false);
                        sites.Add(site);
                        foreach (DockContent dc in dp.Contents)
                        {
                            Content content = (Content)dc.Controls[0];
                            Trace.WriteLine("  DockWindow: " + content.DockWindow.Name);
                            DockWindow win = new DockWindow(content.DockWindow);
                            win.DockSite = site;
                            windows.Add(win);
                        }
                    }
                    // Advances only for panes that were actually saved.
                    ++site_count;
                }
            }
            //
            // Collect all of the document windows
            //
            foreach (DockPane dp in dockMgr.Panes)
            {
                // The first document pane triggers a single site, and every document on the panel
                // is gathered from DockPanel.Documents. The break then stops the loop, so all
                // documents share one site.
                if (dp.DockState == DockState.Document)
                {
                    DockSite site = new DockSite("Document" + site_count.ToString(), new Point(0, 0), new Size(0, 0),
                        DockEdge.Document, false);
                    sites.Add(site);
                    foreach (DockContent dc in dp.DockPanel.Documents)
                    {
                        Content content = (Content)dc.Controls[0];
                        Trace.WriteLine("Document: " + content.DockWindow.Name);
                        DockWindow win = new DockWindow(content.DockWindow);
                        win.DockSite = site;
                        windows.Add(win);
                    }
                    break;
                }
            }
            // Sites and windows are written together; each window refers to its site through
            // DockSite.
            Serialize(fn, sites, windows);
        }

        /// <summary>
        /// The reverse of GetDockLocation for the four edges. Float, Document and any other state
        /// give None.
        /// </summary>
        protected DockEdge GetEdgeLocation(DockState dockState)
        {
            DockEdge location = DockEdge.None;
            if (dockState == DockState.DockBottom || dockState == DockState.DockBottomAutoHide)
                location = DockEdge.Bottom;

            if (dockState == DockState.DockLeft || dockState == DockState.DockLeftAutoHide)
                location = DockEdge.Left;

            if (dockState == DockState.DockRight || dockState == DockState.DockRightAutoHide)
                location = DockEdge.Right;

            if (dockState == DockState.DockTop || dockState == DockState.DockTopAutoHide)
                location = DockEdge.Top;

            return location;
        }

        /// <summary>
        /// True only for the four edge auto-hide states.
        /// </summary>
        protected bool GetAutoHide(DockState dockState)
        {
            bool autoHide = false;
            if (dockState == DockState.DockBottomAutoHide || dockState == DockState.DockLeftAutoHide ||
                dockState == DockState.DockRightAutoHide || dockState == DockState.DockTopAutoHide)
                autoHide = true;

            return autoHide;
        }
	}
}
