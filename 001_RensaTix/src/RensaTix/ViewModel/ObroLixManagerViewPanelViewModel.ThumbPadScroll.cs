/*
 * Expands the panel once the thumb pad list has been scrolled more than 10 units down. The check
 * only acts while the panel is collapsed, so later scroll events do nothing until something else
 * clears IsContainerExpanded.
 */
using RensaTix.Helpers;
using CommunityToolkit.Maui.Extensions;
using CommunityToolkit.Mvvm.Messaging;
using Newtonsoft.Json;
using Plugin.Maui.Audio;
using System;
using System.Net.Mail;
using System.Resources;

namespace RensaTix.ViewModel;

public partial class ObroLixManagerViewPanelViewModel
{
    #region View LifeCycle Methods
    private async Task OnThumbPadScrollChanged(ItemsViewScrolledEventArgs e)
    {
        if (!this.IsContainerExpanded && e.VerticalOffset > 10)
        {
            try
            {
                // Adding a top padding equal to the expanded height pushes the content below the
                // panel, and the icon and label switch to the collapse state.
                this.IsContainerExpanded = true;
                this.ContainerPadding = new Microsoft.Maui.Thickness(0, this.ContainerExpandedHeight, 0, 0);
                this.IconExpandOrCollapsed = "down_s_50.png";
                this.ExpandOrCollapsedText = "축소";
            }
            catch (Exception ex)
            {

            }
        }
    }
    #endregion
}
