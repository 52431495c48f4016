/*
 * A card that owns a list of child cards. It draws like a base card with two tilted shadow
 * rectangles behind it, and its icons expand the group on the canvas, open its settings or list
 * its contents in the canvas's lister. Cloning copies the children recursively. Saving writes the
 * group's own block followed by each child's block, and FindGroupCard lets the loader find a
 * parent group by Uid anywhere below this one.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace ko2co
{
    public class CtkGroupCard : CtkCard
    {
        List<CtkCard> m_cards = new List<CtkCard>();

        public CtkGroupCard(CtkCanvas canvas) : base(canvas)
        {
            Type = "GroupCard";
            // The base constructor has already used one counter value for "Card-n", and this takes
            // the next: with the counter at 1, the label becomes "Group-2" and the counter ends at
            // 3.
            Label = "Group-" + CtkCard.m_cid++;
            m_icons.Add(IconName.Expand, new CtkClickableArea());
        }


        /// <summary>
        /// The copy gets a new Uid from the base constructors, so each cloned child added below
        /// carries that new Uid as ParentUid rather than the original group's.
        /// </summary>
        public CtkGroupCard(CtkCanvas canvas, CtkGroupCard org) : base(canvas, org)
        {
            Type = "GroupCard";
            m_icons.Add(IconName.Expand, new CtkClickableArea());
            foreach(CtkCard card in org.Cards)
            {
                this.Add(card.Clone());

            }
        }

        /// <summary>
        /// A null Uid makes children added through Add carry a null ParentUid, which is saved as an
        /// empty value and read back as top-level.
        /// </summary>
        public void SetRoot()
        {
            this.Uid = null;
            this.ParentUid = null;
        }

        public override CtkCard Clone()
        {
            return new CtkGroupCard(Canvas, this);
        }

        public List<CtkCard> Cards
        {
            get { return m_cards; }
        }

        public void Add(CtkCard card)
        {
            m_cards.Add(card);
            // Links the child to this group for saving and loading; Remove does not reset it.
            card.ParentUid = Uid;
        }

        public void Remove(CtkCard card)
        {
            m_cards.Remove(card);
        }

        public override void Draw(Graphics g)
        {
            int x = CX - (Width >> 1);
            int y = CY - (Height >> 1);

            // The shadow color is BackColor darkened by Darker with a factor of 0.8.
            CtkStockObjects.HSV hsv = new CtkStockObjects.HSV();
            Color col = hsv.Darker(BackColor, 0.8f);
            Brush bru;


            bru = CtkStockObjects.Instance.GetBrush(col);

            // The graphics state is saved so the translation and rotations affect only the two
            // shadows; rotating by +4 and then -8 degrees about the centre tilts them to +4 and -4
            // degrees.
            System.Drawing.Drawing2D.GraphicsState state = g.Save();
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.TranslateTransform(CX, CY);

            int x_r = -(Width >> 1);
            int y_r = -(Height >> 1);

            g.RotateTransform(4);
            g.FillRectangle(bru, x_r - 2, y_r - 2, Width, Height);

            g.RotateTransform(-8);
            g.FillRectangle(bru, x_r + 2, y_r + 2, Width, Height);
           
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.Default;
            g.Restore(state);

            // The face is drawn afterwards in untransformed coordinates, on top of the shadows.
            bru = CtkStockObjects.Instance.GetBrush(BackColor);
            g.FillRectangle(bru, x, y, Width, Height);

            Pen pen = CtkStockObjects.Instance.GetPen(BorderColor);
            g.DrawRectangle(pen, x, y, Width, Height);

            if (Selected)
            {
                pen = CtkStockObjects.Instance.GetPen(SelectedColor);
                pen.Width = 2;
                g.DrawRectangle(pen, x - 3, y - 3, Width + 6, Height + 6);
            }

            bru = CtkStockObjects.Instance.GetBrush(ForeColor);
            RectangleF r = new RectangleF(x + 10, y + 15, Width - 10, Height - 20);
            g.DrawString(Label, Font, bru, r);

            int rx = x + Width - 18;
            int ry = y + 3;
            bru = CtkStockObjects.Instance.GetBrush(Color.Beige);
            r.Width = 18;
            r.Height = 18;
            r.X = rx - 1;
            r.Y = ry - 1;
            g.FillRectangle(bru, r);


            /*** 消去アイコンを表示 */
            Bitmap bm = CtkStockObjects.Instance.GetBitmap("IconClose");
            g.DrawImage(bm, rx, ry);

            CtkClickableArea area_remove = m_icons[IconName.Close];
            area_remove.Set(rx, ry, 16, 16);
            // In this class the rightmost icon's area runs ExpandGroup, and the Expand area in the
            // third position runs ViewGroup.
            area_remove.Click = ExpandGroup;



            /*** 設定アイコンを表示 */
            rx -= 19;

            r.X = rx - 1;
            r.Y = ry - 1;
            g.FillRectangle(bru, r);

            bm = CtkStockObjects.Instance.GetBitmap("IconNote");
            g.DrawImage(bm, rx, ry);

            CtkClickableArea area_setting = m_icons[IconName.Setting];
            area_setting.Set(rx, ry, 16, 16);
            area_setting.Click = CardSetting;
            
            /*** 拡張アイコンを表示 */
            rx -= 19;

            r.X = rx - 1;
            r.Y = ry - 1;
            g.FillRectangle(bru, r);

            bm = CtkStockObjects.Instance.GetBitmap("IconExpand");
            g.DrawImage(bm, rx, ry);

            CtkClickableArea area_expand = m_icons[IconName.Expand];
            area_expand.Set(rx, ry, 16, 16);
            area_expand.Click = ViewGroup;
        }

        /*
         * グループの中身をListerに表示する
         */
        public void ViewGroup()
        {
            // Cards are deselected and the lister is refilled from the children before it is shown
            // at the group's centre.
            Canvas.DeselectAllCards();

            CtkLister lister = Canvas.Lister;
            lister.Clear();

            foreach (var card in m_cards)
            {
                lister.Add(card);
            }

            lister.Show(this, this.CX, this.CY);
        }

        public void ExpandGroup()
        {
            Canvas.ExpandGroup(this);
        }

        public override void Save(System.IO.StreamWriter sw)
        {
            base.Save(sw);

            foreach (CtkCard card in m_cards)
            {
                card.Save(sw);
            }
        }

        public CtkGroupCard FindGroupCard(string uid)
        {
            foreach(var c in m_cards)
            {
                // Groups are recognised by the Type string, not by class; the search is
                // depth-first, returns the first match, or null when no descendant has the uid,
                // and never compares this group's own Uid.
                if(c.Type.CompareTo("GroupCard")==0)
                {
                    CtkGroupCard gc = (CtkGroupCard)c;
                    if(gc.Uid.CompareTo(uid)==0)
                    {
                        return gc;
                    }

                    var ngc = gc.FindGroupCard(uid);
                    if(ngc != null)
                    {
                        return ngc;
                    }
                }
            }

            return null;
        }
    }
}
