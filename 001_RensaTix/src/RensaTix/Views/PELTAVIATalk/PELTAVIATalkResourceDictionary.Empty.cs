namespace RensaTix.Views.PELTAVIATalk;

public partial class PELTAVIATalkResourceDictionary
{
}
