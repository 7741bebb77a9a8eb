namespace RensaTix.Views.PELTAVIATalk;

public partial class PELTAVIATalkVideoContentManager : ContentPage
{
}
