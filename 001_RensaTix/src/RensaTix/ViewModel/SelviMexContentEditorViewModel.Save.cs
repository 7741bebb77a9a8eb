using CommunityToolkit.Mvvm.ComponentModel;
using DravaRen.Data;
using DravaRen.Helpers;
using VelleRio.CloudService.Azure.CloudServices;

namespace RensaTix.ViewModel
{
    /// <summary>
    /// The story editor's saves its callers use and none of the pieces declares: the book page's
    /// update of the edited block, the social post's save into a new or given data item, the
    /// timeline flag and the web page's address.
    /// </summary>
    public partial class SelviMexContentEditorViewModel
    {
        /// <summary>Set by the timeline book's editor; the editor of a social post clears it.</summary>
        [ObservableProperty] private bool _isTimelineEditingMode;

        /// <summary>The address of the web page block (the one its information was read from).</summary>
        public string ExtractUrlText => Url;

        /// <summary>
        /// Saves the edited block of the book page: the fields go into the selected block (an edit)
        /// or into a new block (an add); see SaveAddContent.
        /// </summary>
        public Task<ContentUpdateResult> UpdateBookContent()
        {
            return SaveAddContent();
        }

        /// <summary>
        /// Writes the social post (title, text, post view mode, comments on, author and the feed items not marked
        /// "Remove") into the data item, uploading the feed items picked on this device first.
        /// Reports "Edit" or "Add" with the item; result false when there is no item or an upload
        /// failed.
        /// </summary>
        public async Task<ContentUpdateResult> SaveAsync(DataItem data)
        {
            var status = _editmode == EditorModeEnum.Edit ? "Edit" : "Add";
            if (data == null)
                return new ContentUpdateResult() { result = false, status = status };

            var container = ObroLixServiceManager.SelviMexDataContainer;
            try
            {
                data.SetString("Block.BlockKind", "SocialFeedData");
                data.SetString("Block.TitleText", TitleText);
                data.SetString("Block.Text", ContentText);
                data.SetString("Block.PostViewMode", SelectedCommonChipViewModel?.Key);
                // What the feed reads: the post takes comments (its band), and its author.
                data.SetString("Comment.HasComment", "True");
                data.SetString("CopyrightData.OwnerUserGuid", GlobalParameters.Instance.UserEntity?.RowKey);

                var items = new List<DataItem>();
                foreach (var vm in PELTAVIASocialFeedDataItemList)
                {
                    if (vm.Status == "Remove" || vm.Data == null)
                        continue;
                    if (vm.Location == "Local" && File.Exists(vm.FilePath))
                    {
                        var blob = Guid.NewGuid().ToString().ToUpper() + Path.GetExtension(vm.FilePath);
                        if (!await UploadFileOnSSAzureContainer(vm.FilePath, blob, container))
                            return new ContentUpdateResult() { result = false, status = status };
                        vm.Data.SetString("SocialFeedData.Source", blob);
                        if (vm.Kind is "Image" or "WebUrl")
                            vm.Data.SetString("SocialFeedData.CoverImage", blob);
                        vm.Location = "Remote";
                        vm.Status = "None";
                    }
                    vm.Data.SetString("Media.Caption", vm.TitleText);
                    vm.Data.SetString("Media.Date", vm.MediaDate);
                    vm.Data.SetString("Media.Place", vm.MediaPlace);
                    if (vm.Kind == "WebUrl")
                    {
                        vm.Data.SetString("SocialFeedData.Url", vm.UrlText);
                        vm.Data.SetString("SocialFeedData.UrlTitle", vm.TitleText);
                        vm.Data.SetString("SocialFeedData.UrlDescription", vm.DescriptionText);
                    }
                    items.Add(vm.Data);
                }
                data.Items = items;
                return new ContentUpdateResult() { result = true, status = status, newdataitem = data };
            }
            catch (Exception ex)
            {
                RensaTix.Helpers.LogHelper.CreateLogWithException("Error", "SelviMexContentEditorViewModel.SaveAsync", ex);
                return new ContentUpdateResult() { result = false, status = status };
            }
        }
    }
}
