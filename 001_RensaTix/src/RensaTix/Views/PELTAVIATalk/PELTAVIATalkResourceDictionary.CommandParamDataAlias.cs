using CommunityToolkit.Mvvm.Input;
using RensaTix;
using RensaTix.Models;
using RensaTix.Views.Common;
using CommandParamData = RensaTix.CommandParamData;

namespace RensaTix.Views.PELTAVIATalk;

public partial class PELTAVIATalkResourceDictionary : ResourceDictionary
{
}
