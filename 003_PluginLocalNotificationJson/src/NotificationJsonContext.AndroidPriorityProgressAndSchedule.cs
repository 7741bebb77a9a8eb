/*
 * Converts Android notification option objects to JSON and supplies the serializer metadata for
 * several Android option types inside one JsonSerializerContext. AndroidOptionsSerializeHandler
 * writes a whole options object directly. It passes nested objects to per-type handlers and sends
 * enums and nullable values through JsonSerializer.Serialize, using the type-info properties of
 * this context. Each of those properties caches what Options.GetTypeInfo returns, and that lookup
 * reaches the matching Create_ method. Each Create_ method either uses a converter registered on
 * the options or builds enum or object metadata, with the PropInit methods listing each object's
 * properties.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Plugin.LocalNotification.Core.Models;

namespace Plugin.LocalNotification.Json;

[JsonSerializable(typeof(NotificationRequest))]
[JsonSerializable(typeof(List<NotificationRequest>))]
[JsonSerializable(typeof(NotificationImage))]
[JsonSerializable(typeof(NotificationRequestGeofence))]
[JsonSerializable(typeof(NotificationRequestGeofence.Position))]
[JsonSourceGenerationOptions(
	PropertyNamingPolicy = JsonKnownNamingPolicy.CamelCase,
	WriteIndented = false,
	DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
	NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals
	)]
internal sealed partial class NotificationJsonContext : global::System.Text.Json.Serialization.JsonSerializerContext
{
    /// <summary>
    /// Writes an AndroidOptions value as one JSON object by calling the writer directly, without
    /// walking property metadata. Booleans and the four enum-typed members are always written.
    /// Strings, nested objects, the array and nullable values are written only when present, which
    /// matches the WhenWritingNull default set on the class. Keys appear in the order of the calls
    /// below, so reordering them changes the output text.
    /// </summary>
    private void AndroidOptionsSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions value)
    {
        // A null options object becomes the JSON literal null and nothing else is written, so the
        // caller must already be at a value position, after a property name or at the root.
        if (value == null)
        {
            writer.WriteNullValue();
            return;
        }

        writer.WriteStartObject();
        // Plain booleans have no null state, so they are written even when false and the key is
        // always present.
        writer.WriteBoolean(PropName_autoCancel, value.AutoCancel);
        // A null string is left out entirely rather than written as null, so a reader sees the key
        // as absent.
        if (value.ChannelId is not null)
        {
            writer.WriteString(PropName_channelId, value.ChannelId);
        }
        if (value.Color is not null)
        {
            // The name goes out first and the color handler then writes the value; that handler
            // must write exactly one JSON value, or the surrounding object becomes malformed.
            writer.WritePropertyName(PropName_color);
            AndroidColorSerializeHandler(writer, value.Color);
        }
        if (value.IconLargeName is not null)
        {
            writer.WritePropertyName(PropName_iconLargeName);
            // The large and small icon members share one handler, so any change to how icons are
            // written affects both keys.
            AndroidIconSerializeHandler(writer, value.IconLargeName);
        }
        if (value.IconSmallName is not null)
        {
            writer.WritePropertyName(PropName_iconSmallName);
            AndroidIconSerializeHandler(writer, value.IconSmallName);
        }
        // IsGroupSummary is a plain boolean, so it is written on every call, including false.
        writer.WriteBoolean(PropName_isGroupSummary, value.IsGroupSummary);
        if (value.LaunchApp is not null)
        {
            writer.WritePropertyName(PropName_launchApp);
            // The launch object is written by its own handler only when set; LaunchAppWhenTapped
            // below is a separate boolean and is written either way.
            AndroidLaunchSerializeHandler(writer, value.LaunchApp);
        }
        writer.WriteBoolean(PropName_launchAppWhenTapped, value.LaunchAppWhenTapped);
        // LedColor is a nullable int; only a set value is written, through the NullableInt32
        // metadata, so an unset color leaves no key rather than a null.
        if (value.LedColor.HasValue)
        {
            writer.WritePropertyName(PropName_ledColor);
            global::System.Text.Json.JsonSerializer.Serialize(writer, value.LedColor, NullableInt32);
        }
        writer.WriteBoolean(PropName_ongoing, value.Ongoing);
        writer.WritePropertyName(PropName_pendingIntentFlags);
        // Enum members are always written, whatever their value. The JsonTypeInfo passed here
        // decides their form. That form comes from Create_AndroidPendingIntentFlags: the library's
        // enum converter, which writes the underlying number, unless a converter registered on the
        // options supplies the metadata instead.
        global::System.Text.Json.JsonSerializer.Serialize(writer, value.PendingIntentFlags, AndroidPendingIntentFlags);
        writer.WritePropertyName(PropName_priority);
        // Priority follows the same path as the intent flags, through the AndroidPriority metadata
        // property.
        global::System.Text.Json.JsonSerializer.Serialize(writer, value.Priority, AndroidPriority);
        if (value.ProgressBar is not null)
        {
            writer.WritePropertyName(PropName_progressBar);
            // The progress bar handler writes all three of its members, so a present progress bar
            // always yields a complete nested object.
            AndroidProgressBarSerializeHandler(writer, value.ProgressBar);
        }
        if (value.TimeoutAfter.HasValue)
        {
            writer.WritePropertyName(PropName_timeoutAfter);
            // TimeoutAfter is written only when it has a value, through the nullable TimeSpan
            // metadata; System.Text.Json writes a TimeSpan as a constant-format string, so five
            // minutes becomes "00:05:00".
            global::System.Text.Json.JsonSerializer.Serialize(writer, value.TimeoutAfter, NullableTimeSpan);
        }
        if (value.VibrationPattern is not null)
        {
            writer.WritePropertyName(PropName_vibrationPattern);
            // Only a null pattern is skipped; an empty array still produces an empty JSON array,
            // and elements keep their order as numbers.
            Int64ArraySerializeHandler(writer, value.VibrationPattern);
        }
        writer.WritePropertyName(PropName_visibilityType);
        global::System.Text.Json.JsonSerializer.Serialize(writer, value.VisibilityType, AndroidVisibilityType);
        if (value.When.HasValue)
        {
            writer.WritePropertyName(PropName_when);
            // When is written through the nullable DateTimeOffset metadata, which System.Text.Json
            // renders as an ISO 8601 string that includes the offset.
            global::System.Text.Json.JsonSerializer.Serialize(writer, value.When, NullableDateTimeOffset);
        }
        if (value.Style is not null)
        {
            writer.WritePropertyName(PropName_style);
            // Style is typed as a base class, and its handler receives the value as that type, so
            // AndroidStyleBaseSerializeHandler decides which derived members reach the output.
            AndroidStyleBaseSerializeHandler(writer, value.Style);
        }
        // The chronometer flags and Colorized are plain booleans and are always written as a
        // group, even when all are false.
        writer.WriteBoolean(PropName_usesChronometer, value.UsesChronometer);
        writer.WriteBoolean(PropName_chronometerCountDown, value.ChronometerCountDown);
        writer.WriteBoolean(PropName_colorized, value.Colorized);
        if (value.Tag is not null)
        {
            writer.WriteString(PropName_tag, value.Tag);
        }
        writer.WritePropertyName(PropName_audioAttributeUsage);
        // Audio attribute usage is an enum, so it is always emitted, even at its default value.
        global::System.Text.Json.JsonSerializer.Serialize(writer, value.AudioAttributeUsage, AndroidAudioAttributeUsage);
        // LedOnMs and LedOffMs are checked separately, so either one can appear without the other.
        if (value.LedOnMs.HasValue)
        {
            writer.WritePropertyName(PropName_ledOnMs);
            global::System.Text.Json.JsonSerializer.Serialize(writer, value.LedOnMs, NullableInt32);
        }
        if (value.LedOffMs.HasValue)
        {
            writer.WritePropertyName(PropName_ledOffMs);
            global::System.Text.Json.JsonSerializer.Serialize(writer, value.LedOffMs, NullableInt32);
        }
        if (value.Ticker is not null)
        {
            writer.WriteString(PropName_ticker, value.Ticker);
        }
        // OnlyAlertOnce is always written, like the other plain booleans.
        writer.WriteBoolean(PropName_onlyAlertOnce, value.OnlyAlertOnce);
        if (value.SubText is not null)
        {
            writer.WriteString(PropName_subText, value.SubText);
        }
        if (value.ShortcutId is not null)
        {
            writer.WriteString(PropName_shortcutId, value.ShortcutId);
        }
        // The null path returns before WriteStartObject, so the start and end calls in this method
        // always come as a pair.
        writer.WriteEndObject();
    }

    /// <summary>
    /// The <see cref="global::System.Text.Json.Serialization.Metadata.JsonTypeInfo{T}"/> for <see cref="global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidPendingIntentFlags"/>.
    /// </summary>
    public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidPendingIntentFlags> AndroidPendingIntentFlags
    {
        // Reads the cached metadata from the property's backing field. On first access it asks
        // Options.GetTypeInfo for this enum type and casts the result, which holds because exactly
        // this type was requested. If two threads read it for the first time together, each may
        // run the lookup, and the last assignment is the one kept.
        get => field ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidPendingIntentFlags>)Options.GetTypeInfo(typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidPendingIntentFlags));
    }

    /// <summary>
    /// Builds the metadata for the intent-flags enum. TryGetTypeInfoForRuntimeCustomConverter
    /// checks the options for a converter that handles this type and, if one is found, uses its
    /// metadata as is. Otherwise a value info is built around the library's enum converter.
    /// </summary>
    private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidPendingIntentFlags> Create_AndroidPendingIntentFlags(global::System.Text.Json.JsonSerializerOptions options)
    {
        if (!TryGetTypeInfoForRuntimeCustomConverter<global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidPendingIntentFlags>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidPendingIntentFlags> jsonTypeInfo))
        {
            jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidPendingIntentFlags>(options, global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.GetEnumConverter<global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidPendingIntentFlags>(options));
        }

        // Set on both branches, including a converter-supplied info, so the metadata records this
        // context as the resolver it came from.
        jsonTypeInfo.OriginatingResolver = this;
        return jsonTypeInfo;
    }

    /// <summary>
    /// The <see cref="global::System.Text.Json.Serialization.Metadata.JsonTypeInfo{T}"/> for <see cref="global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidPriority"/>.
    /// </summary>
    public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidPriority> AndroidPriority
    {
        // Uses the same lazy cache as the intent-flags property. The options handler above reads
        // it for every non-null options object, so only the first write pays for the lookup.
        get => field ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidPriority>)Options.GetTypeInfo(typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidPriority));
    }

    /// <summary>
    /// Follows the same converter-first, enum-converter-fallback pattern as
    /// Create_AndroidPendingIntentFlags, for the priority enum.
    /// </summary>
    private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidPriority> Create_AndroidPriority(global::System.Text.Json.JsonSerializerOptions options)
    {
        if (!TryGetTypeInfoForRuntimeCustomConverter<global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidPriority>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidPriority> jsonTypeInfo))
        {
            jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidPriority>(options, global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.GetEnumConverter<global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidPriority>(options));
        }

        jsonTypeInfo.OriginatingResolver = this;
        return jsonTypeInfo;
    }

    /// <summary>
    /// Builds object metadata for the progress bar. A custom runtime converter still takes
    /// precedence; otherwise the info is assembled from the values below.
    /// </summary>
    private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidProgressBar> Create_AndroidProgressBar(global::System.Text.Json.JsonSerializerOptions options)
    {
        if (!TryGetTypeInfoForRuntimeCustomConverter<global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidProgressBar>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidProgressBar> jsonTypeInfo))
        {
            // The creator uses the parameterless constructor, which deserialization needs to make
            // an instance before setting properties. The property list is built only when the
            // initializer is called, and the serialize handler lets serialization write the object
            // directly without it.
            global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidProgressBar> objectInfo = new()
            {
                ObjectCreator = static () => new global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidProgressBar(),
                ObjectWithParameterizedConstructorCreator = null,
                PropertyMetadataInitializer = _ => AndroidProgressBarPropInit(options),
                ConstructorParameterMetadataInitializer = null,
                ConstructorAttributeProviderFactory = static () => typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidProgressBar).GetConstructor(global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, binder: null, global::System.Array.Empty<global::System.Type>(), modifiers: null),
                SerializeHandler = AndroidProgressBarSerializeHandler,
            };

            // Combines the creator, the lazy property list and the direct handler into one typed
            // info for these options.
            jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidProgressBar>(options, objectInfo);
            // Null here leaves number handling to the options, whose
            // AllowNamedFloatingPointLiterals affects only floating-point members; this type's
            // members are one bool and two ints.
            jsonTypeInfo.NumberHandling = null;
        }

        jsonTypeInfo.OriginatingResolver = this;
        return jsonTypeInfo;
    }

    /// <summary>
    /// Lists the progress bar's three properties in array order, which is the order metadata-based
    /// serialization uses. Each entry gives the C# property name with JsonPropertyName null, so the
    /// camel-case policy forms the key, for example "Max" becomes "max". Converter is null in each
    /// entry, so the converter for the member's type comes from the options.
    /// </summary>
    private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] AndroidProgressBarPropInit(global::System.Text.Json.JsonSerializerOptions options)
    {
        global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[3];

        global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<bool> info0 = new()
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidProgressBar),
            Converter = null,
            Getter = static obj =>
            {
                // Getters and setters receive the instance as object and cast it back; anything
                // that is not an AndroidProgressBar makes the cast throw InvalidCastException.
                var typedObj = (global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidProgressBar)obj;
                return typedObj.IsIndeterminate;
            },
            Setter = static (obj, value) =>
            {
                var typedObj = (global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidProgressBar)obj;
                typedObj.IsIndeterminate = value;
            },
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "IsIndeterminate",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidProgressBar).GetProperty("IsIndeterminate", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, binder: null, returnType: typeof(bool), types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
        };

        // Each entry is turned into a property info against the same options, so naming policy and
        // converter lookup are applied consistently.
        properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<bool>(options, info0);

        global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<int> info1 = new()
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidProgressBar),
            Converter = null,
            Getter = static obj =>
            {
                var typedObj = (global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidProgressBar)obj;
                return typedObj.Max;
            },
            Setter = static (obj, value) =>
            {
                var typedObj = (global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidProgressBar)obj;
                typedObj.Max = value;
            },
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "Max",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidProgressBar).GetProperty("Max", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, binder: null, returnType: typeof(int), types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
        };

        // Max is an int with no number handling of its own, so it is written and read as a plain
        // JSON number.
        properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<int>(options, info1);

        global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<int> info2 = new()
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidProgressBar),
            Converter = null,
            Getter = static obj =>
            {
                var typedObj = (global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidProgressBar)obj;
                return typedObj.Progress;
            },
            Setter = static (obj, value) =>
            {
                var typedObj = (global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidProgressBar)obj;
                typedObj.Progress = value;
            },
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "Progress",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidProgressBar).GetProperty("Progress", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, binder: null, returnType: typeof(int), types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
        };

        // The third slot completes the array sized for three; adding a member to this list also
        // means enlarging that size.
        properties[2] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<int>(options, info2);

        // The array is built anew on each call, and the library calls it through the lazy
        // initializer set in Create_AndroidProgressBar.
        return properties;
    }

    /// <summary>
    /// Writes the progress bar directly, with all three members every time, since none of them can
    /// be null. For example, Max 100 and Progress 40 with IsIndeterminate false give an object
    /// holding false, 100 and 40 in that order. No range check is made, so a Progress above Max or
    /// below zero is written as given.
    /// </summary>
    private void AndroidProgressBarSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidProgressBar value)
    {
        if (value == null)
        {
            // A null progress bar is written as JSON null; the options handler never reaches this
            // case because it checks for null first.
            writer.WriteNullValue();
            return;
        }

        writer.WriteStartObject();
        writer.WriteBoolean(PropName_isIndeterminate, value.IsIndeterminate);
        writer.WriteNumber(PropName_max, value.Max);
        writer.WriteNumber(PropName_progress, value.Progress);
        writer.WriteEndObject();
    }

    /// <summary>
    /// The <see cref="global::System.Text.Json.Serialization.Metadata.JsonTypeInfo{T}"/> for <see cref="global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidScheduleMode"/>.
    /// </summary>
    public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidScheduleMode> AndroidScheduleMode
    {
        // Uses the same lazy, cached lookup as the other enum properties, here for the schedule
        // mode.
        get => field ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidScheduleMode>)Options.GetTypeInfo(typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidScheduleMode));
    }

    /// <summary>
    /// Builds the schedule-mode enum metadata with the same converter-first pattern, falling back
    /// to the library's enum converter.
    /// </summary>
    private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidScheduleMode> Create_AndroidScheduleMode(global::System.Text.Json.JsonSerializerOptions options)
    {
        if (!TryGetTypeInfoForRuntimeCustomConverter<global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidScheduleMode>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidScheduleMode> jsonTypeInfo))
        {
            jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidScheduleMode>(options, global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.GetEnumConverter<global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidScheduleMode>(options));
        }

        jsonTypeInfo.OriginatingResolver = this;
        return jsonTypeInfo;
    }

    /// <summary>
    /// Builds object metadata for the schedule options with the same parts as the progress bar: a
    /// parameterless creator, a lazy property list and a direct serialize handler.
    /// </summary>
    private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidScheduleOptions> Create_AndroidScheduleOptions(global::System.Text.Json.JsonSerializerOptions options)
    {
        if (!TryGetTypeInfoForRuntimeCustomConverter<global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidScheduleOptions>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidScheduleOptions> jsonTypeInfo))
        {
            global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidScheduleOptions> objectInfo = new()
            {
                ObjectCreator = static () => new global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidScheduleOptions(),
                ObjectWithParameterizedConstructorCreator = null,
                PropertyMetadataInitializer = _ => AndroidScheduleOptionsPropInit(options),
                ConstructorParameterMetadataInitializer = null,
                ConstructorAttributeProviderFactory = static () => typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidScheduleOptions).GetConstructor(global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, binder: null, global::System.Array.Empty<global::System.Type>(), modifiers: null),
                SerializeHandler = AndroidScheduleOptionsSerializeHandler,
            };

            jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidScheduleOptions>(options, objectInfo);
            // Leaves number handling to the options; the members are two enums and a TimeSpan, so
            // the named floating-point literal setting does not affect them.
            jsonTypeInfo.NumberHandling = null;
        }

        jsonTypeInfo.OriginatingResolver = this;
        return jsonTypeInfo;
    }

    /// <summary>
    /// Lists the schedule options' three members: two enums and a TimeSpan. None of them is
    /// nullable, so WhenWritingNull never skips them, and their keys follow the camel-case policy,
    /// for example "AllowedDelay" becomes "allowedDelay".
    /// </summary>
    private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] AndroidScheduleOptionsPropInit(global::System.Text.Json.JsonSerializerOptions options)
    {
        global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[3];

        global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidAlarmType> info0 = new()
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidScheduleOptions),
            Converter = null,
            Getter = static obj =>
            {
                var typedObj = (global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidScheduleOptions)obj;
                return typedObj.AlarmType;
            },
            Setter = static (obj, value) =>
            {
                var typedObj = (global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidScheduleOptions)obj;
                // The setter assigns whatever enum value was read; no check limits it to defined
                // members.
                typedObj.AlarmType = value;
            },
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "AlarmType",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidScheduleOptions).GetProperty("AlarmType", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, binder: null, returnType: typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidAlarmType), types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
        };

        // The alarm type gets no converter here, so its form on the wire depends on how the
        // options resolve that enum.
        properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidAlarmType>(options, info0);

        global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidScheduleMode> info1 = new()
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidScheduleOptions),
            Converter = null,
            Getter = static obj =>
            {
                var typedObj = (global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidScheduleOptions)obj;
                return typedObj.ScheduleMode;
            },
            Setter = static (obj, value) =>
            {
                var typedObj = (global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidScheduleOptions)obj;
                typedObj.ScheduleMode = value;
            },
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "ScheduleMode",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidScheduleOptions).GetProperty("ScheduleMode", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, binder: null, returnType: typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidScheduleMode), types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
        };

        // The schedule mode's converter also comes from the options, which can resolve it through
        // Create_AndroidScheduleMode.
        properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidScheduleMode>(options, info1);

        global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.TimeSpan> info2 = new()
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidScheduleOptions),
            Converter = null,
            Getter = static obj =>
            {
                var typedObj = (global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidScheduleOptions)obj;
                return typedObj.AllowedDelay;
            },
            Setter = static (obj, value) =>
            {
                var typedObj = (global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidScheduleOptions)obj;
                typedObj.AllowedDelay = value;
            },
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "AllowedDelay",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidScheduleOptions).GetProperty("AllowedDelay", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, binder: null, returnType: typeof(global::System.TimeSpan), types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
        };

        // AllowedDelay uses the options' TimeSpan handling, so it appears as a constant-format
        // string such as "00:00:30" for thirty seconds.
        properties[2] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.TimeSpan>(options, info2);

        // The returned order, alarm type, schedule mode and allowed delay, is the order of keys in
        // metadata-based output.
        return properties;
    }
}
