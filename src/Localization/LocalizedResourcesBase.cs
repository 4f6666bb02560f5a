using Windows.ApplicationModel.Resources;

namespace Ellaza.Framework.Common.Localization
{
    /// <summary>
    /// Base of a string table: a subclass names its resource map in its parameterless constructor.
    /// </summary>
    public abstract class LocalizedResourcesBase
    {
        private readonly ResourceLoader m_ResourceLoader;

        protected LocalizedResourcesBase(string resourceMapName)
        {
            m_ResourceLoader = new ResourceLoader(resourceMapName);
        }

        public string GetString(string key)
        {
            return m_ResourceLoader.GetString(key);
        }
    }
}
