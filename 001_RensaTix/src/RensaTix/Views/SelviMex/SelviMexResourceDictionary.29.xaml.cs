using LLMAXI.Models;
using RensaTix.ViewModels;
using Microsoft.Maui.Graphics;
using Newtonsoft.Json;

namespace RensaTix.Views.SelviMex
{
    public partial class SelviMexResourceDictionary
    {
    }

}
