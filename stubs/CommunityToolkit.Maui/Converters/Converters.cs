// Stand-in for the CommunityToolkit.Maui converters the app's XAML and code use, converting as their names say.
using System.Collections;
using System.Globalization;

namespace CommunityToolkit.Maui.Converters;

public partial class InvertedBoolConverter : BaseConverter<bool, bool>
{
    public override bool DefaultConvertReturnValue { get; set; }
    public override bool DefaultConvertBackReturnValue { get; set; }
    public override bool ConvertFrom(bool value, CultureInfo culture = null) => !value;
    public override bool ConvertBackTo(bool value, CultureInfo culture = null) => !value;
}

public partial class IntToBoolConverter : BaseConverter<int, bool>
{
    public override bool DefaultConvertReturnValue { get; set; }
    public override int DefaultConvertBackReturnValue { get; set; }
    public override bool ConvertFrom(int value, CultureInfo culture = null) => value != 0;
    public override int ConvertBackTo(bool value, CultureInfo culture = null) => value ? 1 : 0;
}

public partial class IsStringNotNullOrEmptyConverter : BaseConverterOneWay<string, bool>
{
    public override bool DefaultConvertReturnValue { get; set; }
    public override bool ConvertFrom(string value, CultureInfo culture = null) => !string.IsNullOrEmpty(value);
}

public partial class IsStringNullOrEmptyConverter : BaseConverterOneWay<string, bool>
{
    public override bool DefaultConvertReturnValue { get; set; }
    public override bool ConvertFrom(string value, CultureInfo culture = null) => string.IsNullOrEmpty(value);
}

public partial class IsNotNullConverter : BaseConverterOneWay<object, bool>
{
    public override bool DefaultConvertReturnValue { get; set; }
    public override bool ConvertFrom(object value, CultureInfo culture = null) => value is not null;
}

public partial class IsNullConverter : BaseConverterOneWay<object, bool>
{
    public override bool DefaultConvertReturnValue { get; set; }
    public override bool ConvertFrom(object value, CultureInfo culture = null) => value is null;
}

public partial class IsListNullOrEmptyConverter : BaseConverterOneWay<IEnumerable, bool>
{
    public override bool DefaultConvertReturnValue { get; set; }
    public override bool ConvertFrom(IEnumerable value, CultureInfo culture = null) => value is null || !value.GetEnumerator().MoveNext();
}

public partial class IsListNotNullOrEmptyConverter : BaseConverterOneWay<IEnumerable, bool>
{
    public override bool DefaultConvertReturnValue { get; set; }
    public override bool ConvertFrom(IEnumerable value, CultureInfo culture = null) => value is not null && value.GetEnumerator().MoveNext();
}

public partial class BoolToObjectConverter : BoolToObjectConverter<object>
{
}

public partial class BoolToObjectConverter<TObject> : BaseConverter<bool, TObject>
{
    public override TObject DefaultConvertReturnValue { get; set; }
    public override bool DefaultConvertBackReturnValue { get; set; }
    public TObject TrueObject { get; set; }
    public TObject FalseObject { get; set; }

    public override TObject ConvertFrom(bool value, CultureInfo culture = null) => value ? TrueObject : FalseObject;

    public override bool ConvertBackTo(TObject value, CultureInfo culture = null)
    {
        if (Equals(value, TrueObject))
        {
            return true;
        }
        if (Equals(value, FalseObject))
        {
            return false;
        }
        throw new ArgumentException("Value is neither TrueObject nor FalseObject.", nameof(value));
    }
}
