/*
 * Holds one process-wide list of cards, created with the class and reached through Instance;
 * callers add cards to Items and read them back from it directly.
 */
using System.Collections.Generic;

namespace ko2co
{
    /**
     * クリップボードを表現するシングルトンクラス
     */ 
    public class CtkClipboard
    {
        private static CtkClipboard m_singleton = new CtkClipboard();
        List<CtkCard> m_clipboard = new List<CtkCard>();

        private CtkClipboard() { }

        /**
         * シングルトンインスタンスを返す
         */
        public static CtkClipboard Instance
        {
            get { return m_singleton; }
        }

        /**
         * 投入されたカードを返すProperty
         */
        public List<CtkCard> Items
        {
            get { return m_clipboard; }
        }
    }
}
