using System;
using System.CodeDom.Compiler;
using System.Xml.Schema;
using System.Xml.Serialization;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Syncfusion.Maui.TreeView;
using Syncfusion.TreeView.Engine;
namespace Microsoft.Maui.Controls.Generated;

internal static partial class GeneratedBindingInterceptors
{
}
