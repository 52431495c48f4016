/*
 * A fixed-size form with one docked browser control; Navigate titles the window with the URL and
 * loads it.
 */
using System.Windows.Forms;

namespace ko2co
{
    /***
     * リンク先を表示するブラウザウィンドウ
     */
    public class CtkWebBrowser : Form
    {
        WebBrowser m_browser = new WebBrowser();

        public CtkWebBrowser()
        {
            Width = 800;
            Height = 600;
            m_browser.Dock = DockStyle.Fill;
            Controls.Add(m_browser);
        }

        /**
         * 指定されたURLを開く
         */
        public void Navigate(string url)
        {
            Text = url;
            m_browser.Navigate(url);
        }

        /**
         * ユーザが閉じた時は隠して、次のリンクで再利用する
         */
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                // Cancelling keeps the form undisposed for reuse; closes for other reasons go
                // ahead.
                e.Cancel = true;
                Hide();
            }
            base.OnFormClosing(e);
        }
    }
}
