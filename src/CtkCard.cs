/*
 * Defines the base card that the canvas draws, hit-tests, drags and writes to a line-based text
 * file. Each card is a rectangle centred on CX and CY. Draw paints it and also places the
 * clickable icon areas that MouseDown tests later, so icon clicks depend on the most recent paint.
 * MouseDown records the press point that MouseMove uses for incremental dragging. Save writes a
 * //BEGIN=Type block of key=value lines closed by //END, and Load reads such a block back through
 * LoadAttribute after the caller has consumed the //BEGIN line.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ko2co
{
    /***
     * カードの基底
     */
    public class CtkCard
    {
        /// <summary>
        /// Keys for the clickable icon areas in m_icons; the base constructor registers Close,
        /// Setting and Link, and CtkGroupCard adds Expand.
        /// </summary>
        public enum IconName
        {
            Close = 0,
            Setting = 1,
            Expand = 2,
            Link = 3
        }

        /// <summary>
        /// Static counter shared by every card, used to number default labels; each constructor run
        /// takes the next value, so copies and groups also use up numbers.
        /// </summary>
        static protected int m_cid = 1;
        protected int m_px;
        protected int m_py;
        /// <summary>
        /// Press position and button saved by MouseDown; MouseMove measures drag deltas from m_px
        /// and m_py and then advances them.
        /// </summary>
        protected MouseButtons m_buttons;
        /// <summary>
        /// Bounds and click handlers are assigned to these areas during Draw, not when they are
        /// created.
        /// </summary>
        protected Dictionary<IconName, CtkClickableArea> m_icons = new Dictionary<IconName, CtkClickableArea>();

        /** その他 */
        public CtkCanvas Canvas { get; set; }

        /**
         * 親カードのUid
         */
        public string ParentUid { get; set; }
        public string Uid { get; set; }
        public string Label { get; set; }
        public int CX { get; set; }
        public int CY { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public Color ForeColor { get; set; }
        public Color BackColor { get; set; }
        public Color BorderColor { get; set; }
        public Color SelectedColor { get; set; }
        public double Scale { get; set; }
        public double Angle { get; set; }
        public Image Image { get; set; }
        public Font Font { get; set; }
        public bool Selected { get; set; }
        public string Type { get; set; }
        public DateTime Created { get; set; }
        public string Memo { get; set; }
        public string Link { get; set; }

        /**
         * コンストラクタ
         */
        public CtkCard(CtkCanvas canvas)
        {
            // A fresh GUID string identifies the card in saved files, and child cards refer to
            // their group through it as ParentUid.
            Uid = System.Guid.NewGuid().ToString();
            ParentUid = null;
            Type = "Card";
            Canvas = canvas;
            // Post-increment: the first card built gets "Card-1" and leaves the counter at 2.
            Label = "Card-" + m_cid++;
            CX = 100;
            CY = 100;
            Width = Config.Instance.CardWidth;
            Height = Config.Instance.CardHeight;
            var cpair = Config.Instance.CardColorPair;
            ForeColor = cpair.Fore;
            BackColor = cpair.Back;
            BorderColor = Color.Gray;
            SelectedColor = Color.Orange;
            Scale = 1.0;
            Angle = 0.0;
            Font = Config.Instance.CardFont;
            Created = DateTime.Now;
            Memo = "";
            Link = "";

            // Expand is not registered here because CtkGroupCard adds it, and Dictionary.Add
            // throws if the same key is added twice.
            m_icons.Add(IconName.Close, new CtkClickableArea());
            m_icons.Add(IconName.Setting, new CtkClickableArea());
            m_icons.Add(IconName.Link, new CtkClickableArea());
        }

        /**
         * コピーコンストラクタ
         */
        protected CtkCard(CtkCanvas canvas, CtkCard org) : this(canvas)
        {
            // this(canvas) has already given the copy a new Uid, a null ParentUid, Type "Card" and
            // fresh icon areas; only appearance, position, text, memo and link come from org,
            // Selected and Image are not copied, and Created is set to the current time.
            Label = org.Label;
            CX = org.CX;
            CY = org.CY;
            Width = org.Width;
            Height = org.Height;                       
            ForeColor = org.ForeColor;
            BackColor = org.BackColor;
            BorderColor = org.BorderColor;
            SelectedColor = org.SelectedColor;
            Scale = org.Scale;
            Angle = org.Angle;
            Font = org.Font;
            Created = DateTime.Now;
            Memo = org.Memo;
            Link = org.Link;
        }

        /**
         * 自分を複製する
         */
        public virtual CtkCard Clone()
        {
            // Copies the card's own fields through the copy constructor; CtkGroupCard overrides
            // this to copy its children as well.
            return new CtkCard(Canvas, this);
        }

        /**
         * 文字列に変換する
         */
        public override string ToString()
        {
            // CtkLister's list box displays cards through this, so items appear by their Label.
            return Label;
        }

        /**
         * 描画
         * @param g Graphicsオブジェクト
         */
        public virtual void Draw(Graphics g)
        {
            
            // Top-left corner from the centre, with >>1 halving the size: CX=100 and Width=120
            // give x=40.
            int x = CX - (Width >> 1);
            int y = CY - (Height >> 1);

            Brush bru = CtkStockObjects.Instance.GetBrush(BackColor);
            g.FillRectangle(bru, x, y, Width, Height);

            Pen pen = CtkStockObjects.Instance.GetPen(BorderColor);
            g.DrawRectangle(pen, x, y, Width, Height);

            // The selection frame sits 3 pixels outside the card border and is drawn with a
            // 2-pixel pen.
            if (Selected)
            {
                pen = CtkStockObjects.Instance.GetPen(SelectedColor);
                pen.Width = 2;
                g.DrawRectangle(pen, x - 3, y - 3, Width + 6, Height + 6);
            }

            bru = CtkStockObjects.Instance.GetBrush(ForeColor);  
            // Label text wraps inside a rectangle that starts 10 pixels in and 20 down, which
            // leaves the top strip free for the icons.
            RectangleF r = new RectangleF(x + 10, y + 20, Width - 10, Height - 20);
            g.DrawString(Label, Font, bru, r);

            // Icons are placed right to left in 19-pixel steps: close at x+Width-18, setting at
            // x+Width-37 and link at x+Width-56, each on an 18x18 beige square one pixel up and
            // left of its 16x16 image; the rectangle r is reused for every backdrop.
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

            // The hit area matches the 16x16 image at the spot just drawn; setting it again on
            // every paint keeps clicks lined up after the card moves.
            CtkClickableArea area_remove = m_icons[IconName.Close];
            area_remove.Set(rx, ry, 16, 16);
            area_remove.Click = RemoveCard;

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

            /*** ジャンプアイコンを表示 */
            rx -= 19;

            r.X = rx - 1;
            r.Y = ry - 1;
            g.FillRectangle(bru, r);

            bm = CtkStockObjects.Instance.GetBitmap("IconGo");
            g.DrawImage(bm, rx, ry);

            CtkClickableArea area_goto = m_icons[IconName.Link];
            area_goto.Set(rx, ry, 16, 16);
            area_goto.Click = GoToLink;
        }

        /**
         * リンクを開く（ファイル、ディレクトリ、HTTPリンク）
         */
        protected void GoToLink()
        {
            // A link starting with "http" opens in the canvas's embedded browser; otherwise an
            // existing file or directory is handed to the shell through Process.Start, and any
            // other value only produces the console trace below.
            if (Link.StartsWith("http"))
            {
                Canvas.WebBrowser.Navigate(Link);
                Canvas.WebBrowser.Show();
            }
            else if (System.IO.File.Exists(Link))
            {
                System.Diagnostics.Process.Start(Link);
            }
            else if (System.IO.Directory.Exists(Link))
            {
                System.Diagnostics.Process.Start(Link);
            }

            Console.WriteLine("path=" + Link + ":" + System.IO.File.Exists(Link).ToString());
        }

        protected void RemoveCard()
        {
            // Click handler of the close icon; the removal itself is done by the canvas.
            Canvas.RemoveCard(this);
        }

        protected void CardSetting()
        {
            // The form comes from the canvas, is filled from this card and shown modally; Refresh
            // runs only after the dialog closes, so edits made in it get repainted.
            var form = Canvas.GetCardForm();
            form.LoadCard(this);
            form.StartPosition = FormStartPosition.CenterParent;
            form.ShowDialog();
            Canvas.Refresh();
        }

        /**
         * マウスが押された時の処理
         */
        public bool MouseDown(MouseEventArgs e)
        {
            Console.WriteLine("CtkCard::MouseDown");
            // The press point and button are stored before icon testing, so a later MouseMove
            // drags from here even when no icon was hit.
            m_px = e.X;
            m_py = e.Y;
            m_buttons = e.Button;
            // Only a left press tests icons; the first area whose Action returns true ends the
            // loop with true, and false tells the caller to treat the press as an ordinary card
            // press.
            if(e.Button == MouseButtons.Left)
            {
                foreach (var x in m_icons.Values)
                {
                    if(x.Action(e.X, e.Y))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /**
         * マウスが移動した時の処理
         */
        public bool MouseMove(MouseEventArgs e)
        {
            // Dragging needs both the left button and Selected; deltas run from the last recorded
            // point, which advances each time, so pressing at (50,40) and moving to (55,38) shifts
            // the card by (5,-2).
            if(e.Button == MouseButtons.Left && Selected)
            {
                int dx = e.X - m_px;
                int dy = e.Y - m_py;
                CX += dx;
                CY += dy;
                m_px = e.X;
                m_py = e.Y;
                return true;
            }

            return false;
        }

        /**
         * カードを動かす
         * @param dx delta X
         * @param dy delta Y
         */
        public void Move(int dx, int dy)
        {
            // Shifts only the centre; the icon areas follow on the next Draw.
            CX += dx;
            CY += dy;
        }

        /***
         * カードの領域を返す
         */
        public Rectangle Geometry()
        {
            // Same rectangle that Draw fills, returned for callers that need the card's bounds.
            Rectangle rect = new Rectangle();
            rect.X = CX - (Width >> 1);
            rect.Y = CY - (Height >> 1);
            rect.Width = Width;
            rect.Height = Height;
            return rect;
        }

        /**
         * 指定されたポイントがカードの内部にあるかどうかチェック
         * @param x point X
         * @param y point Y
         * @return true or false
         */
        public bool InArea(int x, int y)
        {
            int x1 = (CX - (Width >> 1));
            int y1 = (CY - (Height >> 1));
            int x2 = x1 + Width;
            int y2 = y1 + Height;

            // Both edges are inclusive, so a card 120 wide centred on 100 accepts x from 40 to
            // 160.
            if(x >= x1 && y >= y1 && x <= x2 && y <= y2)
            {
                return true;
            }
            return false;
        }

        
        /// <summary>
        /// Writes one key=value line per field; Type travels on the //BEGIN line instead, and
        /// border color, selected color, scale, angle and font are not written. A null ParentUid is
        /// written as an empty value, which LoadAttribute turns back into null.
        /// </summary>
        protected void SaveAttributes(System.IO.StreamWriter sw)
        {
            sw.WriteLine("Uid=" + Uid);
            sw.WriteLine("ParentUid=" + ParentUid);
            sw.WriteLine("Label=" + Label);            
            // ToArgb packs alpha and RGB into a signed int, which Int32.Parse reads back on load.
            sw.WriteLine("ForeColor=" + ForeColor.ToArgb());
            sw.WriteLine("BackColor=" + BackColor.ToArgb());
            sw.WriteLine("CX=" + CX);
            sw.WriteLine("CY=" + CY);
            sw.WriteLine("Width=" + Width);
            sw.WriteLine("Height=" + Height);
            // Created uses DateTime's default string form, which depends on the current culture,
            // and DateTime.Parse reads it back with the current culture.
            sw.WriteLine("Created=" + Created);            
            // Backslashes are doubled first, then CR and LF become \r and \n, so the memo stays on
            // one line; LoadAttribute reverses this with Regex.Unescape, and a memo of a, line
            // feed, b is written as the four characters a\nb.
            sw.WriteLine("Memo=" + Memo.Replace("\\", "\\\\").Replace("\r", "\\r").Replace("\n", "\\n"));
            sw.WriteLine("Link=" + Link);
        }

        /**
         * ファイルに保存する
         */
        public virtual void Save(System.IO.StreamWriter sw)
        {
            // A group's children are not nested inside this block; CtkGroupCard.Save writes them
            // as separate blocks after its own //END.
            sw.WriteLine("//BEGIN=" + Type);
            SaveAttributes(sw);
            sw.WriteLine("//END");
        }

        public void LoadAttribute(string aline)
        {
            // Splits at the first '=', so a value may itself contain '='; on a line with no '='
            // IndexOf returns -1 and Substring throws. Keys not listed below are ignored.
            int pos = aline.IndexOf('=');
            string key = aline.Substring(0, pos);
            string val = aline.Substring(pos + 1);

            switch (key)
            {
                case "Uid":
                    Uid = val;
                    break;

                case "ParentUid":
                    if(val=="")
                    {
                        ParentUid = null;
                    }
                    else
                    {
                        ParentUid = val;
                    }
                    
                    break;

                case "Label":
                    Label = val;
                    break;

                case "ForeColor":
                    ForeColor = Color.FromArgb(Int32.Parse(val));
                    break;

                case "BackColor":
                    BackColor = Color.FromArgb(Int32.Parse(val));
                    break;

                case "CX":
                    CX = Int32.Parse(val);
                    break;

                case "CY":
                    CY = Int32.Parse(val);
                    break;

                case "Width":
                    Width = Int32.Parse(val);
                    break;

                case "Height":
                    Height = Int32.Parse(val);
                    break;

                case "Created":
                    Created = DateTime.Parse(val);
                    break;

                case "Link":
                    Link = val;
                    break;

                case "Memo":
                    Memo = System.Text.RegularExpressions.Regex.Unescape(val);
                    break;
            }
        }

        /**
         * ファイルから読み込む
         */
        public virtual void Load(System.IO.StreamReader sr)
        {
            // Reads lines up to //END. A //BEGIN before that means the block was never closed and
            // ends the load with an exception. The caller must already have read this card's own
            // //BEGIN line, as CtkFile.Load does.
            while (true)
            {
                string aline = sr.ReadLine();

                if (aline.StartsWith("//END"))
                {
                    break;
                }

                if (aline.StartsWith("//BEGIN"))
                {
                    throw new Exception("Invalid File Format.");
                }

                LoadAttribute(aline);
            }
        }

    }  /*** class CtkCard */


}  /*** namespace */
