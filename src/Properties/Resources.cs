/*
 * Creates one ResourceManager for the resources named ko2co.Properties.Resources in this assembly
 * when the class is first used, and hands that same manager to every caller.
 */
namespace ko2co.Properties
{
    /**
     * アイコンなどのリソース（Resources.resx）
     */
    internal class Resources
    {
        private static System.Resources.ResourceManager m_manager =
            new System.Resources.ResourceManager("ko2co.Properties.Resources", typeof(Resources).Assembly);

        internal static System.Resources.ResourceManager ResourceManager
        {
            get { return m_manager; }
        }
    }
}
