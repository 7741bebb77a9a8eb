using RensaTix.Models;
using RensaTix.ViewModel;
using CommunityToolkit.Maui.Views;
using FFImageLoading;
using Microsoft.Maui.Storage;
using Microsoft.Maui.Media;
using System.Windows.Input;
using AdaptiveCards.ObjectModel.WinUI3;
using AdaptiveCards.Rendering.Maui;
using System.Text.Json.Nodes;
#if IOS
using UIKit;
#endif

namespace RensaTix.Views.SelviMex;

public partial class SelviMexObjetSocialContentEditorPopup : Popup<bool>
{
    public SelviMexObjetSocialContentEditorPopup(SelviMexObjetSocialContentEditorPopupViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
        SaveCommand = new Command(OnSave);
        CancelCommand = new Command(OnCancel);
        RemoveLinkCommand = new Command<CommonChipViewModel>(OnRemoveLink);

        // Set dynamic title based on mode
        bool isEditMode = IsEditMode;
        TitleImage.Source = isEditMode ? UiConstants.Icons.PENCIL : UiConstants.Icons.CREATE;
        
        if (BindingContext is SelviMexObjetSocialContentEditorPopupViewModel viewModel)
        {
            JsonObject? jsonObjet = JSON.DeserializeJSON(viewModel.Content);

            if (jsonObjet != null)
            {
                // Parcourt tout l'objet JSON à la recherche de type "Image"
                foreach (var element in jsonObjet)
                {
                    AdaptiveFactory.GetInstance().AdaptiveObjectModelJsonObject = jsonObjet;
                    var value = element.Value;
                    Image image = GetImageFromJsonArray(value);
                    if (image != null)
                    {
                        if (image.Url != null)
                        {
                            if (image.Url.IsInternet)
                            {
                                viewModel.Url = image.Url;
                            }
                            else
                            {
                                viewModel.ImageURL = image.Url;
                            }
                        }
                        else
                        {
                            viewModel.ImageURL = image.FallbackText;
                        }


                    }

                    viewModel.Contenu = (string)AdaptiveFactory.GetInstance().Body?[element.Key]?[UiConstants.CARD_PROPERTY_TEXT];
                    viewModel.Titre = (string)AdaptiveFactory.GetInstance().Body?[element.Key]?[UiConstants.CARD_PROPERTY_TITLE];
                    viewModel.Souscontenu = (string)AdaptiveFactory.GetInstance().Body?[element.Key]?[UiConstants.CARD_PROPERTY_SUBTITLE];
                    try
                    {
                        if (AdaptiveFactory.GetInstance().Body?[element.Key]?[UiConstants.CARD_PROPERTY_ACTIONS] is JsonArray actions)
                        {
                            for (int i = 1; i < actions.Count; i++)
                            {
                                viewModel.ListLinkCommonChipViewModel.Add(new CommonChipViewModel()
                                {
                                    Text = (string)actions[i][UiConstants.CARD_PROPERTY_TITLE],
                                    ImageSource = (string)actions[i][UiConstants.CARD_PROPERTY_ICONURL]
                                });
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LogManager.GetInstance().LogException(ex);
                    }
                }
            }
        }

    }

    Image GetImageFromJsonArray(JsonNode parse)
    {
        parse = parse?[UiConstants.CARD_PROPERTY_BODY];
        if (parse is JsonArray jsonArray)
        {
            // Parcourt chaque objet dans le tableau
            foreach (var item in jsonArray)
            {
                // Vérifie si l'objet a le type "Image"
                if (item?[UiConstants.CARD_PROPERTY_TYPE]?.ToString() == UiConstants.CARD_PROPERTY_IMAGE)
                {
                    return new Image()
                    {
                        FallbackText = (string)item?[UiConstants.CARD_PROPERTY_URL],
                        Url = (string)item?[UiConstants.CARD_PROPERTY_URL]
                    };
                }
            }
        }
        else
        {
            if (parse?[UiConstants.CARD_PROPERTY_TYPE]?.ToString() == UiConstants.CARD_PROPERTY_IMAGE)
            {
                return new Image()
                {
                    FallbackText = (string)parse?[UiConstants.CARD_PROPERTY_URL],
                    Url = (string)parse?[UiConstants.CARD_PROPERTY_URL]
                };
            }
        }
        return null;  // Si aucun type "Image" n'est trouvé
    }

    #region Properties

    public bool IsEditMode => !string.IsNullOrEmpty((BindingContext as SelviMexObjetSocialContentEditorPopupViewModel)?.ID);
    public ICommand SaveCommand { get; }
    public ICommand CancelCommand { get; }
    public ICommand RemoveLinkCommand { get; }

    bool _isImageStop;
    void OnSave()
    {
        SelviMexObjetSocialContentEditorPopupViewModel viewmodel = BindingContext as SelviMexObjetSocialContentEditorPopupViewModel;

        if (viewmodel == null)
        {
            return;
        }

        // Construction du JSON final
        var completeResult = new JsonObject();

        // Récupération du JSON de l'Image 💥
        Image image = AdaptiveFactory.GetInstance().Elements["Image1"] as Image;
        JsonObject jsonI = new JsonObject();
        if (image == null)
        {

            jsonI[UiConstants.CARD_PROPERTY_TYPE] = "Image";

            if (Uri.TryCreate("https://media.example/_img/logo.png", UriKind.Absolute, out _) && !_isImageStop)
            {
                jsonI["blank"] = false;
                jsonI["fallbackText"] = "";
                jsonI["url"] = "https://media.example/_img/logo.png";
            }
            else
            {
                jsonI["blank"] = true;
            }
        }
        else
        {
            jsonI = image.ToJson();
        }




        Container container = AdaptiveFactory.GetInstance().Elements["CurrentColumnSet"] as Container;

        JsonObject jsonContainer = new JsonObject();
        if (container != null)
        {
            if (container.Type.Value == UiConstants.CARD_PROPERTY_CONTAINER)
            {
                viewmodel.Categoriestyle = !string.IsNullOrEmpty(container.Style.Value) ? container.Style.Value : viewmodel.Categoriestyle;
                container.AddItem(new TextBlock()
                {
                    Text = viewmodel.Titre,
                    Style = TextBlockStyle.Heading2,
                    setBackgroundColor = "#40000000"
                }, setBackgroundColor: viewmodel.Categoriestyle);

                JsonObject jsonFact = new JsonObject();
                jsonFact["Nom"] = "Créateur";
                jsonFact["Valeur"] = viewmodel.Contenu;
                JsonArray jsonFacts = new JsonArray();
                jsonFacts.Add(jsonFact);
                FactSet factSet2 = new FactSet();
                factSet2.AddFacts(jsonFacts);
                container.Items.Add(factSet2);
                container.AddItem(AdaptiveFactory.GetInstance().Elements["Text1"]);
                jsonContainer = container.ToJson();
            }
            else
            {
                container.AddItem(new TextBlock()
                {
                    Text = viewmodel.Titre,
                    Style = TextBlockStyle.Heading2,
                    setBackgroundColor = "#40000000"
                }, setBackgroundColor: viewmodel.Backgroundcolor);
                JsonObject jsonFact = new JsonObject();
                jsonFact["Nom"] = "Créateur";
                jsonFact["Valeur"] = viewmodel.Contenu;
                JsonArray jsonFacts = new JsonArray();
                jsonFacts.Add(jsonFact);
                FactSet factSet2 = new FactSet();
                factSet2.AddFacts(jsonFacts);
                container.Items.Add(factSet2);

                container.AddItem(AdaptiveFactory.GetInstance().Elements["Text1"]);
                JsonArray items = new JsonArray();
                items.Add(jsonI); // Image

                if (container.SelectAction != null)
                {
                    container.SelectAction.Title = "recueil";
                }
                container.SelectAction = null;

                items.Add(container?.ToJson());

                // Encapsulation finale du JSON dans un Container
                jsonContainer = new JsonObject
                {
                    [UiConstants.CARD_PROPERTY_TYPE] = UiConstants.CARD_PROPERTY_CONTAINER,
                    [UiConstants.CARD_PROPERTY_ITEMS] = items,
                    ["style"] = viewmodel.Categoriestyle,
                    ["categoriebackgroundcolor"] = viewmodel.Backgroundcolor
                };
            }
        }

        // Ajout des liens supplémentaires 💥
        JsonArray linkActions = jsonContainer[UiConstants.CARD_PROPERTY_ACTIONS] as JsonArray;
        if (linkActions == null)
        {
            linkActions = new JsonArray();
            jsonContainer[UiConstants.CARD_PROPERTY_ACTIONS] = linkActions;
        }
        foreach (CommonChipViewModel item in viewmodel.ListLinkCommonChipViewModel)
        {
            if (item.IsMain)
            {
                continue;
            }

            JsonObject linkElement = new JsonObject()
            {
                ["type"] = "Action.OpenUrl",
                ["iconUrl"] = item.ImageSource,
                ["title"] = item.Text,
                ["url"] = item.Text
            };
            linkActions.Add(linkElement);
        }




        // Structure finale du JSON 💥
        completeResult = jsonContainer; ;
        viewmodel.Content = completeResult.ToJsonString();

        // Fermeture de la popup ✅
        CloseAsync(true);

        AdaptiveFactory.GetInstance().TotalPerBook = 0;
    }


    void OnCancel()
    {
        CloseAsync(false);
        AdaptiveFactory.GetInstance().TotalPerBook = 0;
        (BindingContext as SelviMexObjetSocialContentEditorPopupViewModel)?.ListLinkCommonChipViewModel.Clear();
    }

    void OnRemoveLink(CommonChipViewModel? linkToRemove)
    {
        if (linkToRemove != null && BindingContext is SelviMexObjetSocialContentEditorPopupViewModel viewmodel)
        {
            viewmodel.ListLinkCommonChipViewModel.Remove(linkToRemove);
            LogManager.GetInstance().LogDebug($"Removed link: {linkToRemove.Text}");
        }
    }

    private void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {
        _isImageStop = true;
        PlaceImage.IsVisible = false;

    }

    void CancelIa_Clicked(object sender, EventArgs e)
    {
        if (IAPopup.IsVisible)
        {
            // Animate scale down and fade out
            IAPopup.FadeTo(0, 300);
            IAPopup.ScaleTo(0.8, 300).ContinueWith(t =>
            {
                MainThread.BeginInvokeOnMainThread(() => IAPopup.IsVisible = false);
            });
        }
        else
        {
            IAPopup.IsVisible = true;
            // Animate scale up and fade in
            IAPopup.Scale = 0.8;
            IAPopup.Opacity = 0;
            IAPopup.FadeTo(1, 300);
            IAPopup.ScaleTo(1, 300, Easing.SpringOut);
        }
    }

    void ValidateIa_Clicked(object sender, EventArgs e)
    {
        // Add animation when hiding popup
        IAPopup.FadeTo(0, 300);
        IAPopup.ScaleTo(0.8, 300).ContinueWith(t =>
        {
            MainThread.BeginInvokeOnMainThread(() => IAPopup.IsVisible = false);
        });
    }
    #endregion
}
