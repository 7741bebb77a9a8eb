namespace Syncfusion.Maui.Data
{
    /// <summary>
    /// A record of a collection view: wraps one item of the source collection.
    /// </summary>
    public class RecordEntry
    {
        public RecordEntry(object data)
        {
            this.Data = data;
        }

        /// <summary>Gets the source item the record stands for.</summary>
        public object Data { get; internal set; }

        public override string ToString()
        {
            return "RecordEntry: " + Data;
        }
    }

    /// <summary>
    /// A summary row of a records list (e.g. a table summary); its Data holds the summary values.
    /// </summary>
    public class SummaryRecordEntry : RecordEntry
    {
        public SummaryRecordEntry(object data)
            : base(data)
        {
        }
    }
}
