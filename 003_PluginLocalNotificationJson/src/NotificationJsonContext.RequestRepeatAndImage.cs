/*
 * Supplies System.Text.Json metadata for the notification repeat enum, the notification request
 * object and the notification image object. The repeat and request factories first defer to any
 * custom converter registered at runtime in the options, and otherwise build metadata from the
 * library's enum converter or from a parameterless constructor, a property initializer and a
 * direct-write handler. The image metadata is split in two: a four-entry property table used by
 * the general serializer, and a handler that writes the same four members straight to a
 * Utf8JsonWriter. Each factory stamps this context as the originating resolver before returning.
 */
using Plugin.LocalNotification.Core.Models;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace Plugin.LocalNotification.Json;

internal sealed partial class NotificationJsonContext : JsonSerializerContext
{
    /// <summary>
    /// Resolves the metadata through Options on first access and stores it in the backing field, so
    /// later reads skip the lookup.
    /// </summary>
    public JsonTypeInfo<NotificationRepeat> NotificationRepeat
    {
        get => _NotificationRepeat ??= (JsonTypeInfo<NotificationRepeat>)Options.GetTypeInfo(typeof(NotificationRepeat));
    }

    private JsonTypeInfo<NotificationRepeat> Create_NotificationRepeat(JsonSerializerOptions options)
    {
        // A converter for the enum registered in the options takes precedence; only when none
        // exists is the library's enum converter attached.
        if (!TryGetTypeInfoForRuntimeCustomConverter<NotificationRepeat>(options, out JsonTypeInfo<NotificationRepeat> jsonTypeInfo))
        {
            jsonTypeInfo = JsonMetadataServices.CreateValueInfo<NotificationRepeat>(options, JsonMetadataServices.GetEnumConverter<NotificationRepeat>(options));
        }

        // Records this context as the source of the metadata so the options can tell it apart from
        // metadata built by another resolver.
        jsonTypeInfo.OriginatingResolver = this;
        return jsonTypeInfo;
    }

    private JsonTypeInfo<NotificationRequest> Create_NotificationRequest(JsonSerializerOptions options)
    {
        if (!TryGetTypeInfoForRuntimeCustomConverter<NotificationRequest>(options, out JsonTypeInfo<NotificationRequest> jsonTypeInfo))
        {
            // Deserialization creates instances with the parameterless constructor and then sets
            // properties; no constructor parameters are bound.
            JsonObjectInfoValues<NotificationRequest> objectInfo = new JsonObjectInfoValues<NotificationRequest>
            {
                ObjectCreator = () => new NotificationRequest(),
                ObjectWithParameterizedConstructorCreator = null,
                PropertyMetadataInitializer = (JsonSerializerContext _) => NotificationRequestPropInit(options),
                ConstructorParameterMetadataInitializer = null,
                ConstructorAttributeProviderFactory = () => typeof(NotificationRequest).GetConstructor(InstanceMemberBindingFlags, binder: null, Type.EmptyTypes, modifiers: null),
                SerializeHandler = NotificationRequestSerializeHandler
            };

            jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<NotificationRequest>(options, objectInfo);
            // Null leaves number handling to whatever the options specify rather than overriding
            // it for this type.
            jsonTypeInfo.NumberHandling = null;
        }

        jsonTypeInfo.OriginatingResolver = this;
        return jsonTypeInfo;
    }

    private static JsonPropertyInfo[] NotificationImagePropInit(JsonSerializerOptions options)
    {
        // The slots are filled in declaration order: Binary, FilePath, HasValue, ResourceName.
        var properties = new JsonPropertyInfo[4];

        JsonPropertyInfoValues<byte[]> propinfo0 = new()
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(NotificationImage),
            Converter = null,
            Getter = static obj => ((NotificationImage)obj).Binary,
            Setter = static (obj, value) => ((NotificationImage)obj).Binary = value,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "Binary",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(NotificationImage).GetProperty("Binary", InstanceMemberBindingFlags, binder: null, typeof(byte[]), Type.EmptyTypes, modifiers: null)
        };
        properties[0] = JsonMetadataServices.CreatePropertyInfo<byte[]>(options, propinfo0);

        JsonPropertyInfoValues<string?> propinfo1 = new()
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(NotificationImage),
            Converter = null,
            Getter = static obj => ((NotificationImage)obj).FilePath,
            Setter = static (obj, value) => ((NotificationImage)obj).FilePath = value!,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "FilePath",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(NotificationImage).GetProperty("FilePath", InstanceMemberBindingFlags, binder: null, typeof(string), Type.EmptyTypes, modifiers: null)
        };
        properties[1] = JsonMetadataServices.CreatePropertyInfo<string?>(options, propinfo1);

        JsonPropertyInfoValues<bool> propinfo2 = new()
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(NotificationImage),
            Converter = null,
            Getter = static obj => ((NotificationImage)obj).HasValue,
            Setter = null!,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "HasValue",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(NotificationImage).GetProperty("HasValue", InstanceMemberBindingFlags, binder: null, typeof(bool), Type.EmptyTypes, modifiers: null)
        };
        properties[2] = JsonMetadataServices.CreatePropertyInfo<bool>(options, propinfo2);

        JsonPropertyInfoValues<string?> propinfo3 = new()
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(NotificationImage),
            Converter = null,
            Getter = static obj => ((NotificationImage)obj).ResourceName,
            Setter = static (obj, value) => ((NotificationImage)obj).ResourceName = value!,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "ResourceName",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(NotificationImage).GetProperty("ResourceName", InstanceMemberBindingFlags, binder: null, typeof(string), Type.EmptyTypes, modifiers: null)
        };
        properties[3] = JsonMetadataServices.CreatePropertyInfo<string?>(options, propinfo3);

        return properties;
    }

    private void NotificationImageSerializeHandler(Utf8JsonWriter writer, NotificationImage? value)
    {
        // A null image becomes a JSON null literal instead of an empty object.
        if (value == null)
        {
            writer.WriteNullValue();
            return;
        }

        writer.WriteStartObject();

        {
            byte[]? propVal3 = value.Binary;
            // Null members are left out entirely rather than written as null, so a reader must
            // treat a missing key as null.
            if (propVal3 != null)
            {
                // Bytes are emitted as a Base64 string, for example the three bytes 1, 2, 3 become
                // "AQID".
                writer.WriteBase64String(PropName_binary, propVal3);
            }
        }

        {
            string? propVal4 = value.FilePath;
            if (propVal4 != null)
            {
                writer.WriteString(PropName_filePath, propVal4);
            }
        }

        // HasValue is always emitted, even when every other member was skipped, so the smallest
        // output is an object holding only this flag.
        writer.WriteBoolean(PropName_hasValue, value.HasValue);

        {
            string? propVal5 = value.ResourceName;
            if (propVal5 != null)
            {
                writer.WriteString(PropName_resourceName, propVal5);
            }
        }

        // Member order in the output matches the property table above.
        writer.WriteEndObject();
    }
}
