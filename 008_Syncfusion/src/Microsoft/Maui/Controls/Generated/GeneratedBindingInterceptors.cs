using System;
using System.CodeDom.Compiler;
using System.Xml.Schema;
using System.Xml.Serialization;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Syncfusion.Maui.TreeView;
using Syncfusion.TreeView.Engine;
using Syncfusion.Maui.Core.Sharing;
namespace Microsoft.Maui.Controls.Generated;

[GeneratedCode("Microsoft.Maui.Controls.BindingSourceGen, Version=10.0.0.0, Culture=neutral, PublicKeyToken=null", "10.0.0.0")]
internal static class GeneratedBindingInterceptors
{
    static bool ShouldUseSetter(BindingMode mode, BindableProperty bindableProperty)
    {
        return
            mode is BindingMode.TwoWay ||
            mode is BindingMode.OneWayToSource ||
            (mode is BindingMode.Default &&
            (bindableProperty.DefaultBindingMode is BindingMode.TwoWay ||
            bindableProperty.DefaultBindingMode is BindingMode.OneWayToSource));
    }

    static bool ShouldUseSetter(BindingMode mode)
    {
        return
            mode is BindingMode.TwoWay ||
            mode is BindingMode.OneWayToSource ||
            mode is BindingMode.Default;
    }
}
