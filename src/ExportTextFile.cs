/*
 * Declares ExportTextFile as a public class with no members.
 */
using System.Windows.Forms;

namespace ko2co
{
    public class ExportTextFile
    {
    }
}
