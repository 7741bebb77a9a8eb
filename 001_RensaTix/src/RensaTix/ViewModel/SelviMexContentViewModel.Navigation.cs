using RensaTix.Views.SelviMex;

namespace RensaTix.ViewModel
{
    public partial class SelviMexContentViewModel
    {
        /// <summary>Makes the block the story's selected one (every other block unselected) and leaves block editing.</summary>
        async Task SelectSelviMexItem(SelviMexContentViewItemViewModel selected)
        {
            foreach (var item in SelviMexContentItems)
            {
                item.IsItemSelected = item == selected;
            }
            IsContentEditViewEnable = false;
            await Task.CompletedTask;
        }

        /// <summary>Selects the block and opens it for editing.</summary>
        async Task SelectSelviMexItemEditor(SelviMexContentViewItemViewModel selected)
        {
            await SelectSelviMexItem(selected);
            IsContentEditViewEnable = selected is not null;
        }

        /// <summary>Opens the selected block's edit menu.</summary>
        void ShowSelviMexEditMenu()
        {
            IsSelectedItemEditMenuOpen = true;
        }

        /// <summary>Closes the selected block's edit menu.</summary>
        void CloseSelviMexEditMenu()
        {
            IsSelectedItemEditMenuOpen = false;
        }

        /// <summary>The table-of-contents gesture opens the table of contents, or closes it when open.</summary>
        void ToCClicked()
        {
            IsToCOpen = !IsToCOpen;
        }

        /// <summary>
        /// A visited place of the back/forward ring: the Guid of the item's stored data and when it
        /// was visited.
        /// </summary>
        public partial class SelviMexNavigationData
        {
            public string Data { get; set; }
            public DateTimeOffset DateTimeData { get; set; }
        }
    }
}
