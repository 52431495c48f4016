/*
 * Reads a text file line by line, drops empty lines and passes the rest, in order, to
 * TextPresenter, which builds cards on the given canvas.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.IO;

namespace ko2co
{
    public class ImportTextFile
    {
        public void Import(CtkCanvas canvas, string path)
        {
            List<string> lines = new List<string>();

            // Encoding.Default is the platform's default encoding; the using disposes the reader
            // once the loop ends.
            using (StreamReader sr = new StreamReader(path, System.Text.Encoding.Default))
            //最後まで繰り返す
            while (sr.Peek() > -1)
            {
                string line = sr.ReadLine();
                if (line.Length == 0)
                {
                    continue;
                }
                lines.Add(line);
            }

            var array = new string[lines.Count];
            lines.CopyTo(array);

            TextPresenter presenter = new TextPresenter();
            presenter.Present(canvas, array);
        }
    }
}
