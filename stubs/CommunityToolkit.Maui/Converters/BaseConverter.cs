// Stand-in for CommunityToolkit.Maui's converter bases (ICommunityToolkitValueConverter, ValueConverterExtension, BaseConverter, BaseConverterOneWay).
using System.Globalization;

namespace CommunityToolkit.Maui.Converters;

public partial interface ICommunityToolkitValueConverter : IValueConverter
{
    Type FromType { get; }
    Type ToType { get; }
    object DefaultConvertReturnValue { get; }
    object DefaultConvertBackReturnValue { get; }
}

public abstract partial class ValueConverterExtension : BindableObject, IMarkupExtension<ICommunityToolkitValueConverter>
{
    public ICommunityToolkitValueConverter ProvideValue(IServiceProvider serviceProvider) => (ICommunityToolkitValueConverter)this;

    object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);

    // A value of the wrong type (or null where the type holds no null) gives false; the converter then answers its default.
    internal static bool TryCast<T>(object value, out T result)
    {
        if (value is T typed)
        {
            result = typed;
            return true;
        }
        result = default;
        return value is null && default(T) is null;
    }
}

public abstract partial class BaseConverter<TFrom, TTo> : ValueConverterExtension, ICommunityToolkitValueConverter
{
    public abstract TTo DefaultConvertReturnValue { get; set; }

    public abstract TFrom DefaultConvertBackReturnValue { get; set; }

    public Type FromType => typeof(TFrom);

    public Type ToType => typeof(TTo);

    object ICommunityToolkitValueConverter.DefaultConvertReturnValue => DefaultConvertReturnValue;

    object ICommunityToolkitValueConverter.DefaultConvertBackReturnValue => DefaultConvertBackReturnValue;

    public abstract TTo ConvertFrom(TFrom value, CultureInfo culture = null);

    public abstract TFrom ConvertBackTo(TTo value, CultureInfo culture = null);

    /// <summary>
    /// This stub ignores targetType and quietly gives the default for a value of the wrong type.
    /// The toolkit's converters check the target type and throw on a value of the wrong type,
    /// unless its option to suppress converter exceptions is on.
    /// </summary>
    object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
        => TryCast(value, out TFrom from) ? ConvertFrom(from, culture) : DefaultConvertReturnValue;

    object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        => TryCast(value, out TTo to) ? ConvertBackTo(to, culture) : DefaultConvertBackReturnValue;
}

public abstract partial class BaseConverterOneWay<TFrom, TTo> : BaseConverter<TFrom, TTo>
{
    public sealed override TFrom DefaultConvertBackReturnValue
    {
        get => throw new NotSupportedException("A one-way converter has no ConvertBack.");
        set => throw new NotSupportedException("A one-way converter has no ConvertBack.");
    }

    public sealed override TFrom ConvertBackTo(TTo value, CultureInfo culture = null)
        => throw new NotSupportedException("A one-way converter has no ConvertBack.");
}
