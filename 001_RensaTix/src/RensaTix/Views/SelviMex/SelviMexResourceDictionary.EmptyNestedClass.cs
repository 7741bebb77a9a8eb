/*
 * Adds a private sealed partial nested class with an empty public constructor.
 */
namespace RensaTix.Views.SelviMex;

public partial class SelviMexResourceDictionary : ResourceDictionary
{
    private sealed partial class ash
    {
        /// <summary>
        /// Takes no arguments and sets no state.
        /// </summary>
        public ash()
        {
        }
    }
}
