// Stand-in for the control vendor's core: inside this assembly the vendor's names win over MAUI's names of the same spelling.
global using ITextElement = Syncfusion.Maui.Graphics.Internals.ITextElement;
global using PointerEventArgs = Syncfusion.Maui.Core.Internals.PointerEventArgs;
