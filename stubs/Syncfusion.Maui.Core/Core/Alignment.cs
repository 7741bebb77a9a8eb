// Stands in for the vendor core's Alignment (where a button places its image against its text).
namespace Syncfusion.Maui.Core
{
    public enum Alignment
    {
        Default,
        Start,
        Top,
        End,
        Bottom,
        Left,
        Right,
        Center,
    }
}
