namespace RensaTix;

public partial class ObroLixChatManagerPage : ContentPage, IQueryAttributable
{
}
