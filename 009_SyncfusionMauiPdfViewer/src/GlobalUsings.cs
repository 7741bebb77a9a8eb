// Namespaces the part's files use without naming them (the vendor's build set them project-wide).
global using System.ComponentModel;
global using System.Collections.ObjectModel;
global using Syncfusion.Pdf;
global using Syncfusion.Maui.Core;
global using TextSearchOptions = Syncfusion.Pdf.Parsing.TextSearchOptions;
