/*
 * Drives an emoji picker in which DisplayedEmojis is the list on screen, replaced by a new
 * collection whenever the selected category, the search text or the recent view changes.
 * Categories are copied from EmojiData, and picking an emoji records it there as recent and then
 * reloads RecentEmojis from it.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using CommunityToolkit.Maui;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using RensaTix.Helpers;
using DravaRen.Helpers;

namespace RensaTix.ViewModel;

// Emoji browser ViewModel: emoji categories / recent / search
public partial class EmojiBrowserViewModel : ObservableObject
{
    // Category list
    public ObservableCollection<EmojiCategory> Categories { get; }

    // Recently used
    public ObservableCollection<string> RecentEmojis { get; } = new();

    // Search text
    [ObservableProperty]
    private string _searchText = string.Empty;

    [ObservableProperty]
    private EmojiCategory _selectedCategory;

    [ObservableProperty]
    private ObservableCollection<string> _displayedEmojis = new();

    // The emoji the user has selected
    public string SelectedEmoji { get; private set; }

    public EmojiBrowserViewModel()
    {
        Categories = new ObservableCollection<EmojiCategory>(EmojiData.Categories);
        // Setting the first category runs OnSelectedCategoryChanged, which fills DisplayedEmojis;
        // with no categories this is null and the list stays empty.
        SelectedCategory = Categories.FirstOrDefault();
        LoadRecentEmojis();
    }

    [RelayCommand]
    private void SelectEmoji(string emoji)
    {
        if (!string.IsNullOrEmpty(emoji))
        {
            EmojiData.AddRecentEmoji(emoji);
            LoadRecentEmojis();
            SelectedEmoji = emoji;

            SystemMessageHelper.ToastMessage($"已選择: {emoji}", ToastDuration.Long, 14);
        }
    }

    [RelayCommand]
    private void ShowRecent()
    {
        LoadRecentEmojis();
        // The category is cleared first because the change handler ignores null, so the recent
        // list assigned on the next line is not overwritten.
        SelectedCategory = null;
        DisplayedEmojis = new ObservableCollection<string>(RecentEmojis);
    }

    private void LoadRecentEmojis()
    {
        RecentEmojis.Clear();
        foreach (var emoji in EmojiData.GetRecentEmojis())
        {
            RecentEmojis.Add(emoji);
        }
    }

    partial void OnSearchTextChanged(string value)
    {
        if (string.IsNullOrWhiteSpace(value))
        {
            // A blank search restores the selected category's emojis; after ShowRecent the
            // category is null, so this gives an empty list rather than the recent ones.
            DisplayedEmojis = new ObservableCollection<string>(SelectedCategory?.Emojis ?? Array.Empty<string>());
            return;
        }

        // Searches every category in EmojiData, not only the selected one, by case-insensitive
        // substring; an emoji listed in two categories appears twice.
        var allEmojis = EmojiData.Categories
            .SelectMany(c => c.Emojis)
            .Where(e => e.Contains(value, StringComparison.OrdinalIgnoreCase))
            .ToList();

        DisplayedEmojis = new ObservableCollection<string>(allEmojis);
    }

    partial void OnSelectedCategoryChanged(EmojiCategory value)
    {
        if (value != null)
        {
            DisplayedEmojis = new ObservableCollection<string>(value.Emojis);
        }
    }
}
