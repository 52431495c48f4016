/*
 * Saves and loads the card tree as a UTF-8 text file, using standard file dialogs to ask for a
 * name when none is set. Save writes a few ## header lines and then the block of every top-level
 * card, and each group appends its descendants as further flat blocks. Load clears the canvas,
 * reads the blocks into a new root group and reattaches each card to its parent by ParentUid.
 * FileName persists between calls, so later saves reuse it without asking.
 */
using System;
using System.Text;
using System.IO;
using System.Windows.Forms;

namespace ko2co
{
    /***
     * ファイル操作用のクラス
     */
    public class CtkFile
    {
        public string FileName {
            get;
            set;
        }

        /// <summary>
        /// Each dialog returns the chosen path, or null when the user cancels, and callers treat
        /// null as an abort.
        /// </summary>
        public string GetOpenFileName()
        {
            OpenFileDialog sdlg = new OpenFileDialog();
            
            sdlg.FileName = "default.kco";
            sdlg.Filter = "kcoファイル(*.kco)|*.kco|すべてのファイル(*.*)|*.*";
            sdlg.Title = "ファイルからカードを読み込みます。";

            if(sdlg.ShowDialog() != DialogResult.OK)
            {
                return null;
            }

            return sdlg.FileName;
        }

        public string GetSaveFileName()
        {
            SaveFileDialog sdlg = new SaveFileDialog();

            sdlg.FileName = "default.kco";
            sdlg.Filter = "kcoファイル(*.kco)|*.kco|すべてのファイル(*.*)|*.*";
            sdlg.Title = "カードをファイルに保存します。";

            if(sdlg.ShowDialog() != DialogResult.OK)
            {
                return null;
            }

            return sdlg.FileName;
        }

        public string GetSaveAsFileName()
        {
            SaveFileDialog sdlg = new SaveFileDialog();

            sdlg.FileName = "default.kco";
            sdlg.Filter = "kcoファイル(*.kco)|*.kco|すべてのファイル(*.*)|*.*";
            sdlg.Title = "新しいファイル名をつけて、カードをファイルに保存します。";

            if (sdlg.ShowDialog() != DialogResult.OK)
            {
                return null;
            }

            return sdlg.FileName;
        }


        /*
         * カードをファイルに保存する
         */
        public bool Save(CtkGroupCard root)
        {
            if (FileName == null)
            {
                FileName = GetSaveFileName();
                if (FileName == null)
                {
                    return false;
                }

            }

            bool append = false;
            // append is false, so an existing file is replaced; Encoding.UTF8 writes a byte order
            // mark.
            StreamWriter sw = new StreamWriter(FileName, append, Encoding.UTF8);
            // Lines starting with ## are metadata that Load skips.
            sw.WriteLine("## VERSION=1.0");
            sw.WriteLine("## PROGRAM_NAME=" + Config.Instance.Get("programName"));
            sw.WriteLine("## PROGRAM_VERSION=" + Config.Instance.Get("programVersion"));
            sw.WriteLine("## CREATED=" + DateTime.Now.ToString());

            // Only root.Cards is iterated; nested cards are written by their group's Save.
            foreach (CtkCard card in root.Cards)
            {
                card.Save(sw);
            }

            sw.Close();
            return true;
        }

        public bool SaveAs(CtkGroupCard root)
        {
            // When no name is set yet, Save itself shows the save dialog, so the separate save-as
            // prompt appears only when a name already exists; cancelling it leaves FileName
            // unchanged.
            if (FileName != null)
            {
                string filename = GetSaveAsFileName();
                if (filename == null)
                {
                    return false;
                }

                FileName = filename;
            }

            return Save(root);
        }


        /***
         * カードの一覧をロードする
         */
        public CtkGroupCard Load(CtkCanvas canvas)
        {
            if (FileName == null)
            {
                FileName = GetOpenFileName();

                if (FileName == null)
                {
                    return null;
                }
            }


            // The canvas is emptied only after a file name is known, so cancelling the dialog
            // keeps the current cards.
            canvas.RemoveAll();

            CtkGroupCard root = new CtkGroupCard(canvas);
            // The root has a null Uid, which matches the empty ParentUid written for top-level
            // cards.
            root.SetRoot();

            using (StreamReader sr = new StreamReader(FileName, Encoding.UTF8))
            while(sr.Peek() > -1)
            {
                string line = sr.ReadLine();
                if(line.StartsWith("##"))
                {
                    continue;
                }
                else if(line.StartsWith("//BEGIN="))
                {
                    var pos = line.IndexOf('=');
                    var val = line.Substring(pos+1);
                    CtkCard card = null;
                    switch(val)
                    {
                        case "Card":
                            card = new CtkCard(canvas);
                            // The card reads its own key=value lines up to //END, which leaves the
                            // reader at the next block.
                            card.Load(sr);
                            break;

                        case "GroupCard":
                            CtkGroupCard gcard = new CtkGroupCard(canvas);
                            gcard.Load(sr);
                            card = gcard;
                            break;
                    }

                    // A group is saved before its children, so its block has already been loaded
                    // when a child arrives, and FindGroupCard searches below the root to find it.
                    if (card.ParentUid != null)
                    {
                        CtkGroupCard pg = root.FindGroupCard(card.ParentUid);
                        pg.Add(card);
                    }
                    else
                    {
                        root.Cards.Add(card);
                    }
                }

            }

            return root;
        }

    } /*** class CtkFile */
}
