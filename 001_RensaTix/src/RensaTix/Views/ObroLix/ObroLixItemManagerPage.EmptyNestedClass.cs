using RensaTix.Models;
using RensaTix.Services;
using Microsoft.Maui.Controls;
using Microsoft.Maui.ApplicationModel.DataTransfer;

namespace RensaTix.Views.ObroLix;

public partial class ObroLixItemManagerPage : ContentPage, IQueryAttributable
{
    private sealed partial class akb
    {
    }
}
