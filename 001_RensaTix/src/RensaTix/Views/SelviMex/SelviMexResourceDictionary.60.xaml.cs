using System.Collections.Concurrent;
using RensaTix.Controls;



namespace RensaTix.Views.SelviMex;

public partial class SelviMexResourceDictionary : ResourceDictionary
{
}
