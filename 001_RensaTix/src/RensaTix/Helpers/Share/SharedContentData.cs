/*
 * Carries content shared into the app, namely subject, text, file paths with their MIME types, and
 * where it came from, and wraps it in a ValueChangedMessage so it can travel through the MVVM
 * toolkit messenger.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;

namespace RensaTix.Helpers.Share
{
    public sealed class SharedContentData
    {
        public string Subject { get; set; }
        public string Text { get; set; }
        public string[] Files { get; set; }
        public string[] MimeTypes { get; set; }

        // 어떤 앱에서 왔는지 (패키지 이름)
        public string SourcePackage { get; set; }

        // 인텐트 action (예: android.intent.action.SEND)
        public string Action { get; set; }

        // 표시용 라벨/소스
        public string Source { get; set; } // "Share" 등
    }

    public sealed class ShareReceivedMessage : ValueChangedMessage<SharedContentData>
    {
        public ShareReceivedMessage(SharedContentData value) : base(value) { }
    }
}
