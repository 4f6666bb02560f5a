namespace Ellaza.Framework.Common.Interfaces
{
    /// <summary>
    /// Implemented by an app's page that re-checks its fields whenever a ValidationControl on it
    /// validates.
    /// </summary>
    public interface IValidatedPage
    {
        void Validate();
    }
}
