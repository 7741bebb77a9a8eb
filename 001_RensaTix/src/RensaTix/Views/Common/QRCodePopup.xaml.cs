/*
 * Popup returning a bool that exposes the text passed to its constructor to its own XAML bindings.
 */
namespace RensaTix.Views.Common;

public partial class QRCodePopup : CommunityToolkit.Maui.Views.Popup<bool>
{

    public String QRCodeText { get; set; } = "https://www.chatfriends.example";

    public QRCodePopup(String qrcode)
	{
        // Required for XAML initialization
        InitializeComponent();


        this.QRCodeText = qrcode;

        // QRCodeText raises no change notification, so it is assigned before the binding context
        // is set.
        this.BindingContext = this;

        Loaded += QRCodePopup_Loaded;

    }

    private void QRCodePopup_Loaded(object? sender, EventArgs e)
    {
    }
}
