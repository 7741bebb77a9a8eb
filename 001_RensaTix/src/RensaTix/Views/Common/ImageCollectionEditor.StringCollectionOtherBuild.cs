namespace RensaTix.Views.Common;

using RensaTix.Helpers;
using System.Collections.ObjectModel;

public partial class ImageCollectionEditor : ContentView
{
    private ObservableCollection<string> _collection;
    private PickOptions? pickOptions;

    /// <summary>
    /// Header displayed above Editor
    /// </summary>
    public string Header { get; set; }

    /// <summary>
    /// Maximum number of images allowed in the collection
    /// </summary>
    public int MaxImages { get; set; }

    /// <summary>
    /// If has been populated
    /// </summary>

    public bool HasMessages { get; set; }

    /// <summary>
    /// Emitted when CollectionChanged occurs
    /// </summary>
    public event Action<ObservableCollection<string>>? CollectionChanged = null;

    public ImageCollectionEditor()
    {
        this.MaxImages = 20;
        this._collection = new ObservableCollection<string>();

        InitializeComponent();
    }

    public async Task<ObservableCollection<string>> AppendCollection(ObservableCollection<string> items)
    {
        // Null leaves the list unchanged and raises no CollectionChanged.
        if (items == null)
            return this._collection;

        // Duplicates are skipped, including repeats within items, and items past MaxImages are
        // dropped. A limit of zero or less means no limit. For example, with a limit of 20 and 18
        // held, only the first 2 of 5 new images are added.
        foreach (string item in items)
            if (!this._collection.Contains(item))
                if (this.MaxImages <= 0 || this._collection.Count < this.MaxImages)
                    this._collection.Add(item);

        await this.RefreshCollectionListView();

        return this._collection;
    }

    /// <summary>
    /// Retrieve all of the [non empty] items in the collection as a list
    /// </summary>
    /// <returns>List of string items from the collectionn</returns>
    public ObservableCollection<string> GetCollection()
    {
        return this._collection;
    }


    /// <summary>
    /// Set the collection to be a specific set of items
    /// </summary>
    /// <param name="items">Items to be used for the collection</param>
    public async Task<ObservableCollection<string>> SetCollection(ObservableCollection<string> items)
    {
        // A new instance replaces the old one, so collections returned earlier no longer track the
        // editor.
        if (items == null)
            this._collection = new ObservableCollection<string>();
        else
            this._collection = new ObservableCollection<string>(this.MaxImages <= 0 ? items : items.Select(cv => cv).Take(this.MaxImages));

        await this.RefreshCollectionListView();

        return this._collection;
    }

    /// <summary>
    /// Automatically re-assigns the ItemsSource of the CollectionView so that it is re-evaluated.
    /// </summary>
    public async Task RefreshCollectionListView()
    {

        // Notify User of Changes
        await MainThread.InvokeOnMainThreadAsync(() =>
        {
            // Raised on the main thread so handlers can update views.
            this.CollectionChanged?.Invoke(this._collection);
        });
    }


    /// <summary>
    /// Handle Event: Remove each existing item from collection and push the position to undo stack
    /// </summary>
    /// <param name="sender">Sender</param>
    /// <param name="e">Event Args</param>
    public async void ImageMenuFlyout_RemoveClicked(object sender, EventArgs e)
    {
        try
        {
            // A sender of another type throws here and is only logged below.
            MenuFlyoutSubItem sub = (MenuFlyoutSubItem)sender;
            if (sub.CommandParameter is not CollectionView cv)
                return;

            foreach (string value in cv.SelectedItems)
                if (this._collection.Contains(value))
                    this._collection.Remove(value);

            // Trigger UI Refresh
            this.CollectionView.ItemsSource = null;
            // Assigning the same instance after null makes the view re-read its items.
            this.CollectionView.ItemsSource = this._collection;

            // Notify User of Changes
            this.CollectionChanged?.Invoke(this._collection);

        }
        catch (Exception ex)
        {
            System.Console.WriteLine("Unable to remove selected items from the list: " + ex.Message);
        }
    }

    public async void ImageMenuFlyout_ImportTapped(object sender, EventArgs e) => await this.Import();

    public async void ImageMenuFlyout_ImportFolderTapped(object sender, EventArgs e) => await this.ImportFolder();

    public async void ImageMenuFlyout_ExportTapped(object sender, EventArgs e) => await this.Export();
}
