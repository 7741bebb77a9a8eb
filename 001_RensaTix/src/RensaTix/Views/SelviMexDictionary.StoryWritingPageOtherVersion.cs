using RensaTix.ViewModel;
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using MauiRensaTix = RensaTix.Services.Chat.Models.Chat;

namespace RensaTix.Views;

[XamlFilePath("Views/SelviMexDictionary.xaml")]
public partial class SelviMexDictionary : ResourceDictionary
{
    // ── Estado interno ────────────────────────────────────────────────────
    MauiRensaTix RensaTix;
    int indexPage = 1;
    string TitlePage = "PELTAVIAStory";
    int favorite = 0;
    string Path = "";
    string nameFileJSON = string.Empty;

    // Valor inicial del Entry interactivo — editable por el usuario
    private const string InitialNewImageText = "Describe como quieres la imagen..";

    // Candado para evitar llamadas concurrentes
    int IsAppear = 0;
    bool IsScrolled = false;

    // Tarea de generación en curso y CTS para cancelarla
    // volatile: garantiza visibilidad entre el hilo de UI y los hilos del pool
    CancellationTokenSource? _cts;
    volatile bool _shouldContinueScroll = false;

    // Referencia al Dispatcher del UI thread — capturado en Dictionare_Loaded
    IDispatcher? _dispatcher;

    // Marca que indica si el ItemsView se está recorriendo de forma programática.
    volatile bool _autoScrolling = false;

    // ── Estado y lock de generación ───────────────────────────────────────
    enum GenerationState { Idle, Running, Cancelling }
    GenerationState _state = GenerationState.Idle;
    readonly object _stateLock = new();

    // ── Constructor ───────────────────────────────────────────────────────
    public SelviMexDictionary()
    {
        InitializeComponent();
        // Registered in code under this key after InitializeComponent, so resource lookups by this
        // name resolve to the generated template.
        Add("GenericComboBoxItemTemplate", CreateComboBoxItemTemplate());
    }

    // ── Plantilla de elemento del combo ───────────────────────────────────
    /// <summary>
    /// Plantilla que muestra el ícono, el título y la descripción de cada opción.
    /// </summary>
    private static DataTemplate CreateComboBoxItemTemplate()
    {
        return new DataTemplate(() =>
        {
            var icon = new Image();
            // Compiled bindings: each item's BindingContext must be a GenericComboBoxViewModel for
            // the icon, title and description to resolve.
            icon.SetBinding(Image.SourceProperty, static (GenericComboBoxViewModel vm) => vm.Icon);

            var title = new Label();
            title.SetBinding(Label.TextProperty, static (GenericComboBoxViewModel vm) => vm.Title);

            var description = new Label();
            description.SetBinding(Label.TextProperty, static (GenericComboBoxViewModel vm) => vm.Description);

            return new HorizontalStackLayout
            {
                Children =
                {
                    icon,
                    new VerticalStackLayout
                    {
                        Children = { title, description }
                    }
                }
            };
        });
    }

    // ── Ciclo de vida ─────────────────────────────────────────────────────
    public async void Dictionare_Loaded(object sender, EventArgs e)
    {
        // Capturar el Dispatcher del UI thread aquí, cuando estamos seguros de estar en él
        _dispatcher = Application.Current?.Dispatcher;
        // Awaited first so the game name and art code are set before InitializeUI runs. Any
        // exception after the await escapes through async void.
        List<IssueImage> refLists = await LoadReferenceImages();

        // Mover al primer item tras el render
        _dispatcher?.Dispatch(() => ContenedorImagenes.ScrollTo(0));

        InitializeUI(refLists);
    }

    /// <summary>
    /// Carga las imágenes de referencia seleccionadas por el usuario desde la tabla
    /// Images de MemorySql y las descarga de forma asíncrona a blobs locales.
    /// </summary>
    private async Task<List<IssueImage>> LoadReferenceImages(CancellationToken ct = default)
    {
        var (issue, issueImages) = await MemorySql.GetImagesAsync();
        var referenceImages = new List<string>();

        game_name.Text = issue.Game;
        artcode.Text = issue.Artcode;

        // A null image list counts as empty, so the loop and the return both yield an empty list
        // instead of throwing.
        foreach (var image in issueImages ?? [])
        {
            // Only images marked as style references are loaded; all others are skipped.
            if (!image.IsInStyleReference)
                continue;

            var imageResult = await MemorySql.GetImageAsync(image.Id);
            Stream? imageData = imageResult.DataStream;

            // A reference image with no data stream is skipped and adds no blob path.
            if (imageData is not null)
            {
                string textReference = "";

                if(image.OutputText != null)
                {
                    // Strips the prefix by length only and never checks that the text really
                    // starts with it. "Texto de referencia: casa" becomes "casa" (21 characters
                    // removed), and text shorter than 21 characters leaves the reference empty.
                    if(image.OutputText.Length >= "Texto de referencia: ".Length)
                        textReference = image.OutputText.Substring("Texto de referencia: ".Length);
                }
                referenceImages.Add(imageResult.blobPath);

                var vm = new GenericComboBoxViewModel
                {
                    Icon = ImageSource.FromStream(() => imageData),
                    Title = image.OriginalFileName ?? image.BlobName,
                    Description = textReference
                };
            }
        }

        // Returns every image from the query, not only the style references that were loaded.
        return issueImages ?? [];
    }

    public void StartTimerDownload()
    {
        Device.BeginInvokeOnMainThread(async () =>
        {
        });
    }

    private void InitializeUI(List<IssueImage>? refLists = null)
    {
        string wwwroot = System.IO.Path.Combine(Microsoft.Maui.Storage.FileSystem.Current.AppDataDirectory, "PELTAVIAStory/wwwroot");
        nameFileJSON = System.IO.Path.Combine(wwwroot, "json");
        // CreateDirectory does nothing if the folder already exists. The path is rooted at
        // AppDataDirectory, not the process working directory.
        Directory.CreateDirectory(nameFileJSON);

        Path = Microsoft.Maui.Storage.FileSystem.Current.AppDataDirectory;

        // Reinicia estado de generación al entrar a la página
        ResetState();
    }

    // ── Ciclo de vida ─────────────────────────────────────────────────────
    private void Page_OnDisappearing(object sender, EventArgs e)
    {
        // Cancela cualquier generación en curso al salir de la página
        _cts?.Cancel();
        _cts?.Dispose();
        // Cleared so a later leave does not cancel or dispose the same source twice.
        _cts = null;

        // Written without taking _stateLock.
        _state = GenerationState.Idle;
    }
}
