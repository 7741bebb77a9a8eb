/*
 * Checks how the data form builds items and editors from an annotated object and from generation
 * events. It covers labels, groups, hidden fields and editor kinds, validation messages, commit
 * back to the model, read-only and column layout, collapsing a group, masked input, and errors
 * reported through INotifyDataErrorInfo. Each test sets a recorder as item manager so every
 * field's editor view can be looked up by field name.
 */
using System.ComponentModel.DataAnnotations;
using Syncfusion.Maui.DataForm;
using Xunit;

namespace RensaTix.Tests;

public class DataFormTests
{
    /// <summary>
    /// Its attributes shape the form: Name gets a label and a required message, three properties
    /// share the Catalogue group, and InternalId gets no field.
    /// </summary>
    public class Objet
    {
        [Display(Name = "Objet name")]
        [Required(ErrorMessage = "A name is needed")]
        public string Name { get; set; } = "Lantern";

        /// <summary>
        /// With no attributes, Maker stays an ungrouped item after Name.
        /// </summary>
        public string Maker { get; set; } = "Hale";

        [Display(GroupName = "Catalogue")]
        public int Copies { get; set; } = 2;

        [Display(GroupName = "Catalogue")]
        public bool Lendable { get; set; }

        [Display(AutoGenerateField = false)]
        public int InternalId { get; set; }

        /// <summary>
        /// Carries a time of day and a +9 offset, which an edit of the date alone must keep.
        /// </summary>
        [Display(GroupName = "Catalogue")]
        public DateTimeOffset Added { get; set; } = new DateTimeOffset(2024, 5, 1, 18, 40, 0, TimeSpan.FromHours(9));
    }

    /// <summary>
    /// Records the editor the form initializes for each field, keyed by field name. A field never
    /// given an editor is absent, and a second call for a field replaces the first.
    /// </summary>
    class EditorRecorder : DataFormItemManager
    {
        public Dictionary<string, View> Editors { get; } = new();

        public override void InitializeDataEditor(DataFormItem dataFormItem, View editor) => Editors[dataFormItem.FieldName] = editor;
    }

    [Fact]
    public void DataObject_GeneratesAnnotatedItemsAndEditors_ValidatesAndCommits()
    {
        var objet = new Objet();
        var editors = new EditorRecorder();
        var form = new SfDataForm { ItemManager = editors, DataObject = objet };

        var name = Assert.IsType<DataFormTextItem>(form.Items[0]);
        Assert.Equal("Objet name", name.LabelText);
        // The three Catalogue fields keep their declared order and get numeric, check box and date
        // editors from int, bool and DateTimeOffset.
        var group = Assert.IsType<DataFormGroupItem>(Assert.Single(form.Items, i => i.IsGroup));
        Assert.Equal(new[] { "Copies", "Lendable", "Added" }, group.Items.Select(i => i.FieldName));
        Assert.Equal(new[] { DataFormEditorType.Numeric, DataFormEditorType.CheckBox, DataFormEditorType.Date }, group.Items.Select(i => i.EditorType));
        Assert.DoesNotContain("InternalId", editors.Editors.Keys);
        // Three top-level items: Name, Maker and the Catalogue group.
        Assert.Equal(3, form.Items.Count);

        var entry = Assert.IsType<Entry>(editors.Editors["Name"]);
        Assert.Equal("Lantern", entry.Text);
        entry.Text = "";
        // Emptying the entry makes Validate fail and puts the Required message on the Name item.
        Assert.False(form.Validate());
        Assert.Equal("A name is needed", name.ErrorMessage);

        entry.Text = "Storm lantern";
        Assert.True(form.Validate());
        // Commit writes the entry's text to the model; Added stays as it was because its editor
        // was not touched.
        form.Commit();
        Assert.Equal("Storm lantern", objet.Name);
        Assert.Equal(new DateTimeOffset(2024, 5, 1, 18, 40, 0, TimeSpan.FromHours(9)), objet.Added);

        ((DatePicker)editors.Editors["Added"]).Date = new DateTime(2024, 6, 2);
        form.Commit();
        // The picker set only the date, 2 June 2024, so the committed value keeps 18:40 and +9 and
        // becomes 2024-06-02 18:40 +09:00.
        Assert.Equal(new DateTimeOffset(2024, 6, 2, 18, 40, 0, TimeSpan.FromHours(9)), objet.Added);

        form.IsReadOnly = true;
        form.ColumnCount = 2;
        form.EditorTextStyle = new DataFormTextStyle { TextColor = Colors.Teal };
        Assert.False(entry.IsEnabled);
        // With two columns, Name takes column 0 and Maker column 1.
        Assert.Equal(1, form.Items.Single(i => i is DataFormItem { FieldName: "Maker" }).ColumnIndex);
        Assert.Equal(Colors.Teal, entry.TextColor);
    }

    // A group collapsed after the form is built hides its items and gives up their rows; expanded, it gets them back,
    // and the group above it keeps its rows.
    [Fact]
    public void GroupCollapsedAndExpandedAfterBuild_HidesAndShowsItsItems()
    {
        var editors = new EditorRecorder();
        var form = new SfDataForm { ItemManager = editors };
        // Moves Name into a Title group while items are generated, giving two groups. The handler
        // must be attached before DataObject is set, since setting it generates the items.
        form.GenerateDataFormItem += (s, e) =>
        {
            if (e.DataFormItem?.FieldName == "Name")
                e.DataFormItem.GroupName = "Title";
        };
        form.DataObject = new Objet();
        var group = form.Items.OfType<DataFormGroupItem>().Single(g => g.Name == "Catalogue");
        // The editor's parent is the field's row view, whose visibility follows the group.
        var copiesView = (View)editors.Editors["Copies"].Parent;

        group.IsExpanded = false;
        Assert.All(group.Items, i => Assert.Equal(-1, i.RowIndex));
        Assert.False(copiesView.IsVisible);

        group.IsExpanded = true;
        // Expanded, the Catalogue fields get rows 4, 5 and 6 back, and Name in the Title group
        // above stays at row 1.
        Assert.Equal(new[] { 1, 4, 5, 6 }, form.Items.OfType<DataFormGroupItem>().SelectMany(g => g.Items).Select(i => i.RowIndex));
        Assert.True(copiesView.IsVisible);
    }

    public class Contact
    {
        /// <summary>
        /// The PhoneNumber data type makes the form generate a masked text item for Phone.
        /// </summary>
        [DataType(DataType.PhoneNumber)]
        public string Phone { get; set; }
    }

    // A phone field's mask takes digits where it wants them and puts its dash in; letters are refused.
    [Fact]
    public void MaskedField_RefusesLettersWhereTheMaskWantsDigits()
    {
        var editors = new EditorRecorder();
        var form = new SfDataForm { ItemManager = editors };
        form.GenerateDataFormItem += (s, e) =>
        {
            // Set while the item is generated, before its editor exists.
            if (e.DataFormItem is DataFormMaskedTextItem phone)
                phone.Mask = "000-0000";
        };
        form.DataObject = new Contact();

        var entry = Assert.IsType<Entry>(editors.Editors["Phone"]);
        entry.Text = "555abc1234";
        // Mask 000-0000 at work: 555 fills the first slots, the dash is put in, abc is dropped,
        // and 1234 fills the rest, giving 555-1234.
        Assert.Equal("555-1234", entry.Text);
    }

    /// <summary>
    /// Reports a ValidationResult for Seat while Seat is empty. ErrorsChanged is never raised, so
    /// the form sees the error only when it validates.
    /// </summary>
    public class Booking : System.ComponentModel.INotifyDataErrorInfo
    {
        public string Seat { get; set; } = "";

        public bool HasErrors => string.IsNullOrEmpty(Seat);
        public event EventHandler<System.ComponentModel.DataErrorsChangedEventArgs>? ErrorsChanged;
        public System.Collections.IEnumerable GetErrors(string? propertyName) =>
            propertyName == nameof(Seat) && HasErrors ? new[] { new ValidationResult("Pick a seat") } : Array.Empty<ValidationResult>();
    }

    // A model that reports its errors as ValidationResult objects, not strings, is validated: the message is shown.
    [Fact]
    public void DataErrorInfoModel_WithValidationResults_ValidatesItsField()
    {
        var editors = new EditorRecorder();
        var form = new SfDataForm { ItemManager = editors, DataObject = new Booking() };

        Assert.False(form.Validate());
        // The ValidationResult's message becomes the Seat item's ErrorMessage.
        Assert.Equal("Pick a seat", form.Items.OfType<DataFormItem>().Single(i => i.FieldName == "Seat").ErrorMessage);
        ((Entry)editors.Editors["Seat"]).Text = "12A";
        // With 12A typed into the seat entry, HasErrors is false and validation passes.
        Assert.True(form.Validate());
    }
}
