/*
 * Gives the library one shared table of its own strings, built on the first read of Instance from
 * the Ellaza.Framework.Common/Resources map and read through the base class's GetString.
 */
namespace Ellaza.Framework.Common.Localization
{
    /// <summary>
    /// The library's own strings, from Strings/en-US/Resources.resw.
    /// </summary>
    public class CmnLocalizedResources : LocalizedResourcesBase
    {
        private static CmnLocalizedResources m_Instance;

        public static CmnLocalizedResources Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = new CmnLocalizedResources();
                }

                return m_Instance;
            }
        }

        public CmnLocalizedResources()
            : base("Ellaza.Framework.Common/Resources")
        {
        }
    }
}
