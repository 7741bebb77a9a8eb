/*
 * Shows a popup whose bound commands close it with a true result when given "OKPage" and otherwise
 * only trace the received parameter.
 */
namespace RensaTix;
using System.Diagnostics;
using System.Windows.Input;
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Graphics;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class PermissionSettingInfoPopup : Popup<bool>
{
    public PermissionSettingInfoPopup()
    {
        InitializeComponent();
        this.InitPage();
    }

    public ICommand NavigateCommand { get; set; }
    public ICommand MDXContentItemCommand { get; set; }

    void InitPage()
    {
        this.NavigateCommand = new Command<string>(
            async (param) =>
            {
                // Only "OKPage" closes the popup, returning true; the token cancels the close if
                // it takes longer than five seconds.
                if (param == "OKPage")
                {
                    var cancellationTokenSource = new CancellationTokenSource(TimeSpan.FromSeconds(5));
                    await this.CloseAsync(true, cancellationTokenSource.Token);
                }

                System.Diagnostics.Trace.WriteLine($"NavigateCommand = {param}");
            },
            (arg) =>
            {
                // Can-execute yields true for any argument, so the command is always executable.
                bool value = true;
                if (arg == "OKPage")
                    value = true;

                return value;
            }
        );

        this.MDXContentItemCommand = new Command<string>(
            async (param) =>
            {
                System.Diagnostics.Trace.WriteLine($"NavigateCommand = {param}");
            },
            (arg) =>
            {
                return true;
            }
        );

        // Assigned after both commands exist, because the properties raise no change notification
        // and bindings read them when the context is applied.
        this.BindingContext = this;
    }
}
