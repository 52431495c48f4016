/*
 * Supplies a process-wide cache of GDI+ drawing objects and the preset colour lists for card
 * tables and cards. One instance, created by the static field initializer and reached through
 * Instance, holds dictionaries and a list that map a colour, a font family and size, or a resource
 * name to an object. Each object is built on first request and the same object is returned
 * afterwards. Nested types add an HSV colour model that converts to and from RGB, and a
 * foreground/background pair that can paint a list item. A static helper turns "#rrggbb" or a
 * colour name into a Color.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ko2co
{
    public class CtkStockObjects
    {
        /// <summary>
        /// Keys compare by Color.Equals, which also checks whether a colour is named, so
        /// Color.White and Color.FromArgb(255, 255, 255) get separate brushes.
        /// </summary>
        private Dictionary<Color, Brush> m_brush = new Dictionary<Color, Brush>();
        private Dictionary<Color, Pen> m_pen = new Dictionary<Color, Pen>();
        /// <summary>
        /// GetFont searches this linearly; entries are only ever appended.
        /// </summary>
        private List<FontSpec> m_fonts = new List<FontSpec>();
        /// <summary>
        /// May hold null for a name that has no resource (see GetBitmap).
        /// </summary>
        private Dictionary<string, Bitmap> m_bitmap = new Dictionary<string, Bitmap>();

        // 机の色
        private List<CtkColorPair> m_cardTableColorPairs = new List<CtkColorPair>();
        // カードの色
        private List<CtkColorPair> m_cardColorPairs = new List<CtkColorPair>();

        /// <summary>
        /// The static initializer runs once, the first time the type is used, so the private
        /// constructor runs exactly once and Instance needs no locking.
        /// </summary>
        private static CtkStockObjects m_singleton = new CtkStockObjects();

        /// <summary>
        /// The field initializers have already created both lists before this body runs, so
        /// CardColorPairs can be filled here through the property.
        /// </summary>
        private CtkStockObjects()
        {
            // シングルトン
            // テーブルは上の色、左の色。分かりやすくワンセットで作る。

            m_cardTableColorPairs.Add(new CtkColorPair(Color.White, Color.LightSlateGray));
            // String2Color is static, so it can be called during construction; "#123456" becomes
            // an opaque colour with R 0x12, G 0x34, B 0x56.
            m_cardTableColorPairs.Add(new CtkColorPair(Color.White, String2Color("#123456")));
            m_cardTableColorPairs.Add(new CtkColorPair(Color.White, Color.DimGray));
            m_cardTableColorPairs.Add(new CtkColorPair(Color.White, Color.DarkSlateGray));
            m_cardTableColorPairs.Add(new CtkColorPair(Color.White, String2Color("#4d260b")));

            this.CardColorPairs.Add(new CtkColorPair(Color.Black, Color.AntiqueWhite));
            this.CardColorPairs.Add(new CtkColorPair(Color.Black, Color.Silver));
            this.CardColorPairs.Add(new CtkColorPair(Color.Black, Color.Snow));
            this.CardColorPairs.Add(new CtkColorPair(Color.Black, Color.Linen));
            this.CardColorPairs.Add(new CtkColorPair(Color.Black, Color.PeachPuff));
            this.CardColorPairs.Add(new CtkColorPair(Color.Black, Color.Azure));
            this.CardColorPairs.Add(new CtkColorPair(Color.Black, Color.Lavender));

            this.CardColorPairs.Add(new CtkColorPair(Color.White, Color.RoyalBlue)); // p 
            this.CardColorPairs.Add(new CtkColorPair(Color.White, Color.Teal));
            this.CardColorPairs.Add(new CtkColorPair(Color.White, Color.DarkSlateGray));
            this.CardColorPairs.Add(new CtkColorPair(Color.White, Color.DarkGreen));

            this.CardColorPairs.Add(new CtkColorPair(Color.Black, Color.MediumSeaGreen)); // h
            this.CardColorPairs.Add(new CtkColorPair(Color.Black, Color.LightGreen));
            this.CardColorPairs.Add(new CtkColorPair(Color.Black, Color.Lime));
            this.CardColorPairs.Add(new CtkColorPair(Color.Black, Color.YellowGreen));

            this.CardColorPairs.Add(new CtkColorPair(Color.White, Color.DarkOliveGreen)); // o
            this.CardColorPairs.Add(new CtkColorPair(Color.Black, Color.OliveDrab));
            this.CardColorPairs.Add(new CtkColorPair(Color.Black, Color.DarkKhaki));
            this.CardColorPairs.Add(new CtkColorPair(Color.Black, Color.Khaki));
            this.CardColorPairs.Add(new CtkColorPair(Color.Black, Color.Gold));
            this.CardColorPairs.Add(new CtkColorPair(Color.Black, Color.Orange));

            this.CardColorPairs.Add(new CtkColorPair(Color.Black, Color.Sienna)); // m
            this.CardColorPairs.Add(new CtkColorPair(Color.Black, Color.Salmon));
            this.CardColorPairs.Add(new CtkColorPair(Color.Black, Color.Crimson));
            this.CardColorPairs.Add(new CtkColorPair(Color.Black, Color.Violet));
        }

        public enum Id
        {
            None,
            CardFore,
            CardBack,
            CardBorder,
            End
        }

        public static CtkStockObjects Instance
        {
            get
            {
                return m_singleton;
            }
        }
        #region リソース類

        /// <summary>
        /// Returns the cached SolidBrush for the colour, or creates and stores one. Every caller
        /// shares the same object, so no caller may dispose it while it sits in the cache.
        /// </summary>
        public Brush GetBrush(Color color)
        {
            if (m_brush.ContainsKey(color))
            {
                return m_brush[color];
            }

            var brush = new SolidBrush(color);
            m_brush[color] = brush;

            return brush;
        }

        /// <summary>
        /// Same cache-or-create pattern as GetBrush, for pens of the default one-pixel width.
        /// </summary>
        public Pen GetPen(Color color)
        {
            if (m_pen.ContainsKey(color))
            {
                return m_pen[color];
            }

            var pen = new Pen(color);
            m_pen[color] = pen;

            return pen;
        }

        /// <summary>
        /// Keeps the lookup key (family and size) beside the Font it built, so GetFont can match a
        /// request without inspecting Font objects.
        /// </summary>
        class FontSpec
        {
            public string Family { get; set; }
            public int Size { get; set; }
            public Font Font
            {
                get;
                set;
            }

            public FontSpec(string family, int size)
            {
                this.Family = family;
                this.Size = size;
                // The int size widens to float and is read in points, the default unit of this
                // Font constructor.
                this.Font = new Font(this.Family, size);
            }

            /// <summary>
            /// The family comparison is ordinal and case-sensitive, so "Arial" and "arial" produce
            /// two cached fonts.
            /// </summary>
            public bool Same(string family, int size)
            {
                if (family == this.Family && size == this.Size)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Returns the first cached font with the same family and size; otherwise it builds one and
        /// appends it. Lookup cost grows with the number of distinct fonts requested.
        /// </summary>
        public Font GetFont(string family, int size)
        {
            foreach (var f in m_fonts)
            {
                if (f.Same(family, size))
                {
                    return f.Font;
                }
            }

            var ff = new FontSpec(family, size);

            m_fonts.Add(ff);
            return ff.Font;
        }

        public Bitmap GetBitmap(string name)
        {
            if (m_bitmap.ContainsKey(name))
            {
                return m_bitmap[name];
            }

            // ResourceManager.GetObject returns null when no resource has that name, and that null
            // is cached too, so later calls return null directly. A resource that is not a Bitmap
            // makes the cast throw InvalidCastException.
            Bitmap bitmap = (Bitmap)ko2co.Properties.Resources.ResourceManager.GetObject(name);

            m_bitmap[name] = bitmap;
            return bitmap;
        }
        #endregion

        #region カードの色

        /// <summary>
        /// Returns the live list, not a copy, so anything a caller adds or removes changes the
        /// presets seen by every user of Instance.
        /// </summary>
        public List<CtkColorPair> CardTableColorPairs
        {
            get
            {
                return m_cardTableColorPairs;
            }
        }

        public List<CtkColorPair> CardColorPairs
        {
            get
            {
                return m_cardColorPairs;
            }
        }

        /// <summary>
        /// Hue is in degrees; saturation and value are fractions. The fields change only through
        /// the constructor, FromColor and Darker.
        /// </summary>
        public class HSV
        {
            private float _h;
            private float _s;
            private float _v;

            public float H
            {
                get { return this._h; }
            }

            public float S
            {
                get { return this._s; }
            }

            public float V
            {
                get { return this._v; }
            }

            public HSV()
            {
            }

            public HSV(float h, float s, float v)
            {
                _h = h;
                _s = s;
                _v = v;
            }

            /// <summary>
            /// Overwrites this instance with hue in [0, 360) and saturation and value in [0, 1];
            /// alpha is ignored. Example: Color.Orange (255, 165, 0) gives max 1, min 0 and C 1.
            /// Hue is (0.647 - 0) / 1 * 60 ≈ 38.8, saturation is 1 and value is 1.
            /// </summary>
            public void FromColor(Color rgb)
            {
                float r = rgb.R / 255.0f;
                float g = rgb.G / 255.0f;
                float b = rgb.B / 255.0f;

                float max = Math.Max(r, Math.Max(g, b));
                float min = Math.Min(r, Math.Min(g, b));

                float hue;
                float saturation;

                float value = max;
                // Greys have no defined hue, so hue and saturation become 0, which also avoids
                // dividing by a C of 0 below.
                if (max == min)
                {
                    hue = 0.0f;
                    saturation = 0.0f;
                }
                else
                {
                    float C = max - min;
                    // When two channels tie for the maximum, the earlier test wins. Both formulas
                    // give the same hue at such a tie: r = g = 1, b = 0 gives 1 either way, which
                    // is 60 degrees.
                    if (max == r)
                    {
                        hue = (g - b) / C;
                    }
                    else if (max == g)
                    {
                        hue = (b - r) / C + 2.0f;
                    }
                    else
                    {
                        hue = (r - g) / C + 4.0f;
                    }
                    hue *= 60.0f;
                    // Only the red sector can go negative, when b exceeds g, so adding 360 brings
                    // the hue back into [0, 360).
                    if (hue < 0.0f)
                    {
                        hue += 360.0f;
                    }
                    // In this branch max is above min, so max is never zero here.
                    saturation = C / max;
                }

                this._h = hue;
                this._s = saturation;
                this._v = value;
            }

            /// <summary>
            /// Splits the hue into six 60-degree sectors. For the Orange example, h is 0.647, i is
            /// 0, f is 0.647, p is 0 and q is 0.647, which rounds back to (255, 165, 0).
            /// </summary>
            public Color ToColor()
            {
                float v = this.V;
                float s = this.S;
                float r, g, b;

                // Zero saturation means grey, so the hue is ignored and every channel equals the
                // value.
                if (s == 0.0f)
                {
                    r = v;
                    g = v;
                    b = v;
                }
                else
                {
                    float h = this.H / 60.0f;
                    int i = (int)Math.Floor(h);
                    float f = h - i;
                    float p = v * (1.0f - s);
                    float q;
                    // In even sectors the moving channel rises with f, and in odd sectors it
                    // falls, so one q covers both ramps.
                    if (i % 2 == 0)
                    {
                        q = v * (1.0f - (1.0f - f) * s);
                    }
                    else
                    {
                        q = v * (1.0f - f * s);
                    }
                    switch (i)
                    {
                        case 0: r = v; g = q; b = p; break;
                        case 1: r = q; g = v; b = p; break;
                        case 2: r = p; g = v; b = q; break;
                        case 3: r = p; g = q; b = v; break;
                        case 4: r = q; g = p; b = v; break;
                        case 5: r = v; g = p; b = q; break;
                        // Reached when H lies outside [0, 360). For example, an H of 360 gives i =
                        // 6, and a negative H can be passed through the constructor.
                        default: throw new ArgumentException("色相の値が不正です。", "hsv");
                    }
                }
                // The three-argument FromArgb gives alpha 255. Each channel must land in 0..255 or
                // FromArgb throws ArgumentException. Math.Round sends halves to the even
                // neighbour, so 127.5 becomes 128.
                return Color.FromArgb((int)Math.Round(r * 255), (int)Math.Round(g * 255), (int)Math.Round(b * 255));
            }

            /// <summary>
            /// Loads baseColor into this instance, scales value by amount and converts back; the
            /// scaled HSV stays stored. White with amount 0.5 gives V 0.5 and (128, 128, 128). An
            /// amount above 1 can push V past 1 and make ToColor throw.
            /// </summary>
            public Color Darker(Color baseColor, float amount)
            {
                this.FromColor(baseColor);
                this._v *= amount;
                return this.ToColor();
            }
        }

        /// <summary>
        /// Fore is the text colour painted over Back in Draw.
        /// </summary>
        public class CtkColorPair
        {
            public Color Fore { get; set; }

            public Color Back { get; set; }

            /// <summary>
            /// 前景色と背景色のセット
            /// </summary>
            /// <param name="fore"></param>
            /// <param name="back"></param>
            public CtkColorPair(Color fore, Color back)
            {
                this.Fore = fore;
                this.Back = back;
            }

            /// <summary>
            /// Paints an owner-drawn list item: it fills e.Bounds with Back, then writes the word
            /// "Text" in Fore at the top-left in the item's font. Both brushes are created and
            /// disposed on each call instead of coming from the cache.
            /// </summary>
            public void Draw(DrawItemEventArgs e)
            {
                Graphics g = e.Graphics;

                System.Drawing.Brush backBrush = new System.Drawing.SolidBrush(this.Back);
                g.FillRectangle(backBrush, e.Bounds);
                backBrush.Dispose();

                System.Drawing.Brush foreBrush = new System.Drawing.SolidBrush(this.Fore);
                g.DrawString("Text", e.Font, foreBrush, e.Bounds.Left, e.Bounds.Top);
                foreBrush.Dispose();
            }

            /// <summary>
            /// Returns the same fixed word that Draw paints, so presets differ only by colour.
            /// </summary>
            public override string ToString()
            {
                return "Text";
            }
        }

        /// <summary>
        /// A leading '#' means six hex digits. Prefixing "0xff" gives alpha 255; Convert.ToInt32 in
        /// base 16 accepts the 0x prefix and reads 0xffrrggbb as a negative int, whose bits
        /// FromArgb takes as ARGB. Any other text goes to Color.FromName, which yields all-zero
        /// components for an unknown name. name must be non-empty, since name[0] is read first.
        /// </summary>
        public static Color String2Color(string name)
        {
            if (name[0] == '#')
            {
                return Color.FromArgb(Convert.ToInt32("0xff" + name.Substring(1), 16));
            }
            else
            {
                return Color.FromName(name);
            }
        }

        #endregion
    }
}
