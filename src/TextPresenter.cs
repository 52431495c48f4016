/*
 * Turns text lines into cards on a canvas. Lines starting with '.' are directives: ".group" opens
 * a group card inside the current group, ".end" returns to the parent, and other dot lines are
 * ignored. Every other non-empty line becomes a plain card in the current group. Only the direct
 * children of a root group, which itself is never added, are tile-laid-out and added to the
 * canvas.
 */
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
        public void Present(CtkCanvas canvas, string[] lines)
        {
            // The top of the stack is the group that receives new cards.
            Stack<CtkGroupCard> grouping = new Stack<CtkGroupCard>();
            CtkGroupCard root = new CtkGroupCard(canvas);
            grouping.Push(root);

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
                        // A bare ".group" line gives an empty label.
                        card.Label = line.Substring(Math.Min(line.Length, ".group ".Length));

                        grouping.Peek().Add(card); // 新しいカードを親に追加する
                        grouping.Push(card); // 新しいカードを下位グループで上積みする
                    }
                    else if (line.StartsWith(".end"))
                    {
                        // An unmatched ".end" is skipped, so the root stays at the bottom.
                        if (grouping.Count > 1)
                        {
                            grouping.Pop(); // グループを下がる
                        }
                    }
                    continue;
                }

                {
                    var card = new CtkCard(canvas);
                    card.Label = line;

                    grouping.Peek().Add(card);
                }
            }

            // Example: ".group A", "x", ".end", "y" gives root two cards, group A holding x, and
            // card y. Groups still open at the end stay where they were added.
            var layingOut = new CtkCard[root.Cards.Count];
            root.Cards.CopyTo(layingOut);

            new CtkTileLayouter().Layout(canvas, layingOut);

            for(int i=0; i < layingOut.Length; ++i) {
                canvas.AddCard(layingOut[i]);
            }

            canvas.Refresh();
        }
    }
}
