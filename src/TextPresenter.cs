using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ko2co
{
    /// <summary>
    /// テキスト内容を解釈して、カードキャンバスに、カードや、テキスト化したグループを現す。
    /// </summary>
    public class TextPresenter
    {
        /// <summary>
        /// The stack's bottom is a root group that is never displayed. Only the root's direct
        /// children are laid out and added to the canvas, and nested cards appear through their
        /// groups.
        /// </summary>
        public void Present(CtkCanvas canvas, string[] lines)
        {
            Stack<CtkGroupCard> grouping = new Stack<CtkGroupCard>();
            grouping.Push(new CtkGroupCard(canvas));

            for (int i = 0; i < lines.Length; ++i )
            {
                var line = lines[i];
                if (line.Length == 0)
                {
                    continue;
                }
                if (line[0] == '.')
                {
                    if (line.StartsWith(".group"))
                    {
                        var card = new CtkGroupCard(canvas);
                        // Assumes a space follows ".group". A bare ".group" line throws here
                        // because it is shorter than the prefix.
                        card.Label = line.Substring(".group ".Length);

                        grouping.Peek().Add(card); // 新しいカードを親に追加する
                        grouping.Push(card); // 新しいカードを下位グループで上積みする
                    }
                    else if (line.StartsWith(".end"))
                    {
                        // An unmatched ".end" pops the root, and the next Peek then throws. An
                        // unclosed ".group" leaves that group on the stack, so the final Peek lays
                        // out its children rather than the root's.
                        grouping.Pop(); // グループを下がる
                    }
                    // Other lines that start with "." are skipped and do not become cards.
                    continue;
                }

                {
                    var card = new CtkCard(canvas);
                    card.Label = line;

                    grouping.Peek().Add(card);
                }
            }

            // Copies out the cards first so the layouter works on a fixed array.
            var layingOut = new CtkCard[grouping.Peek().Cards.Count];
            grouping.Peek().Cards.CopyTo(layingOut);

            new CtkTileLayouter().Layout(canvas, layingOut);

            for(int i=0; i < layingOut.Length; ++i) {
                canvas.AddCard(layingOut[i]);
            }

            canvas.Refresh();
        }
    }
}
