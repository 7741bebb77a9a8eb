namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Items of the stamp menus: the standard stamps, one per label the viewer knows, and the custom stamps
    /// the user has made in this session.
    /// </summary>
    internal sealed class StampsData
    {
        private static readonly string[] StandardLabels =
        {
            "APPROVED", "AS IS", "COMPLETED", "CONFIDENTIAL", "DEPARTMENTAL", "DRAFT", "EXPERIMENTAL", "EXPIRED",
            "FINAL", "FOR COMMENT", "FOR PUBLIC RELEASE", "INFORMATION ONLY", "NOT APPROVED", "NOT FOR PUBLIC RELEASE",
            "PRELIMINARY RESULTS", "VOID",
        };

        internal StampsData()
        {
            foreach (string label in StandardLabels)
            {
                // Approving stamps are green, refusing ones red, the rest blue.
                Color color = label switch
                {
                    "APPROVED" or "COMPLETED" or "FINAL" => Color.FromRgb(22, 128, 0),
                    "NOT APPROVED" or "VOID" or "EXPIRED" or "CONFIDENTIAL" or "NOT FOR PUBLIC RELEASE" => Color.FromRgb(151, 19, 19),
                    _ => Color.FromRgb(24, 55, 140),
                };
                this.StandardStampItems.Add(new StandardStamps
                {
                    LabelText = label,
                    LabelTextColor = color,
                    BorderColor = color,
                    BorderBackground = color.WithAlpha(0.1f),
                    BorderHeight = 40,
                });
            }
        }

        public List<StandardStamps> StandardStampItems { get; } = new List<StandardStamps>();

        public ObservableCollection<StandardStamps> CustomStampItems { get; } = new ObservableCollection<StandardStamps>();
    }
}
