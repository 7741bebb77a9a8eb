/*
 * Video page opened by Shell navigation: up to four query values are stored on the page, then
 * pushed onto a SelviMexContentEditorViewModel binding context. That view model handles the
 * current video each time the page appears and disposes it each time the page disappears. The
 * hardware back button is sent to the view model's navigate command. With any other binding
 * context, the lifecycle and back-button hooks fall back to doing nothing extra.
 */
using RensaTix.Models;
using RensaTix.ViewModel;
using CommunityToolkit.Maui.Views;
using System;

namespace RensaTix.Views.SelviMex;

[QueryProperty(nameof(LocalVideoPath), "LocalVideoPath")]
[QueryProperty(nameof(SelectedCourse), "SelectedCourse")]
[QueryProperty(nameof(SelectedModule), "SelectedModule")]
[QueryProperty(nameof(TargetLanguage), "TargetLanguage")]
public partial class SelviMexShortMediaContentManager : ContentPage, IQueryAttributable
{
    public SelviMexShortMediaContentManager() => InitializeComponent();

    protected override async void OnAppearing()
    {
        base.OnAppearing();

        // Without the expected view model the page shows nothing extra and no video is handled.
        if (BindingContext is not SelviMexContentEditorViewModel vm)
        {
            return;
        }

        // 画面表示（つど1回）のトリガー
        await vm.HandleCurrentVideoAsync();
    }
    protected override async void OnDisappearing()
    {
        base.OnDisappearing();

        if (BindingContext is not SelviMexContentEditorViewModel vm)
        {
            return;
        }
        // Pairs with the HandleCurrentVideoAsync call in OnAppearing, so each showing of the page
        // gets its own handle and dispose.
        await vm.DisposeVideoAsync();
    }

    protected override bool OnBackButtonPressed()
    {
        if (BindingContext is not SelviMexContentEditorViewModel vm)
        {
            return base.OnBackButtonPressed();
        }
        // A missing command throws rather than falling back to the default back behaviour.
        var nav = vm.NavigateCommand ?? throw new Exception();

        nav.Execute(vm.LabelBackTo);
        // Returning true marks the press as handled, so the platform's own back navigation does
        // not also run.
        return true;
    }

    public string? LocalVideoPath { get; set; }
    public SubjectItem? SelectedCourse { get; set; }
    public string? SelectedModule { get; set; }
    public string? TargetLanguage { get; set; }

    void IQueryAttributable.ApplyQueryAttributes(IDictionary<string, object> query)
    {
        // クエリ文字列から値を取得
        if (query.TryGetValue(nameof(LocalVideoPath), out object? valVideo))
        {
            // A key that is present with a null value throws; an absent key keeps the earlier
            // value.
            LocalVideoPath = valVideo?.ToString() ?? throw new Exception();
        }
        if (query.TryGetValue(nameof(SelectedCourse), out object? valCourse))
        {
            // A value of any other type also throws, because the cast yields null.
            SelectedCourse = valCourse as SubjectItem ?? throw new Exception();
        }
        if (query.TryGetValue(nameof(SelectedModule), out object? valModule))
        {
            SelectedModule = valModule?.ToString() ?? throw new Exception();
        }
        if (query.TryGetValue(nameof(TargetLanguage), out object? targetLang))
        {
            TargetLanguage = targetLang?.ToString() ?? throw new Exception();
        }

        // Only a SelviMexContentEditorViewModel receives the values. All four must be set by
        // now, either from this query or from earlier, or the first missing one throws.
        if (BindingContext is SelviMexContentEditorViewModel vm)
        {
            vm.LocalVideoPath = LocalVideoPath ?? throw new Exception();
            vm.SelectedCourse = SelectedCourse ?? throw new Exception();
            vm.SelectedModule = SelectedModule ?? throw new Exception();
            vm.TargetLanguage = TargetLanguage ?? throw new Exception();
        }
    }
}
