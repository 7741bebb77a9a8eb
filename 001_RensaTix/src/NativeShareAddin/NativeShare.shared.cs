#define USE_SHARE_UIACTIVITY

using System.Diagnostics.CodeAnalysis;
#if IOS || MACCATALYST
using UIKit;
#endif
namespace NativeShareAddin
{

    /// <summary>
    /// Class NativeShare.
    /// </summary>
    public partial class NativeShare
    {
        /// <summary>
        /// The s share instance
        /// </summary>
        private static NativeShare? sShareInstance;
        /// <summary>
        /// Initializes a new instance of the <see cref="NativeShare" /> class.
        /// </summary>
        [RequiresDynamicCode("Calls System.Uri.Uri(String)")]
        public NativeShare()
        {
            //Implementation varied per platform.
        }
        /// <summary>
        /// Gets the shared instance.
        /// </summary>
        /// <value>The shared instance.</value>
        public static NativeShare sharedInstance
        {
            [RequiresDynamicCode("Calls NativeShareAddin.NativeShare.NativeShare()")]
            get
            {
                if (sShareInstance == null)
                    return sShareInstance = new();
                else
                    return sShareInstance;
            }
        }
    }
}
