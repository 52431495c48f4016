/*
 * Reads settings from config.xml beside the executable, runs the main window, and writes the
 * settings back once the window has closed.
 */
using System;
using System.Windows.Forms;

namespace ko2co
{
  /// <summary>
  /// 起動。設定ファイルは実行ファイルと同じフォルダの config.xml。
  /// </summary>
  static class Program
  {
    [STAThread]
    static void Main()
    {
      Config.Instance.Path = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config.xml");
      Config.Instance.LoadFile();

      Application.EnableVisualStyles();
      Application.SetCompatibleTextRenderingDefault(false);
      Application.Run(new MainForm());

      Config.Instance.SaveFile();
    }
  }
}
