// Stand-in for FFImageLoading.Maui's CachedImage: an Image that shows its Source (and LoadingPlaceholder until a Source is set) and applies its transformations.
using FFImageLoading.Cache;
using FFImageLoading.Transformations;
using FFImageLoading.Work;
using Microsoft.Maui.Controls.Shapes;

namespace FFImageLoading.Maui;

public partial class CachedImage : Image
{
    public static readonly BindableProperty LoadingPlaceholderProperty = BindableProperty.Create(nameof(LoadingPlaceholder), typeof(ImageSource), typeof(CachedImage), propertyChanged: (b, _, _) => ((CachedImage)b).ShowPlaceholder());
    /// <summary>
    /// This stub only stores LoadingPriority, LoadingDelay, RetryCount, CacheType,
    /// FadeAnimationEnabled, BitmapOptimizations, InvalidateLayoutAfterLoaded and the downsampling
    /// values. FFImageLoading uses them to load, retry, cache, fade in and downsample the image.
    /// </summary>
    public static readonly BindableProperty LoadingPriorityProperty = BindableProperty.Create(nameof(LoadingPriority), typeof(LoadingPriority), typeof(CachedImage), LoadingPriority.Normal);
    public static readonly BindableProperty LoadingDelayProperty = BindableProperty.Create(nameof(LoadingDelay), typeof(int?), typeof(CachedImage));
    public static readonly BindableProperty RetryCountProperty = BindableProperty.Create(nameof(RetryCount), typeof(int), typeof(CachedImage), 3);
    public static readonly BindableProperty CacheTypeProperty = BindableProperty.Create(nameof(CacheType), typeof(CacheType), typeof(CachedImage), CacheType.All);
    public static readonly BindableProperty FadeAnimationEnabledProperty = BindableProperty.Create(nameof(FadeAnimationEnabled), typeof(bool), typeof(CachedImage), true);
    public static readonly BindableProperty BitmapOptimizationsProperty = BindableProperty.Create(nameof(BitmapOptimizations), typeof(bool), typeof(CachedImage), true);
    public static readonly BindableProperty InvalidateLayoutAfterLoadedProperty = BindableProperty.Create(nameof(InvalidateLayoutAfterLoaded), typeof(bool), typeof(CachedImage), false);
    public static readonly BindableProperty DownsampleToViewSizeProperty = BindableProperty.Create(nameof(DownsampleToViewSize), typeof(bool), typeof(CachedImage), false);
    public static readonly BindableProperty DownsampleWidthProperty = BindableProperty.Create(nameof(DownsampleWidth), typeof(double), typeof(CachedImage), 0d);
    public static readonly BindableProperty DownsampleHeightProperty = BindableProperty.Create(nameof(DownsampleHeight), typeof(double), typeof(CachedImage), 0d);
    public static readonly BindableProperty TransformationsProperty = BindableProperty.Create(nameof(Transformations), typeof(List<ITransformation>), typeof(CachedImage), defaultValueCreator: _ => new List<ITransformation>());

    public CachedImage()
    {
        SizeChanged += (_, _) => ApplyTransformations();
    }

    [System.ComponentModel.TypeConverter(typeof(ImageSourceConverter))]
    public ImageSource LoadingPlaceholder { get => (ImageSource)GetValue(LoadingPlaceholderProperty); set => SetValue(LoadingPlaceholderProperty, value); }
    public LoadingPriority LoadingPriority { get => (LoadingPriority)GetValue(LoadingPriorityProperty); set => SetValue(LoadingPriorityProperty, value); }
    public int? LoadingDelay { get => (int?)GetValue(LoadingDelayProperty); set => SetValue(LoadingDelayProperty, value); }
    public int RetryCount { get => (int)GetValue(RetryCountProperty); set => SetValue(RetryCountProperty, value); }
    public CacheType CacheType { get => (CacheType)GetValue(CacheTypeProperty); set => SetValue(CacheTypeProperty, value); }
    public bool FadeAnimationEnabled { get => (bool)GetValue(FadeAnimationEnabledProperty); set => SetValue(FadeAnimationEnabledProperty, value); }
    public bool BitmapOptimizations { get => (bool)GetValue(BitmapOptimizationsProperty); set => SetValue(BitmapOptimizationsProperty, value); }
    public bool InvalidateLayoutAfterLoaded { get => (bool)GetValue(InvalidateLayoutAfterLoadedProperty); set => SetValue(InvalidateLayoutAfterLoadedProperty, value); }
    public bool DownsampleToViewSize { get => (bool)GetValue(DownsampleToViewSizeProperty); set => SetValue(DownsampleToViewSizeProperty, value); }
    public double DownsampleWidth { get => (double)GetValue(DownsampleWidthProperty); set => SetValue(DownsampleWidthProperty, value); }
    public double DownsampleHeight { get => (double)GetValue(DownsampleHeightProperty); set => SetValue(DownsampleHeightProperty, value); }
    public List<ITransformation> Transformations { get => (List<ITransformation>)GetValue(TransformationsProperty); set => SetValue(TransformationsProperty, value); }

    protected override void OnPropertyChanged(string propertyName = null)
    {
        base.OnPropertyChanged(propertyName);
        if (propertyName == SourceProperty.PropertyName)
        {
            ShowPlaceholder();
        }
        else if (propertyName == TransformationsProperty.PropertyName)
        {
            ApplyTransformations();
        }
    }

    void ShowPlaceholder()
    {
        if (Source is null && LoadingPlaceholder is not null)
        {
            // The placeholder is written into Source itself, so Source then reads back as the
            // placeholder. FFImageLoading shows the placeholder while loading without replacing
            // Source.
            Source = LoadingPlaceholder;
        }
    }

    void ApplyTransformations()
    {
        if (Transformations?.OfType<CircleTransformation>().FirstOrDefault() is not null && Width > 0 && Height > 0)
        {
            double radius = Math.Min(Width, Height) / 2;
            // This clips the view to the largest centered circle that fits. It ignores BorderSize,
            // BorderHexColor and every other transformation, whereas FFImageLoading crops the
            // bitmap and draws the border.
            Clip = new EllipseGeometry(new Point(Width / 2, Height / 2), radius, radius);
        }
    }
}

/// <summary>Turns a string (file name or URI) into an ImageSource, as XAML does for Image.Source.</summary>
public partial class ImageSourceConverter : System.ComponentModel.TypeConverter
{
    readonly Microsoft.Maui.Controls.ImageSourceConverter mauiConverter = new();

    public override bool CanConvertFrom(System.ComponentModel.ITypeDescriptorContext context, Type sourceType) => mauiConverter.CanConvertFrom(context, sourceType);

    public override object ConvertFrom(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value) => mauiConverter.ConvertFrom(context, culture, value);
}

