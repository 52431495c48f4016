/*
 * A double-buffered control that keeps the table's cards in the Cards list of a root group card.
 * It draws them in list order and hit-tests from the end, so later cards sit on top. A left press
 * first checks the Information panel's drag region. Otherwise it offers the press to the topmost
 * card under the pointer and, unless that card takes it, makes it the only selected card and
 * remembers it for dragging. Moves shift the panel, forward to the dragged card, or become a
 * drag-and-drop once the pointer is over a child control, and release ends both. The card form and
 * browser window are created on first use and then reused.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ko2co
{
    /***
     * カードを並べる机
     */
    public class CtkCanvas : Control
    {
        /** 机の上のカード（ルートのグループ） */
        CtkGroupCard m_root;
        Information m_info;
        CtkLister m_lister;
        CardForm m_cardForm;
        CtkWebBrowser m_browser;

        /** ドラッグ中のカード */
        CtkCard m_dragCard;
        /// <summary>
        /// Offset from the pointer to the Information panel's corner, taken only when a panel drag
        /// starts.
        /// </summary>
        int m_dx;
        int m_dy;

        public CtkCanvas()
        {
            DoubleBuffered = true;
            // Without AllowDrop the drag enter and drop handlers below are never raised.
            AllowDrop = true;
            m_root = new CtkGroupCard(this);
            m_root.SetRoot();
            m_info = new Information(this);
            m_lister = new CtkLister(this);
        }

        public CtkGroupCard Root
        {
            get { return m_root; }
        }

        public Information Information
        {
            get { return m_info; }
        }

        public CtkLister Lister
        {
            get { return m_lister; }
        }

        public CtkWebBrowser WebBrowser
        {
            get
            {
                // Created on first request and kept; the browser form hides itself when the user
                // closes it, so this one instance stays usable.
                if (m_browser == null)
                {
                    m_browser = new CtkWebBrowser();
                }
                return m_browser;
            }
        }

        public CardForm GetCardForm()
        {
            if (m_cardForm == null)
            {
                m_cardForm = new CardForm();
            }
            return m_cardForm;
        }

        public void AddCard(CtkCard card)
        {
            m_root.Add(card);
            Invalidate();
        }

        public void RemoveCard(CtkCard card)
        {
            m_root.Remove(card);
            Invalidate();
        }

        public void RemoveAll()
        {
            m_root.Cards.Clear();
            Invalidate();
        }

        /// <summary>
        /// Only top-level cards are cleared; cards inside groups keep their flag.
        /// </summary>
        public void DeselectAllCards()
        {
            foreach (var card in m_root.Cards)
            {
                card.Selected = false;
            }
            Invalidate();
        }

        /**
         * グループを机の上に広げる
         */
        public void ExpandGroup(CtkGroupCard group)
        {
            // The group leaves the table first, then each child is appended on top, stepped 20
            // pixels right and down per index: for a group at (300,200) the children land at
            // (300,200), (320,220) and so on.
            RemoveCard(group);

            int i = 0;
            foreach (var card in group.Cards)
            {
                card.CX = group.CX + i * 20;
                card.CY = group.CY + i * 20;
                AddCard(card);
                i++;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.FillRectangle(CtkStockObjects.Instance.GetBrush(Config.Instance.CardTableColorPair.Back), ClientRectangle);

            foreach (var card in m_root.Cards)
            {
                card.Draw(g);
            }

            m_info.Draw(g);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            m_dragCard = null;

            // The panel wins over any card under it, and the stored offset lets it follow the
            // pointer without jumping.
            if (e.Button == MouseButtons.Left && m_info.Visible && m_info.IsMovableRegion(e.X, e.Y))
            {
                m_info.Dragging = true;
                m_dx = e.X - m_info.X;
                m_dy = e.Y - m_info.Y;
                return;
            }

            /*** 一番上のカードから探す */
            var cards = m_root.Cards;
            for (int i = cards.Count - 1; i >= 0; i--)
            {
                var card = cards[i];
                if (card.InArea(e.X, e.Y))
                {
                    // If the card's own handler returns true, selection and dragging stay as they
                    // were.
                    if (card.MouseDown(e))
                    {
                        return;
                    }

                    DeselectAllCards();
                    card.Selected = true;
                    m_dragCard = card;
                    return;
                }
            }

            DeselectAllCards();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (m_info.Dragging)
            {
                m_info.Translate(e.X - m_dx, e.Y - m_dy);
                Invalidate();
            }
            else if (m_dragCard != null && e.Button == MouseButtons.Left && GetChildAtPoint(e.Location) != null)
            {
                /*** 開いているハコの上に来たらドラッグ＆ドロップに移る */
                var card = m_dragCard;
                // The drag card is cleared before DoDragDrop, which blocks until the drop
                // finishes; a Move result means the target took the card, so it leaves the table.
                m_dragCard = null;
                if (DoDragDrop(card, DragDropEffects.Move) == DragDropEffects.Move)
                {
                    RemoveCard(card);
                }
            }
            else if (m_dragCard != null && m_dragCard.MouseMove(e))
            {
                Invalidate();
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            m_info.Dragging = false;
            m_dragCard = null;
        }

        protected override void OnDragEnter(DragEventArgs e)
        {
            base.OnDragEnter(e);
            e.Effect = e.Data.GetDataPresent(typeof(CtkCard)) ? DragDropEffects.Move : DragDropEffects.None;
        }

        protected override void OnDragDrop(DragEventArgs e)
        {
            base.OnDragDrop(e);
            if (e.Data.GetDataPresent(typeof(CtkCard)))
            {
                CtkCard card = (CtkCard)e.Data.GetData(typeof(CtkCard));
                // The event carries screen coordinates; the card is placed at the client point and
                // appended on top.
                Point p = PointToClient(new Point(e.X, e.Y));
                card.CX = p.X;
                card.CY = p.Y;
                AddCard(card);
            }
        }
    }
}
