using Microsoft.Maui.Graphics;
using Newtonsoft.Json;

namespace RensaTix.Views.SelviMex
{
    public partial class SelviMexResourceDictionary
    {
    }

}
