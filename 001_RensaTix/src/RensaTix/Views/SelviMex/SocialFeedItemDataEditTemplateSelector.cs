using RensaTix.ViewModel;

namespace RensaTix.Views.SelviMex;

/// <summary>
/// Sélecteur de template de données pour l'édition de flux social, qui choisit le modèle approprié en fonction du type de média.
/// </summary>
public class SocialFeedItemDataEditTemplateSelector : DataTemplateSelector
{
    public DataTemplate? SocialFeedMediaItemDataTemplate { get; set; }
    public DataTemplate? SocialFeedWebUrlItemDataTemplate { get; set; }
    public DataTemplate? SocialFeedObroLixItemDataTemplate { get; set; }


    /// <summary>
    /// Runs for each feed entry in the editing screen and writes the host's size into the entry's
    /// view model before choosing a template, so media can scale to the host.
    /// </summary>
    protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
    {
        DataTemplate? dataTemplate = SocialFeedMediaItemDataTemplate;

        // The cast throws for any item that is not a PELTAVIASocialFeedDataItemViewModel, so the
        // bound collection may hold only that type.
        PELTAVIASocialFeedDataItemViewModel vm = (PELTAVIASocialFeedDataItemViewModel)item;

        if (container is HorizontalStackLayout w)
        {
            vm.ActiveViewWidth = w.Width;
            vm.ActiveViewHeight = w.Height;
            vm.ViewWidth = w.Width;
            // The height follows from the width and the entry's aspect ratio: a width of 400 with
            // an AspectRatio of 1.6 gives a height of 250.
            vm.ViewHeight = w.Width * (1.0 / vm.AspectRatio);
        }
        if (container is CollectionView cv)
        {
            vm.ActiveViewWidth = cv.Width;
            vm.ActiveViewHeight = cv.Height;
            vm.ViewWidth = cv.Width;
            vm.ViewHeight = cv.Width * (1.0 / vm.AspectRatio);
        }
        // Image and Video share the media template, and ObroLix and SelviMex share the
        // linked-object template. Any other Kind keeps the media template set above.
        switch (vm.Kind)
        {
            case "Image":
                dataTemplate = SocialFeedMediaItemDataTemplate;
                break;
            case "Video":
                dataTemplate = SocialFeedMediaItemDataTemplate;
                break;
            case "WebUrl":
                dataTemplate = SocialFeedWebUrlItemDataTemplate;
                break;
            case "ObroLix":
                dataTemplate = SocialFeedObroLixItemDataTemplate;
                break;
            case "SelviMex":
                dataTemplate = SocialFeedObroLixItemDataTemplate;
                break;
        }
        
        return dataTemplate;
}
}
