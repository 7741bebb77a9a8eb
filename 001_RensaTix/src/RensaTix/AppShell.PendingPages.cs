namespace RensaTix;

// TEMP (start): AppShell.xaml names this shell page (x:Name="rensatixMainPage"), and the field generated for
// that name needs the page's type while none of the page's own pieces (RensaTixObjetMainPage*.xaml.cs, chat)
// is in the build yet. Delete this file when they come in.
public partial class RensaTixObjetMainPage : ContentPage
{
}
