using System;

#if PLATFORM_IOS
using Foundation;
using UIKit;
#elif PLATFORM_ANDROID
using Android.Content;
#endif

namespace RensaTix
{
	public class TalkItemLazy<T> : Lazy<T>
    {
        public TalkItemLazy(Func<T> valueFactory) : base( valueFactory )
        {
		}
		public string Guid { get; set; }
	}
}
