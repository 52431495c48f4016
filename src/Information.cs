/*
 * Draws a movable overlay panel on the canvas: a 100 by 20 title bar at (X, Y) with message lines
 * below it, 16 pixels apart. WriteLine adds to a bounded history and repaints the whole canvas.
 * IsMovableRegion hit-tests the title bar, Translate moves the panel, and Dragging is a flag kept
 * for callers. Visibility starts from the configuration value read at construction.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ko2co
{
    public class Information
    {
        private CtkCanvas m_canvas;

        private Brush m_fore;

        private Font m_font;

        private List<string> m_history = new List<string>();

        public Information(CtkCanvas canvas)
        {
            m_canvas = canvas;

            m_fore = new SolidBrush(Color.Snow);

            m_font = new Font("Meiryo UI", 9);

            this.X = 10;
            this.Y = 10;
            this.Dragging = false;

            this.Visible = Config.Instance.InfoVisibility;
        }

        public void WriteLine(string aline)
        {
            m_history.Add(aline);
            // Trimming happens after adding, so at most 19 lines are kept: when the 20th line
            // arrives, the oldest is removed.
            if (m_history.Count >= 20)
            {
                m_history.RemoveAt(0);
            }
            m_canvas.Refresh();
        }

        public int X { get; set; }

        public int Y { get; set; }

        public bool Dragging { get; set; }

        public bool Visible { get; set; }

        public bool IsMovableRegion(int px, int py)
        {
            // The bounds are inclusive and cover the title bar that Draw fills.
            if (px >= this.X && py >= this.Y && px <= this.X + 100 && py <= this.Y + 20)
            {
                return true;
            }
            return false;
        }

        public void Draw(Graphics g)
        {
            if (!this.Visible)
            {
                return;
            }

            var brush = CtkStockObjects.Instance.GetBrush(Color.SeaGreen);
            g.FillRectangle(brush, this.X, this.Y, 100, 20);
            g.DrawString("Information", m_font, m_fore, this.X + 2, this.Y + 2);

            int x = this.X;
            int y = this.Y + 20;

            foreach (var line in m_history)
            {
                g.DrawString(line, m_font, m_fore, x, y);
                y += 16;
            }
        }

        /// <summary>
        /// Sets an absolute position, not an offset.
        /// </summary>
        public void Translate(int x, int y)
        {
            this.X = x;
            this.Y = y;
        }
    }
}
