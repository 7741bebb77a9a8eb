using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using VelleRio.CloudService.Azure.TableDataEntity;

namespace RensaTix.ViewModel
{
    /// <summary>
    /// An object (a story) as the story list's editor binds it: its entity, the codes copied from
    /// it, its access choices and its postings.
    /// </summary>
    public partial class BindingObroLixViewModel : ObservableObject
    {
        [ObservableProperty] private string _guid;
        [ObservableProperty] private string _obroLixCode;
        [ObservableProperty] private string _obroLixClassCode;
        [ObservableProperty] private string _obroLixKind;
        [ObservableProperty] private string _obroLixType;
        [ObservableProperty] private GenericComboBoxViewModel _selectedBookAuth;
        [ObservableProperty] private ObroLixPostingViewModel _currentSelectedObroLixPostingViewModel;

        SelviMexDataEntity _entity;
        public SelviMexDataEntity Entity
        {
            get => _entity;
            set
            {
                if (SetProperty(ref _entity, value) && value is not null)
                {
                    Guid = value.RowKey;
                    ObroLixCode = value.ObroLixCode;
                    ObroLixClassCode = value.ObroLixClassCode;
                    ObroLixKind = value.ObroLixKind;
                    ObroLixType = value.ObroLixType;
                }
            }
        }

        /// <summary>The object classes/groups that may reach the object (Value "class@…", Kind = group).</summary>
        public ObservableCollection<GenericComboBoxViewModel> ArmObjetAccessRightItems { get; set; } = new();

        /// <summary>Tells bindings that the named property (all of them when null) changed.</summary>
        public void Update(string propertyName = null)
        {
            OnPropertyChanged(propertyName);
        }

        /// <summary>The object's postings.</summary>
        public ObservableCollection<ObroLixPostingViewModel> Results { get; set; } = new();
    }
}
