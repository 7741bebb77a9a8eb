/*
 * Builds the visual tree for one combo box entry in code: a padded outer grid with a 32-unit icon
 * in an auto-width column and, beside it, a two-row grid holding a bold title above a smaller
 * description. Each element is tied to a GenericComboBoxViewModel through typed bindings whose
 * lambdas read and write Icon, Title and Description. Each binding watches the named property on
 * the item returned by GetSource. The icon's visibility goes through a converter looked up by
 * resource key, which needs a service provider carrying the new elements together with the
 * enclosing parentValues, name scopes and root.
 */
#pragma warning disable
using global::System;
using global::System.Collections.Generic;
using global::System.Reflection;
using global::Microsoft.Maui;
using global::Microsoft.Maui.Controls;
using global::Microsoft.Maui.Controls.Xaml;

namespace RensaTix.Views
{
    public partial class SelviMexDictionary : global::Microsoft.Maui.Controls.ResourceDictionary
    {
        private sealed partial class ComboBoxItemTemplate
        {
            /// <summary>
            /// Creates all five elements up front, then sets each one up and nests it: the image
            /// goes into grid1, both labels go into grid, and grid goes into grid1. Every call
            /// returns a new grid1 with its own bindings and name scope, and those bindings only
            /// produce values once the returned grid receives a GenericComboBoxViewModel as its
            /// binding context.
            /// </summary>
            internal object LoadDataTemplate()
            {
                global::Microsoft.Maui.Controls.Image image = new global::Microsoft.Maui.Controls.Image();
                global::Microsoft.Maui.Controls.Label label = new global::Microsoft.Maui.Controls.Label();
                global::Microsoft.Maui.Controls.Label label1 = new global::Microsoft.Maui.Controls.Label();
                global::Microsoft.Maui.Controls.Grid grid = new global::Microsoft.Maui.Controls.Grid();
                global::Microsoft.Maui.Controls.Grid grid1 = new global::Microsoft.Maui.Controls.Grid();
                // The name scope is attached to grid1, so "containerGrid" resolves only within
                // this one instance of the template and not across other rendered items.
                global::Microsoft.Maui.Controls.Internals.NameScope nameScope = new global::Microsoft.Maui.Controls.Internals.NameScope();
                global::Microsoft.Maui.Controls.Internals.NameScope.SetNameScope(grid1, nameScope);
                ((global::Microsoft.Maui.Controls.Internals.INameScope)nameScope).RegisterName("containerGrid", grid1);
                // An existing StyleId is kept; the registered name fills it only when it is still
                // unset.
                if (grid1.StyleId == null)
                    grid1.StyleId = "containerGrid";
                grid1.SetValue(global::Microsoft.Maui.Controls.Layout.PaddingProperty, new global::Microsoft.Maui.Thickness(8d));
                // The Auto column is sized to the 32-wide image and the Star column takes what
                // remains. For example, a 300-wide item minus 8 padding on each side leaves 300 -
                // 16 - 32 = 252 for the text grid.
                grid1.SetValue(global::Microsoft.Maui.Controls.Grid.ColumnDefinitionsProperty, new global::Microsoft.Maui.Controls.ColumnDefinitionCollection(new global::Microsoft.Maui.Controls.ColumnDefinition(global::Microsoft.Maui.GridLength.Auto), new global::Microsoft.Maui.Controls.ColumnDefinition(global::Microsoft.Maui.GridLength.Star)));
                grid1.SetValue(global::Microsoft.Maui.Controls.Grid.HorizontalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.Fill);
                grid1.SetValue(global::Microsoft.Maui.Controls.Grid.VerticalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.Fill);
                image.SetValue(global::Microsoft.Maui.Controls.Grid.ColumnProperty, 0);

                // Binds Icon to IsVisible. The bound value is an ImageSource but IsVisible needs a
                // bool, so the converter attached below has to bridge the two types.
                global::Microsoft.Maui.Controls.Internals.TypedBinding<global::RensaTix.ViewModel.GenericComboBoxViewModel, global::Microsoft.Maui.Controls.ImageSource> iconVisibleBinding = new global::Microsoft.Maui.Controls.Internals.TypedBinding<global::RensaTix.ViewModel.GenericComboBoxViewModel, global::Microsoft.Maui.Controls.ImageSource>(
                    GetIcon,
                    SetIcon,
                    new global::System.Tuple<global::System.Func<global::RensaTix.ViewModel.GenericComboBoxViewModel, object>, string>[] {
                        new global::System.Tuple<global::System.Func<global::RensaTix.ViewModel.GenericComboBoxViewModel, object>, string>(GetSource, "Icon")
                    });

                // The resource key is resolved once, while this tree is built, by calling
                // ProvideValue below rather than by a later lookup.
                global::Microsoft.Maui.Controls.Xaml.StaticResourceExtension converterResource = new global::Microsoft.Maui.Controls.Xaml.StaticResourceExtension();
                converterResource.Key = "IsObjectNotNullOrEmptyConverter";
                // Holds the target binding, then the image, then grid1, followed by the enclosing
                // parentValues shifted up by three. For example, two parent values give a
                // five-slot array with the parents at indexes 3 and 4, which the resource lookup
                // walks in that order.
                object[] objectAndParents = new object[parentValues.Length + 3];
                global::System.Array.Copy(parentValues, 0, objectAndParents, 3, parentValues.Length);
                objectAndParents[0] = iconVisibleBinding;
                objectAndParents[1] = image;
                objectAndParents[2] = grid1;
                // The Converter PropertyInfo names the property being filled. The scope array
                // lists this template's scope four times, then _scope136 and _scope0, and root is
                // passed as the root object.
                global::Microsoft.Maui.Controls.Xaml.Internals.SimpleValueTargetProvider valueTargetProvider = new global::Microsoft.Maui.Controls.Xaml.Internals.SimpleValueTargetProvider(
                    objectAndParents,
                    typeof(global::Microsoft.Maui.Controls.Internals.TypedBindingBase).GetRuntimeProperty("Converter"),
                    new global::Microsoft.Maui.Controls.Internals.INameScope[] {
                        nameScope,
                        nameScope,
                        nameScope,
                        nameScope,
                        _scope136,
                        _scope0
                    },
                    root);
                // One provider object answers three of the service lookups that the static
                // resource extension may make.
                global::Microsoft.Maui.Controls.Xaml.Internals.XamlServiceProvider serviceProvider = new global::Microsoft.Maui.Controls.Xaml.Internals.XamlServiceProvider();
                serviceProvider.Add(typeof(global::Microsoft.Maui.Controls.Xaml.IProvideValueTarget), valueTargetProvider);
                serviceProvider.Add(typeof(global::Microsoft.Maui.Controls.Xaml.IReferenceProvider), valueTargetProvider);
                serviceProvider.Add(typeof(global::Microsoft.Maui.Controls.Xaml.IRootObjectProvider), valueTargetProvider);
                // Supplies position information that the extension can attach to an error if the
                // lookup fails.
                serviceProvider.Add(typeof(global::Microsoft.Maui.Controls.Xaml.IXmlLineInfoProvider), new global::Microsoft.Maui.Controls.Xaml.Internals.XmlLineInfoProvider(new global::Microsoft.Maui.Controls.Xaml.XmlLineInfo(2127, 8)));
                // The cast throws if the resource found under the key is not an IValueConverter.
                // The converter is set here, before SetBinding on the next line, because a
                // binding's settings cannot be changed once it has been applied.
                iconVisibleBinding.Converter = (global::Microsoft.Maui.Controls.IValueConverter)converterResource.ProvideValue(serviceProvider);
                image.SetBinding(global::Microsoft.Maui.Controls.VisualElement.IsVisibleProperty, iconVisibleBinding);
                image.SetValue(global::Microsoft.Maui.Controls.Grid.HorizontalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.Center);
                image.SetValue(global::Microsoft.Maui.Controls.Grid.VerticalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.Center);

                // A second binding instance is built rather than reusing iconVisibleBinding, which
                // already carries the converter and is applied to IsVisible. This one passes Icon
                // through unchanged to Source.
                global::Microsoft.Maui.Controls.Internals.TypedBinding<global::RensaTix.ViewModel.GenericComboBoxViewModel, global::Microsoft.Maui.Controls.ImageSource> iconSourceBinding = new global::Microsoft.Maui.Controls.Internals.TypedBinding<global::RensaTix.ViewModel.GenericComboBoxViewModel, global::Microsoft.Maui.Controls.ImageSource>(
                    GetIcon,
                    SetIcon,
                    new global::System.Tuple<global::System.Func<global::RensaTix.ViewModel.GenericComboBoxViewModel, object>, string>[] {
                        new global::System.Tuple<global::System.Func<global::RensaTix.ViewModel.GenericComboBoxViewModel, object>, string>(GetSource, "Icon")
                    });
                image.SetBinding(global::Microsoft.Maui.Controls.Image.SourceProperty, iconSourceBinding);
                // AspectFit keeps the icon's proportions inside the 32 by 32 box.
                image.SetValue(global::Microsoft.Maui.Controls.Image.AspectProperty, global::Microsoft.Maui.Aspect.AspectFit);
                image.SetValue(global::Microsoft.Maui.Controls.Grid.WidthRequestProperty, 32d);
                image.SetValue(global::Microsoft.Maui.Controls.Grid.HeightRequestProperty, 32d);
                grid1.Children.Add(image);
                // The inner grid sits in the Star column, 15 units right of the icon, and stacks
                // its two auto-height rows 2 units apart.
                grid.SetValue(global::Microsoft.Maui.Controls.Grid.ColumnProperty, 1);
                grid.SetValue(global::Microsoft.Maui.Controls.Grid.MarginProperty, new global::Microsoft.Maui.Thickness(15d, 0d, 0d, 0d));
                grid.SetValue(global::Microsoft.Maui.Controls.Grid.HorizontalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.Start);
                grid.SetValue(global::Microsoft.Maui.Controls.Grid.RowDefinitionsProperty, new global::Microsoft.Maui.Controls.RowDefinitionCollection(new global::Microsoft.Maui.Controls.RowDefinition(global::Microsoft.Maui.GridLength.Auto), new global::Microsoft.Maui.Controls.RowDefinition(global::Microsoft.Maui.GridLength.Auto)));
                grid.SetValue(global::Microsoft.Maui.Controls.Grid.RowSpacingProperty, 2d);
                grid.SetValue(global::Microsoft.Maui.Controls.Grid.VerticalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.Center);
                // No Row is set on this label, so it lands in row 0 above the description.
                label.SetValue(global::Microsoft.Maui.Controls.Label.FontAttributesProperty, global::Microsoft.Maui.Controls.FontAttributes.Bold);
                label.SetValue(global::Microsoft.Maui.Controls.Label.FontSizeProperty, 14d);
                label.SetValue(global::Microsoft.Maui.Controls.Label.HorizontalTextAlignmentProperty, global::Microsoft.Maui.TextAlignment.Start);
                // The getter returns the Title with a true flag. A null source fails the pattern
                // match and yields default, which is null with a false flag. The trailing handler
                // pair makes the binding listen for "Title" changes on the item itself.
                global::Microsoft.Maui.Controls.Internals.TypedBinding<global::RensaTix.ViewModel.GenericComboBoxViewModel, string> titleBinding = new global::Microsoft.Maui.Controls.Internals.TypedBinding<global::RensaTix.ViewModel.GenericComboBoxViewModel, string>((global::RensaTix.ViewModel.GenericComboBoxViewModel bindingItemSource) =>
                {
                    if (bindingItemSource is global::RensaTix.ViewModel.GenericComboBoxViewModel bindingItem)
                    {
                        return (bindingItem.Title, true);
                    }
                    return default;
                },
                (global::RensaTix.ViewModel.GenericComboBoxViewModel bindingItemSource, string value) =>
                {
                    // Writes a value pushed back by the binding into Title, and does nothing when
                    // the source is null.
                    if (bindingItemSource is global::RensaTix.ViewModel.GenericComboBoxViewModel bindingItem)
                    {
                        bindingItem.Title = value;
                    }
                },
                new global::System.Tuple<global::System.Func<global::RensaTix.ViewModel.GenericComboBoxViewModel, object>, string>[] {
                    new global::System.Tuple<global::System.Func<global::RensaTix.ViewModel.GenericComboBoxViewModel, object>, string>(GetSource, "Title")
                });
                label.SetBinding(global::Microsoft.Maui.Controls.Label.TextProperty, titleBinding);
                label.SetValue(global::Microsoft.Maui.Controls.Label.TextColorProperty, global::Microsoft.Maui.Graphics.Colors.Black);
                label.SetValue(global::Microsoft.Maui.Controls.Label.VerticalTextAlignmentProperty, global::Microsoft.Maui.TextAlignment.Center);
                grid.Children.Add(label);
                // Placed in row 1 under the title, with a smaller size and regular weight.
                label1.SetValue(global::Microsoft.Maui.Controls.Grid.RowProperty, 1);
                label1.SetValue(global::Microsoft.Maui.Controls.Label.FontAttributesProperty, global::Microsoft.Maui.Controls.FontAttributes.None);
                label1.SetValue(global::Microsoft.Maui.Controls.Label.FontSizeProperty, 12d);
                label1.SetValue(global::Microsoft.Maui.Controls.Grid.HorizontalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.Start);
                // Same getter, setter and change-listener shape as the title binding, but reads,
                // writes and watches Description.
                global::Microsoft.Maui.Controls.Internals.TypedBinding<global::RensaTix.ViewModel.GenericComboBoxViewModel, string> descriptionBinding = new global::Microsoft.Maui.Controls.Internals.TypedBinding<global::RensaTix.ViewModel.GenericComboBoxViewModel, string>((global::RensaTix.ViewModel.GenericComboBoxViewModel bindingItemSource) =>
                {
                    if (bindingItemSource is global::RensaTix.ViewModel.GenericComboBoxViewModel bindingItem)
                    {
                        return (bindingItem.Description, true);
                    }
                    return default;
                },
                (global::RensaTix.ViewModel.GenericComboBoxViewModel bindingItemSource, string value) =>
                {
                    if (bindingItemSource is global::RensaTix.ViewModel.GenericComboBoxViewModel bindingItem)
                    {
                        bindingItem.Description = value;
                    }
                },
                new global::System.Tuple<global::System.Func<global::RensaTix.ViewModel.GenericComboBoxViewModel, object>, string>[] {
                    new global::System.Tuple<global::System.Func<global::RensaTix.ViewModel.GenericComboBoxViewModel, object>, string>(GetSource, "Description")
                });
                label1.SetBinding(global::Microsoft.Maui.Controls.Label.TextProperty, descriptionBinding);
                label1.SetValue(global::Microsoft.Maui.Controls.Label.TextColorProperty, global::Microsoft.Maui.Graphics.Colors.Black);
                label1.SetValue(global::Microsoft.Maui.Controls.Label.VerticalTextAlignmentProperty, global::Microsoft.Maui.TextAlignment.Center);
                // This label's font family is given by name, while the title label keeps the
                // default family.
                label1.SetValue(global::Microsoft.Maui.Controls.Label.FontFamilyProperty, "PretendardLight");
                grid.Children.Add(label1);
                // The text grid is added to grid1 only after both labels are in it, which
                // completes the tree.
                grid1.Children.Add(grid);
                return grid1;
            }

            /// <summary>
            /// Shared getter for both Icon bindings. It returns the Icon with a true flag, or
            /// default (null with a false flag) when there is no source.
            /// </summary>
            private static global::System.ValueTuple<global::Microsoft.Maui.Controls.ImageSource, bool> GetIcon(global::RensaTix.ViewModel.GenericComboBoxViewModel source)
            {
                if (source != null)
                {
                    return (source.Icon, true);
                }
                return default;
            }

            /// <summary>
            /// Shared setter for both Icon bindings, which writes back to Icon and ignores a null
            /// source.
            /// </summary>
            private static void SetIcon(global::RensaTix.ViewModel.GenericComboBoxViewModel source, global::Microsoft.Maui.Controls.ImageSource value)
            {
                if (source != null)
                {
                    source.Icon = value;
                }
            }

            /// <summary>
            /// Returns the item itself, so each binding's change handler listens on the view model
            /// rather than on a nested object.
            /// </summary>
            private static object GetSource(global::RensaTix.ViewModel.GenericComboBoxViewModel source)
            {
                return source;
            }
        }
    }
}
