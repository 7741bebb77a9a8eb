using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace RensaTix.Helpers
{
    /// <summary>Provides a DeepCopy() helper method for .NET objects.</summary>
    public static class DeepCopyExtensionMethods
    {
        /// <summary>Performs a deep copy of the specified object.</summary>
        /// <typeparam name="T">The type of object being copied.</typeparam>
        /// <param name="source">The object instance to copy.</param>
        /// <returns>Deep copy of the object.</returns>
        public static T DeepCopy<T>(T source)
        {
            // A null source returns default(T) without serializing.
            if (source == null) return default(T);
            // The copy goes through a JSON round trip, so only what Json.NET serializes survives;
            // any member that fails to convert is silently dropped because of the Error handler.
            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(source, DeepCopyExtensionMethods.Settings), DeepCopyExtensionMethods.Settings);
        }

        /// <summary>
        /// Auto type names keep derived runtime types for members declared as a base type.
        /// Preserved references keep shared objects shared and let cycles round-trip. Null values
        /// are left out, so the copy's defaults apply to those members.
        /// </summary>
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {

            TypeNameHandling = TypeNameHandling.Auto,
            PreserveReferencesHandling = PreserveReferencesHandling.Objects,
            ReferenceLoopHandling = ReferenceLoopHandling.Serialize,
            NullValueHandling = NullValueHandling.Ignore,
         
            ContractResolver = new SkipUnsupportedTypesContractResolver(),
            Error = (_, args) => { args.ErrorContext.Handled = true; }
        };

        /// <summary>This is a class that will tell JSON.NET to ignore certain unsupported types, specifically, ICommand instances, CancellationToken instances and CancellationTokenSource instances.</summary>
        private sealed class SkipUnsupportedTypesContractResolver : DefaultContractResolver
        {
            /// <summary>
            /// Leaves commands, cancellation tokens and token sources out of the copy, so those
            /// members keep whatever the new object's constructor gives them.
            /// </summary>
            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
            {
                return base.CreateProperties(type, memberSerialization).Where(p =>
                {
                    var propertyType = p.PropertyType;

                    //SKIP ICommand
                    if (typeof(System.Windows.Input.ICommand).IsAssignableFrom(propertyType)) return false;

                    //SKIP CancellationToken STUFF
                    if (typeof(System.Threading.CancellationToken).IsAssignableFrom(propertyType)) return false;
                    if (typeof(System.Threading.CancellationTokenSource).IsAssignableFrom(propertyType)) return false;



                    return true;
                }).ToList();
            }
        }
    }
}
