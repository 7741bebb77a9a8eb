/*
 * Builds a threaded list of one story item's comments from the comment table, with like counts,
 * and turns the user's actions into table writes followed by a reload. NavigateCommand handles the
 * popup's own actions; CommentCommand is handed to each comment row and carries that comment's
 * Guid. A successful write, and every delete, ends in LoadComments, which reads all rows again and
 * rebuilds Comments from scratch. A load counter lets only the newest of overlapping loads replace
 * the list. Messages here go on the messenger's default channel, without a token.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using DravaRen.Helpers;
using RensaTix.Views.SelviMex;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;

namespace RensaTix.ViewModel
{
    /// <summary>
    /// The comment popup of one story item: the item's comments (rows of the comment table with
    /// ObjetKind "SelviMex" and Kind "Comment", partitioned by the book), threaded by
    /// ParentCommentGuid ("Root" for top level), with their likes (Kind "Reaction" rows on the comment);
    /// writing a new comment or a reply, liking one, deleting one with its replies.
    /// </summary>
    public partial class SelviMexCommentViewModel : ObservableObject
    {
        /// <summary>
        /// The owner's RowKey is the partition of every comment and reaction row read or written
        /// here.
        /// </summary>
        readonly SelviMexDataEntity _ownerEntity;
        readonly SelviMexContentViewItemViewModel _item;
        /// <summary>
        /// Parent of the next comment written: "Root" for top level, or the Guid a reply button
        /// sets; back to "Root" after a successful write.
        /// </summary>
        string _replyToGuid = "Root";
        /// <summary>
        /// Counts LoadComments calls; each load keeps its own number to tell whether a newer one
        /// has started.
        /// </summary>
        int _loads;

        public ObservableCollection<SelviMexCommentViewItemViewModel> Comments { get; } = new();

        [ObservableProperty]
        private string _commentText = string.Empty;

        [ObservableProperty]
        private bool _isLoading;

        [ObservableProperty]
        private double _chatSendInputModeHeight;

        public ICommand NavigateCommand { get; }

        public ICommand CommentCommand { get; }

        public SelviMexCommentViewModel(SelviMexDataEntity ownerEntity, SelviMexContentViewItemViewModel item)
        {
            _ownerEntity = ownerEntity;
            _item = item;
            NavigateCommand = new Command<string>(async (param) => await OnNavigate(param));
            CommentCommand = new Command<CommandParamData>(async (param) => await OnComment(param));
        }

        /// <summary>
        /// Null when no item is given, and LoadComments then does nothing.
        /// </summary>
        string ItemGuid => _item?.Guid;

        async Task OnNavigate(string param)
        {
            switch (param)
            {
                case "Opened":
                    await LoadComments();
                    break;
                case "WriteComment":
                    await WriteComment();
                    break;
                case "ExitPage":
                    WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = "ExitPage" }));
                    break;
            }
        }

        async Task OnComment(CommandParamData param)
        {
            switch (param?.CommandParam)
            {
                case "CommentWrite":
                    // Only records the reply target and asks the view to focus the input;
                    // WriteComment saves the reply later. With a null Guid the written row has no
                    // parent and shows at top level.
                    _replyToGuid = param.Guid;
                    WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = "SetFocus" }));
                    break;
                case "CommentDelete":
                    {
                        var found = Find(Comments, param.Guid);
                        // Only the comment's own author may delete it; a match nested deep in a
                        // thread is found too.
                        if (found?.Entity != null && found.Entity.OwnerGuid == GlobalParameters.Instance.UserEntity?.RowKey)
                        {
                            await Delete(found);
                            await LoadComments();
                        }
                    }
                    break;
                case "CommentReaction":
                    {
                        // A like is a reaction row on the comment, as a block's "Interest" stores one on the block.
                        var reaction = new ObroLixCommentDataEntity(Guid.NewGuid().ToString().ToUpper(), _ownerEntity.RowKey)
                        {
                            ObjetKind = "SelviMex",
                            Kind = "Reaction",
                            ItemGuid = param.Guid,
                            OwnerGuid = GlobalParameters.Instance.UserEntity?.RowKey,
                            Data = "LikeIt",
                            ParentCommentGuid = "Root",
                        };
                        // Each press writes a new row, so pressing twice adds two likes; the list
                        // reloads only when the save reports success.
                        if (await ObroLixServiceManager.Instance.SaveTableDataAsync(reaction))
                            await LoadComments();
                    }
                    break;
            }
        }

        /// <summary>Deletes the comment's row with its replies' rows.</summary>
        static async Task Delete(SelviMexCommentViewItemViewModel comment)
        {
            // Replies go first, depth first, and the comment's own row last.
            foreach (var reply in comment.Comments)
                await Delete(reply);
            await ObroLixServiceManager.Instance.DeleteTableDataAsync(comment.Entity);
        }

        /// <summary>
        /// Depth-first search through the threads; returns the first comment with the Guid, or
        /// null.
        /// </summary>
        static SelviMexCommentViewItemViewModel Find(IEnumerable<SelviMexCommentViewItemViewModel> list, string guid)
        {
            foreach (var comment in list)
            {
                if (comment.Guid == guid)
                    return comment;
                var found = Find(comment.Comments, guid);
                if (found != null)
                    return found;
            }
            return null;
        }

        async Task LoadComments()
        {
            if (_ownerEntity == null || string.IsNullOrEmpty(ItemGuid))
                return;
            IsLoading = true;
            // Example: a write starts load 2 while load 1 is still reading; load 1 then sees 2 !=
            // 1, drops its rows and leaves IsLoading on for load 2 to clear.
            var load = ++_loads;
            try
            {
                var partition = _ownerEntity.RowKey;
                var itemGuid = ItemGuid;
                var rows = new List<ObroLixCommentDataEntity>();
                // Rows are collected fully before the list is touched, so a failing read leaves
                // the old list in place.
                await foreach (var row in ObroLixServiceManager.Instance.GetTableDataAsync<ObroLixCommentDataEntity>(e => e.PartitionKey == partition && e.ItemGuid == itemGuid && e.ObjetKind == "SelviMex" && e.Kind == "Comment"))
                    rows.Add(row);
                // The likes under the owner (reaction rows), each on the comment its ItemGuid names.
                var likes = new List<string>();
                // This reads every like in the partition, not just this item's; the count below
                // matches them to comment keys.
                await foreach (var row in ObroLixServiceManager.Instance.GetTableDataAsync<ObroLixCommentDataEntity>(e => e.PartitionKey == partition && e.ObjetKind == "SelviMex" && e.Kind == "Reaction" && e.Data == "LikeIt"))
                    likes.Add(row.ItemGuid);
                // A load started later (after a write or delete) holds the newer rows: this one's are dropped.
                if (load != _loads)
                    return;

                Comments.Clear();
                var userRowKey = GlobalParameters.Instance.UserEntity?.RowKey;
                var byGuid = new Dictionary<string, SelviMexCommentViewItemViewModel>();
                // Sorting by write time makes each thread's replies appear oldest first.
                foreach (var row in rows.OrderBy(r => r.WriteTimestamp))
                {
                    // LikeCount counts the like rows naming this comment: three "LikeIt" rows with
                    // its RowKey give "3". CanDelete matches the author rule used for deletion.
                    var vm = new SelviMexCommentViewItemViewModel(row.RowKey)
                    {
                        Guid = row.RowKey,
                        Entity = row,
                        CommentText = row.Data,
                        Date = row.WriteTimestamp.ToLocalTime().ToString("yyyy-MM-dd HH:mm"),
                        CanDelete = row.OwnerGuid == userRowKey,
                        LikeCount = likes.Count(g => g == row.RowKey).ToString(),
                        CommentCommand = CommentCommand,
                    };
                    byGuid[row.RowKey] = vm;
                }
                foreach (var vm in byGuid.Values)
                {
                    // A reply whose parent is not among the loaded rows keeps Parent null and is
                    // shown at top level.
                    if (vm.Entity.ParentCommentGuid != "Root" && vm.Entity.ParentCommentGuid != null && byGuid.TryGetValue(vm.Entity.ParentCommentGuid, out var parent))
                    {
                        vm.Parent = parent;
                        parent.Comments.Add(vm);
                    }
                }
                // The list shows each thread flattened: a comment, then its replies indented by depth.
                foreach (var vm in byGuid.Values.Where(v => v.Parent == null))
                    AddThread(vm, 0);
                // Names and images are fetched one comment at a time after the list is built, so
                // rows appear first and fill in; a failing lookup stops the rest and is logged
                // below.
                foreach (var vm in byGuid.Values)
                    await LoadUser(vm);
            }
            catch (Exception ex)
            {
                RensaTix.Helpers.LogHelper.CreateLogWithException("Error", "SelviMexCommentViewModel.LoadComments", ex);
            }
            finally
            {
                // Only the newest load turns the indicator off, so an older load finishing cannot
                // hide it early.
                if (load == _loads)
                    IsLoading = false;
            }
        }

        void AddThread(SelviMexCommentViewItemViewModel vm, int depth)
        {
            // Example: A at top level, B replying to A, C replying to B gives rows A, B, C with
            // depths 0, 1, 2.
            vm.Depth = depth;
            Comments.Add(vm);
            foreach (var reply in vm.Comments)
                AddThread(reply, depth + 1);
        }

        static async Task LoadUser(SelviMexCommentViewItemViewModel vm)
        {
            var owner = vm.Entity.OwnerGuid;
            // A comment without an owner keeps no name or image.
            if (string.IsNullOrEmpty(owner))
                return;
            var user = await ObroLixServiceManager.Instance.GetTableDataItemAsync<PELTAVIAPlatformUserSignInItemEntity>(e => e.RowKey == owner);
            if (user != null)
            {
                vm.User = user.UserName;
                vm.UserTImage = await SCUtility.Instance.GetUserTImageSourceByGuidAsync(user.RowKey);
            }
        }

        async Task WriteComment()
        {
            var text = CommentText?.Trim();
            var user = GlobalParameters.Instance.UserEntity;
            // Empty text, no signed-in user or no owner leaves the input as it is.
            if (string.IsNullOrEmpty(text) || user == null || _ownerEntity == null)
                return;
            var entity = new ObroLixCommentDataEntity(Guid.NewGuid().ToString().ToUpper(), _ownerEntity.RowKey)
            {
                ObjetKind = "SelviMex",
                Kind = "Comment",
                ItemGuid = ItemGuid,
                OwnerGuid = user.RowKey,
                Data = text,
                ParentCommentGuid = _replyToGuid,
            };
            // On failure the text and the reply target stay, so the user can send again.
            if (await ObroLixServiceManager.Instance.SaveTableDataAsync(entity))
            {
                CommentText = string.Empty;
                _replyToGuid = "Root";
                await LoadComments();
            }
        }
    }

    /// <summary>
    /// The reaction popup of one story item: the chosen reaction ("LikeIt", "LoveIt", "SadIt",
    /// "DislikeIt") becomes ReactionKind and the popup closes with true; the caller stores it.
    /// </summary>
    public partial class SelviMexReactionViewModel : ObservableObject
    {
        /// <summary>
        /// Kept for the caller that opened the popup.
        /// </summary>
        public SelviMexContentViewItemViewModel Item { get; }

        public string ReactionKind { get; private set; }

        public ICommand NavigateCommand { get; }

        public SelviMexReactionViewModel(SelviMexContentViewItemViewModel item)
        {
            Item = item;
            NavigateCommand = new Command<string>((param) =>
            {
                switch (param)
                {
                    case "LikeIt":
                    case "LoveIt":
                    case "SadIt":
                    case "DislikeIt":
                        // ReactionKind is set before "Save" is sent, so the receiver reads the
                        // chosen kind; any other parameter leaves it unchanged.
                        ReactionKind = param;
                        WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = "Save" }));
                        break;
                    case "ExitPage":
                        WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = "ExitPage" }));
                        break;
                }
            });
        }
    }
}
