/*
 * Edits one CtkCard in a tabbed Windows Forms window that can be reused for card after card.
 * LoadCard copies the card's label, colors, link and memo into the controls and shows its creation
 * time. When the user closes the window, UnloadCard copies the controls back and the form hides
 * instead of closing. The color combo box is owner-drawn: each item is a ColorScheme that paints a
 * sample of its colors. Picking one recolors the combo box itself, and those combo colors are what
 * UnloadCard later saves as the card's colors.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;




namespace ko2co
{
  public class CardForm: Form
  {
    // **********************************************************************
    // プライベート変数

    private bool m_initialized = false;
    /// <summary>
    /// The card being edited. It is set only by LoadCard, so UnloadCard needs an earlier LoadCard.
    /// The form keeps a reference rather than a copy, so UnloadCard changes the caller's card
    /// object directly.
    /// </summary>
    private CtkCard m_card;


    /// *********************************************************************
    /// コンストラクタ

    /// カードフォームを生成する。
    ///
    public CardForm()
    {
      // This creates the controls and hooks Load and FormClosing; the color items are added later,
      // in CardForm_Load.
      this.InitializeComponent();
    }


    /// *********************************************************************
    /// フォームイベント処理
    /// 

    /// カードフォームが開かれるとき。
    ///
    /// <param name="sender">
    /// イベントの送信元。
    /// </param>
    /// <param name="e">
    /// イベント引数。
    /// </param>
    private void CardForm_Load(object sender, EventArgs e)
    {
      // The scheme list and draw handlers are set up once per instance, on its first Load.
      if (!m_initialized) {
        // The order of these calls fixes each scheme's index in the list. Every item shows as
        // "Card" (see ToString), so the first argument is never displayed.
        this.colorCard.Items.Add(new ColorScheme("AntiqueWhite",   Color.Black, Color.AntiqueWhite));
        this.colorCard.Items.Add(new ColorScheme("Silver",         Color.Black, Color.Silver));
        this.colorCard.Items.Add(new ColorScheme("Snow",           Color.Black, Color.Snow));
        this.colorCard.Items.Add(new ColorScheme("Linen",          Color.Black, Color.Linen));
        this.colorCard.Items.Add(new ColorScheme("PeachPuff",      Color.Black, Color.PeachPuff));
        this.colorCard.Items.Add(new ColorScheme("Azure",          Color.Black, Color.Azure));
        this.colorCard.Items.Add(new ColorScheme("Lavendar",       Color.Black, Color.Lavender));
        this.colorCard.Items.Add(new ColorScheme("RoyalBlue",      Color.White, Color.RoyalBlue));
        this.colorCard.Items.Add(new ColorScheme("Teal",           Color.White, Color.Teal));
        this.colorCard.Items.Add(new ColorScheme("DarkSlateGray",  Color.White, Color.DarkSlateGray));
        this.colorCard.Items.Add(new ColorScheme("DarkGreen",      Color.White, Color.DarkGreen));
        this.colorCard.Items.Add(new ColorScheme("MediumSeaGreen", Color.Black, Color.MediumSeaGreen));
        this.colorCard.Items.Add(new ColorScheme("LightGreen",     Color.Black, Color.LightGreen));
        this.colorCard.Items.Add(new ColorScheme("Lime",           Color.Black, Color.Lime));
        this.colorCard.Items.Add(new ColorScheme("YellowGreen",    Color.Black, Color.YellowGreen));
        this.colorCard.Items.Add(new ColorScheme("DarkOliveGreen", Color.White, Color.DarkOliveGreen));
        this.colorCard.Items.Add(new ColorScheme("OliveDrab",      Color.Black, Color.OliveDrab));
        this.colorCard.Items.Add(new ColorScheme("DarkKhaki",      Color.Black, Color.DarkKhaki));
        this.colorCard.Items.Add(new ColorScheme("Khaki",          Color.Black, Color.Khaki));
        this.colorCard.Items.Add(new ColorScheme("Gold",           Color.Black, Color.Gold));
        this.colorCard.Items.Add(new ColorScheme("Orange",         Color.Black, Color.Orange));
        this.colorCard.Items.Add(new ColorScheme("Sienna",         Color.Black, Color.Sienna));
        this.colorCard.Items.Add(new ColorScheme("Salmon",         Color.Black, Color.Salmon));
        this.colorCard.Items.Add(new ColorScheme("Crimson",        Color.Black, Color.Crimson));
        this.colorCard.Items.Add(new ColorScheme("Violet",         Color.Black, Color.Violet));
        // OwnerDrawFixed makes the combo box raise DrawItem for each item, all items at the same
        // height, instead of drawing the item text itself.
        this.colorCard.DrawMode = DrawMode.OwnerDrawFixed;
        // These handlers are attached here rather than in InitializeComponent; the m_initialized
        // guard keeps them and the items from being added twice.
        this.colorCard.DrawItem += this.ColorCard_DrawItem;
        this.colorCard.SelectionChangeCommitted += this.ColorCard_SelectionChangeCommitted;
        m_initialized = true;
      }
    }


    /// 色の参照が変更されたとき。
    ///
    /// <param name="sender">
    /// イベントの送信元。
    /// </param>
    /// <param name="e">
    /// イベント引数。
    /// </param>
    private void ColorCard_SelectionChangeCommitted(object sender, EventArgs e)
    {
      // The list holds only ColorScheme objects, so the cast holds. SelectionChangeCommitted is
      // raised for a choice the user makes, not for one set from code.
      ColorScheme target = (ColorScheme)this.colorCard.SelectedItem;
      // Nothing else records the choice: the combo box's own colors hold the pending card colors
      // until UnloadCard reads them.
      this.colorCard.ForeColor = target.Fore;
      this.colorCard.BackColor = target.Back;
    }


    /// 色のデータが描画されるとき。
    ///
    /// <param name="sender">
    /// イベントの送信元。
    /// </param>
    /// <param name="e">
    /// イベント引数。
    /// </param>
    private void ColorCard_DrawItem(object sender, DrawItemEventArgs e)
    {
      ((ColorScheme)this.colorCard.Items[e.Index]).Draw(e);  // 描画をオーバライド。
    }


    /// カードフォームが閉じられる直前。
    ///
    /// <param name="sender">
    /// イベントの送信元。
    /// </param>
    /// <param name="e">
    /// イベント引数。
    /// </param>
    private void CardForm_FormClosing(object sender, FormClosingEventArgs e)
    {
      // For any other close reason, UnloadCard is not called and the form closes normally, so
      // edits made since LoadCard are not copied to the card.
      if (e.CloseReason == CloseReason.UserClosing) {  // ユーザによって閉じられそうになった場合。
        // The edits are written back before hiding, so the card is up to date even when the form
        // is kept for reuse.
        this.UnloadCard();
        // Hiding keeps the form alive for reuse by the next card; a modeless form must also cancel
        // the close, which would dispose it, while ShowDialog ends only when the close goes ahead.
        e.Cancel = !this.Modal;
        this.Hide();  // 終了しない。
      }
    }


    // **********************************************************************
    // パブリックメソッドおよびプロパティ
    // 

    /// カードフォームにカードをロードする。
    ///
    /// <param name="card">
    /// ロードするカード。
    /// </param>
    public void LoadCard(CtkCard card)
    {
      // Each call replaces the bound card. If UnloadCard was not called first, edits to the
      // previous card are dropped.
      this.m_card = card;
      this.labelCard.Text = m_card.Label;
      this.colorCard.ForeColor = m_card.ForeColor;
      this.colorCard.BackColor = m_card.BackColor;
      this.linkCard.Text = m_card.Link;
      this.memoCard.Text = m_card.Memo;
      // The creation time is formatted with the current culture. It is display only, because
      // UnloadCard does not read infoCard.
      this.infoCard.Text = "カード生成時刻: " + m_card.Created.ToString();
    }


    /// カードフォームからカードをアンロードする。
    ///
    public void UnloadCard()
    {
      // This is the mirror of LoadCard for every field except the creation time. The colors come
      // from the combo box, so a card whose scheme was never changed keeps the colors LoadCard
      // gave it.
      m_card.Label = this.labelCard.Text;
      m_card.ForeColor = this.colorCard.ForeColor;
      m_card.BackColor = this.colorCard.BackColor;
      m_card.Link = this.linkCard.Text;
      m_card.Memo = this.memoCard.Text;
    }


    // ============================================================
    // Windows フォーム デザイナー生成コード
    // 

    protected override void Dispose(bool disposing)
    {
      if (disposing && (this.components != null)) {
        this.components.Dispose();
      }
      base.Dispose(disposing);
    }


    /// <summary>
    /// The tabs are 基本 (label, color and link), 拡張 (empty), メモ (memo filling the page) and 情報 (info
    /// text filling the page).
    /// </summary>
    private void InitializeComponent()
    {
      this.tabControl1 = new System.Windows.Forms.TabControl();
      this.tabPage1 = new System.Windows.Forms.TabPage();
      this.colorCard = new System.Windows.Forms.ComboBox();
      this.label2 = new System.Windows.Forms.Label();
      this.labelCard = new System.Windows.Forms.TextBox();
      this.label1 = new System.Windows.Forms.Label();
      this.tabPage2 = new System.Windows.Forms.TabPage();
      this.label3 = new System.Windows.Forms.Label();
      this.linkCard = new System.Windows.Forms.TextBox();
      this.tabPage3 = new System.Windows.Forms.TabPage();
      this.memoCard = new System.Windows.Forms.TextBox();
      this.tabPage4 = new System.Windows.Forms.TabPage();
      this.infoCard = new System.Windows.Forms.TextBox();
      this.tabControl1.SuspendLayout();
      this.tabPage1.SuspendLayout();
      this.tabPage3.SuspendLayout();
      this.tabPage4.SuspendLayout();
      this.SuspendLayout();
      // 
      // tabControl1
      // 
      this.tabControl1.Controls.Add(this.tabPage1);
      this.tabControl1.Controls.Add(this.tabPage2);
      this.tabControl1.Controls.Add(this.tabPage3);
      this.tabControl1.Controls.Add(this.tabPage4);
      this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tabControl1.Location = new System.Drawing.Point(0, 0);
      this.tabControl1.Name = "tabControl1";
      this.tabControl1.SelectedIndex = 0;
      this.tabControl1.Size = new System.Drawing.Size(410, 249);
      this.tabControl1.TabIndex = 0;
      // 
      // tabPage1
      // 
      this.tabPage1.Controls.Add(this.linkCard);
      this.tabPage1.Controls.Add(this.label3);
      this.tabPage1.Controls.Add(this.colorCard);
      this.tabPage1.Controls.Add(this.label2);
      this.tabPage1.Controls.Add(this.labelCard);
      this.tabPage1.Controls.Add(this.label1);
      this.tabPage1.Location = new System.Drawing.Point(4, 24);
      this.tabPage1.Name = "tabPage1";
      this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
      this.tabPage1.Size = new System.Drawing.Size(402, 221);
      this.tabPage1.TabIndex = 0;
      this.tabPage1.Text = "基本";
      this.tabPage1.UseVisualStyleBackColor = true;
      // 
      // colorCard
      // 
      this.colorCard.FormattingEnabled = true;
      this.colorCard.Location = new System.Drawing.Point(68, 59);
      this.colorCard.Name = "colorCard";
      this.colorCard.Size = new System.Drawing.Size(151, 23);
      this.colorCard.TabIndex = 3;
      // 
      // label2
      // 
      this.label2.AutoSize = true;
      this.label2.Location = new System.Drawing.Point(17, 62);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(19, 15);
      this.label2.TabIndex = 2;
      this.label2.Text = "色";
      // 
      // labelCard
      // 
      this.labelCard.Location = new System.Drawing.Point(68, 22);
      this.labelCard.Name = "labelCard";
      this.labelCard.Size = new System.Drawing.Size(316, 23);
      this.labelCard.TabIndex = 1;
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point(17, 25);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(35, 15);
      this.label1.TabIndex = 0;
      this.label1.Text = "ラベル";
      // 
      // tabPage2
      // 
      this.tabPage2.Location = new System.Drawing.Point(4, 24);
      this.tabPage2.Name = "tabPage2";
      this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
      this.tabPage2.Size = new System.Drawing.Size(402, 221);
      this.tabPage2.TabIndex = 1;
      this.tabPage2.Text = "拡張";
      this.tabPage2.UseVisualStyleBackColor = true;
      // 
      // label3
      // 
      this.label3.AutoSize = true;
      this.label3.Location = new System.Drawing.Point(17, 99);
      this.label3.Name = "label3";
      this.label3.Size = new System.Drawing.Size(31, 15);
      this.label3.TabIndex = 4;
      this.label3.Text = "リンク";
      // 
      // linkCard
      // 
      this.linkCard.Location = new System.Drawing.Point(68, 96);
      this.linkCard.Name = "linkCard";
      this.linkCard.Size = new System.Drawing.Size(316, 23);
      this.linkCard.TabIndex = 5;
      // 
      // tabPage3
      // 
      this.tabPage3.Controls.Add(this.memoCard);
      this.tabPage3.Location = new System.Drawing.Point(4, 24);
      this.tabPage3.Name = "tabPage3";
      this.tabPage3.Size = new System.Drawing.Size(402, 221);
      this.tabPage3.TabIndex = 2;
      this.tabPage3.Text = "メモ";
      this.tabPage3.UseVisualStyleBackColor = true;
      // 
      // memoCard
      // 
      this.memoCard.Dock = System.Windows.Forms.DockStyle.Fill;
      this.memoCard.Location = new System.Drawing.Point(0, 0);
      this.memoCard.Multiline = true;
      this.memoCard.Name = "memoCard";
      this.memoCard.Size = new System.Drawing.Size(402, 221);
      this.memoCard.TabIndex = 0;
      // 
      // tabPage4
      // 
      this.tabPage4.Controls.Add(this.infoCard);
      this.tabPage4.Location = new System.Drawing.Point(4, 24);
      this.tabPage4.Name = "tabPage4";
      this.tabPage4.Size = new System.Drawing.Size(402, 221);
      this.tabPage4.TabIndex = 3;
      this.tabPage4.Text = "情報";
      this.tabPage4.UseVisualStyleBackColor = true;
      // 
      // infoCard
      // 
      this.infoCard.BackColor = System.Drawing.Color.Silver;
      this.infoCard.Dock = System.Windows.Forms.DockStyle.Fill;
      this.infoCard.ForeColor = System.Drawing.Color.Black;
      this.infoCard.Location = new System.Drawing.Point(0, 0);
      this.infoCard.Multiline = true;
      this.infoCard.Name = "infoCard";
      this.infoCard.Size = new System.Drawing.Size(402, 221);
      this.infoCard.TabIndex = 0;
      // 
      // CardForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(410, 249);
      this.Controls.Add(this.tabControl1);
      this.Font = new System.Drawing.Font("Meiryo UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
      this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
      this.Name = "CardForm";
      this.Text = "CardForm";
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.CardForm_FormClosing);
      this.Load += new System.EventHandler(this.CardForm_Load);
      this.tabControl1.ResumeLayout(false);
      this.tabPage1.ResumeLayout(false);
      this.tabPage1.PerformLayout();
      this.tabPage3.ResumeLayout(false);
      this.tabPage3.PerformLayout();
      this.tabPage4.ResumeLayout(false);
      this.tabPage4.PerformLayout();
      this.ResumeLayout(false);
    }


    // **********************************************************************
    // インナークラス

    private IContainer components;
    private TabControl   tabControl1;
    private TabPage      tabPage1;
    private TextBox      labelCard;
    private Label        label1;
    private TabPage      tabPage2;
    private ComboBox     colorCard;
    private Label        label2;
    private TextBox      linkCard;
    private Label        label3;
    private TabPage      tabPage3;
    private TextBox      memoCard;
    private TabPage      tabPage4;
    private TextBox      infoCard;


    /// カラースキーム。
    ///
    /// <para>
    /// カラースキームはカードフォームにおける色の組み合わせパターンを
    /// データ化したものをいう。
    /// </para>
    private class ColorScheme
    {
      /// ラベル。
      public string Label { get; set; }

      /// 文字色。
      public Color Fore { get; set; }

      /// 地色。
      public Color Back { get; set; }


      /// カラースキームを生成する。
      ///
      /// <param name="label">
      /// ラベル。
      /// </param>
      /// <param name="fore">
      /// 文字色。
      /// </param>
      /// <param name="back">
      /// 地色。
      /// </param>
      public ColorScheme(string label, Color fore, Color back)
      {
        this.Label = label;
        this.Fore = fore;
        this.Back = back;
      }


      /// 自らを描画する。
      ///
      /// <param name="e">
      /// 描画情報。
      /// </param>
      public void Draw(DrawItemEventArgs e) {
        // This paints one list row as a preview: the scheme's background fills the row, then
        // "Card" is written in its text color at the top-left.
        Graphics g = e.Graphics;

        // 地色を描画する。
        Brush b = new SolidBrush(this.Back);
        // e.Bounds is the whole row. The fill ignores e.State, so a selected or focused row looks
        // the same as any other row.
        g.FillRectangle(b, e.Bounds);
        b.Dispose();

        // 文字色を描画する。
        Brush f = new SolidBrush(this.Fore);
        // e.Font is the combo box's font, so the sample text matches the size of the rest of the
        // list.
        g.DrawString("Card", e.Font, f, e.Bounds.Left, e.Bounds.Top);
        f.Dispose();
      }


      // **************************************************
      // オーバライドメソッド

      public override string ToString() {
        // The combo box's edit area shows this text for every choice. Because the selection also
        // recolors the box, the chosen scheme shows up as "Card" drawn in its colors.
        return "Card";
      }
    }
  }
}
