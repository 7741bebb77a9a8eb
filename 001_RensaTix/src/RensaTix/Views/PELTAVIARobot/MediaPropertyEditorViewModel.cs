/*
 * Edits one media item's display settings through NavigateCommand, whose string parameter picks
 * the action. "Opened" loads the aspect mode, volume, waiting time and four percentages from the
 * item's stored data into bindable properties. "Save" writes them back as strings and notifies the
 * view over WeakReferenceMessenger.
 */
using RensaTix.ViewModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using DravaRen.Data;
using System.Collections.ObjectModel;

namespace RensaTix.Views.PELTAVIARobot
{
    public partial class MediaPropertyEditorViewModel : ObservableObject
    {
        [ObservableProperty]
        private bool _isBusy = false;

        /// <summary>
        /// Margins map to stored keys by position, not name: MarginStart and MarginEnd go to the X
        /// and Y position keys, and MarginTop and MarginBottom go to the width and height keys.
        /// </summary>
        [ObservableProperty]
        double _marginStart = 0;
        [ObservableProperty]
        double _marginEnd = 0;

        /// <summary>
        /// Load and save both go through this item's CurrentDataItem.
        /// </summary>
        FileEditInfo _info;

        [ObservableProperty]
        double _marginTop = 100;
        [ObservableProperty]
        double _marginBottom = 100;
        [ObservableProperty]
        int _waitingTimeCount = 60;
        [ObservableProperty]
        int _videoVolumm = 100;

        [ObservableProperty]
        ObservableCollection<GenericComboBoxViewModel> _aspectKindList;
        [ObservableProperty]
        GenericComboBoxViewModel _aspectKind;


        /// <summary>
        /// Nothing is loaded here; the properties keep their initializers until the view sends
        /// "Opened".
        /// </summary>
        public MediaPropertyEditorViewModel(FileEditInfo info) 
        {
            _info = info;
            InitPage();
        }

        public System.Windows.Input.ICommand NavigateCommand { get; set; }
        void InitPage()
        {
            NavigateCommand = new Command<string>(async (param) =>
            {
                switch (param)
                {
                    case "Opened":
                        AspectKindList = new ObservableCollection<GenericComboBoxViewModel>()
                        {
                            new GenericComboBoxViewModel(){ Title = "AspectFit", Description = "맞추기", Kind = "AspectFit"},
                            new GenericComboBoxViewModel(){ Title = "AspectFill", Description = "채우기", Kind = "AspectFill"}
                        };

                        // A missing stored value, or one matching neither Kind, falls back to the
                        // first entry, AspectFit.
                        AspectKind = AspectKindList.Where(c => c.Kind == _info.CurrentDataItem.GetString("Aspect")).FirstOrDefault();
                        if (AspectKind == null)
                        {
                            AspectKind = AspectKindList.FirstOrDefault();
                        }

                        // These defaults (volume 100, wait 60, size 100) equal the field
                        // initializers, so an item with no stored keys shows the same values as a
                        // fresh editor.
                        VideoVolumm = _info.CurrentDataItem.GetInt("VideoVolumn",100);
                        WaitingTimeCount = _info.CurrentDataItem.GetInt("WaitingTimeCount",60);
                        MarginStart = _info.CurrentDataItem.GetDouble("ActvePosXPercent",0);
                        MarginEnd = _info.CurrentDataItem.GetDouble("ActvePosYPercent",0);
                        MarginTop = _info.CurrentDataItem.GetDouble("ActveWidthPercent",100);
                        MarginBottom = _info.CurrentDataItem.GetDouble("ActveHeightPercent",100);

                        break;
                    case "Save":
                        // Relies on "Opened" having run first, since AspectKind is null until
                        // then.
                        _info.CurrentDataItem.SetString("Aspect", AspectKind.Kind);
                        _info.CurrentDataItem.SetString("VideoVolumn",VideoVolumm.ToString());
                        _info.CurrentDataItem.SetString("WaitingTimeCount",WaitingTimeCount.ToString());

                        _info.CurrentDataItem.SetString("ActvePosXPercent",MarginStart.ToString());
                        _info.CurrentDataItem.SetString("ActvePosYPercent",MarginEnd.ToString());
                        _info.CurrentDataItem.SetString("ActveWidthPercent",MarginTop.ToString());
                        _info.CurrentDataItem.SetString("ActveHeightPercent",MarginBottom.ToString());

                        // The token is this instance's hash code as text, so only a recipient
                        // registered under that same string receives Save or ExitPage.
                        WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = "Save" }), this.GetHashCode().ToString());
                        break;
                    case "ExitPage":
                        WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = "ExitPage" }), this.GetHashCode().ToString());
                        break;
                }
            },
            (arg) =>
            {
                // Always executable; parameters matching no case do nothing.
                return true;
            });
        }
    }
}
