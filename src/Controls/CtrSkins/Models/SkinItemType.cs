namespace Ellaza.Framework.Common.Controls.CtrSkins.Models
{
    /// <summary>
    /// What a skin item decodes into.
    /// </summary>
    public enum SkinItemType
    {
        Brush,
        Image,
        ImageBrush,
        String,
        Uri
    }
}
