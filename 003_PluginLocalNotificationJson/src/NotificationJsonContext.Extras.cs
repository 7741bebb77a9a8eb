/*
 * Builds System.Text.Json property metadata for AndroidOptions so the serializer can read and
 * write each public instance property through static getter and setter delegates instead of
 * discovering members by reflection. AndroidOptionsPropInit walks the 29 properties in a fixed
 * sequence. For each one it fills a typed JsonPropertyInfoValues record, passes it with the
 * caller's options to JsonMetadataServices.CreatePropertyInfo, and stores the result in the next
 * array slot. Five of the entries are then marked as not accepting null on get or set. Nothing is
 * cached in this method, so each call builds fresh metadata bound to the options it was given.
 */
namespace Plugin.LocalNotification.Json
{
    using System.Text.Json;
    using System.Reflection;
    using System.Text.Json.Serialization.Metadata;

    internal sealed partial class NotificationJsonContext
    {
        /// <summary>
        /// The options passed in are handed to every CreatePropertyInfo call, so converter lookup,
        /// naming policy, ignore rules and number handling for all 29 entries come from that one
        /// instance. Calling this again with other options gives a separate, independent array.
        /// </summary>
        private static JsonPropertyInfo[] AndroidOptionsPropInit(JsonSerializerOptions options)
        {
            // The length must match the number of slot assignments below, indices 0 through 28. A
            // smaller array makes a later assignment throw IndexOutOfRangeException, and a larger
            // one leaves trailing null entries in what is returned.
            var jsonPropertyInfoArray = new JsonPropertyInfo[29];
            // Each entry follows the same pattern, shown here for AutoCancel. IsProperty, IsPublic
            // and IsVirtual describe the member. Getter and Setter cast the untyped instance to
            // AndroidOptions, so passing any other object type throws InvalidCastException. The
            // lambdas are static, so they capture no state and can be shared freely.
            var jsonPropertyInfoValues = new JsonPropertyInfoValues<bool>()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions),
                Converter = null,
                Getter = static obj => ((global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions)obj).AutoCancel,
                Setter = static (obj, value) => ((global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions)obj).AutoCancel = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "AutoCancel",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions).GetProperty("AutoCancel", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(bool), global::System.Array.Empty<global::System.Type>(), null)
            };

            // CreatePropertyInfo turns the description into a JsonPropertyInfo tied to these
            // options. With JsonPropertyName left null, the wire name comes from PropertyName
            // through the options' naming policy: a camelCase policy writes "autoCancel", and no
            // policy writes "AutoCancel".
            jsonPropertyInfoArray[0] = JsonMetadataServices.CreatePropertyInfo(options, jsonPropertyInfoValues);

            // ChannelId is a string property. Converter, IgnoreCondition and NumberHandling are
            // left null here as in every other entry, so the string converter is taken from the
            // options and the options' default ignore condition decides whether a null value is
            // skipped on write.
            var jsonPropertyInfoValues1 = new JsonPropertyInfoValues<string>()
            {
            IsProperty = true,
            IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions),
            Converter = null,
                Getter = static obj => ((global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions)obj).ChannelId,
            Setter = static (obj, value) => ((global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions)obj).ChannelId = value,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
                PropertyName = "ChannelId",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions).GetProperty("ChannelId", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null)
			};

            // Slot 1 follows slot 0 because the serializer writes properties in the order of this
            // list unless an explicit order is set elsewhere, so moving entries changes the order
            // of fields in the produced JSON.
            jsonPropertyInfoArray[1] = JsonMetadataServices.CreatePropertyInfo(options, jsonPropertyInfoValues1);

                // Setting both flags to false marks ChannelId as non-nullable in both directions.
                // When the options enable nullable-annotation checks, writing an object whose
                // ChannelId is null, or reading a JSON null into it, raises a JsonException. With
                // the checks off, the flags have no effect.
                jsonPropertyInfoArray[1].IsGetNullable = false;
                jsonPropertyInfoArray[1].IsSetNullable = false;

            // Color is typed by the AndroidColor model, so the serializer reads and writes it as a
            // nested object using whatever metadata the options resolve for AndroidColor, not
            // inline fields of AndroidOptions.
            var jsonPropertyInfoValues2 = new JsonPropertyInfoValues<global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidColor>()
            {
            // The flag values here match the other entries: a public, non-virtual property of
            // AndroidOptions. DeclaringType is what the serializer checks when relating this entry
            // to the owning type.
            IsProperty = true,
            IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions),
            Converter = null,
                Getter = static obj => ((global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions)obj).Color,
            Setter = static (obj, value) => ((global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions)obj).Color = value,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
                PropertyName = "Color",
            JsonPropertyName = null,
			AttributeProviderFactory = static () => typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions).GetProperty("Color", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidColor), global::System.Array.Empty<global::System.Type>(), null)
			};

            // Slot 2 is stored before its nullability flags are changed below. The flags are set
            // on the created JsonPropertyInfo, not on the values record, so they must come after
            // CreatePropertyInfo.
            jsonPropertyInfoArray[2] = JsonMetadataServices.CreatePropertyInfo(options, jsonPropertyInfoValues2);

                // Color is marked non-nullable for both get and set, so a JSON null for "Color" is
                // rejected when nullable-annotation checks are on.
                jsonPropertyInfoArray[2].IsGetNullable = false;
                jsonPropertyInfoArray[2].IsSetNullable = false;

            // IconLargeName carries an AndroidIcon object, not a plain string despite its name.
            // The AttributeProviderFactory below looks the property up with typeof(AndroidIcon) as
            // the exact property type.
            var jsonPropertyInfoValues3 = new JsonPropertyInfoValues<global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidIcon>()
            {
            IsProperty = true,
            IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions),
            Converter = null,
                Getter = static obj => ((global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions)obj).IconLargeName,
            Setter = static (obj, value) => ((global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions)obj).IconLargeName = value,
            IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
            NumberHandling = null,
                PropertyName = "IconLargeName",
            JsonPropertyName = null,
			AttributeProviderFactory = static () => typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions).GetProperty("IconLargeName", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidIcon), global::System.Array.Empty<global::System.Type>(), null)
			};

            // Slot 3 holds the large icon entry. The small icon entry uses the same AndroidIcon
            // type and follows in slot 4, and the two are told apart only by their property names.
            jsonPropertyInfoArray[3] = JsonMetadataServices.CreatePropertyInfo(options, jsonPropertyInfoValues3);

                // IconLargeName is marked non-nullable in both directions, with the same
                // JsonException behavior under nullable checks as ChannelId and Color.
                jsonPropertyInfoArray[3].IsGetNullable = false;
                jsonPropertyInfoArray[3].IsSetNullable = false;

            // IconSmallName has the same shape as IconLargeName. The getter, setter and reflection
            // lookup all name "IconSmallName", so renaming the model property needs every one of
            // these strings and lambdas changed together.
            var jsonPropertyInfoValues4 = new JsonPropertyInfoValues<global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidIcon>()
            {
            IsProperty = true,
            IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions),
            Converter = null,
                Getter = static obj => ((global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions)obj).IconSmallName,
            Setter = static (obj, value) => ((global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions)obj).IconSmallName = value,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
                PropertyName = "IconSmallName",
            JsonPropertyName = null,
			AttributeProviderFactory = static () => typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions).GetProperty("IconSmallName", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidIcon), global::System.Array.Empty<global::System.Type>(), null)
			};

            // Slot 4 completes the two icon entries. Both are object-valued, so the JSON for each
            // is a nested object, or null where the checks allow it.
            jsonPropertyInfoArray[4] = JsonMetadataServices.CreatePropertyInfo(options, jsonPropertyInfoValues4);

                // IconSmallName is the fourth of the five entries flagged non-nullable. Slot 14 is
                // the remaining one, and no other entry in this method has these flags touched.
                jsonPropertyInfoArray[4].IsGetNullable = false;
                jsonPropertyInfoArray[4].IsSetNullable = false;

            // IsGroupSummary is a non-nullable bool, so reading a JSON null into it fails
            // regardless of the nullability flags. Only true or false tokens map onto it.
            var jsonPropertyInfoValues5 = new JsonPropertyInfoValues<bool>()
            {
            IsProperty = true,
            IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions),
            Converter = null,
                Getter = static obj => ((global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions)obj).IsGroupSummary,
            Setter = static (obj, value) => ((global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions)obj).IsGroupSummary = value,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
                PropertyName = "IsGroupSummary",
            JsonPropertyName = null,
			AttributeProviderFactory = static () => typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions).GetProperty("IsGroupSummary", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(bool), global::System.Array.Empty<global::System.Type>(), null)
			};

            // Slot 5 is not given nullability flags. As a value-type bool it has no null state to
            // control.
            jsonPropertyInfoArray[5] = JsonMetadataServices.CreatePropertyInfo(options, jsonPropertyInfoValues5);

            // LaunchApp is typed by AndroidLaunch and is serialized as a nested object. Unlike
            // Color and the icons, it is not flagged non-nullable, so null passes through on read
            // and write even when nullable-annotation checks are enabled.
            var jsonPropertyInfoValues6 = new JsonPropertyInfoValues<global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidLaunch>()
            {
            IsProperty = true,
            IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions),
            Converter = null,
                Getter = static obj => ((global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions)obj).LaunchApp,
            Setter = static (obj, value) => ((global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions)obj).LaunchApp = value,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
                PropertyName = "LaunchApp",
            JsonPropertyName = null,
			AttributeProviderFactory = static () => typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions).GetProperty("LaunchApp", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidLaunch), global::System.Array.Empty<global::System.Type>(), null)
			};

            // Slot 6 leaves LaunchApp with the default nullability derived by CreatePropertyInfo.
            jsonPropertyInfoArray[6] = JsonMetadataServices.CreatePropertyInfo(options, jsonPropertyInfoValues6);

            // LaunchAppWhenTapped is another plain bool. It is kept separate from the LaunchApp
            // object in slot 6, and each has its own JSON name.
            var jsonPropertyInfoValues7 = new JsonPropertyInfoValues<bool>()
            {
            IsProperty = true,
            IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions),
            Converter = null,
                Getter = static obj => ((global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions)obj).LaunchAppWhenTapped,
            Setter = static (obj, value) => ((global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions)obj).LaunchAppWhenTapped = value,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
                PropertyName = "LaunchAppWhenTapped",
            JsonPropertyName = null,
			AttributeProviderFactory = static () => typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions).GetProperty("LaunchAppWhenTapped", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(bool), global::System.Array.Empty<global::System.Type>(), null)
			};

            // Slot 7 holds this bool. Reading it from JSON only invokes the setter when the
            // property appears in the input, so an omitted field keeps whatever value the
            // constructed object already had.
            jsonPropertyInfoArray[7] = JsonMetadataServices.CreatePropertyInfo(options, jsonPropertyInfoValues7);

            // LedColor is int?. A JSON number sets the value, and a JSON null sets it back to
            // null. Because NumberHandling is null, whether quoted numbers such as "255" are
            // accepted depends on the options.
            var jsonPropertyInfoValues8 = new JsonPropertyInfoValues<int?>()
            {
            IsProperty = true,
            IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions),
            Converter = null,
                Getter = static obj => ((global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions)obj).LedColor,
            Setter = static (obj, value) => ((global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions)obj).LedColor = value,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
                PropertyName = "LedColor",
            JsonPropertyName = null,
			AttributeProviderFactory = static () => typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions).GetProperty("LedColor", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(int?), global::System.Array.Empty<global::System.Type>(), null)
			};

            // Slot 8 leaves LedColor unflagged. Its nullability comes from the int? type itself,
            // so null is a valid value in both directions.
            jsonPropertyInfoArray[8] = JsonMetadataServices.CreatePropertyInfo(options, jsonPropertyInfoValues8);

            // Ongoing is a bool handled the same way as AutoCancel in slot 0: true or false on the
            // wire, and a JSON null is rejected.
            var jsonPropertyInfoValues9 = new JsonPropertyInfoValues<bool>()
            {
            IsProperty = true,
            IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions),
            Converter = null,
                Getter = static obj => ((global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions)obj).Ongoing,
            Setter = static (obj, value) => ((global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions)obj).Ongoing = value,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
                PropertyName = "Ongoing",
            JsonPropertyName = null,
			AttributeProviderFactory = static () => typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions).GetProperty("Ongoing", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(bool), global::System.Array.Empty<global::System.Type>(), null)
			};

            // Slot 9 holds Ongoing.
            jsonPropertyInfoArray[9] = JsonMetadataServices.CreatePropertyInfo(options, jsonPropertyInfoValues9);

            // PendingIntentFlags is an enum. With Converter left null, the options decide its
            // form: as a number by default, or as names when an enum string converter is
            // registered in them.
            var jsonPropertyInfoValues10 = new JsonPropertyInfoValues<global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidPendingIntentFlags>()
            {
            IsProperty = true,
            IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions),
            Converter = null,
                Getter = static obj => ((global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions)obj).PendingIntentFlags,
            Setter = static (obj, value) => ((global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions)obj).PendingIntentFlags = value,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
                PropertyName = "PendingIntentFlags",
            JsonPropertyName = null,
			AttributeProviderFactory = static () => typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions).GetProperty("PendingIntentFlags", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidPendingIntentFlags), global::System.Array.Empty<global::System.Type>(), null)
			};

            // Slot 10 holds PendingIntentFlags. Changing the converter setup in the options
            // changes the JSON text for it, so existing stored JSON has to be written and read
            // with the same options.
            jsonPropertyInfoArray[10] = JsonMetadataServices.CreatePropertyInfo(options, jsonPropertyInfoValues10);

            // Priority is an enum like PendingIntentFlags and follows the same rule: the converter
            // comes from the options, and the default output is the underlying number.
            var jsonPropertyInfoValues11 = new JsonPropertyInfoValues<global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidPriority>()
            {
            IsProperty = true,
            IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions),
            Converter = null,
                Getter = static obj => ((global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions)obj).Priority,
            Setter = static (obj, value) => ((global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions)obj).Priority = value,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
                PropertyName = "Priority",
            JsonPropertyName = null,
			AttributeProviderFactory = static () => typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions).GetProperty("Priority", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidPriority), global::System.Array.Empty<global::System.Type>(), null)
			};

            // Slot 11 holds Priority.
            jsonPropertyInfoArray[11] = JsonMetadataServices.CreatePropertyInfo(options, jsonPropertyInfoValues11);

            // ProgressBar is an AndroidProgressBar object, serialized as a nested object through
            // the metadata the options resolve for that type, and left with default nullability.
            var jsonPropertyInfoValues12 = new JsonPropertyInfoValues<global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidProgressBar>()
            {
            IsProperty = true,
            IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions),
            Converter = null,
                Getter = static obj => ((global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions)obj).ProgressBar,
            Setter = static (obj, value) => ((global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions)obj).ProgressBar = value,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
                PropertyName = "ProgressBar",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions).GetProperty("ProgressBar", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidProgressBar), global::System.Array.Empty<global::System.Type>(), null)
			};

            // Slot 12 holds ProgressBar.
            jsonPropertyInfoArray[12] = JsonMetadataServices.CreatePropertyInfo(options, jsonPropertyInfoValues12);

            // TimeoutAfter is TimeSpan?. The built-in TimeSpan converter uses the constant "c"
            // text format, so five minutes is written as "00:05:00", and a JSON null clears the
            // value.
            var jsonPropertyInfoValues13 = new JsonPropertyInfoValues<global::System.TimeSpan?>()
            {
            IsProperty = true,
            IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions),
            Converter = null,
                Getter = static obj => ((global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions)obj).TimeoutAfter,
            Setter = static (obj, value) => ((global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions)obj).TimeoutAfter = value,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
                PropertyName = "TimeoutAfter",
            JsonPropertyName = null,
			AttributeProviderFactory = static () => typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions).GetProperty("TimeoutAfter", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(global::System.TimeSpan?), global::System.Array.Empty<global::System.Type>(), null)
			};

            // Slot 13 holds TimeoutAfter. No NumberHandling or converter override is set, so a
            // bare number in the JSON is not read as a TimeSpan unless the options supply a
            // converter that accepts one.
            jsonPropertyInfoArray[13] = JsonMetadataServices.CreatePropertyInfo(options, jsonPropertyInfoValues13);

            // VibrationPattern is long[] and maps to a JSON array of integers. For example, [0,
            // 500, 250] reads back as a three-element array holding 0, 500 and 250 in that order.
            var jsonPropertyInfoValues14 = new JsonPropertyInfoValues<long[]>()
            {
            IsProperty = true,
            IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions),
            Converter = null,
                Getter = static obj => ((global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions)obj).VibrationPattern,
            Setter = static (obj, value) => ((global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions)obj).VibrationPattern = value,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
                PropertyName = "VibrationPattern",
            JsonPropertyName = null,
			AttributeProviderFactory = static () => typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions).GetProperty("VibrationPattern", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(long[]), global::System.Array.Empty<global::System.Type>(), null)
			};

            // Slot 14 holds VibrationPattern and, like slots 1 to 4, is followed by the
            // nullability flags.
            jsonPropertyInfoArray[14] = JsonMetadataServices.CreatePropertyInfo(options, jsonPropertyInfoValues14);

                // VibrationPattern is the fifth and last entry marked non-nullable. Under
                // nullable-annotation checks, a null array on write or a JSON null on read raises
                // a JsonException, while an empty array [] is accepted.
                jsonPropertyInfoArray[14].IsGetNullable = false;
                jsonPropertyInfoArray[14].IsSetNullable = false;

            // VisibilityType is an enum, handled like Priority and PendingIntentFlags, with its
            // wire form decided by the options' enum handling.
            var jsonPropertyInfoValues15 = new JsonPropertyInfoValues<global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidVisibilityType>()
            {
            IsProperty = true,
            IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions),
            Converter = null,
                Getter = static obj => ((global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions)obj).VisibilityType,
            Setter = static (obj, value) => ((global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions)obj).VisibilityType = value,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
                PropertyName = "VisibilityType",
            JsonPropertyName = null,
			AttributeProviderFactory = static () => typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions).GetProperty("VisibilityType", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidVisibilityType), global::System.Array.Empty<global::System.Type>(), null)
			};

            // Slot 15 holds VisibilityType.
            jsonPropertyInfoArray[15] = JsonMetadataServices.CreatePropertyInfo(options, jsonPropertyInfoValues15);

            // When is DateTimeOffset?. The built-in converter writes ISO 8601 text that includes
            // the offset, and a JSON null sets it to null.
            var jsonPropertyInfoValues16 = new JsonPropertyInfoValues<global::System.DateTimeOffset?>()
            {
            IsProperty = true,
            IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions),
            Converter = null,
                Getter = static obj => ((global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions)obj).When,
            Setter = static (obj, value) => ((global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions)obj).When = value,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
                PropertyName = "When",
            JsonPropertyName = null,
			AttributeProviderFactory = static () => typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions).GetProperty("When", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(global::System.DateTimeOffset?), global::System.Array.Empty<global::System.Type>(), null)
			};

            // Slot 16 holds When. Because the offset is part of the text, a value read back keeps
            // the offset it was written with, not the local zone of the reader.
            jsonPropertyInfoArray[16] = JsonMetadataServices.CreatePropertyInfo(options, jsonPropertyInfoValues16);

            // Style is declared as AndroidStyleBase, and the serializer works from that declared
            // type. The reflection lookup below also matches on exactly that type, so changing the
            // property's declared type means changing both the generic argument and the typeof
            // here.
            var jsonPropertyInfoValues17 = new JsonPropertyInfoValues<global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidStyleBase>()
            {
            IsProperty = true,
            IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions),
            Converter = null,
                Getter = static obj => ((global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions)obj).Style,
            Setter = static (obj, value) => ((global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions)obj).Style = value,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
                PropertyName = "Style",
            JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions).GetProperty("Style", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidStyleBase), global::System.Array.Empty<global::System.Type>(), null)
            };

            // Slot 17 holds Style with default nullability, so a missing or null style passes
            // through.
            jsonPropertyInfoArray[17] = JsonMetadataServices.CreatePropertyInfo(options, jsonPropertyInfoValues17);

            // UsesChronometer is a bool entry read and written as true or false.
            var jsonPropertyInfoValues18 = new JsonPropertyInfoValues<bool>()
            {
            IsProperty = true,
            IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions),
            Converter = null,
                Getter = static obj => ((global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions)obj).UsesChronometer,
            Setter = static (obj, value) => ((global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions)obj).UsesChronometer = value,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
                PropertyName = "UsesChronometer",
            JsonPropertyName = null,
			AttributeProviderFactory = static () => typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions).GetProperty("UsesChronometer", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(bool), global::System.Array.Empty<global::System.Type>(), null)
			};

            // Slot 18 holds UsesChronometer. The related ChronometerCountDown bool follows in slot
            // 19, and each is serialized independently.
            jsonPropertyInfoArray[18] = JsonMetadataServices.CreatePropertyInfo(options, jsonPropertyInfoValues18);

            // ChronometerCountDown is another bool property with the same rules as the other bool
            // entries.
            var jsonPropertyInfoValues19 = new JsonPropertyInfoValues<bool>()
            {
            IsProperty = true,
            IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions),
            Converter = null,
                Getter = static obj => ((global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions)obj).ChronometerCountDown,
            Setter = static (obj, value) => ((global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions)obj).ChronometerCountDown = value,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
                PropertyName = "ChronometerCountDown",
            JsonPropertyName = null,
			AttributeProviderFactory = static () => typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions).GetProperty("ChronometerCountDown", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(bool), global::System.Array.Empty<global::System.Type>(), null)
			};

            // Slot 19 holds ChronometerCountDown.
            jsonPropertyInfoArray[19] = JsonMetadataServices.CreatePropertyInfo(options, jsonPropertyInfoValues19);

            // Colorized is a bool property, kept separate from the Color object in slot 2 and with
            // its own JSON name.
            var jsonPropertyInfoValues20 = new JsonPropertyInfoValues<bool>()
            {
            IsProperty = true,
            IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions),
            Converter = null,
                Getter = static obj => ((global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions)obj).Colorized,
            Setter = static (obj, value) => ((global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions)obj).Colorized = value,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
                PropertyName = "Colorized",
            JsonPropertyName = null,
			AttributeProviderFactory = static () => typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions).GetProperty("Colorized", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(bool), global::System.Array.Empty<global::System.Type>(), null)
			};

            // Slot 20 holds Colorized.
            jsonPropertyInfoArray[20] = JsonMetadataServices.CreatePropertyInfo(options, jsonPropertyInfoValues20);

            // Tag is a string that is not flagged non-nullable, unlike ChannelId. A null Tag is
            // written and read as JSON null even when nullable-annotation checks are on. This
            // holds for the later Ticker, SubText and ShortcutId entries as well.
            var jsonPropertyInfoValues21 = new JsonPropertyInfoValues<string>()
            {
            IsProperty = true,
            IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions),
            Converter = null,
                Getter = static obj => ((global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions)obj).Tag,
            Setter = static (obj, value) => ((global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions)obj).Tag = value,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
                PropertyName = "Tag",
            JsonPropertyName = null,
			AttributeProviderFactory = static () => typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions).GetProperty("Tag", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null)
			};

            // Slot 21 holds Tag.
            jsonPropertyInfoArray[21] = JsonMetadataServices.CreatePropertyInfo(options, jsonPropertyInfoValues21);

            // AudioAttributeUsage is an enum, and its converter is resolved from the options like
            // the other enum entries.
            var jsonPropertyInfoValues22 = new JsonPropertyInfoValues<global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidAudioAttributeUsage>()
            {
            IsProperty = true,
            IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions),
            Converter = null,
                Getter = static obj => ((global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions)obj).AudioAttributeUsage,
            Setter = static (obj, value) => ((global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions)obj).AudioAttributeUsage = value,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
                PropertyName = "AudioAttributeUsage",
            JsonPropertyName = null,
			AttributeProviderFactory = static () => typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions).GetProperty("AudioAttributeUsage", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidAudioAttributeUsage), global::System.Array.Empty<global::System.Type>(), null)
			};

            // Slot 22 holds AudioAttributeUsage.
            jsonPropertyInfoArray[22] = JsonMetadataServices.CreatePropertyInfo(options, jsonPropertyInfoValues22);

            // LedOnMs is int? and is paired with LedOffMs in the next entry. Each accepts a number
            // or null on its own, and nothing here checks that the two are set together.
            var jsonPropertyInfoValues23 = new JsonPropertyInfoValues<int?>()
            {
            IsProperty = true,
            IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions),
            Converter = null,
                Getter = static obj => ((global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions)obj).LedOnMs,
            Setter = static (obj, value) => ((global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions)obj).LedOnMs = value,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
                PropertyName = "LedOnMs",
            JsonPropertyName = null,
			AttributeProviderFactory = static () => typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions).GetProperty("LedOnMs", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(int?), global::System.Array.Empty<global::System.Type>(), null)
			};

            // Slot 23 holds LedOnMs.
            jsonPropertyInfoArray[23] = JsonMetadataServices.CreatePropertyInfo(options, jsonPropertyInfoValues23);

            // LedOffMs has the same int? handling as LedOnMs and LedColor.
            var jsonPropertyInfoValues24 = new JsonPropertyInfoValues<int?>()
            {
            IsProperty = true,
            IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions),
            Converter = null,
                Getter = static obj => ((global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions)obj).LedOffMs,
            Setter = static (obj, value) => ((global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions)obj).LedOffMs = value,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
                PropertyName = "LedOffMs",
            JsonPropertyName = null,
			AttributeProviderFactory = static () => typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions).GetProperty("LedOffMs", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(int?), global::System.Array.Empty<global::System.Type>(), null)
			};

            // Slot 24 holds LedOffMs.
            jsonPropertyInfoArray[24] = JsonMetadataServices.CreatePropertyInfo(options, jsonPropertyInfoValues24);

            // Ticker is a nullable-by-default string, like Tag.
            var jsonPropertyInfoValues25 = new JsonPropertyInfoValues<string>()
            {
            IsProperty = true,
            IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions),
            Converter = null,
                Getter = static obj => ((global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions)obj).Ticker,
            Setter = static (obj, value) => ((global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions)obj).Ticker = value,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
                PropertyName = "Ticker",
            JsonPropertyName = null,
			AttributeProviderFactory = static () => typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions).GetProperty("Ticker", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null)
			};

            // Slot 25 holds Ticker.
            jsonPropertyInfoArray[25] = JsonMetadataServices.CreatePropertyInfo(options, jsonPropertyInfoValues25);

            // OnlyAlertOnce is a bool, read and written as true or false.
            var jsonPropertyInfoValues26 = new JsonPropertyInfoValues<bool>()
            {
            IsProperty = true,
            IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions),
            Converter = null,
                Getter = static obj => ((global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions)obj).OnlyAlertOnce,
            Setter = static (obj, value) => ((global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions)obj).OnlyAlertOnce = value,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
                PropertyName = "OnlyAlertOnce",
            JsonPropertyName = null,
			AttributeProviderFactory = static () => typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions).GetProperty("OnlyAlertOnce", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(bool), global::System.Array.Empty<global::System.Type>(), null)
			};

            // Slot 26 holds OnlyAlertOnce.
            jsonPropertyInfoArray[26] = JsonMetadataServices.CreatePropertyInfo(options, jsonPropertyInfoValues26);

            // SubText is a string left with default nullability, so null round-trips as JSON null.
            var jsonPropertyInfoValues27 = new JsonPropertyInfoValues<string>()
            {
            IsProperty = true,
            IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions),
            Converter = null,
                Getter = static obj => ((global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions)obj).SubText,
            Setter = static (obj, value) => ((global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions)obj).SubText = value,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
                PropertyName = "SubText",
            JsonPropertyName = null,
			AttributeProviderFactory = static () => typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions).GetProperty("SubText", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null)
			};

            // Slot 27 holds SubText.
            jsonPropertyInfoArray[27] = JsonMetadataServices.CreatePropertyInfo(options, jsonPropertyInfoValues27);

            // ShortcutId is the last property described. It is a string with default nullability,
            // and its reflection lookup matches on typeof(string).
            var jsonPropertyInfoValues28 = new JsonPropertyInfoValues<string>()
            {
            IsProperty = true,
            IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions),
            Converter = null,
                Getter = static obj => ((global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions)obj).ShortcutId,
            Setter = static (obj, value) => ((global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions)obj).ShortcutId = value,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
                PropertyName = "ShortcutId",
            JsonPropertyName = null,
			AttributeProviderFactory = static () => typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions).GetProperty("ShortcutId", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null)
			};

            // Slot 28 is the final index allowed by the 29-element array, so a further property
            // would need both a larger array and a new slot here.
            jsonPropertyInfoArray[28] = JsonMetadataServices.CreatePropertyInfo(options, jsonPropertyInfoValues28);

			// Every slot from 0 to 28 has been assigned by this point, so the returned array holds
			// no null entries. Its order is the order in which the properties are emitted.
			return jsonPropertyInfoArray;
		}
	}
}
