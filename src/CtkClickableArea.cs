/*
 * Holds a rectangle and an optional Click callback; Action runs the callback for a point inside
 * and returns true even with no callback set.
 */
using System;
using System.Drawing;

namespace ko2co
{
    /***
     * クリックできる領域（カードのアイコン）
     */
    public class CtkClickableArea
    {
        /// <summary>
        /// An empty rectangle contains no point, so Action returns false until Set is called.
        /// </summary>
        Rectangle m_rect = Rectangle.Empty;

        /** クリックされた時の処理 */
        public Action Click { get; set; }

        public void Set(int x, int y, int w, int h)
        {
            m_rect = new Rectangle(x, y, w, h);
        }

        /**
         * 指定されたポイントが領域内ならClickを実行する
         * @return true or false
         */
        public bool Action(int x, int y)
        {
            if (!m_rect.Contains(x, y))
            {
                return false;
            }

            if (Click != null)
            {
                Click();
            }
            return true;
        }
    }
}
