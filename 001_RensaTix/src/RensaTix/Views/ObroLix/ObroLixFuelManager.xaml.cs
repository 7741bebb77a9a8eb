using CommunityToolkit.Mvvm.Messaging;

using RensaTix.ViewModel;
using DravaRen.Helpers;

using System.Runtime.Versioning;

#if ANDROID||IOS
using CommunityToolkit.Maui.Core.Primitives;
#endif
using CommunityToolkit.Maui.Media;
using CommunityToolkit.Maui.Views;
using System.Runtime.CompilerServices;

namespace RensaTix.Views.ObroLix;

public partial class ObroLixFuelManager : ContentPage
{
    private readonly TaskCompletionSource<bool> _resultTcs = new(TaskCreationOptions.RunContinuationsAsynchronously);

    public Task<bool> ResultTask => _resultTcs.Task;
    public ObroLixFuelManager(ObroLixFuelManagerViewModel viewmodel)
	{
		InitializeComponent();
        this.BindingContext = viewmodel;

        this.Loaded += _Loaded;

        this.Unloaded += _Unloaded;
    }

    void _Unloaded(object sender, EventArgs e)
    {
        WeakReferenceMessenger.Default.UnregisterAll(this);
    }

    void _Loaded(object sender, EventArgs e)
    {
        // 이전 등록된 메시지 핸들러를 모두 해제하고 다시 등록
        WeakReferenceMessenger.Default.UnregisterAll(this);

        // BindingContext의 해시코드를 사용하여 메시지 핸들러를 등록
        WeakReferenceMessenger.Default.Register<ViewActionMessage, string>(this, this.BindingContext?.GetHashCode().ToString() ?? "", OnViewAction);
    }

    async void OnViewAction(object recipient, ViewActionMessage message)
    {
        switch (message.Value.CommandParam)
        {
            case "Save":

                try
                {
                    _resultTcs.TrySetResult(true);
                    await Navigation.PopModalAsync();
                }
                catch (Exception)
                {
                }
                break;
            case "ExitPage":
                try
                {
                    _resultTcs.TrySetResult(false);
                    await Navigation.PopModalAsync();
                }
                catch (Exception)
                {
                }

                break;
        }
    }

}
