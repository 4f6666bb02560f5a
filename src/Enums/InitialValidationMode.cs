namespace Ellaza.Framework.Common.Enums
{
    /// <summary>
    /// When a ValidationControl runs its first validation.
    /// </summary>
    public enum InitialValidationMode
    {
        Immediate,
        OnFocus,
        OnLostFocus
    }
}
