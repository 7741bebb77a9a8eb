// Names that both MAUI and the vendor core define; the image editor means the vendor core's ones.
global using ITextElement = Syncfusion.Maui.Graphics.Internals.ITextElement;
global using PointerEventArgs = Syncfusion.Maui.Core.Internals.PointerEventArgs;
global using Font = Microsoft.Maui.Font;
global using TooltipPosition = Syncfusion.Maui.Core.TooltipPosition;
