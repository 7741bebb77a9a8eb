/*
 * Wraps a user table entity for display in a list. The entity constructor builds three command
 * parameter objects so that the single Command property can tell which row raised it and which
 * action was meant. IsSelected raises change notification by hand, while UserRole relies on the
 * toolkit's generated property.
 */
using RensaTix.Helpers;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using VelleRio.CloudService.Azure.TableDataEntity;
using System.Windows.Input;

namespace RensaTix.ViewModel
{
    public partial class ObroLixUserViewModel : ObservableObject
    {
        /// <summary>
        /// The source generator exposes this as an observable UserRole property. It starts empty
        /// rather than null.
        /// </summary>
        [ObservableProperty]
        private string _userRole = string.Empty;
        public ObroLixUserViewModel()
        {

        }
        /// <summary>
        /// Each parameter pairs the entity's RowKey with a fixed action string ("Select",
        /// "LongPressSelect", "MoreMenuSelect"), so one handler can tell both the row and the
        /// action.
        /// </summary>
        public ObroLixUserViewModel(ObroLixUserDataEntity entity)
        {
            this.CommandParam = new CommandParamData
            {
                Guid = entity.RowKey,
                CommandParam = "Select"
            };
            this.LongPressCommandParam = new CommandParamData
            {
                Guid = entity.RowKey,
                CommandParam = "LongPressSelect"
            };
            this.MoreMneuCommandParam = new CommandParamData
            {
                Guid = entity.RowKey,
                CommandParam = "MoreMenuSelect"
            };
        }

        public string Date { get; set; }
        public string UserName { get; set; }
        public ImageSource UserImage { get; set; }
         
        public ObroLixUserDataEntity Entity { get; set; }
        public string Guid { get; set; }
        public ICommand Command { get; set; }

        public CommandParamData CommandParam { get; set; }
        public CommandParamData LongPressCommandParam { get; set; }
        public CommandParamData MoreMneuCommandParam { get; set; }

        bool _isselectedItem;
        public bool IsSelected
        {
            get
            {
                return _isselectedItem;
            }
            set
            {
                // Comparing first means that setting true twice raises IsSelected only once.
                if (_isselectedItem != value)
                {
                    _isselectedItem = value;
                    OnPropertyChanged("IsSelected");
                }
            }
        }
    }
}
