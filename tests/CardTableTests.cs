/*
 * xUnit tests that drive a TestCanvas and a MainForm. TestCanvas is a canvas subclass that calls
 * the protected mouse and drop handlers directly and paints itself into a bitmap, and the
 * MainForm's menu items are clicked by their text. The tests cover painting, selection and
 * dragging, the Information panel, menu commands, copy and paste, saving and opening, text import
 * and each card icon.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ko2co.Tests
{
    /** マウスとドロップを机に直接送るための机 */
    class TestCanvas : CtkCanvas
    {
        public TestCanvas()
        {
            // Gives the parentless canvas an 800x600 area, so Render has a non-empty bitmap to
            // paint into.
            SetBounds(0, 0, 800, 600);
        }

        public void Press(int x, int y)
        {
            OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
        }

        public void Drag(int x, int y)
        {
            // Moves in a single step straight to the target and then releases the button, which
            // ends any card or panel drag.
            OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, x, y, 0));
            OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
        }

        public void Drop(CtkCard card, int x, int y)
        {
            // OnDragDrop converts the event point back with PointToClient, so the client point is
            // turned into screen coordinates here.
            Point p = PointToScreen(new Point(x, y));
            OnDragDrop(new DragEventArgs(new DataObject(card), 0, p.X, p.Y, DragDropEffects.All, DragDropEffects.Move));
        }

        /** 描画してアイコンの領域を決め、画像を返す */
        public Bitmap Render()
        {
            var bm = new Bitmap(Width, Height);
            DrawToBitmap(bm, new Rectangle(0, 0, Width, Height));
            return bm;
        }

        public CtkCard Add(string label, int cx, int cy)
        {
            var card = new CtkCard(this);
            card.Label = label;
            card.CX = cx;
            card.CY = cy;
            AddCard(card);
            return card;
        }

        /// <summary>
        /// Children go into the group before the group is appended to the table.
        /// </summary>
        public CtkGroupCard AddGroup(int cx, int cy, params string[] labels)
        {
            var group = new CtkGroupCard(this);
            group.CX = cx;
            group.CY = cy;
            foreach (var label in labels)
            {
                group.Add(new CtkCard(this) { Label = label });
            }
            AddCard(group);
            return group;
        }
    }

    public class CardTableTests
    {
        /** アイコンの中心（右から 閉じる、設定、ジャンプ/展開） */
        static void ClickIcon(TestCanvas canvas, CtkCard card, int index)
        {
            // Icon centres sit 19 pixels above the card's CY and step 19 pixels left from CX+60:
            // for a card at (300,300), index 0 is (360,281), 1 is (341,281) and 2 is (322,281).
            canvas.Render();
            canvas.Press(card.CX + 60 - 19 * index, card.CY - 19);
        }

        static void ClickMenu(MainForm form, string text)
        {
            // Clicks the first drop-down item whose text starts with the given prefix, and fails
            // the test if none does.
            foreach (ToolStripMenuItem top in form.MainMenuStrip.Items)
            {
                foreach (ToolStripItem item in top.DropDownItems)
                {
                    if (item.Text.StartsWith(text))
                    {
                        item.PerformClick();
                        return;
                    }
                }
            }
            Assert.Fail("no menu item " + text);
        }

        [Fact]
        public void MainWindowPaintsTheTableCardsAndInformation()
        {
            var form = new MainForm();
            var canvas = form.Controls.OfType<CtkCanvas>().Single();
            Assert.Equal(DockStyle.Fill, canvas.Dock);

            var table = new TestCanvas();
            // A card at (300,300) on a separate canvas; the asserts read the table colour far from
            // it at (600,500), the card colour at (300,310), and a point of the Information panel
            // at (50,12).
            table.Add("a", 300, 300);
            Bitmap bm = table.Render();
            Assert.Equal(Color.LightSlateGray.ToArgb(), bm.GetPixel(600, 500).ToArgb());
            Assert.Equal(Config.Instance.CardColorPair.Back.ToArgb(), bm.GetPixel(300, 310).ToArgb());
            Assert.Equal(Color.SeaGreen.ToArgb(), bm.GetPixel(50, 12).ToArgb());
        }

        [Fact]
        public void ClickSelectsTopmostCardDragMovesItEmptyClickDeselects()
        {
            var canvas = new TestCanvas();
            var under = canvas.Add("under", 300, 300);
            var top = canvas.Add("top", 320, 310);
            under.Selected = true;

            // (310,320) lies on both cards; the later-added one is hit first and becomes the only
            // selected card.
            canvas.Press(310, 320);
            Assert.True(top.Selected);
            Assert.False(under.Selected);

            // The pointer moves by (100,50) from the press, so the card moves from (320,310) to
            // (420,360).
            canvas.Drag(410, 370);
            Assert.Equal(420, top.CX);
            Assert.Equal(360, top.CY);

            // A press on empty table deselects everything.
            canvas.Press(700, 50);
            Assert.False(top.Selected);

            // (15,15) is inside the panel's drag region, so the panel follows the pointer, keeping
            // its press offset, to (210,110).
            canvas.Press(15, 15);
            canvas.Drag(215, 115);
            Assert.Equal(210, canvas.Information.X);
            Assert.Equal(110, canvas.Information.Y);
        }

        [Fact]
        public void InformationKeepsTheLast19LinesAndDragsByItsTitleBarOnly()
        {
            var info = new TestCanvas().Information;
            for (int i = 0; i < 25; i++)
            {
                info.WriteLine("line " + i);
            }
            var history = (System.Collections.Generic.List<string>)typeof(Information)
                .GetField("m_history", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(info);
            Assert.Equal(19, history.Count);
            Assert.Equal("line 6", history[0]);

            // The drag region ends at x 110 and y 30, both inclusive.
            Assert.True(info.IsMovableRegion(110, 30));
            Assert.False(info.IsMovableRegion(111, 30));
            Assert.False(info.IsMovableRegion(10, 31));
        }

        [Fact]
        public void MenuNewCardAndNewGroup()
        {
            var form = new MainForm();
            var canvas = form.Controls.OfType<CtkCanvas>().Single();
            ClickMenu(form, "新しいカード");
            ClickMenu(form, "新しいグループ");

            // New items are appended in menu order with their type names, and a new card gets a
            // Card- label and the configured card colour.
            Assert.Equal(new[] { "Card", "GroupCard" }, canvas.Root.Cards.Select(c => c.Type));
            Assert.StartsWith("Card-", canvas.Root.Cards[0].Label);
            Assert.Equal(Config.Instance.CardColorPair.Back, canvas.Root.Cards[0].BackColor);
        }

        [Fact]
        public void CopyAndPasteSelectedCardsBesideTheOriginal()
        {
            var form = new MainForm();
            var canvas = form.Controls.OfType<CtkCanvas>().Single();
            var card = new CtkCard(canvas) { Label = "会議", Memo = "memo", BackColor = Color.Teal, CX = 200, CY = 200, Selected = true };
            canvas.AddCard(card);
            var group = new CtkGroupCard(canvas) { Label = "箱", CX = 400, CY = 200, Selected = true };
            group.Add(new CtkCard(canvas) { Label = "中" });
            canvas.AddCard(group);

            // Both selected items are cloned into the clipboard; each paste shifts the stored
            // clones by 20 before adding new clones, so the card copies sit at CX 200, 220 and
            // 240.
            ClickMenu(form, "コピー");
            ClickMenu(form, "貼り付け");
            ClickMenu(form, "貼り付け");

            var copies = canvas.Root.Cards.Where(c => c.Label == "会議").ToList();
            Assert.Equal(3, copies.Count);
            Assert.Equal(new[] { 200, 220, 240 }, copies.Select(c => c.CX));
            Assert.All(copies, c => Assert.Equal("memo", c.Memo));
            Assert.All(copies, c => Assert.Equal(Color.Teal, c.BackColor));
            var groups = canvas.Root.Cards.OfType<CtkGroupCard>().ToList();
            Assert.Equal(3, groups.Count);
            Assert.All(groups, g => Assert.Equal("箱", g.Label));
            // The last group is a pasted clone whose child records that clone's Uid as ParentUid.
            Assert.Equal("中", groups[2].Cards.Single().Label);
            Assert.Equal(groups[2].Uid, groups[2].Cards[0].ParentUid);

            // With nothing selected, copy empties the clipboard and paste adds nothing, so the
            // count stays at the 2 originals plus 4 pasted copies.
            canvas.DeselectAllCards();
            ClickMenu(form, "コピー");
            ClickMenu(form, "貼り付け");
            Assert.Equal(6, canvas.Root.Cards.Count);
        }

        [Fact]
        public void SaveAndOpenKeepCardsGroupsAndMemo()
        {
            var canvas = new TestCanvas();
            var card = canvas.Add("会議", 150, 160);
            // Line breaks, a literal backslash-n in the memo and a path link must all survive the
            // round trip unchanged.
            card.Memo = "一行目\r\n二行目 C:\\temp\\n";
            card.Link = "C:\\work";
            var group = canvas.AddGroup(300, 100, "議題A", "議題B");
            string path = Path.GetTempFileName();

            Assert.True(new CtkFile { FileName = path }.Save(canvas.Root));
            string text = File.ReadAllText(path);
            // The file marks groups with a BEGIN line and stores each child with its group's Uid.
            Assert.Contains("//BEGIN=GroupCard", text);
            Assert.Contains("ParentUid=" + group.Uid, text);

            var other = new TestCanvas();
            other.Add("消える", 1, 1);
            // Load empties the target table and returns the cards in a new root instead of placing
            // them, so the dummy card is gone and the table stays empty.
            CtkGroupCard root = new CtkFile { FileName = path }.Load(other);
            Assert.Empty(other.Root.Cards);
            Assert.Equal(new[] { "会議", group.Label }, root.Cards.Select(c => c.Label));
            Assert.Equal(card.Memo, root.Cards[0].Memo);
            Assert.Equal(card.Link, root.Cards[0].Link);
            Assert.Equal(160, root.Cards[0].CY);
            // Top-level cards come back with no ParentUid, and the group's children come back
            // inside it in order.
            Assert.Null(root.Cards[0].ParentUid);
            Assert.Equal(new[] { "議題A", "議題B" }, ((CtkGroupCard)root.Cards[1]).Cards.Select(c => c.Label));
        }

        [Fact]
        public void ImportTextFileLaysOutCardsAndGroupsInColumns()
        {
            var canvas = new TestCanvas();
            // With the table 300 high the expected layout wraps: rows are 70 apart from CY 50, and
            // the fifth card starts a second column at CX 240.
            canvas.Height = 300;
            string path = Path.GetTempFileName();
            // Blank lines and the .note line yield no card; .group opens a group card that
            // collects lines until its .end, and groups nest.
            File.WriteAllText(path, "一\n二\n\n三\n四\n.note skipped\n五\n.group 会議\n議題A\n.group 内\n細目\n.end\n議題B\n.end\n", new UTF8Encoding(false));

            new ImportTextFile().Import(canvas, path);

            var cards = canvas.Root.Cards;
            Assert.Equal(new[] { "一", "二", "三", "四", "五", "会議" }, cards.Select(c => c.Label));
            Assert.All(cards, c => Assert.Null(c.ParentUid));
            Assert.Equal(new[] { 50, 120, 190, 260, 50, 120 }, cards.Select(c => c.CY));
            Assert.Equal(new[] { 90, 90, 90, 90, 240, 240 }, cards.Select(c => c.CX));
            var group = (CtkGroupCard)cards[5];
            Assert.Equal(new[] { "議題A", "内", "議題B" }, group.Cards.Select(c => c.Label));
            Assert.Equal("細目", ((CtkGroupCard)group.Cards[1]).Cards.Single().Label);

            // 対のない .end と名前のない .group
            canvas = new TestCanvas();
            // The leading .end is ignored, and the unnamed group gets an empty label and holds the
            // card after it.
            File.WriteAllText(path, ".end\n独\n.group\n中\n.end\n", new UTF8Encoding(false));
            new ImportTextFile().Import(canvas, path);
            Assert.Equal(new[] { "独", "" }, canvas.Root.Cards.Select(c => c.Label));
            File.Delete(path);
        }

        [Fact]
        public void CloseIconRemovesTheCard()
        {
            var canvas = new TestCanvas();
            var keep = canvas.Add("keep", 100, 100);
            var card = canvas.Add("gone", 300, 300);

            // Index 0 at (360,281) is the close icon; only the clicked card leaves the table.
            ClickIcon(canvas, card, 0);

            Assert.Equal(new[] { keep }, canvas.Root.Cards);
        }

        [Fact]
        public void SettingsIconEditsTheCardInOneReusedForm()
        {
            var canvas = new TestCanvas();
            var card = canvas.Add("old", 300, 300);
            CardForm form = canvas.GetCardForm();
            // The Shown handler runs during the click below: it checks the loaded label and
            // creation time, edits the label and memo, and closes the form.
            form.Shown += (s, e) =>
            {
                Assert.Equal("old", form.Controls.Find("labelCard", true)[0].Text);
                Assert.Contains(card.Created.ToString(), form.Controls.Find("infoCard", true)[0].Text);
                form.Controls.Find("labelCard", true)[0].Text = "会議";
                form.Controls.Find("memoCard", true)[0].Text = "a\r\nb";
                form.Close();
            };

            ClickIcon(canvas, card, 1);

            // After the click the card holds the edited values, and the same undisposed form is
            // handed out again.
            Assert.Equal("会議", card.Label);
            Assert.Equal("a\r\nb", card.Memo);
            Assert.Same(form, canvas.GetCardForm());
            Assert.False(form.IsDisposed);

            // 二つ目のフォームにも色の一覧があり、閉じても再利用できる
            var second = new CardForm();
            second.LoadCard(card);
            second.Show();
            Assert.NotEmpty(((ComboBox)second.Controls.Find("colorCard", true)[0]).Items);
            // Closing a shown CardForm leaves it undisposed, so the test disposes it itself.
            second.Close();
            Assert.False(second.IsDisposed);
            second.Dispose();
        }

        [Fact]
        public void GoIconOpensHttpLinksInOneBrowserWindow()
        {
            var canvas = new TestCanvas();
            var card = canvas.Add("link", 300, 300);
            card.Link = "http://localhost:1/";

            // Index 2 on a card with an http link shows the browser window titled with the link.
            ClickIcon(canvas, card, 2);
            CtkWebBrowser browser = canvas.WebBrowser;
            Assert.True(browser.Visible);
            Assert.Equal(card.Link, browser.Text);

            // Closing hides the window, and the next click shows the same instance again.
            browser.Close();
            Assert.False(browser.Visible);
            ClickIcon(canvas, card, 2);
            Assert.Same(browser, canvas.WebBrowser);
            Assert.True(browser.Visible);
            browser.Dispose();
        }

        [Fact]
        public void ExpandIconListsTheGroupAndADropPutsACardOnTheTable()
        {
            var canvas = new TestCanvas();
            var card = canvas.Add("selected", 100, 100);
            card.Selected = true;
            var group = canvas.AddGroup(300, 300, "議題A", "議題B");

            // Index 2 on a group opens a list panel at the group's position instead of a link, and
            // clears the other selection.
            ClickIcon(canvas, group, 2);

            Assert.False(card.Selected);
            var panel = canvas.Controls.OfType<Panel>().Single();
            Assert.True(panel.Visible);
            Assert.Equal(new Point(300, 300), panel.Location);
            var list = panel.Controls.OfType<ListBox>().Single();
            Assert.Equal(new[] { "議題A", "議題B" }, list.Items.Cast<CtkCard>().Select(c => c.Label));

            var first = group.Cards[0];
            // A drop at client point (500,120) puts the child on top of the table there with no
            // ParentUid.
            canvas.Drop(first, 500, 120);
            Assert.Same(first, canvas.Root.Cards.Last());
            Assert.Null(first.ParentUid);
            Assert.Equal(new Point(500, 120), new Point(first.CX, first.CY));
        }

        [Fact]
        public void GroupCloseIconEmptiesTheGroupOntoTheTable()
        {
            var canvas = new TestCanvas();
            var group = canvas.AddGroup(300, 200, "議題A", "議題B");

            // Index 0 on a group expands it: the children go on the table stepped 20 pixels from
            // the group's (300,200).
            ClickIcon(canvas, group, 0);

            Assert.Equal(new[] { "議題A", "議題B" }, canvas.Root.Cards.Select(c => c.Label));
            Assert.Equal(new[] { 300, 320 }, canvas.Root.Cards.Select(c => c.CX));
            Assert.Equal(new[] { 200, 220 }, canvas.Root.Cards.Select(c => c.CY));
            Assert.All(canvas.Root.Cards, c => Assert.Null(c.ParentUid));
        }
    }
}
