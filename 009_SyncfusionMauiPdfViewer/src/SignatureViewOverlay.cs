using Syncfusion.Maui.SignaturePad;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// State of the signature overlay that its views bind to.
    /// </summary>
    internal sealed class SignatureViewModel : INotifyPropertyChanged
    {
        private bool showSaveSignature = true;

        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        /// Whether the option to keep the signature for later is offered; it follows the toolbar's visibility.
        /// </summary>
        public bool ShowSaveSignature
        {
            get => this.showSaveSignature;
            set
            {
                if (this.showSaveSignature != value)
                {
                    this.showSaveSignature = value;
                    this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(this.ShowSaveSignature)));
                }
            }
        }

        /// <summary>
        /// The signature form field being signed, or null when a free signature is made.
        /// </summary>
        internal SignatureFormField? SignatureFormField { get; set; }

        /// <summary>
        /// Signatures made in this session, offered again in the signature list.
        /// </summary>
        internal List<SignatureItem> SavedSignatures { get; } = new List<SignatureItem>();
    }

    /// <summary>
    /// A drawn signature: the strokes from the pad, in the pad's coordinates, with their colour and thickness.
    /// </summary>
    internal sealed class InkSignatureItem : SignatureItem
    {
        internal InkSignatureItem(GraphicsView element, List<List<float>> points, Color color, double thickness) : base(element)
        {
            this.Points = points;
            this.Color = color;
            this.Thickness = thickness;
        }

        internal List<List<float>> Points { get; }

        internal Color Color { get; }

        internal double Thickness { get; }
    }

    /// <summary>
    /// Covers the viewer with the signature pad and its buttons. Creating a signature makes it the one waiting
    /// to be placed (<see cref="SignatureHelper.CurrentSignatureItem"/>) and reports it; a signature form field
    /// being signed is told about it directly.
    /// </summary>
    internal sealed class SignatureViewOverlay : Grid
    {
        private readonly SignatureViewModel viewModel = new SignatureViewModel();

        private SfSignaturePad? signaturePad;

        private Border? padDialog;

        private VerticalStackLayout? signatureListDialog;

        private CustomBorder? signatureListBorder;

        private bool isLiquidGlassEffectEnabled;

        internal SignatureViewOverlay(bool showSaveSignature)
        {
            this.viewModel.ShowSaveSignature = showSaveSignature;
            this.BindingContext = this.viewModel;
            this.BackgroundColor = Color.FromRgba(0, 0, 0, 0.32);
        }

        internal event EventHandler? CloseRequested;

        internal event EventHandler<SignatureCreationCompletedEventArgs>? SignatureCreated;

        internal event EventHandler<FormFieldModalViewAppearingEventArgs>? IntegratedSignatureViewAppearning;

        internal void SetSignatureFieldToSign(SignatureFormField? signatureFormField)
        {
            this.viewModel.SignatureFormField = signatureFormField;
        }

        /// <summary>
        /// Asks the app first (the signature modal appearing event); when the app cancels, the built-in pad is not
        /// shown and true is returned. Otherwise the pad is shown and false returned.
        /// </summary>
        internal bool ShowSignaturePad()
        {
            if (this.viewModel.SignatureFormField != null)
            {
                var args = new FormFieldModalViewAppearingEventArgs(this.viewModel.SignatureFormField);
                this.IntegratedSignatureViewAppearning?.Invoke(this, args);
                if (args.Cancel)
                {
                    return true;
                }
            }

            this.CreateSignaturePad();
            this.Children.Clear();
            this.Children.Add(this.padDialog!);
            this.signaturePad?.Clear();
            return false;
        }

        /// <summary>
        /// On phones the pad comes up as a sheet from the bottom.
        /// </summary>
        internal void CreateSignatureSwipeView()
        {
            this.CreateSignaturePad();
            this.padDialog!.VerticalOptions = LayoutOptions.End;
        }

        /// <summary>
        /// The list of this session's signatures, with a button to draw a new one.
        /// </summary>
        internal void CreateSignatureListDialog()
        {
            if (this.signatureListDialog != null)
            {
                return;
            }

            this.signatureListDialog = new VerticalStackLayout { Spacing = 8, Padding = new Thickness(16) };
            this.signatureListBorder = new CustomBorder
            {
                Content = this.signatureListDialog,
                BackgroundColor = Colors.White,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 312,
            };
        }

        internal void ShowSignatureListDialog()
        {
            this.CreateSignatureListDialog();
            this.signatureListDialog!.Children.Clear();
            foreach (SignatureItem item in this.viewModel.SavedSignatures)
            {
                var choose = new Button { Text = CalvaRoResources.GetLocalizedString("Signature") ?? "Signature", BackgroundColor = Colors.Transparent, TextColor = Colors.Black };
                choose.Clicked += (s, e) => this.OnSignatureChosen(item, true);
                this.signatureListDialog.Children.Add(choose);
            }

            var create = new Button { Text = CalvaRoResources.GetLocalizedString("CreateSignature") ?? "Create signature" };
            create.Clicked += (s, e) => this.ShowSignaturePad();
            this.signatureListDialog.Children.Add(create);
            this.Children.Clear();
            this.Children.Add(this.signatureListBorder!);
            this.signatureListBorder!.IsLiquidGlassEffectEnabled = this.isLiquidGlassEffectEnabled;
        }

        internal void SetSignatureListDialogMargin(double margin)
        {
            if (this.signatureListBorder != null)
            {
                this.signatureListBorder.Margin = new Thickness(0, 0, 0, margin);
            }
        }

        internal void SetLiquidGlassEffect(bool isEnabled)
        {
            this.isLiquidGlassEffectEnabled = isEnabled;
            if (this.signatureListBorder != null)
            {
                this.signatureListBorder.IsLiquidGlassEffectEnabled = isEnabled;
            }
        }

        /// <summary>
        /// Closes the overlay: it leaves the viewer's children and the signature dialogs are hidden.
        /// </summary>
        internal void Hide()
        {
            this.IsVisible = false;
            (this.Parent as Layout)?.Children.Remove(this);
        }

        internal void DisposeItem()
        {
            this.Children.Clear();
            this.signaturePad = null;
            this.padDialog = null;
            this.signatureListDialog = null;
            this.signatureListBorder = null;
            this.viewModel.SavedSignatures.Clear();
            this.viewModel.SignatureFormField = null;
        }

        private void CreateSignaturePad()
        {
            if (this.padDialog != null)
            {
                return;
            }

            this.signaturePad = new SfSignaturePad { HeightRequest = 200, BackgroundColor = Colors.White };
            var clear = new Button { Text = CalvaRoResources.GetLocalizedString("Clear") ?? "Clear", BackgroundColor = Colors.Transparent, TextColor = Colors.Black };
            clear.Clicked += (s, e) => this.signaturePad.Clear();
            var cancel = new Button { Text = CalvaRoResources.GetLocalizedString("Cancel") ?? "Cancel", BackgroundColor = Colors.Transparent, TextColor = Colors.Black };
            cancel.Clicked += (s, e) => this.Close();
            var create = new Button { Text = CalvaRoResources.GetLocalizedString("Create") ?? "Create" };
            create.Clicked += (s, e) => this.CreateFromPad();
            this.padDialog = new Border
            {
                BackgroundColor = Colors.White,
                Padding = new Thickness(16),
                WidthRequest = 360,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Content = new VerticalStackLayout
                {
                    Spacing = 12,
                    Children =
                    {
                        this.signaturePad,
                        new HorizontalStackLayout { Spacing = 8, HorizontalOptions = LayoutOptions.End, Children = { clear, cancel, create } },
                    },
                },
            };
        }

        private void CreateFromPad()
        {
            if (this.signaturePad == null || this.signaturePad.Strokes.Count == 0)
            {
                return;
            }

            var points = new List<List<float>>();
            foreach (var stroke in this.signaturePad.Strokes)
            {
                var line = new List<float>();
                foreach (var point in stroke)
                {
                    line.Add(point.X);
                    line.Add(point.Y);
                }

                points.Add(line);
            }

            var item = new InkSignatureItem(this.signaturePad, points, this.signaturePad.StrokeColor, this.signaturePad.StrokeThickness);
            if (this.viewModel.ShowSaveSignature)
            {
                this.viewModel.SavedSignatures.Add(item);
            }

            this.OnSignatureChosen(item, this.viewModel.SignatureFormField == null);
        }

        private void OnSignatureChosen(SignatureItem item, bool canShowToast)
        {
            SignatureHelper.CurrentSignatureItem = item;
            this.SignatureCreated?.Invoke(this, new SignatureCreationCompletedEventArgs(item, canShowToast));
            this.Close();
        }

        private void Close()
        {
            this.Children.Clear();
            if (this.Parent is Layout layout)
            {
                layout.Children.Remove(this);
            }

            this.CloseRequested?.Invoke(this, EventArgs.Empty);
        }
    }
}
