using RensaTix.ViewModel;
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.Messaging;

namespace RensaTix.Views.ObroLix;

/// <summary>
/// The history popup over ObroLixHistoryManagerViewModel (the objet tab's "SelectReadingObroLixPanel"):
/// the view model's items in the cover template of ObroLixHistoryManagerPopup.HistoryItemTemplate.cs.
/// </summary>
public partial class ObroLixHistoryManagerPopup : Popup<bool>
{
    /// <summary>
    /// 오브제 기록 팝업 : 뷰모델의 기록 항목을 표지 템플릿으로 보여준다
    /// </summary>
    public ObroLixHistoryManagerPopup(ObroLixHistoryManagerViewModel viewmodel)
    {
        InitializeComponent();
        obrolixHistoryCollection.ItemTemplate = CreateHistoryItemTemplate();
        BindingContext = viewmodel;

        this.Closed += Popup_Closed;
        this.Opened += Popup_Opened;
    }

    /// <summary>
    /// view와 통신 : 뷰모델이 보내는 메시지를 받도록 등록
    /// </summary>
    private void Popup_Opened(object sender, EventArgs e)
    {
        WeakReferenceMessenger.Default.UnregisterAll(this);
        WeakReferenceMessenger.Default.Register<ViewActionMessage, string>(
            this,
            BindingContext.GetHashCode().ToString() ?? "",
            OnViewAction
        );
    }

    private void Popup_Closed(object sender, EventArgs e)
    {
        WeakReferenceMessenger.Default.UnregisterAll(this);
    }

    async void OnViewAction(object recipient, ViewActionMessage message)
    {
        try
        {
            var cts = new CancellationTokenSource(TimeSpan.FromSeconds(5));
            switch (message.Value.CommandParam)
            {
                case "Save":
                    await CloseAsync(true, cts.Token);
                    break;
                case "ExitPage":
                    await CloseAsync(false, cts.Token);
                    break;
            }
        }
        catch (Exception ex)
        {
            System.Diagnostics.Trace.WriteLine(ex.Message + ex.InnerException?.Message + " " + ex.StackTrace);
        }
    }
}
