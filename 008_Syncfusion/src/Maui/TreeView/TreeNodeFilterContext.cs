/*
 * Bundles a filter's text, path, path list and culture, set once in the constructor and read
 * through get-only properties.
 */
using Syncfusion.TreeView.Engine;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Syncfusion.Maui.TreeView
{
    internal sealed class TreeNodeFilterContext
    {
        public TreeNodeFilterContext(string filterText, string filterPath, List<string> filterPaths, CultureInfo culture)
        {
            FilterText = filterText;
            FilterPath = filterPath;
            // Copies the caller's list so its later edits don't show here; null becomes an empty
            // array.
            FilterPaths = filterPaths == null ? Array.Empty<string>() : new List<string>(filterPaths).AsReadOnly();
            Culture = culture;
        }

        public string FilterText { get; }
        public string FilterPath { get; }
        public IReadOnlyList<string> FilterPaths { get; }
        public CultureInfo Culture { get; }
    }
}
