using System.Runtime.CompilerServices;

// The repository's tests and examples drive the viewer's document engine directly.
[assembly: InternalsVisibleTo("RensaTix.Tests")]
[assembly: InternalsVisibleTo("Examples")]
