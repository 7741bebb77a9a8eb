using Microsoft.Maui.Controls.Platform;
using Microsoft.UI.Xaml.Data;
using System;
using Color = System.Drawing.Color;
using M = Microsoft.Maui.Controls;
using WM = Microsoft.UI.Xaml.Media;
namespace Microsoft.Maui.Controls.Generated {
    [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Maui.Controls.BindingSourceGen, Version=10.0.0.0, Culture=neutral, PublicKeyToken=null", "10.0.0.0")]
    internal static class GeneratedBindingInterceptors {
        /// <summary>
        /// Whether to use the setter object property path path based on the defaultbinding mode and the binding mode of the binding
        /// </summary>
        /// <param name="mode">The binding mode.</param>
        /// <param name="bindableProperty">The bindable property</param>
        /// <returns>true for setter path; otherwise, false. </returns>
        private static bool ShouldUseSetter(BindingMode mode, BindableProperty bindableProperty)
        {
            // The setter path is needed whenever the binding can write back to its source. Default
            // takes the property's DefaultBindingMode. For example, Default with a property
            // default of OneWay gives false.
            return mode == BindingMode.TwoWay ||
                mode == BindingMode.OneWayToSource ||
                (mode == BindingMode.Default &&
                  (bindableProperty.DefaultBindingMode == BindingMode.TwoWay
                  || bindableProperty.DefaultBindingMode == BindingMode.OneWayToSource));
        }

        /// <summary>
        /// Whether to use the setter object property path path based on the binding mode of the binding
        /// </summary>
        /// <param name="mode">The binding mode.</param>
        /// <returns>true for setter path; otherwise, false. </returns>
        private static bool ShouldUseSetter(BindingMode mode)
        {
            // Without a property, Default cannot be resolved, so it counts as needing the setter.
            return mode == BindingMode.TwoWay ||
                mode == BindingMode.OneWayToSource ||
                mode == BindingMode.Default;
        }

    }
}
#pragma warning restore
