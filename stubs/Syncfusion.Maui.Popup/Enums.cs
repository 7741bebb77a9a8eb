// Stands in for the vendor's popup enums: footer buttons, auto sizing and placement next to a view.
namespace Syncfusion.Maui.Popup
{
    public enum PopupButtonAppearanceMode
    {
        OneButton,
        TwoButton,
    }

    public enum PopupAutoSizeMode
    {
        None,
        Height,
        Width,
        Both,
        Measure,
    }

    public enum PopupRelativePosition
    {
        AlignTop,
        AlignBottom,
        AlignToLeftOf,
        AlignToRightOf,
        AlignTopLeft,
        AlignTopRight,
        AlignBottomLeft,
        AlignBottomRight,
    }
}
