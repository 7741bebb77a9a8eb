/*
 * Keeps this XAML resource dictionary in step with static values on PELTAVIATalkViewItemViewModel.
 * The constructor subscribes to that class's static change event. Each listed flag name makes one
 * paired key be removed and re-added with its current static value, so lookups of that key see the
 * new value.
 */
using Microsoft.Maui.Controls;

namespace RensaTix.Views.PELTAVIATalk
{
    public partial class PELTAVIATalkResourceDictionary : ResourceDictionary
    {
        public PELTAVIATalkResourceDictionary()
        {
            InitializeComponent();

            // A direct subscription would let the static event hold this dictionary strongly; the
            // weak reference lets it be collected, and later notifications are then ignored.
            var weakSelf = new System.WeakReference<PELTAVIATalkResourceDictionary>(this);
            PELTAVIATalkViewItemViewModel.StaticPropertyChanged += (sender, e) =>
            {
                if (weakSelf.TryGetTarget(out var self))
                    self.OnPELTAVIATalkViewItemViewModelStaticPropertyChanged(sender, e);
            };
        }

        private void OnPELTAVIATalkViewItemViewModelStaticPropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            System.Diagnostics.Debug.WriteLine("\u2605OnPELTAVIATalkViewItemViewModelStaticPropertyChanged: " + e.PropertyName ?? "");

            // A property name not listed here leaves the dictionary unchanged.
            if (e.PropertyName == nameof(PELTAVIATalkViewItemViewModel.IsDebugTimeStamp))
            {
                // Remove comes first because ResourceDictionary.Add rejects a key that is already
                // present.
                Remove(nameof(PELTAVIATalkViewItemViewModel.TimeStampDebug));
                Add(nameof(PELTAVIATalkViewItemViewModel.TimeStampDebug), PELTAVIATalkViewItemViewModel.TimeStampDebug);
            }
            else if (e.PropertyName == nameof(PELTAVIATalkViewItemViewModel.IsDebugTrn))
            {
                Remove(nameof(PELTAVIATalkViewItemViewModel.TRNDebug));
                Add(nameof(PELTAVIATalkViewItemViewModel.TRNDebug), PELTAVIATalkViewItemViewModel.TRNDebug);
            }
            else if (e.PropertyName == nameof(PELTAVIATalkViewItemViewModel.IsRandomIcon))
            {
                Remove(nameof(PELTAVIATalkViewItemViewModel.RensaTixInMenuIcon));
                Add(nameof(PELTAVIATalkViewItemViewModel.RensaTixInMenuIcon), PELTAVIATalkViewItemViewModel.RensaTixInMenuIcon);
            }
            else if (e.PropertyName == nameof(PELTAVIATalkViewItemViewModel.IsDebugIcon))
            {
                Remove(nameof(PELTAVIATalkViewItemViewModel.IsPeerOrMasterPELTAVIADebug));
                Add(nameof(PELTAVIATalkViewItemViewModel.IsPeerOrMasterPELTAVIADebug), PELTAVIATalkViewItemViewModel.IsPeerOrMasterPELTAVIADebug);
            }
            else if (e.PropertyName == nameof(PELTAVIATalkViewItemViewModel.IsCreative))
            {
                // IsCreative is paired with FontSize, so toggling it republishes the current
                // static font size.
                Remove(nameof(PELTAVIATalkViewItemViewModel.FontSize));
                Add(nameof(PELTAVIATalkViewItemViewModel.FontSize), PELTAVIATalkViewItemViewModel.FontSize);
            }
        }
    }
}
