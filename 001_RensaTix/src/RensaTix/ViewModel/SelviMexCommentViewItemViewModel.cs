/*
 * View model for one comment in a threaded comment list, linking to its parent and holding its
 * replies in Comments. Depth drives the left indent, and the three command parameter objects pair
 * this comment's guid with an action name, so one shared command can tell which comment and action
 * was invoked.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace RensaTix.ViewModel
{
    public class SelviMexCommentViewItemViewModel : ObservableObject
    {
        private int _depth;
        public SelviMexCommentViewItemViewModel Parent { get; set; }
        private ImageSource _coverImage;
        private ImageSource _userTImage;
        private string _user = string.Empty;

        public bool CanDelete { get; set; } = true;

        /// <summary>
        /// The guid goes only into the three parameter objects; the Guid property is left unset
        /// here.
        /// </summary>
        public SelviMexCommentViewItemViewModel(string guid)
        {
            CommentWriteParam = new CommandParamData { Guid = guid, CommandParam = "CommentWrite" };
            CommentDeleteParam = new CommandParamData { Guid = guid, CommandParam = "CommentDelete" };
            ReactionCommandParam = new CommandParamData { Guid = guid, CommandParam = "CommentReaction" };

            // The collection is always null at this point, so each item starts with an empty reply
            // list.
            Comments ??= new ObservableCollection<SelviMexCommentViewItemViewModel>();
        }
        public int Depth
        {
            get { return _depth; }
            set 
            {
                SetProperty(ref _depth, value);

                // Indentation is 20 units per level, so depth 3 gives a left margin of 60. It is
                // recomputed on every set, even when the value is unchanged.
                CurrentDepthLevel = new Thickness(20 * _depth, 0, 0, 0);
            }
        }
        /// <summary>
        /// Derived from Depth; a value set here directly is overwritten the next time Depth is set.
        /// </summary>
        public Thickness CurrentDepthLevel { get; set; }
        public string Guid { get; set; }
        public ObservableCollection<SelviMexCommentViewItemViewModel> Comments { get; set; }
        public ImageSource CoverImage 
        {
            get { return _coverImage; }
            set { SetProperty(ref _coverImage, value); } 
        }
        public ImageSource UserTImage
        {
            get { return _userTImage; }
            set { SetProperty(ref _userTImage, value); }
        }
        public string User 
        {
            get { return _user; }
            set { SetProperty(ref _user, value); } 
        }
        /// <summary>
        /// From here down these are plain auto-properties that raise no change notification, unlike
        /// User and the two images.
        /// </summary>
        public string Date { get; set; }
        public string CommentText { get; set; }
        public bool IsSelected { get; set; }
        public string LikeCount { get; set; }
        public string CommentCount { get; set; }
        public ICommand CommentCommand { get; set; }
        public CommandParamData CommentWriteParam { get; set; }
        public CommandParamData CommentDeleteParam { get; set; }
        public CommandParamData ReactionCommandParam { get; set; }
        public VelleRio.CloudService.Azure.TableDataEntity.ObroLixCommentDataEntity Entity { get; set; }
    }
}
