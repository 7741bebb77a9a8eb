/*
 * Builds an SfDataForm over an annotated object and prints the items and editors it generates,
 * walking groups recursively. EditorRecorder stores the editor the form gives each field, so Run
 * can type into the name and phone Entry controls. It then validates and commits the name. The
 * recorder and the item-generation handler are attached before DataObject is set, so they are in
 * place when items are built from it.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Syncfusion.Maui.DataForm;

// Part 011: an SfDataForm over an object with annotated properties; prints the items and editors it generates,
// then validates and commits an edit.
static class DataFormExample
{
    public enum Shelf { North, South, East, West }

    public class ObjetInfo
    {
        [Display(Name = "Objet name", Prompt = "Name of the objet")]
        [Required(ErrorMessage = "A name is needed")]
        public string Name { get; set; } = "Lantern";

        [DataType(DataType.MultilineText)]
        public string Notes { get; set; } = "Brass, 19th century";

        public Shelf Shelf { get; set; } = Shelf.North;

        [Display(GroupName = "Catalogue")]
        public int Copies { get; set; } = 2;

        [Display(GroupName = "Catalogue", Name = "Added on")]
        public DateTime Added { get; set; } = new DateTime(2024, 5, 1);

        [Display(GroupName = "Catalogue")]
        public bool Lendable { get; set; } = true;

        [DataType(DataType.Password)]
        public string Code { get; set; } = "1234";

        [DataType(DataType.PhoneNumber)]
        public string Phone { get; set; }

        /// <summary>
        /// AutoGenerateField = false keeps InternalId out of the generated items.
        /// </summary>
        [Display(AutoGenerateField = false)]
        public int InternalId { get; set; } = 42;
    }

    public static void Run()
    {
        var objet = new ObjetInfo();
        var editors = new EditorRecorder();
        var form = new SfDataForm { ItemManager = editors };
        form.GenerateDataFormItem += (s, e) =>
        {
            // Only masked text items receive this mask; other items pass through unchanged.
            if (e.DataFormItem is DataFormMaskedTextItem phone)
                phone.Mask = "000-0000";
        };
        form.DataObject = objet;

        foreach (var item in form.Items)
        {
            Print(item, "", editors);
        }

        ((IView)form).Measure(400, double.PositiveInfinity);
        Console.WriteLine($"Form children: {form.Children.Count} item views");

        // Edit the name editor: empty fails the Required rule; a new name passes and is committed.
        var nameItem = form.Items.OfType<DataFormItem>().First(i => i.FieldName == "Name");
        // The cast throws if the form gives this field an editor that is not an Entry.
        var entry = (Entry)editors.Editors[nameItem];
        entry.Text = "";
        Console.WriteLine($"Validate with an empty name: {form.Validate()} ({nameItem.ErrorMessage})");
        entry.Text = "Storm lantern";
        Console.WriteLine($"Validate with a name: {form.Validate()}");
        // The new name reaches objet.Name only after Commit, which is why the name is printed
        // afterwards.
        form.Commit();
        Console.WriteLine($"Committed name: {objet.Name}");

        // The phone field's mask takes digits only and puts its dash in.
        var phoneEntry = (Entry)editors.Editors[form.Items.OfType<DataFormItem>().First(i => i.FieldName == "Phone")];
        phoneEntry.Text = "555abc1234";
        Console.WriteLine($"Phone typed as 555abc1234: {phoneEntry.Text}");
    }

    /// <summary>
    /// Groups print their name and then their children two spaces deeper. A field with no recorded
    /// editor prints an empty editor name, because TryGetValue leaves it null.
    /// </summary>
    static void Print(DataFormViewItem item, string indent, EditorRecorder editors)
    {
        if (item is DataFormGroupItem group)
        {
            Console.WriteLine($"{indent}Group '{group.Name}' (row {group.RowIndex})");
            foreach (var child in group.Items)
            {
                Print(child, indent + "  ", editors);
            }
        }
        else if (item is DataFormItem field)
        {
            editors.Editors.TryGetValue(field, out var editor);
            Console.WriteLine($"{indent}{field.FieldName,-8} label '{field.LabelText}', {field.GetType().Name}, {field.EditorType} editor: {editor?.GetType().Name}, row {field.RowIndex}");
        }
    }

    /// <summary>An item manager that keeps each editor the form initialises.</summary>
    class EditorRecorder : DataFormItemManager
    {
        public Dictionary<DataFormItem, View> Editors { get; } = new();

        /// <summary>
        /// The indexer overwrites, so if a field is initialised again only its latest editor is
        /// kept.
        /// </summary>
        public override void InitializeDataEditor(DataFormItem dataFormItem, View editor) => Editors[dataFormItem] = editor;
    }
}
