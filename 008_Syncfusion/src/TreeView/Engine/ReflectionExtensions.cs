using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Collections;
using System.Diagnostics.CodeAnalysis;

namespace Syncfusion.TreeView.Engine
{
    /// <summary>
    /// Extensions for Reflection.
    /// </summary>
    internal static class ReflectionExtensions
    {
        /// <summary>
        /// Determines whether the specified type is primitive.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns>true if the specified type is primitive; otherwise, false.</returns>
        public static bool IsPrimitive(this System.Type type)
        {
            // These wrappers expose TypeInfo flags as method calls on Type.
            return type.GetTypeInfo().IsPrimitive;
        }

        /// <summary>
        /// Determines whether the specified type is generic.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns>true if the specified type is generic; otherwise, false.</returns>
        public static bool IsGenericType(this System.Type type)
        {
            return type.GetTypeInfo().IsGenericType;
        }

        /// <summary>
        /// Determines whether this type is an interface type.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns>true if the specified type is interface; otherwise, false.</returns>
        public static bool IsInterface(this System.Type type)
        {
            return type.GetTypeInfo().IsInterface;
        }

        /// <summary>
        /// Determines whether this type is an abstract type.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns>true if the specified type is abstract; otherwise, false.</returns>
        public static bool IsAbstract(this System.Type type)
        {
            return type.GetTypeInfo().IsAbstract;
        }

        /// <summary>
        /// Gets the base type.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns>Base type.</returns>
        public static Type BaseType(this System.Type type)
        {
            // Null for System.Object and for interface types.
            return type.GetTypeInfo().BaseType;
        }

        /// <summary>
        /// Gets the requested property.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="name">The name of the requested property.</param>
        /// <returns>PropertyInfo for the requested property.</returns>
        [RequiresUnreferencedCode("The GetProperty is not trim compatible")]
        public static PropertyInfo GetProperty(this System.Type type, string name)
        {
            // A call written as type.GetProperty(name) binds to Type's own instance method, which
            // C# prefers over this extension. This body runs only when called as
            // ReflectionExtensions.GetProperty.
            return type.GetRuntimeProperty(name);
        }

        /// <summary>
        /// Gets the generic arguments.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns>Types that used as generic arguments.</returns>
        public static Type[] GetGenericArguments(this System.Type type)
        {
            // Empty for an open generic definition such as List<>. Only closed types report
            // arguments here.
            return type.GetTypeInfo().GenericTypeArguments;
        }

        /// <summary>
        /// Gets the requested properties.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns>All properties.</returns>
        [RequiresUnreferencedCode("The GetProperties is not trim compatible")]
        public static IEnumerable<PropertyInfo> GetProperties(this System.Type type)
        {
            // Likewise shadowed by Type.GetProperties() in instance-call syntax, as in the "Item"
            // lookups above.
            return type.GetRuntimeProperties();
        }

        /// <summary>
        /// Determines whether the specified typeinfo is assignable from another typeinfo.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="typeInfo">The other type.</param>
        /// <returns>True if the typeInfo is assignable from: otherwise false.</returns>
        public static bool IsAssignableFrom(this System.Type type, Type typeInfo)
        {
            // Argument order matters: true when a value of typeInfo can be assigned to a variable
            // of type.
            return type.GetTypeInfo().IsAssignableFrom(typeInfo.GetTypeInfo());
        }
    }
}
