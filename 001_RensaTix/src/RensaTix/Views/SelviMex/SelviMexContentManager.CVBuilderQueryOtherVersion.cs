/*
 * Receives navigation query data for the content manager page, takes the editor view model passed
 * under "ViewModel" and makes it the binding context. When that view model marks a CV builder
 * entry, the page hides its review, analyze and new-content buttons and then attaches its handlers
 * to the view model's transfer, navigation and property-change events on the main thread.
 */
using RensaTix.Definitions.PELTAVIA.SelviMex.BookContentEditor;
using RensaTix.Models;
using RensaTix.Services.Storage;
using RensaTix.ViewModel;
using CommunityToolkit.Maui.Camera;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;
using Microsoft.Maui.Media;
using Plugin.Maui.Audio;
using UglyToad.PdfPig;
using System.Collections.Generic;
using LocalizationResourceManager.Maui;
using RensaTix.Services.Localization;
using RensaTix.Services.AudioTranscription;
using RensaTix.Controls.DatePicker;
using System.ComponentModel.Design;
using CommunityToolkit.Maui.Layouts;
using RensaTix.Views.PELTAVIAFinance.FinancialMovements;
using System.ClientModel.Primitives;
using FFImageLoading.Extensions;
using Microsoft.Maui.ApplicationModel;
using System.Text.Json;
using RensaTix.Definitions.PELTAVIA.SelviMex.Json;
using System.ClientModel;
using RensaTix.Common.Plugins.Spectrogram;
using Structs = RensaTix.Definitions.PELTAVIA.SelviMex.BookContentEditor.Structs;

namespace RensaTix.Views.SelviMex;

public partial class SelviMexContentManager : ContentPage, IQueryAttributable
{
  public void ApplyQueryAttributes(IDictionary<string, object> query)
  {
    // The query must hold a SelviMexContentEditorViewModel under this key; otherwise the indexer
    // or the next line throws.
    BindingContext = query["ViewModel"] as SelviMexContentEditorViewModel;

    if ((BindingContext as SelviMexContentEditorViewModel).IsCVBuilderEntryPoint)
    {
      ReviewButton.IsVisible = false;
      AnalyzeButton.IsVisible = false;
      NewBookContentButton.IsVisible = false;

      // Subscription is queued, so it runs after this method returns.
      Microsoft.Maui.ApplicationModel.MainThread.BeginInvokeOnMainThread(() =>
      {
        // Ligaciones de eventos desde el contexto de enlace
        if (BindingContext is SelviMexContentEditorViewModel viewModel)
        {
          // Handlers are attached only on the CV builder path, and this method never detaches
          // them.
          viewModel.TransferModeRequested += ViewModel_TransferModeRequested;
          viewModel.NavigateRequested += ViewModel_NavigateRequested;
          viewModel.PropertyChanged += ViewModel_PropertyChanged;
        }
      });

    }
  }
}
