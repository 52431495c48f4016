/*
 * Builds the File and Edit menus over a canvas that fills the window. Each command goes to the
 * canvas, to a CtkFile that remembers the current file name, or to the shared CtkClipboard.
 * Results are reported as lines in the canvas's Information panel, and only after a save or load
 * succeeds.
 */
using System;
using System.Windows.Forms;




namespace ko2co
{
  /// <summary>
  /// メニューとカードの机を持つメインウィンドウ。
  /// </summary>
  public class MainForm: Form
  {
    private CtkCanvas m_canvas = new CtkCanvas();
    private CtkFile m_file = new CtkFile();


    /// メインウィンドウを生成する。
    ///
    public MainForm()
    {
      var file = new ToolStripMenuItem("ファイル(&F)");
      file.DropDownItems.Add(new ToolStripMenuItem("開く(&O)", null, this.Open_Click) { ShortcutKeys = Keys.Control | Keys.O });
      file.DropDownItems.Add(new ToolStripMenuItem("上書き保存(&S)", null, this.Save_Click) { ShortcutKeys = Keys.Control | Keys.S });
      file.DropDownItems.Add(new ToolStripMenuItem("名前を付けて保存(&A)", null, this.SaveAs_Click));
      file.DropDownItems.Add(new ToolStripMenuItem("テキストファイルを読み込む(&I)", null, this.Import_Click) { ShortcutKeys = Keys.Control | Keys.I });
      file.DropDownItems.Add(new ToolStripSeparator());
      file.DropDownItems.Add(new ToolStripMenuItem("終了(&X)", null, (s, e) => this.Close()));

      var edit = new ToolStripMenuItem("編集(&E)");
      edit.DropDownItems.Add(new ToolStripMenuItem("新しいカード(&N)", null, (s, e) => m_canvas.AddCard(new CtkCard(m_canvas))));
      edit.DropDownItems.Add(new ToolStripMenuItem("新しいグループ(&G)", null, (s, e) => m_canvas.AddCard(new CtkGroupCard(m_canvas))));
      edit.DropDownItems.Add(new ToolStripMenuItem("コピー(&C)", null, this.Copy_Click) { ShortcutKeys = Keys.Control | Keys.C });
      edit.DropDownItems.Add(new ToolStripMenuItem("貼り付け(&V)", null, this.Paste_Click) { ShortcutKeys = Keys.Control | Keys.V });

      var menu = new MenuStrip();
      menu.Items.Add(file);
      menu.Items.Add(edit);

      m_canvas.Dock = DockStyle.Fill;
      this.Controls.Add(m_canvas);
      // The fill-docked canvas is added before the menu; WinForms docks the later-added control
      // first, so the menu takes the top and the canvas the rest.
      this.Controls.Add(menu);
      this.MainMenuStrip = menu;
      this.ClientSize = new System.Drawing.Size(1000, 700);
      this.Text = "ko2co";
    }


    /// .kcoファイルを開く。キャンセルした時は机もファイル名もそのまま。
    ///
    private void Open_Click(object sender, EventArgs e)
    {
      string current = m_file.FileName;
      m_file.FileName = null;
      CtkGroupCard root = m_file.Load(m_canvas);
      if (root == null) {
        m_file.FileName = current;
        return;
      }
      // Load leaves the loaded cards in the returned root rather than on the table, so they are
      // appended here one by one.
      foreach (CtkCard card in root.Cards) {
        m_canvas.AddCard(card);
      }
      m_canvas.Information.WriteLine("開きました: " + m_file.FileName);
    }


    /// 上書き保存する。
    ///
    private void Save_Click(object sender, EventArgs e)
    {
      if (m_file.Save(m_canvas.Root)) {
        m_canvas.Information.WriteLine("保存しました: " + m_file.FileName);
      }
    }


    /// 名前を付けて保存する。
    ///
    private void SaveAs_Click(object sender, EventArgs e)
    {
      if (m_file.SaveAs(m_canvas.Root)) {
        m_canvas.Information.WriteLine("保存しました: " + m_file.FileName);
      }
    }


    /// テキストファイルを読み込む。
    ///
    private void Import_Click(object sender, EventArgs e)
    {
      var dlg = new OpenFileDialog();
      dlg.Filter = "テキストファイル(*.txt)|*.txt|すべてのファイル(*.*)|*.*";
      dlg.Title = "テキストファイルからカードを読み込みます。";
      if (dlg.ShowDialog() != DialogResult.OK) {
        return;
      }
      new ImportTextFile().Import(m_canvas, dlg.FileName);
      m_canvas.Information.WriteLine("読み込みました: " + dlg.FileName);
    }


    /// 選択したカードの複製をクリップボードに入れる。
    ///
    private void Copy_Click(object sender, EventArgs e)
    {
      var items = CtkClipboard.Instance.Items;
      // Cleared first so the clipboard holds only the current selection; with nothing selected it
      // ends empty and a paste adds nothing. Clones are taken now, so later edits to the originals
      // do not reach them, and only top-level cards are looked at.
      items.Clear();
      foreach (CtkCard card in m_canvas.Root.Cards) {
        if (card.Selected) {
          items.Add(card.Clone());
        }
      }
    }


    /// クリップボードのカードの複製を、元より少し右下にずらして机に置く。
    ///
    private void Paste_Click(object sender, EventArgs e)
    {
      foreach (CtkCard card in CtkClipboard.Instance.Items) {
        // The stored clone itself is shifted before a fresh clone is added, so each paste lands 20
        // further: a card at CX 200 pastes to 220, then 240.
        card.Move(20, 20);
        m_canvas.AddCard(card.Clone());
      }
    }
  }
}
