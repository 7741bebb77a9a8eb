using RensaTix.ViewModel;

namespace RensaTix.Views.SelviMex;

/// <summary>
/// Sélecteur de template de données pour le flux social, qui choisit le modèle approprié en fonction du type de média.
/// </summary>
public class SocialFeedItemDataTemplateSelector : DataTemplateSelector
{
    public DataTemplate? SocialFeedImageItemDataTemplate { get; set; }
    public DataTemplate? SocialFeedVideoItemDataTemplate { get; set; }

    public DataTemplate? SocialFeedMacVideoItemDataTemplate { get; set; }

    public DataTemplate? SocialFeedWebUrlItemDataTemplate { get; set; }
    public DataTemplate? SocialFeedObroLixItemDataTemplate { get; set; }

    /// <summary>
    /// Runs for each feed entry in the viewing screen. Only Image and Video entries receive the
    /// host's size; the other kinds only get their template chosen.
    /// </summary>
    protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
    {
        // This default is returned for any Kind that the switch does not list, and also when the
        // switch throws.
        DataTemplate? dataTemplate = SocialFeedImageItemDataTemplate;

        // This cast sits outside the try block, so an item of another type still throws to the
        // caller.
        PELTAVIASocialFeedDataItemViewModel vm = (PELTAVIASocialFeedDataItemViewModel)item;

        // Utilisation de la largeur du conteneur MAUI pour déterminer la taille des éléments affichés dans le flux social, ce qui permet d'adapter dynamiquement la taille des éléments(par exemple : images, vidéos) en fonction de la taille de l'écran de l'appareil.
        try
        {
            switch (vm.Kind)
            {
                case "Image":
                    if (container is HorizontalStackLayout w1)
                    {
                        vm.ActiveViewWidth = w1.Width;
                        vm.ActiveViewHeight = w1.Height;
                    }
                    if (container is CarouselView c1)
                    {
                        vm.ActiveViewWidth = c1.Width;
                        vm.ActiveViewHeight = c1.Height;
                    }
                    dataTemplate = SocialFeedImageItemDataTemplate;
                    break;
                case "Video":             
                    if (container is HorizontalStackLayout w2)
                    {
                        vm.ActiveViewWidth = w2.Width;
                        vm.ActiveViewHeight = w2.Height;
                    }
                    if (container is CarouselView c2)
                    {
                        vm.ActiveViewWidth = c2.Width;
                        vm.ActiveViewHeight = c2.Height;
                    }
                        // Every video gets the Mac video template, and
                        // SocialFeedVideoItemDataTemplate is never chosen here.
                        dataTemplate = SocialFeedMacVideoItemDataTemplate;
                    break;
                case "WebUrl":
                    dataTemplate = SocialFeedWebUrlItemDataTemplate;
                    break;
                case "ObroLix":
                    dataTemplate = SocialFeedObroLixItemDataTemplate;
                    break;
                case "SelviMex":
                    // SelviMex entries are shown with the image template here, while the
                    // editing selector gives them the linked-object template.
                    dataTemplate = SocialFeedImageItemDataTemplate;
                    break;

            }
        }
        catch (Exception)
        {
           
        }

        return dataTemplate;
    }
}
