namespace Syncfusion.Maui.DataForm
{
    /// <summary>A width of a label or an editor: absolute, or a share (star) of the item's width.</summary>
    public readonly struct DataFormItemLength
    {
        public DataFormItemLength(double value, DataFormItemLengthUnitType unitType)
        {
            Value = value;
            UnitType = unitType;
        }

        public double Value { get; }

        public DataFormItemLengthUnitType UnitType { get; }

        public bool IsStar => UnitType == DataFormItemLengthUnitType.Star;

        public bool IsAbsolute => UnitType == DataFormItemLengthUnitType.Absolute;
    }
}
