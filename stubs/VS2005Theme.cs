// Stand-in for the DockPanelSuite.ThemeVS2005 package, which is not served: a plain theme that
// hands on DockPanel Suite's own plain parts, and draws only tab texts and captions.
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Windows.Forms;

namespace WeifenLuo.WinFormsUI.Docking
{
    public class VS2005Theme : ThemeBase, DockPanelExtender.IDockPaneStripFactory,
        DockPanelExtender.IDockPaneCaptionFactory, DockPanelExtender.IAutoHideStripFactory
    {
        private DockPanelExtender plain = new DockPanel().Theme.Extender;

        public VS2005Theme()
        {
            foreach (PropertyInfo factory in typeof(DockPanelExtender).GetProperties())
            {
                factory.SetValue(Extender, factory.GetValue(plain, null), null);
            }
            Extender.DockPaneStripFactory = this;
            Extender.DockPaneCaptionFactory = this;
            Extender.AutoHideStripFactory = this;
        }

        public DockPaneStripBase CreateDockPaneStrip(DockPane pane)
        {
            return new PaneStrip(pane);
        }

        public DockPaneCaptionBase CreateDockPaneCaption(DockPane pane)
        {
            return new PaneCaption(pane);
        }

        // Under Mono the strip spans the whole DockPanel, so it is kept behind the docked windows.
        public AutoHideStripBase CreateAutoHideStrip(DockPanel panel)
        {
            AutoHideStripBase strip = plain.AutoHideStripFactory.CreateAutoHideStrip(panel);
            strip.Layout += delegate { strip.SendToBack(); };
            return strip;
        }

        /// <summary>
        /// This caption draws only its text, while the VS2005 theme's caption also shows close and
        /// auto-hide buttons, so here a pane cannot be closed or pinned from its caption.
        /// </summary>
        private class PaneCaption : DockPaneCaptionBase
        {
            public PaneCaption(DockPane pane) : base(pane)
            {
            }

            protected override int MeasureHeight()
            {
                return Font.Height + 4;
            }

            protected override void OnRefreshChanges()
            {
                Invalidate();
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                e.Graphics.DrawString(DockPane.CaptionText, Font, SystemBrushes.ControlText, 2, 2);
            }
        }

        // Tabs side by side, each as wide as its TabText
        private class PaneStrip : DockPaneStripBase
        {
            public PaneStrip(DockPane pane) : base(pane)
            {
            }

            private Rectangle TabBounds(int index)
            {
                int x = 0;
                for (int i = 0; i < index; i++)
                {
                    x += TabWidth(i);
                }
                return new Rectangle(x, 0, TabWidth(index), Height - 1);
            }

            private int TabWidth(int index)
            {
                return TextRenderer.MeasureText(Tabs[index].Content.DockHandler.TabText, Font).Width + 8;
            }

            protected override int MeasureHeight()
            {
                return Font.Height + 6;
            }

            /// <summary>
            /// Empty here, so a tab that does not fit is never scrolled into view, unlike the
            /// VS2005 strip, which brings the given document tab into view.
            /// </summary>
            protected override void EnsureTabVisible(IDockContent content)
            {
            }

            protected override void OnRefreshChanges()
            {
                Invalidate();
            }

            protected override int HitTest(Point point)
            {
                for (int i = 0; i < Tabs.Count; i++)
                {
                    if (TabBounds(i).Contains(point))
                    {
                        return i;
                    }
                }
                return -1;
            }

            public override GraphicsPath GetOutline(int index)
            {
                GraphicsPath path = new GraphicsPath();
                path.AddRectangle(RectangleToScreen(TabBounds(index)));
                return path;
            }

            protected override Rectangle GetTabBounds(Tab tab)
            {
                return TabBounds(Tabs.IndexOf(tab));
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                for (int i = 0; i < Tabs.Count; i++)
                {
                    Rectangle bounds = TabBounds(i);
                    if (Tabs[i].Content == DockPane.ActiveContent)
                    {
                        e.Graphics.FillRectangle(SystemBrushes.Window, bounds);
                    }
                    e.Graphics.DrawRectangle(SystemPens.ControlDark, bounds);
                    e.Graphics.DrawString(Tabs[i].Content.DockHandler.TabText, Font, SystemBrushes.ControlText, bounds.X + 4, 3);
                }
            }
        }
    }
}
