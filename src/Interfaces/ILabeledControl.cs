using Windows.UI.Xaml.Controls;

namespace Ellaza.Framework.Common.Interfaces
{
    /// <summary>
    /// What LabeledControlsHelper reads to show or hide a control's label.
    /// </summary>
    public interface ILabeledControl
    {
        TextBlock LabelControl { get; }

        bool HasFocus { get; }

        string InputValue { get; }

        bool HideLabelOnFocus { get; }
    }
}
