namespace Syncfusion.Maui.DataForm
{
    /// <summary>Layout options of a property's item: row and column span, row order, order in the row, label shown.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class DataFormDisplayOptionsAttribute : Attribute
    {
        public int RowSpan { get; set; } = 1;

        public int ColumnSpan { get; set; } = 1;

        public int RowOrder { get; set; } = -1;

        public int ItemsOrderInRow { get; set; } = -1;

        public bool ShowLabel { get; set; } = true;

        /// <summary>The message shown when the property's value is valid.</summary>
        public string ValidMessage { get; set; }
    }

    /// <summary>The date range and display format of a date property's item.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class DataFormDateRangeAttribute : Attribute
    {
        public string MinimumDate { get; set; }

        public string MaximumDate { get; set; }

        public string DisplayFormat { get; set; }
    }

    /// <summary>The converter (a type with a parameterless constructor) between a property's value and its editor.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class DataFormValueConverterAttribute : Attribute
    {
        public DataFormValueConverterAttribute(Type converterType)
        {
            ConverterType = converterType;
        }

        public Type ConverterType { get; }
    }
}
