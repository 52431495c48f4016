/*
 * Shows a group's children in a floating panel on the canvas and lets cards be dragged out of or
 * into that group. Callers fill a staging list with Clear and Add, then Show copies it into a list
 * box; the first Show builds the panel and its controls, and later calls re-show and move it. Drag
 * and drop between list boxes moves a card by changing both the list box items and the shown
 * group's child list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;

namespace ko2co
{
    /***
     * グループのハコを開いた時にCtkGroupの内容物を表示するクラス
     */ 
    public class CtkLister
    {
        CtkCanvas m_canvas;

        Panel     m_panel;
        Button    m_button;
        ComboBox  m_combobox;
        ListBox   m_listbox;

        /** 現在表示しているグループのハコ */
        CtkGroupCard m_group;

        /** リストに表示しているカードのリスト */
        List<CtkCard> m_cards = new List<CtkCard>();

        public CtkLister(CtkCanvas canvas)
        {
            m_canvas = canvas;
        }

        /*
         * リストに1つアイテムを追加
         */ 
        public void Add(CtkCard card)
        {
            m_cards.Add(card);
        }

        /*
         * リスト上のカードを全て削除する
         */ 
        public void Clear()
        {
            m_cards.Clear();
        }

        /*
         * ハコを開いて表示する
         */
        public void Show(CtkGroupCard group, int x, int y)
        {
            m_group = group;
            // Controls are built only once; the panel is 200x300, and the list box leaves room at
            // the top for the combo box and close button.
            if (m_panel == null)
            {
                int wx = 200;
                int wy = 300;

                m_panel = new Panel();
                m_panel.SetBounds(0, 0, wx, wy);
                m_panel.BorderStyle = BorderStyle.FixedSingle;
                m_panel.BackColor = Color.Beige;
                m_canvas.Controls.Add(m_panel);

                m_combobox = new ComboBox();
                m_combobox.Location = new Point(5, 5);
                m_panel.Controls.Add(m_combobox);

                

                m_listbox = new ListBox();
                m_listbox.SetBounds(5, 32, wx - 10, wy-30);                
                m_listbox.ScrollAlwaysVisible = true;
                m_listbox.AllowDrop = true;
                m_listbox.MouseDown += new MouseEventHandler(ListerListbox_MouseDown);
                m_listbox.DragEnter += new DragEventHandler(ListerListbox_DragEnter);
                m_listbox.DragDrop += new DragEventHandler(ListerListbox_DragDrop);
                m_panel.Controls.Add(m_listbox);

                m_button = new Button();
                m_button.Image = CtkStockObjects.Instance.GetBitmap("IconClose");
                m_button.SetBounds(wx - 20, 2, 18, 18);
                m_button.Click += new EventHandler(ListerCloseButton_Click);                
                m_panel.Controls.Add(m_button);
                

            }
            else
            {
                m_panel.Show();
            }

            // Position and contents are refreshed on every call, so the panel shows the latest
            // group.
            m_panel.Location = new Point(x, y);

            m_listbox.Items.Clear();
            foreach (var card in m_cards)
            {
                m_listbox.Items.Add(card);
            }

            
        }

        /// <summary>
        /// リストでマウスボタンが押された時の処理
        /// </summary>
        void ListerListbox_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                ListBox lb = (ListBox)sender;
                // IndexFromPoint returns a negative value when the press is below the last item,
                // and then nothing is dragged.
                int index = lb.IndexFromPoint(e.X, e.Y);

                if (index < 0) return;             
                CtkCard card = (CtkCard)lb.Items[index];
                // DoDragDrop blocks until the drop ends; only a Move result removes the card from
                // this list and from the group, so a cancelled drag leaves both unchanged.
                if (lb.DoDragDrop(card, DragDropEffects.All) == DragDropEffects.Move)
                {
                    lb.Items.RemoveAt(index);
                    m_group.Remove(card);
                }
            }
        }

        void ListerListbox_DragEnter(object sender, DragEventArgs e)
        {
            // Only data carrying a CtkCard is accepted, and always as a move, which is what lets
            // the source side remove it.
            if (e.Data.GetDataPresent(typeof(CtkCard)))
            {
                e.Effect = DragDropEffects.Move;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }

        void ListerListbox_DragDrop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(typeof(CtkCard)))
            {
                ListBox lb = (ListBox)sender;
                CtkCard card = (CtkCard)e.Data.GetData(typeof(CtkCard));
                lb.Items.Add(card);
                // Adding through the group sets the card's ParentUid to the group's Uid.
                m_group.Add(card);
            }
        }

        void ListerCloseButton_Click(object sender, EventArgs e)
        {
            // Only hides the panel; the panel and its controls are kept for the next Show.
            this.Hide();
        }

        /*
         * ハコを隠した時に呼ばれる処理
         */
        public void Hide()
        {
            m_panel.Hide();
        }
    }
}
