/*
 * A content view that takes a code through a two-way bindable property, splits it into a
 * 3-character group part and two 4-character parts, and builds QR text from it. Bindings to those
 * parts refresh only after the change callback calls Update.
 */
using Microsoft.Maui.Controls;

namespace RensaTix.Views.Common;

public partial class ObroLixIndexingPanelView : ContentView
{
    public string ObroLixCodeQRCodeText { get; set; } = "https://www.bookshelf.example/objet";

    public ObroLixIndexingPanelView()
    {
        InitializeComponent();
    }
    public static readonly BindableProperty ObroLixCodeProperty =
        BindableProperty.Create(
            propertyName: nameof(ObroLixCode),
            returnType: typeof(string),
            declaringType: typeof(ObroLixIndexingPanelView),
            defaultValue: string.Empty,
            defaultBindingMode: BindingMode.TwoWay,
            validateValue: null,
            propertyChanged: OnObroLixCodeChanged);

    public string ObroLixCode
    {
        get => (string)GetValue(ObroLixCodeProperty);
        set => SetValue(ObroLixCodeProperty, value);
    }


    /// <summary>
    /// Acts only when the new code is exactly 11 characters long: for example "ABC12345678" gives
    /// group "ABC", head "1234" and tail "5678". Empty or other-length codes leave the earlier
    /// parts and QR text as they were.
    /// </summary>
    static async void OnObroLixCodeChanged(
        BindableObject bindable,
        object? oldValue,
        object? newValue)
    {
        if (bindable is ObroLixIndexingPanelView v)
        {
            if (v is not null && !string.IsNullOrEmpty(v.ObroLixCode))
            {
                if (!string.IsNullOrEmpty(v.ObroLixCode) && v.ObroLixCode.Length == 11)
                {
                    v.ObroLixCodeGroupCode = v.ObroLixCode.Substring(0, 3);  
                    v.ObroLixCodeHeadCode = v.ObroLixCode.Substring(3, 4);
                    v.ObroLixCodeTailCode = v.ObroLixCode.Substring(7, 4);
                    v.ObroLixCodeQRCodeText = $"https://www.bookshelf.example/objet?code={v.ObroLixCode}";
                    // The parts are plain auto-properties that raise no notification when set, so
                    // Update must follow the assignments.
                    v.Update();   
                }
            }
        }
    }

    public void Update()
    {
        OnPropertyChanged(nameof(ObroLixCodeGroupCode));
        OnPropertyChanged(nameof(ObroLixCodeHeadCode));
        OnPropertyChanged(nameof(ObroLixCodeTailCode));
        OnPropertyChanged(nameof(ObroLixCodeQRCodeText));
    }
    /// <summary>
    /// Set only by the change callback.
    /// </summary>
    public string? ObroLixCodeGroupCode { get; set; }
    public string? ObroLixCodeHeadCode { get; set; }
    public string? ObroLixCodeTailCode { get; set; }
}
