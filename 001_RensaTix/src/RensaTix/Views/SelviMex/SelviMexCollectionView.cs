namespace RensaTix.Views.SelviMex;

/// <summary>The list a story's blocks scroll in.</summary>
public partial class SelviMexCollectionView : CollectionView
{
}

/// <summary>The pager a story's blocks are turned in, one block per page.</summary>
public partial class SelviMexCarouselView : CarouselView
{
    /// <summary>There is a page before the current one.</summary>
    public bool CanScrollGoBack => Position > 0;

    /// <summary>There is a page after the current one.</summary>
    public bool CanScrollGoForward => ItemsSource is not null && Position < ItemsSource.Cast<object>().Count() - 1;
}
