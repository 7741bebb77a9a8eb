using System.Text.Json.Serialization;
using Plugin.LocalNotification.Core.Models.AndroidOption;
using Plugin.LocalNotification.Core.Models.AppleOption;
namespace Plugin.LocalNotification.Json;
/// <summary>
/// Provides JSON serialization and deserialization support for a collection of notification-related types using
/// source-generated metadata.
/// </summary>
/// <remarks>NotificationJsonContext enables trimming-safe JSON serialization for notifications
/// and their associated options. Property names are written in camel case, null values are omitted when writing,
/// and NaN and Infinity may be read and written as named literals.</remarks>
[global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(global::Plugin.LocalNotification.Core.Models.NotificationRequest))]
[global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(global::System.Collections.Generic.List<global::Plugin.LocalNotification.Core.Models.NotificationRequest>))]
[global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(global::Plugin.LocalNotification.Core.Models.NotificationImage))]
[global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(global::Plugin.LocalNotification.Core.Models.NotificationRequestGeofence))]
[global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(global::Plugin.LocalNotification.Core.Models.NotificationRequestGeofence.Position))]
internal sealed partial class NotificationJsonContext : global::System.Text.Json.Serialization.JsonSerializerContext
{
}
