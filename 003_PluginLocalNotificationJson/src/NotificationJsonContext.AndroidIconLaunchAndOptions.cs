/*
 * Builds System.Text.Json serialization metadata for three Android option models: AndroidIcon,
 * AndroidLaunch and AndroidOptions. Each Create_ method first lets a converter registered at
 * runtime in the options take over the type. Otherwise it assembles object metadata from three
 * parts: a parameterless-constructor factory, a deferred property initializer (the PropInit
 * methods), and a direct-write serialize handler. Either way it records this context as the
 * resolver the metadata came from. The serialize handlers write JSON straight to a Utf8JsonWriter
 * using the PropName_ name fields shared across the partial class.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using Plugin.LocalNotification.Core.Models;

namespace Plugin.LocalNotification.Json;

internal sealed partial class NotificationJsonContext : JsonSerializerContext
{
	// AndroidOption.AndroidIcon
	[global::System.Diagnostics.CodeAnalysis.UnconditionalSuppressMessageAttribute("ReflectionAnalysis", "IL3050:RequiresDynamicCode", Justification = "Metadata initializer is guarded by JsonSerializer.IsReflectionEnabledByDefault.")]
	private JsonTypeInfo<global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidIcon> Create_AndroidIcon(JsonSerializerOptions options)
	{
		// Gets assigned on both paths. When TryGetTypeInfoForRuntimeCustomConverter finds a
		// converter for AndroidIcon in the options, it returns true and fills this variable, and
		// the object metadata below is never built.
		JsonTypeInfo<global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidIcon>? jsonTypeInfo;
		if (!TryGetTypeInfoForRuntimeCustomConverter<global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidIcon>(options, out jsonTypeInfo))
		{
			// The library calls PropertyMetadataInitializer only when it needs the property list,
			// and the lambda passes along the captured options.
			// ConstructorAttributeProviderFactory finds the parameterless instance constructor,
			// public or not, by reflection, and only when its attributes are asked for.
			JsonObjectInfoValues<global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidIcon> objectInfo = new JsonObjectInfoValues<global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidIcon>
			{
				ObjectCreator = () => new global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidIcon()
				,
				PropertyMetadataInitializer = _ => AndroidIconPropInit(options)
				,
				ConstructorAttributeProviderFactory = static () => typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidIcon).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, global::System.Array.Empty<global::System.Type>(), null)
				,
				SerializeHandler = AndroidIconSerializeHandler
			};
			jsonTypeInfo = JsonMetadataServices.CreateObjectInfo(options, objectInfo);
			// A null NumberHandling leaves the type without its own number-handling override, so
			// the setting from the options applies.
			jsonTypeInfo.NumberHandling = null;
		}
		// Set after the if so that converter-based metadata and object metadata both point back to
		// this context.
		jsonTypeInfo.OriginatingResolver = this;
		return jsonTypeInfo;
	}

	[global::System.Diagnostics.CodeAnalysis.UnconditionalSuppressMessageAttribute("ReflectionAnalysis", "IL3050:RequiresDynamicCode", Justification = "Metadata initializer is guarded by JsonSerializer.IsReflectionEnabledByDefault.")]
	private static JsonPropertyInfo[] AndroidIconPropInit(JsonSerializerOptions options)
	{
		// The array is sized for exactly the two properties filled in below. Slot 0 holds
		// ResourceName and slot 1 holds Type.
		JsonPropertyInfo[] properties = new JsonPropertyInfo[2];

		// The getter and setter cast obj to AndroidIcon, so they only work on instances of that
		// type. The value! in the setter only silences the nullable warning and still lets null
		// through. With JsonPropertyName null, the JSON name comes from PropertyName combined with
		// the options' naming policy.
		JsonPropertyInfoValues<string?> info0 = new JsonPropertyInfoValues<string?>
		{
			IsProperty = true,
			IsPublic = true,
			IsVirtual = false,
			DeclaringType = typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidIcon),
			Converter = null,
			Getter = static obj => ((global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidIcon)obj).ResourceName,
			Setter = static (obj, value) => ((global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidIcon)obj).ResourceName = value!,
			IgnoreCondition = null,
			HasJsonInclude = false,
			IsExtensionData = false,
			NumberHandling = null,
			PropertyName = "ResourceName",
			JsonPropertyName = null,
			AttributeProviderFactory = static () => typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidIcon).GetProperty("ResourceName", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
		};
		properties[0] = JsonMetadataServices.CreatePropertyInfo(options, info0);
		// Both flags mark the property as non-nullable for reading and writing. This only matters
		// when the options enable respecting nullable annotations, in which case a null value here
		// raises an error instead of being accepted.
		properties[0].IsGetNullable = false;
		properties[0].IsSetNullable = false;

		JsonPropertyInfoValues<string?> info1 = new JsonPropertyInfoValues<string?>
		{
			IsProperty = true,
			IsPublic = true,
			IsVirtual = false,
			DeclaringType = typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidIcon),
			Converter = null,
			Getter = static obj => ((global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidIcon)obj).Type,
			Setter = static (obj, value) => ((global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidIcon)obj).Type = value!,
			IgnoreCondition = null,
			HasJsonInclude = false,
			IsExtensionData = false,
			NumberHandling = null,
			PropertyName = "Type",
			JsonPropertyName = null,
			AttributeProviderFactory = static () => typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidIcon).GetProperty("Type", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
		};
		properties[1] = JsonMetadataServices.CreatePropertyInfo(options, info1);
		properties[1].IsGetNullable = false;
		properties[1].IsSetNullable = false;

		return properties;
	}

	[global::System.Diagnostics.CodeAnalysis.UnconditionalSuppressMessageAttribute("ReflectionAnalysis", "IL3050:RequiresDynamicCode", Justification = "Serialization handler is guarded by JsonSerializer.IsReflectionEnabledByDefault.")]
	private void AndroidIconSerializeHandler(Utf8JsonWriter writer, global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidIcon? value)
	{
		// A null AndroidIcon becomes the JSON literal null and not an empty object.
		if (value is null)
		{
			writer.WriteNullValue();
			return;
		}

		writer.WriteStartObject();

		// A null string property is left out of the output entirely instead of being written as
		// null. For example, ResourceName set with Type null produces an object with a single
		// member.
		string? valueResourceName = value.ResourceName;
		if (valueResourceName != null)
		{
			// The key comes from the PropName_resourceName field, not from PropertyName, so
			// whatever name that field holds is what appears in the output.
			writer.WriteString(PropName_resourceName, valueResourceName);
		}

		string? valueType = value.Type;
		// Same omission rule as ResourceName: a null Type writes no member at all.
		if (valueType != null)
		{
			writer.WriteString(PropName_type, valueType);
		}

		writer.WriteEndObject();
	}

	// AndroidOption.AndroidLaunch
	[global::System.Diagnostics.CodeAnalysis.UnconditionalSuppressMessageAttribute("ReflectionAnalysis", "IL3050:RequiresDynamicCode", Justification = "Metadata initializer is guarded by JsonSerializer.IsReflectionEnabledByDefault.")]
	private JsonTypeInfo<global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidLaunch> Create_AndroidLaunch(JsonSerializerOptions options)
	{
		JsonTypeInfo<global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidLaunch>? jsonTypeInfo;
		if (!TryGetTypeInfoForRuntimeCustomConverter<global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidLaunch>(options, out jsonTypeInfo))
		{
			JsonObjectInfoValues<global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidLaunch> objectInfo = new JsonObjectInfoValues<global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidLaunch>
			{
				ObjectCreator = () => new global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidLaunch()
				,
				PropertyMetadataInitializer = _ => AndroidLaunchPropInit(options)
				,
				ConstructorAttributeProviderFactory = static () => typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidLaunch).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, global::System.Array.Empty<global::System.Type>(), null)
				,
				SerializeHandler = AndroidLaunchSerializeHandler
			};
			jsonTypeInfo = JsonMetadataServices.CreateObjectInfo(options, objectInfo);
			jsonTypeInfo.NumberHandling = null;
		}
		jsonTypeInfo.OriginatingResolver = this;
		return jsonTypeInfo;
	}

	[global::System.Diagnostics.CodeAnalysis.UnconditionalSuppressMessageAttribute("ReflectionAnalysis", "IL3050:RequiresDynamicCode", Justification = "Metadata initializer is guarded by JsonSerializer.IsReflectionEnabledByDefault.")]
	private static JsonPropertyInfo[] AndroidLaunchPropInit(JsonSerializerOptions options)
	{
		// AndroidLaunch has a single bool property, InHighPriority, so the array has one slot.
		JsonPropertyInfo[] properties = new JsonPropertyInfo[1];

		// A bool cannot be null, so no nullability flags are set after this one, and value! in the
		// setter has no effect.
		JsonPropertyInfoValues<bool> info0 = new JsonPropertyInfoValues<bool>
		{
			IsProperty = true,
			IsPublic = true,
			IsVirtual = false,
			DeclaringType = typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidLaunch),
			Converter = null,
			Getter = static obj => ((global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidLaunch)obj).InHighPriority,
			Setter = static (obj, value) => ((global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidLaunch)obj).InHighPriority = value!,
			IgnoreCondition = null,
			HasJsonInclude = false,
			IsExtensionData = false,
			NumberHandling = null,
			PropertyName = "InHighPriority",
			JsonPropertyName = null,
			AttributeProviderFactory = static () => typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidLaunch).GetProperty("InHighPriority", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(bool), global::System.Array.Empty<global::System.Type>(), null),
		};
		properties[0] = JsonMetadataServices.CreatePropertyInfo(options, info0);

		return properties;
	}

	[global::System.Diagnostics.CodeAnalysis.UnconditionalSuppressMessageAttribute("ReflectionAnalysis", "IL3050:RequiresDynamicCode", Justification = "Serialization handler is guarded by JsonSerializer.IsReflectionEnabledByDefault.")]
	private void AndroidLaunchSerializeHandler(Utf8JsonWriter writer, global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidLaunch? value)
	{
		// A null AndroidLaunch is written as JSON null.
		if (value is null)
		{
			writer.WriteNullValue();
			return;
		}

		writer.WriteStartObject();

		// Unlike the string properties of AndroidIcon, this bool is always written, so false
		// appears explicitly in the output.
		writer.WriteBoolean(PropName_inHighPriority, value.InHighPriority);

		writer.WriteEndObject();
	}

	// AndroidOption.AndroidOptions
	[global::System.Diagnostics.CodeAnalysis.UnconditionalSuppressMessageAttribute("ReflectionAnalysis", "IL3050:RequiresDynamicCode", Justification = "Metadata initializer is guarded by JsonSerializer.IsReflectionEnabledByDefault.")]
	private JsonTypeInfo<global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions> Create_AndroidOptions(JsonSerializerOptions options)
	{
		JsonTypeInfo<global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions>? jsonTypeInfo;
		// Follows the same converter-first pattern as the other two types: a runtime converter
		// registered for AndroidOptions replaces the object metadata.
		if (!TryGetTypeInfoForRuntimeCustomConverter<global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions>(options, out jsonTypeInfo))
		{
			JsonObjectInfoValues<global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions> objectInfo = new JsonObjectInfoValues<global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions>
			{
				// Deserialization starts from a parameterless AndroidOptions, and
				// AndroidOptionsPropInit then supplies the properties to fill.
				ObjectCreator = () => new global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions()
				,
				PropertyMetadataInitializer = _ => AndroidOptionsPropInit(options)
				,
				ConstructorAttributeProviderFactory = static () => typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidOptions).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, global::System.Array.Empty<global::System.Type>(), null)
				,
				SerializeHandler = AndroidOptionsSerializeHandler
			};
			jsonTypeInfo = JsonMetadataServices.CreateObjectInfo(options, objectInfo);
			// Leaves number handling to the options, as for the other two types.
			jsonTypeInfo.NumberHandling = null;
		}
		// Both branches end with this context as the originating resolver before the metadata is
		// returned.
		jsonTypeInfo.OriginatingResolver = this;
		return jsonTypeInfo;
	}
}
