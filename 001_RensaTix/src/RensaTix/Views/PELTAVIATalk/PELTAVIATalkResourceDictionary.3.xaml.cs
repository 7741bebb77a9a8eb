using RensaTix.Contracts;
using RensaTix.Contracts.Models;

namespace RensaTix.Views.PELTAVIATalk;

public partial class PELTAVIATalkResourceDictionary : ResourceDictionary
{
}
