/*
 * Supplies precomputed System.Text.Json metadata for AppleOptions properties, the ApplePriority
 * and NotificationCategoryType enums, and NotificationImage objects, so values are read and
 * written through typed getter and setter delegates rather than by inspecting members at run time.
 * Each Create_ method first asks TryGetTypeInfoForRuntimeCustomConverter whether the options
 * already carry a converter for the type. Only when none exists does it build enum value info or
 * object info. Every result then has OriginatingResolver set to this context. AppleOptionsPropInit
 * fills a fixed twelve-slot descriptor array, while NotificationImage gets its property list
 * lazily through NotificationImagePropInit.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using Plugin.LocalNotification.Core.Models;
using Plugin.LocalNotification.Core.Models.AppleOption;

namespace Plugin.LocalNotification.Json;

internal sealed partial class NotificationJsonContext : JsonSerializerContext
{
	/// <summary>
	/// Every Getter and Setter below casts its object argument to AppleOptions, so these
	/// descriptors only work against AppleOptions instances; any other type raises
	/// InvalidCastException.
	/// </summary>
	private static JsonPropertyInfo[] AppleOptionsPropInit(JsonSerializerOptions options)
	{
		// The size must equal the number of descriptors stored below, indexes 0 through 11; adding
		// a property without growing the array throws IndexOutOfRangeException, and growing it
		// without filling the slot leaves a null entry.
		JsonPropertyInfo[] properties = new JsonPropertyInfo[12];

		// Converter null means the bool converter is taken from the options. JsonPropertyName null
		// means the JSON name comes from PropertyName after any naming policy on the options.
		// AttributeProviderFactory finds the property by name and exact type with no index
		// parameters, so renaming or retyping the property requires updating that string and type.
		var info0 = new JsonPropertyInfoValues<bool>
		{
			IsProperty = true,
			IsPublic = true,
			IsVirtual = false,
			DeclaringType = typeof(AppleOptions),
			Converter = null,
			Getter = static obj => ((AppleOptions)obj).HideForegroundAlert,
			Setter = static (obj, value) => ((AppleOptions)obj).HideForegroundAlert = value,
			IgnoreCondition = null,
			HasJsonInclude = false,
			IsExtensionData = false,
			NumberHandling = null,
			PropertyName = "HideForegroundAlert",
			JsonPropertyName = null,
			AttributeProviderFactory = static () => typeof(AppleOptions).GetProperty("HideForegroundAlert", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(bool), global::System.Array.Empty<global::System.Type>(), null),
		};
		// CreatePropertyInfo binds the descriptor to these options; the array order is the order
		// in which properties are written.
		properties[0] = JsonMetadataServices.CreatePropertyInfo<bool>(options, info0);

		var info1 = new JsonPropertyInfoValues<bool>
		{
			IsProperty = true,
			IsPublic = true,
			IsVirtual = false,
			DeclaringType = typeof(AppleOptions),
			Converter = null,
			Getter = static obj => ((AppleOptions)obj).PlayForegroundSound,
			Setter = static (obj, value) => ((AppleOptions)obj).PlayForegroundSound = value,
			IgnoreCondition = null,
			HasJsonInclude = false,
			IsExtensionData = false,
			NumberHandling = null,
			PropertyName = "PlayForegroundSound",
			JsonPropertyName = null,
			AttributeProviderFactory = static () => typeof(AppleOptions).GetProperty("PlayForegroundSound", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(bool), global::System.Array.Empty<global::System.Type>(), null),
		};
		properties[1] = JsonMetadataServices.CreatePropertyInfo<bool>(options, info1);

		var info2 = new JsonPropertyInfoValues<bool>
		{
			IsProperty = true,
			IsPublic = true,
			IsVirtual = false,
			DeclaringType = typeof(AppleOptions),
			Converter = null,
			Getter = static obj => ((AppleOptions)obj).PresentAsBanner,
			Setter = static (obj, value) => ((AppleOptions)obj).PresentAsBanner = value,
			IgnoreCondition = null,
			HasJsonInclude = false,
			IsExtensionData = false,
			NumberHandling = null,
			PropertyName = "PresentAsBanner",
			JsonPropertyName = null,
			AttributeProviderFactory = static () => typeof(AppleOptions).GetProperty("PresentAsBanner", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(bool), global::System.Array.Empty<global::System.Type>(), null),
		};
		properties[2] = JsonMetadataServices.CreatePropertyInfo<bool>(options, info2);

		var info3 = new JsonPropertyInfoValues<bool>
		{
			IsProperty = true,
			IsPublic = true,
			IsVirtual = false,
			DeclaringType = typeof(AppleOptions),
			Converter = null,
			Getter = static obj => ((AppleOptions)obj).ShowInNotificationCenter,
			Setter = static (obj, value) => ((AppleOptions)obj).ShowInNotificationCenter = value,
			IgnoreCondition = null,
			HasJsonInclude = false,
			IsExtensionData = false,
			NumberHandling = null,
			PropertyName = "ShowInNotificationCenter",
			JsonPropertyName = null,
			AttributeProviderFactory = static () => typeof(AppleOptions).GetProperty("ShowInNotificationCenter", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(bool), global::System.Array.Empty<global::System.Type>(), null),
		};
		properties[3] = JsonMetadataServices.CreatePropertyInfo<bool>(options, info3);

		var info4 = new JsonPropertyInfoValues<bool>
		{
			IsProperty = true,
			IsPublic = true,
			IsVirtual = false,
			DeclaringType = typeof(AppleOptions),
			Converter = null,
			Getter = static obj => ((AppleOptions)obj).ApplyBadgeValue,
			Setter = static (obj, value) => ((AppleOptions)obj).ApplyBadgeValue = value,
			IgnoreCondition = null,
			HasJsonInclude = false,
			IsExtensionData = false,
			NumberHandling = null,
			PropertyName = "ApplyBadgeValue",
			JsonPropertyName = null,
			AttributeProviderFactory = static () => typeof(AppleOptions).GetProperty("ApplyBadgeValue", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(bool), global::System.Array.Empty<global::System.Type>(), null),
		};
		properties[4] = JsonMetadataServices.CreatePropertyInfo<bool>(options, info4);

		// No converter is given here, so the enum converter is resolved from the options for
		// ApplePriority rather than fixed in this descriptor.
		var info5 = new JsonPropertyInfoValues<ApplePriority>
		{
			IsProperty = true,
			IsPublic = true,
			IsVirtual = false,
			DeclaringType = typeof(AppleOptions),
			Converter = null,
			Getter = static obj => ((AppleOptions)obj).Priority,
			Setter = static (obj, value) => ((AppleOptions)obj).Priority = value,
			IgnoreCondition = null,
			HasJsonInclude = false,
			IsExtensionData = false,
			NumberHandling = null,
			PropertyName = "Priority",
			JsonPropertyName = null,
			AttributeProviderFactory = static () => typeof(AppleOptions).GetProperty("Priority", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(ApplePriority), global::System.Array.Empty<global::System.Type>(), null),
		};
		properties[5] = JsonMetadataServices.CreatePropertyInfo<ApplePriority>(options, info5);

		// Overriding number handling for this property lets a quoted value such as "0.5" be read.
		// It also lets named literals "NaN", "Infinity" and "-Infinity" be read and written, where
		// a plain double would reject them.
		var info6 = new JsonPropertyInfoValues<double>
		{
			IsProperty = true,
			IsPublic = true,
			IsVirtual = false,
			DeclaringType = typeof(AppleOptions),
			Converter = null,
			Getter = static obj => ((AppleOptions)obj).RelevanceScore,
			Setter = static (obj, value) => ((AppleOptions)obj).RelevanceScore = value,
			IgnoreCondition = null,
			HasJsonInclude = false,
			IsExtensionData = false,
			NumberHandling = JsonNumberHandling.AllowReadingFromString | JsonNumberHandling.AllowNamedFloatingPointLiterals,
			PropertyName = "RelevanceScore",
			JsonPropertyName = null,
			AttributeProviderFactory = static () => typeof(AppleOptions).GetProperty("RelevanceScore", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(double), global::System.Array.Empty<global::System.Type>(), null),
		};
		properties[6] = JsonMetadataServices.CreatePropertyInfo<double>(options, info6);

		var info7 = new JsonPropertyInfoValues<string>
		{
			IsProperty = true,
			IsPublic = true,
			IsVirtual = false,
			DeclaringType = typeof(AppleOptions),
			Converter = null,
			Getter = static obj => ((AppleOptions)obj).SummaryArgument,
			Setter = static (obj, value) => ((AppleOptions)obj).SummaryArgument = value,
			IgnoreCondition = null,
			HasJsonInclude = false,
			IsExtensionData = false,
			NumberHandling = null,
			PropertyName = "SummaryArgument",
			JsonPropertyName = null,
			AttributeProviderFactory = static () => typeof(AppleOptions).GetProperty("SummaryArgument", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
		};
		// A string property is the only one here that needs nullability flags, because it is a
		// reference type.
		properties[7] = JsonMetadataServices.CreatePropertyInfo<string>(options, info7);
		// Marking getter and setter non-nullable means that, when the options respect nullable
		// annotations, writing a null SummaryArgument or reading a JSON null into it throws
		// instead of passing null through.
		properties[7].IsGetNullable = false;
		properties[7].IsSetNullable = false;

		// With NumberHandling null this int follows the options' number handling, so a quoted "3"
		// is accepted only if the options allow reading numbers from strings.
		var info8 = new JsonPropertyInfoValues<int>
		{
			IsProperty = true,
			IsPublic = true,
			IsVirtual = false,
			DeclaringType = typeof(AppleOptions),
			Converter = null,
			Getter = static obj => ((AppleOptions)obj).SummaryArgumentCount,
			Setter = static (obj, value) => ((AppleOptions)obj).SummaryArgumentCount = value,
			IgnoreCondition = null,
			HasJsonInclude = false,
			IsExtensionData = false,
			NumberHandling = null,
			PropertyName = "SummaryArgumentCount",
			JsonPropertyName = null,
			AttributeProviderFactory = static () => typeof(AppleOptions).GetProperty("SummaryArgumentCount", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(int), global::System.Array.Empty<global::System.Type>(), null),
		};
		properties[8] = JsonMetadataServices.CreatePropertyInfo<int>(options, info8);

		// The nullable float is written as JSON null when unset. It shares RelevanceScore's
		// relaxed reading, so "0.8" or "NaN" are accepted.
		var info9 = new JsonPropertyInfoValues<float?>
		{
			IsProperty = true,
			IsPublic = true,
			IsVirtual = false,
			DeclaringType = typeof(AppleOptions),
			Converter = null,
			Getter = static obj => ((AppleOptions)obj).CriticalSoundVolume,
			Setter = static (obj, value) => ((AppleOptions)obj).CriticalSoundVolume = value,
			IgnoreCondition = null,
			HasJsonInclude = false,
			IsExtensionData = false,
			NumberHandling = JsonNumberHandling.AllowReadingFromString | JsonNumberHandling.AllowNamedFloatingPointLiterals,
			PropertyName = "CriticalSoundVolume",
			JsonPropertyName = null,
			AttributeProviderFactory = static () => typeof(AppleOptions).GetProperty("CriticalSoundVolume", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(float?), global::System.Array.Empty<global::System.Type>(), null),
		};
		properties[9] = JsonMetadataServices.CreatePropertyInfo<float?>(options, info9);

		// A JSON null reads back as an unset value here, separate from false, because the property
		// type is bool?.
		var info10 = new JsonPropertyInfoValues<bool?>
		{
			IsProperty = true,
			IsPublic = true,
			IsVirtual = false,
			DeclaringType = typeof(AppleOptions),
			Converter = null,
			Getter = static obj => ((AppleOptions)obj).HideThumbnail,
			Setter = static (obj, value) => ((AppleOptions)obj).HideThumbnail = value,
			IgnoreCondition = null,
			HasJsonInclude = false,
			IsExtensionData = false,
			NumberHandling = null,
			PropertyName = "HideThumbnail",
			JsonPropertyName = null,
			AttributeProviderFactory = static () => typeof(AppleOptions).GetProperty("HideThumbnail", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(bool?), global::System.Array.Empty<global::System.Type>(), null),
		};
		properties[10] = JsonMetadataServices.CreatePropertyInfo<bool?>(options, info10);

		// The nested clipping rectangle is handled through whatever type info the options resolve
		// for AppleAttachmentThumbnailClippingRect; null converter means none is pinned here.
		var info11 = new JsonPropertyInfoValues<AppleAttachmentThumbnailClippingRect>
		{
			IsProperty = true,
			IsPublic = true,
			IsVirtual = false,
			DeclaringType = typeof(AppleOptions),
			Converter = null,
			Getter = static obj => ((AppleOptions)obj).ThumbnailClippingRect,
			Setter = static (obj, value) => ((AppleOptions)obj).ThumbnailClippingRect = value,
			IgnoreCondition = null,
			HasJsonInclude = false,
			IsExtensionData = false,
			NumberHandling = null,
			PropertyName = "ThumbnailClippingRect",
			JsonPropertyName = null,
			AttributeProviderFactory = static () => typeof(AppleOptions).GetProperty("ThumbnailClippingRect", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(AppleAttachmentThumbnailClippingRect), global::System.Array.Empty<global::System.Type>(), null),
		};
		properties[11] = JsonMetadataServices.CreatePropertyInfo<AppleAttachmentThumbnailClippingRect>(options, info11);

		return properties;
	}


	/// <summary>
	/// A converter registered on the options wins; otherwise the built-in enum converter is used,
	/// which reads and writes the enum's underlying integer unless the options change that.
	/// </summary>
	private JsonTypeInfo<ApplePriority> Create_ApplePriority(JsonSerializerOptions options)
	{
		if (!TryGetTypeInfoForRuntimeCustomConverter<ApplePriority>(options, out JsonTypeInfo<ApplePriority>? jsonTypeInfo))
		{
			// CreateValueInfo produces metadata for a value with no properties, so the enum is
			// handled entirely by the converter.
			jsonTypeInfo = JsonMetadataServices.CreateValueInfo<ApplePriority>(options, JsonMetadataServices.GetEnumConverter<ApplePriority>(options));
		}

		// OriginatingResolver records that this context produced the type info; the options use it
		// to tell metadata built by this resolver from metadata built by others.
		jsonTypeInfo.OriginatingResolver = this;
		return jsonTypeInfo;
	}

	/// <summary>
	/// The first access stores the result of Options.GetTypeInfo in _NotificationCategoryType, and
	/// later accesses return the cached instance. The lookup goes through the options' resolvers,
	/// and the cast assumes the info returned for this type is the generic form for it.
	/// </summary>
	public JsonTypeInfo<NotificationCategoryType> NotificationCategoryType => _NotificationCategoryType ??=
		(JsonTypeInfo<NotificationCategoryType>)Options.GetTypeInfo(typeof(NotificationCategoryType));

	/// <summary>
	/// Mirrors Create_ApplePriority: a custom converter on the options takes precedence, otherwise
	/// the enum is handled by the default enum converter.
	/// </summary>
	private JsonTypeInfo<NotificationCategoryType> Create_NotificationCategoryType(JsonSerializerOptions options)
	{
		if (!TryGetTypeInfoForRuntimeCustomConverter<NotificationCategoryType>(options, out JsonTypeInfo<NotificationCategoryType>? jsonTypeInfo))
		{
			jsonTypeInfo = JsonMetadataServices.CreateValueInfo<NotificationCategoryType>(options, JsonMetadataServices.GetEnumConverter<NotificationCategoryType>(options));
		}

		jsonTypeInfo.OriginatingResolver = this;
		return jsonTypeInfo;
	}

	/// <summary>
	/// Builds object metadata for NotificationImage unless the options supply a custom converter,
	/// in which case that converter's type info is kept as returned.
	/// </summary>
	private JsonTypeInfo<NotificationImage> Create_NotificationImage(JsonSerializerOptions options)
	{
		if (!TryGetTypeInfoForRuntimeCustomConverter<NotificationImage>(options, out JsonTypeInfo<NotificationImage>? jsonTypeInfo))
		{
			// ObjectCreator uses the parameterless constructor, so deserialization creates an
			// empty NotificationImage and then sets properties one by one.
			// PropertyMetadataInitializer is not static because it closes over the options
			// argument, and it runs only when the property list is first needed. SerializeHandler
			// gives a direct write path used alongside the property metadata.
			var objectInfo = new JsonObjectInfoValues<NotificationImage>
			{
				ObjectCreator = static () => new NotificationImage(),
				ObjectWithParameterizedConstructorCreator = null,
				PropertyMetadataInitializer = _ => NotificationImagePropInit(options),
				ConstructorParameterMetadataInitializer = null,
				ConstructorAttributeProviderFactory = static () => typeof(NotificationImage).GetConstructor(global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Public, null, global::System.Array.Empty<global::System.Type>(), null),
				SerializeHandler = NotificationImageSerializeHandler,
			};

			// No constructor parameter metadata is supplied, matching the null parameterized
			// creator above; a constructor with parameters would need both filled in.
			jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<NotificationImage>(options, objectInfo);
			// Null number handling at type level leaves NotificationImage's numbers to the
			// options' setting.
			jsonTypeInfo.NumberHandling = null;
		}

		// Set on both branches so type info from a custom converter is tagged with this context as
		// well.
		jsonTypeInfo.OriginatingResolver = this;
		return jsonTypeInfo;
	}
}
