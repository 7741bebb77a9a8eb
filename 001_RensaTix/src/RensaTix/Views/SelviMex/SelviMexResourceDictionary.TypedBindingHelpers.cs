/*
 * Builds compiled TypedBinding objects that read, and sometimes write, properties of
 * SelviMexContentViewItemViewModel without looking up property paths by reflection. Each getter
 * returns (value, true) for a non-null source, and default, whose flag is false, for a null one.
 * The color, stroke thickness, preview-mode and HTML text helpers also pass a setter and one
 * handler on the view model under the given path. The command, parameter and margin helpers pass
 * neither.
 */
using System.Windows.Input;
using RensaTix.Controls;
using CommunityToolkit.Maui.Converters;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Controls.Internals;
using Syncfusion.Maui.PullToRefresh;
using Syncfusion.Maui.TabView;
namespace RensaTix.Views.SelviMex;

public partial class SelviMexResourceDictionary : ResourceDictionary
{
    /// <summary>
    /// Two-way on SelectedColor. The handler pairs the view model itself with path, so the binding
    /// re-reads the value when PropertyChanged is raised for that name.
    /// </summary>
    static BindingBase ColorBinding(string path) =>
    new TypedBinding<SelviMexContentViewItemViewModel, Color>(
        static (a) => a is not null ? (a.SelectedColor, true) : default,
        static (a, b) => { if (a is not null) a.SelectedColor = b; },
        [new(static (a) => a, path)]);

    static BindingBase StrokeThickttnessBinding(string path) =>
    new TypedBinding<SelviMexContentViewItemViewModel, double>(
        static (a) => a is not null ? (a.CurrentBookItemStrokeThickness, true) : default,
        static (a, b) => { if (a is not null) a.CurrentBookItemStrokeThickness = b; },
        [new(static (a) => a, path)]);

    static BindingBase BoolBinding(string path) =>
    new TypedBinding<SelviMexContentViewItemViewModel, bool>(
        static (a) => a is not null ? (a.IsPreviewMode, true) : default,
        static (a, b) => { if (a is not null) a.IsPreviewMode = b; },
        [new(static (a) => a, path)]);
    /// <summary>
    /// The setter and handlers are null, so the binding is one-way and listens to no
    /// property-change notifications.
    /// </summary>
    static BindingBase LoadCommnadBinding(string path) =>
    new TypedBinding<SelviMexContentViewItemViewModel, IAsyncRelayCommand>(
        static (a) => a is not null ? (a.LoadedCommand, true) : default,
        null,
        null);

    static BindingBase LongPresedCommnadBinding(string path) =>
    new TypedBinding<SelviMexContentViewItemViewModel, ICommand>(
        static (a) => a is not null ? (a.MDXItemCommand, true) : default,
        null,
        null);


    static BindingBase LongPresedCommnadParamBinding(string path) =>
    new TypedBinding<SelviMexContentViewItemViewModel, CommandParamData>(
        static (a) => a is not null ? (a.MDXContentParam, true) : default,
        null,
        null);

    /// <summary>
    /// Returns the same MDXItemCommand as LongPresedCommnadBinding; only the parameter binding that
    /// goes with it differs.
    /// </summary>
    static BindingBase LongPresedCommnadParamMenuBinding(string path) =>
    new TypedBinding<SelviMexContentViewItemViewModel, ICommand>(
        static (a) => a is not null ? (a.MDXItemCommand, true) : default,
        null,
        null);

    static BindingBase LongPresedCommnadParamMenuParamBinding(string path) =>
      new TypedBinding<SelviMexContentViewItemViewModel, CommandParamData>(
          static (a) => a is not null ? (a.LongPressedMenuCommandParamData, true) : default,
          null,
          null);

    static BindingBase MDXContentTextBinding(string path) =>
    new TypedBinding<SelviMexContentViewItemViewModel, string>(
        static (a) => a is not null ? (a.HtmlText, true) : default,
        static (a, b) => { if (a is not null) a.HtmlText = b; },
        [new(static (a) => a, path)]);


    /// <summary>
    /// When source is given, it is set as the binding's Source, which replaces the inherited
    /// binding context as the object passed to the getter.
    /// </summary>
    static BindingBase PaddingBinding(string path, BindingBase? source = null) =>
       new TypedBinding<SelviMexContentViewItemViewModel, Thickness>(
          static (a) => a is not null ? (a.CurrentBookItemMargin, true) : default,
          null,
          null)
       {
           Source = source
       };


}
