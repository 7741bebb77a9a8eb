#nullable disable

namespace Plugin.LocalNotification.Json
{
    internal sealed partial class NotificationJsonContext : global::System.Text.Json.Serialization.JsonSerializerContext, global::System.Text.Json.Serialization.Metadata.IJsonTypeInfoResolver
    {
        private void AndroidScheduleOptionsSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidScheduleOptions value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            writer.WritePropertyName(PropName_alarmType);
            global::System.Text.Json.JsonSerializer.Serialize(writer, value.AlarmType, AndroidAlarmType);
            writer.WritePropertyName(PropName_scheduleMode);
            global::System.Text.Json.JsonSerializer.Serialize(writer, value.ScheduleMode, AndroidScheduleMode);
            writer.WritePropertyName(PropName_allowedDelay);
            global::System.Text.Json.JsonSerializer.Serialize(writer, value.AllowedDelay, TimeSpan);
            writer.WriteEndObject();
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidStyleBase> Create_AndroidStyleBase(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidStyleBase>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidStyleBase> jsonTypeInfo))
            {
                global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidStyleBase> objectInfo = new()
                {
                    ObjectCreator = null,
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => AndroidStyleBasePropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = null,
                    SerializeHandler = AndroidStyleBaseSerializeHandler
                };

                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidStyleBase>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] AndroidStyleBasePropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            var properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[2];

            var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidStyleBase),
                Converter = null,
                Getter = static obj => ((global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidStyleBase)obj).ContentTitle,
                Setter = static (obj, value) => ((global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidStyleBase)obj).ContentTitle = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "ContentTitle",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidStyleBase).GetProperty("ContentTitle", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, binder: null, returnType: typeof(string), types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };

            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(options, info0);
            var info1 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidStyleBase),
                Converter = null,
                Getter = static obj => ((global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidStyleBase)obj).SummaryText,
                Setter = static (obj, value) => ((global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidStyleBase)obj).SummaryText = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "SummaryText",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidStyleBase).GetProperty("SummaryText", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, binder: null, returnType: typeof(string), types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };

            properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(options, info1);
            return properties;
        }

        private void AndroidStyleBaseSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidStyleBase value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            var __value_ContentTitle = value.ContentTitle;
            if (__value_ContentTitle != null)
            {
                writer.WriteString(PropName_contentTitle, __value_ContentTitle);
            }

            var __value_SummaryText = value.SummaryText;
            if (__value_SummaryText != null)
            {
                writer.WriteString(PropName_summaryText, __value_SummaryText);
            }

            writer.WriteEndObject();
        }

        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidVisibilityType> AndroidVisibilityType
        {
            get => _AndroidVisibilityType ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidVisibilityType>)Options.GetTypeInfo(typeof(global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidVisibilityType));
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidVisibilityType> Create_AndroidVisibilityType(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidVisibilityType>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidVisibilityType> jsonTypeInfo))
            {
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidVisibilityType>(options, global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.GetEnumConverter<global::Plugin.LocalNotification.Core.Models.AndroidOption.AndroidVisibilityType>(options));
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Plugin.LocalNotification.Core.Models.AppleOption.AppleAttachmentThumbnailClippingRect> Create_AppleAttachmentThumbnailClippingRect(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Plugin.LocalNotification.Core.Models.AppleOption.AppleAttachmentThumbnailClippingRect>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Plugin.LocalNotification.Core.Models.AppleOption.AppleAttachmentThumbnailClippingRect> jsonTypeInfo))
            {
                global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Plugin.LocalNotification.Core.Models.AppleOption.AppleAttachmentThumbnailClippingRect> objectInfo = new()
                {
                    ObjectCreator = () => new global::Plugin.LocalNotification.Core.Models.AppleOption.AppleAttachmentThumbnailClippingRect(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => AppleAttachmentThumbnailClippingRectPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = () => typeof(global::Plugin.LocalNotification.Core.Models.AppleOption.AppleAttachmentThumbnailClippingRect).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance| global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Default, null, global::System.Array.Empty<global::System.Type>(), null),
                    SerializeHandler = AppleAttachmentThumbnailClippingRectSerializeHandler
                };

                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::Plugin.LocalNotification.Core.Models.AppleOption.AppleAttachmentThumbnailClippingRect>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] AppleAttachmentThumbnailClippingRectPropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            var properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[4];

            var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<double>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Plugin.LocalNotification.Core.Models.AppleOption.AppleAttachmentThumbnailClippingRect),
                Converter = null,
                Getter = static obj => ((global::Plugin.LocalNotification.Core.Models.AppleOption.AppleAttachmentThumbnailClippingRect)obj).X,
                Setter = static (obj, value) => ((global::Plugin.LocalNotification.Core.Models.AppleOption.AppleAttachmentThumbnailClippingRect)obj).X = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "X",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Plugin.LocalNotification.Core.Models.AppleOption.AppleAttachmentThumbnailClippingRect).GetProperty("X", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, binder: null, returnType: typeof(double), types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };

            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<double>(options, info0);
            var info1 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<double>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Plugin.LocalNotification.Core.Models.AppleOption.AppleAttachmentThumbnailClippingRect),
                Converter = null,
                Getter = static obj => ((global::Plugin.LocalNotification.Core.Models.AppleOption.AppleAttachmentThumbnailClippingRect)obj).Y,
                Setter = static (obj, value) => ((global::Plugin.LocalNotification.Core.Models.AppleOption.AppleAttachmentThumbnailClippingRect)obj).Y = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Y",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Plugin.LocalNotification.Core.Models.AppleOption.AppleAttachmentThumbnailClippingRect).GetProperty("Y", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, binder: null, returnType: typeof(double), types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };

            properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<double>(options, info1);
            var info2 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<double>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Plugin.LocalNotification.Core.Models.AppleOption.AppleAttachmentThumbnailClippingRect),
                Converter = null,
                Getter = static obj => ((global::Plugin.LocalNotification.Core.Models.AppleOption.AppleAttachmentThumbnailClippingRect)obj).Width,
                Setter = static (obj, value) => ((global::Plugin.LocalNotification.Core.Models.AppleOption.AppleAttachmentThumbnailClippingRect)obj).Width = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Width",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Plugin.LocalNotification.Core.Models.AppleOption.AppleAttachmentThumbnailClippingRect).GetProperty("Width", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, binder: null, returnType: typeof(double), types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };

            properties[2] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<double>(options, info2);
            var info3 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<double>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Plugin.LocalNotification.Core.Models.AppleOption.AppleAttachmentThumbnailClippingRect),
                Converter = null,
                Getter = static obj => ((global::Plugin.LocalNotification.Core.Models.AppleOption.AppleAttachmentThumbnailClippingRect)obj).Height,
                Setter = static (obj, value) => ((global::Plugin.LocalNotification.Core.Models.AppleOption.AppleAttachmentThumbnailClippingRect)obj).Height = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Height",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Plugin.LocalNotification.Core.Models.AppleOption.AppleAttachmentThumbnailClippingRect).GetProperty("Height", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, binder: null, returnType: typeof(double), types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };

            properties[3] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<double>(options, info3);
            return properties;
        }

        private void AppleAttachmentThumbnailClippingRectSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Plugin.LocalNotification.Core.Models.AppleOption.AppleAttachmentThumbnailClippingRect value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            writer.WriteNumber(PropName_x, value.X);
            writer.WriteNumber(PropName_y, value.Y);
            writer.WriteNumber(PropName_width, value.Width);
            writer.WriteNumber(PropName_height, value.Height);
            writer.WriteEndObject();
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Plugin.LocalNotification.Core.Models.AppleOption.AppleGeofenceOptions> Create_AppleGeofenceOptions(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Plugin.LocalNotification.Core.Models.AppleOption.AppleGeofenceOptions>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Plugin.LocalNotification.Core.Models.AppleOption.AppleGeofenceOptions> jsonTypeInfo))
            {
                global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Plugin.LocalNotification.Core.Models.AppleOption.AppleGeofenceOptions> objectInfo = new()
                {
                    ObjectCreator = () => new global::Plugin.LocalNotification.Core.Models.AppleOption.AppleGeofenceOptions(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => AppleGeofenceOptionsPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = () => typeof(global::Plugin.LocalNotification.Core.Models.AppleOption.AppleGeofenceOptions).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance| global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Default, null, global::System.Array.Empty<global::System.Type>(), null),
                    SerializeHandler = AppleGeofenceOptionsSerializeHandler
                };

                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::Plugin.LocalNotification.Core.Models.AppleOption.AppleGeofenceOptions>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] AppleGeofenceOptionsPropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            var properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[1];

            var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<bool>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Plugin.LocalNotification.Core.Models.AppleOption.AppleGeofenceOptions),
                Converter = null,
                Getter = static obj => ((global::Plugin.LocalNotification.Core.Models.AppleOption.AppleGeofenceOptions)obj).Repeats,
                Setter = static (obj, value) => ((global::Plugin.LocalNotification.Core.Models.AppleOption.AppleGeofenceOptions)obj).Repeats = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Repeats",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Plugin.LocalNotification.Core.Models.AppleOption.AppleGeofenceOptions).GetProperty("Repeats", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, binder: null, returnType: typeof(bool), types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };

            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<bool>(options, info0);
            return properties;
        }

        private void AppleGeofenceOptionsSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Plugin.LocalNotification.Core.Models.AppleOption.AppleGeofenceOptions value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            writer.WriteBoolean(PropName_repeats, value.Repeats);
            writer.WriteEndObject();
        }

        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Plugin.LocalNotification.Core.Models.AppleOption.AppleOptions> AppleOptions
        {
            get => _AppleOptions ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Plugin.LocalNotification.Core.Models.AppleOption.AppleOptions>)Options.GetTypeInfo(typeof(global::Plugin.LocalNotification.Core.Models.AppleOption.AppleOptions));
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Plugin.LocalNotification.Core.Models.AppleOption.AppleOptions> Create_AppleOptions(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Plugin.LocalNotification.Core.Models.AppleOption.AppleOptions>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Plugin.LocalNotification.Core.Models.AppleOption.AppleOptions> jsonTypeInfo))
            {
                global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Plugin.LocalNotification.Core.Models.AppleOption.AppleOptions> objectInfo = new()
                {
                    ObjectCreator = () => new global::Plugin.LocalNotification.Core.Models.AppleOption.AppleOptions(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => AppleOptionsPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = () => typeof(global::Plugin.LocalNotification.Core.Models.AppleOption.AppleOptions).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance| global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Default, null, global::System.Array.Empty<global::System.Type>(), null),
                    SerializeHandler = null
                };

                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::Plugin.LocalNotification.Core.Models.AppleOption.AppleOptions>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
    }
}
#nullable restore
