/*
 * Handles annotation add, edit and remove notifications for the viewer. Each change is wrapped in
 * an IChangeCommand and registered with a lazily created ChangeTracker, whose PropertyChanged
 * refreshes the Undo and Redo commands. The public Added, Edited, Removed and Deselected events
 * are raised only when ChangeTracker reports no undo/redo operation in progress. The file also
 * confirms wet ink strokes at the end of an ink session and keeps the desktop and mobile toolbars
 * in step with the annotation mode and the undo/redo stacks. After a redaction it clears the
 * marks, reloads the document and empties the undo history, and it can strip annotations and form
 * widgets that overlap redaction marks.
 */
#nullable disable
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;
using Microsoft.Maui.Platform;
using Syncfusion.Maui.Buttons;
using Syncfusion.Maui.Core.Internals;
using Syncfusion.Maui.Core.Primitives;
using Syncfusion.Maui.TabView;
using Syncfusion.Maui.Toolbar;
using Syncfusion.Pdf;
using Syncfusion.PdfToImageConverter;
using Color = Microsoft.Maui.Graphics.Color;
using ICommand = System.Windows.Input.ICommand;
using Size = Microsoft.Maui.Graphics.Size;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Represents the Syncfusion .NET MAUI PDF Viewer control.
    /// </summary>
    public sealed partial class CalvaRo
    {
        /// <summary>
        /// Triggers when the 'InkSessionEnded' event is raised.
        /// </summary>
        private void AnnotationsLoader_InkSessionEnded(object sender, InkSessionEndedEventArgs e)
        {
            // Only inks that pass the page filter are collected here, so they can leave the
            // loader's unconfirmed list after the foreach ends rather than while e.UnconfirmedInks
            // is being enumerated.
            var confirmedInks = new List<InkAnnotation>();
            foreach (var ink in e.UnconfirmedInks)
            {
                // PageNumberToSkip of -1 confirms every ink. With PageNumberToSkip = 3, inks on
                // pages 1 and 2 turn Dry and raise AnnotationAdded, while an ink on page 3 stays
                // wet and unconfirmed.
                if (e.PageNumberToSkip == -1 || ink.PageNumber != e.PageNumberToSkip)
                {
                    // Confirmed strokes are the ones held back from AnnotationAdded by
                    // AnnotationsLoader_AnnotationAdded while ink strokes are being aggregated, so
                    // the event for them is raised here.
                    ink.State = InkState.Dry;
                    var arg = ink;
                    this.AnnotationAdded?.Invoke(this, new AnnotationEventArgs(arg));
                    confirmedInks.Add(arg);
                }
            }

            foreach (var confirmedInk in confirmedInks)
            {
                // The loader and its list are null-checked, so a missing loader leaves the
                // confirmed inks in place without throwing.
                annotationsLoader?.UnconfirmedInks?.Remove(confirmedInk);
            }

            // If DocumentView is null the comparison with a null count is false and the loop does
            // not run. With PageNumberToSkip = -1 every page view's ink canvas is reset, because
            // no page number equals -1.
            for (int i = 0; i < DocumentView?.Children.Count; i++)
            {
                if (DocumentView.Children[i] is PdfPageView view && view.PageNumber != e.PageNumberToSkip)
                {
                    view.ResetInkCanvas();
                }
            }
        }

        // ShowToast stands once, in CalvaRo.AsyncHelpers.cs.

        /// <summary>
        /// Method to handle toast message for CalvaRo.
        /// </summary>
        internal void CreateToast()
        {
            // Builds the toast view but does not add it to any layout. Opacity 0 keeps it
            // invisible until something raises its opacity.
            toast = new Border()
            {
                AutomationId = "toast",
                BackgroundColor = ToastBackgroundColor,
                Padding = new Thickness(8),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Opacity = 0
            };

            toast.StrokeShape = new RoundRectangle()
            {
                CornerRadius = 4,
            };

            toastText = new Label
            {
                AutomationId = "toastText",
                TextColor = ToastTextColor,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Center,
            };

            // The label is the border's only content, so toast text is set through toastText
            // rather than on the border.
            toast.Content = toastText;   
        }

        /// <summary>
        /// Triggers when the 'PageTapped' event is raised.
        /// </summary>
        private void AnnotationsLoader_PageTapped(object sender, EventArgs e)
        {
            // A tap on empty page area clears both the annotation selection and the redaction mark
            // selection. It then re-renders the toolbar for the active drawing mode so that mode's
            // options stay on screen.
            DeselectAnnotation(SelectedAnnotation);
            DeselectRedactionMark(SelectedRedactionMark);
            RenderCurrentAnnotationToolbar();
            // The signature dialog is closed only when its overlay is actually attached to this
            // control.
            if (this.signatureViewOverlay != null && this.Children.Contains(this.signatureViewOverlay))
            {
                this.CloseSignatureDialog();
            }
        }

        /// <summary>
        /// Method to render current annotation's toolbar.
        /// </summary>
        private void RenderCurrentAnnotationToolbar()
        {
            // Each mode maps to exactly one desktop toolbar. Only one branch can match because
            // AnnotationMode holds a single value. Modes not listed here, such as None, FreeText
            // or StickyNote, render no toolbar.
            if (this.AnnotationMode == AnnotationMode.StrikeOut)
            {
                this.RenderToolbarView(this.StrikeOutAnnotationToolbarViewDesktop, true);
            }

            if (this.AnnotationMode == AnnotationMode.Highlight)
            {
                this.RenderToolbarView(this.HighlightAnnotationToolbarViewDesktop, true);
            }

            if (this.AnnotationMode == AnnotationMode.Underline)
            {
                this.RenderToolbarView(this.UnderlineAnnotationToolbarViewDesktop, true);
            }

            if (this.AnnotationMode == AnnotationMode.Squiggly)
            {
                this.RenderToolbarView(this.SquigglyAnnotationToolbarViewDesktop, true);
            }

            if (this.AnnotationMode == AnnotationMode.Ink)
            {
                this.RenderToolbarView(this.InkSecondaryAnnotationToolbarViewDesktop, true);
            }

            if (this.AnnotationMode == AnnotationMode.Circle)
            {
                this.RenderToolbarView(this.CircleSecondaryAnnotationToolbarViewDesktop, true);
            }

            if (this.AnnotationMode == AnnotationMode.Arrow)
            {
                this.RenderToolbarView(this.ArrowSecondaryAnnotationToolbarViewDesktop, true);
            }

            if (this.AnnotationMode == AnnotationMode.Line)
            {
                this.RenderToolbarView(this.LineSecondaryAnnotationToolbarViewDesktop, true);
            }

            if (this.AnnotationMode == AnnotationMode.Square)
            {
                this.RenderToolbarView(this.RectangleSecondaryAnnotationToolbarViewDesktop, true);
            }

            if (this.AnnotationMode == AnnotationMode.Polygon)
            {
                this.RenderToolbarView(this.PolygonSecondaryAnnotationToolbarViewDesktop, true);
            }

            if (this.AnnotationMode == AnnotationMode.Polyline)
            {
                this.RenderToolbarView(this.PolylineSecondaryAnnotationToolbarViewDesktop, true);
            }
        }

        /// <summary>
        /// Method to check whether the change tracker went ready or not.
        /// </summary>
        internal void CheckChangeTrackerReady()
        {
            // The tracker is created on first use, and its handler is attached only at creation,
            // so repeated calls never subscribe twice. Every path that registers a change calls
            // this first.
            if (changeTracker == null)
            {
                changeTracker = new ChangeTracker();
                changeTracker.PropertyChanged += ChangeTracker_PropertyChanged;
            }
        }
        /// <summary>
        /// Method to disable or enable single page pan mode.
        /// </summary>
        /// <param name="enable">Whether the pan mode is enabled.</param>
        private void DisableOrEnableSinglePagePanMode(bool enable)
        {
            // When SinglePageViewContainer is null the loop condition compares against null, which
            // is false, so nothing runs. true sets each page's listener to PenGestures, and false
            // sets it back to Default.
            for (int i = 0; i < this.SinglePageViewContainer?.Pages.Length; i++)
            {
                var singlepageScrollView = this.SinglePageViewContainer.Pages[i];
                if (singlepageScrollView != null && singlepageScrollView.m_panZoomListener != null)
                {
                    singlepageScrollView.m_panZoomListener.PanMode =
                        enable ? PanMode.PenGestures : PanMode.Default;
                }
            }
        }

        /// <summary>
        /// Method to disable or enable scroll view orientation.
        /// </summary>
        /// <param name="enable">Whether scrolling is enabled.</param>
        private void DisableOrEnableScrollOrientation(bool enable)
        {
            // In continuous layout the one shared ScrollView is switched. If the layout is
            // continuous but ScrollView is null, control falls to the per-page branch instead.
            if (PageLayoutMode == PageLayoutMode.Continuous && ScrollView != null)
            {
                ScrollView.Orientation = enable ? ScrollOrientation.Both : ScrollOrientation.Neither;
            }
            else
            {
                // Only single pages that have a pan-zoom listener get their orientation changed.
                // Both maps to enabled and Neither maps to disabled.
                for (int i = 0; i < this.SinglePageViewContainer?.Pages.Length; i++)
                {
                    var singlepageScrollView = this.SinglePageViewContainer.Pages[i];
                    if (singlepageScrollView != null && singlepageScrollView.m_panZoomListener != null)
                    {
                        singlepageScrollView.Orientation =
                            enable ? ScrollOrientation.Both : ScrollOrientation.Neither;
                    }
                }
            }
        }

        /// <summary>
        /// Called when the <see cref="ChangeTracker"/> raise the <see cref="ChangeTracker.PropertyChanged" /> event.
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">PropertyChangedEventArgs</param>
        private void ChangeTracker_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The refresh is marshalled through DispatcherUtils because ChangeCanExecute raises
            // CanExecuteChanged, which bound buttons react to on the UI thread.
            DispatcherUtils.Dispatch(
                this,
                () =>
                {
                    if (e.PropertyName == "CanUndo")
                    {
                        // Only commands of the MAUI Command type are refreshed. Any other ICommand
                        // assigned to UndoCommand or RedoCommand keeps its old CanExecute state
                        // until it refreshes itself.
                        if (this.UndoCommand is Command command)
                        {
                            command.ChangeCanExecute();
                        }
                    }

                    if (e.PropertyName == "CanRedo")
                    {
                        if (this.RedoCommand is Command command)
                        {
                            command.ChangeCanExecute();
                        }
                    }
                });
        }

        /// <summary>
        /// Checks if annotation is erased inked annotation
        /// </summary>
        /// <param name="annotation">Annotation</param>
        /// <param name="args">AnnotationPropertyChangedEventArgs</param>
        private bool isErasedInkAnnotation(Annotation annotation, AnnotationPropertyChangedEventArgs? args)
        {
            // Returns false in one case only: an ink annotation whose PointsCollection changed
            // while the mode is InkEraser. Non-ink annotations, a null args, and any other
            // property or mode all return true.
            if (annotation is InkAnnotation)
            {
                if (args != null && (this.AnnotationMode == AnnotationMode.InkEraser && "PointsCollection" == args.PropertyName))
                {
                    return false;
                }

                return true;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Called when the <see cref="AnnotationsLoader"/> raise the <see cref="OnAnnotationEdited" /> event.
        /// </summary>
        /// <param name="annotation">Annotation</param>
        /// <param name="args">AnnotationPropertyChangedEventArgs</param>
        private void OnAnnotationEdited(Annotation? annotation, AnnotationPropertyChangedEventArgs? args)
        {
            // Because of the check above, point edits made by the ink eraser are neither
            // registered for undo nor reported through AnnotationEdited. They still set
            // modificationMade and refresh the buttons below.
            if (annotation != null && args != null && this.isErasedInkAnnotation(annotation, args) == true)
            {
                this.CheckChangeTrackerReady();
                // The command keeps the property name with its old and new values, so the tracker
                // can later reapply either value.
                IChangeCommand changeCommand = new AnnotationEditCommand(
                    annotation,
                    args.PropertyName,
                    args.OldValue,
                    args.NewValue);
                changeTracker?.RegisterChange(changeCommand);
                var arg = new AnnotationEventArgs(annotation);
                // During an undo or redo the tracker itself replays the edit, so AnnotationEdited
                // is suppressed here to avoid raising it twice.
                if (changeTracker == null || !changeTracker.UndoRedoOperationInProgress)
                {
                    this.AnnotationEdited?.Invoke(this, arg);
                }
            }

            this.modificationMade = true;

            this.UpdateUndoRedoButtons();
        }

        /// <summary>
        /// Triggers when the undo redo operation performed.
        /// </summary>
        private void UpdateUndoRedoToolbarVisibility()
        {
            // Syncs only the desktop toolbar. Each button is enabled exactly when its stack holds
            // at least one entry, and disabled when the tracker has not been created yet.
            if (TopToolbarDesktop?.UndoView?.View != null)
            {
                if (changeTracker != null && changeTracker.UndoStack.Count > 0)
                {
                    TopToolbarDesktop.UndoView.View.IsEnabled = true;
                }
                else
                {
                    TopToolbarDesktop.UndoView.View.IsEnabled = false;
                }
            }

            if (TopToolbarDesktop?.RedoView?.View != null)
            {
                if (changeTracker != null && changeTracker.RedoStack.Count > 0)
                {
                    TopToolbarDesktop.RedoView.View.IsEnabled = true;
                }
                else
                {
                    TopToolbarDesktop.RedoView.View.IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// Method performs the undo action.
        /// </summary>
        internal void Undo()
        {
            // Dialogs are closed after the undo has been applied. The undo buttons then reflect
            // the entries left on UndoStack; for example, with one entry before the call they end
            // up disabled.
            this.changeTracker?.Undo();
            this.CloseAllDialogs();

            if (TopToolbarMobile?.UndoView?.View != null)
            {
                if (changeTracker != null && changeTracker.UndoStack.Count > 0)
                {
                    TopToolbarMobile.UndoView.View.IsEnabled = true;
                }
                else
                {
                    TopToolbarMobile.UndoView.View.IsEnabled = false;
                }
            }

            if (TopToolbarMobile?.RedoView?.View != null)
            {
                // Redo is enabled here without checking RedoStack.
                TopToolbarMobile.RedoView.View.IsEnabled = true;
            }

            if (TopToolbarDesktop?.UndoView?.View != null)
            {
                if (changeTracker != null && changeTracker.UndoStack.Count > 0)
                {
                    TopToolbarDesktop.UndoView.View.IsEnabled = true;
                }
                else
                {
                    TopToolbarDesktop.UndoView.View.IsEnabled = false;
                }
            }

            if (TopToolbarDesktop?.RedoView?.View != null)
            {
                TopToolbarDesktop.RedoView.View.IsEnabled = true;
            }
        }

        /// <summary>
        /// Method performs the redo action.
        /// </summary>
        internal void Redo()
        {
            // Only the redo buttons are recomputed here from the remaining RedoStack count; the
            // undo buttons keep whatever state they had before.
            this.changeTracker?.Redo();
            this.CloseAllDialogs();

            if (TopToolbarMobile?.RedoView?.View != null)
            {
                if (changeTracker != null && changeTracker.RedoStack.Count > 0)
                {
                    TopToolbarMobile.RedoView.View.IsEnabled = true;
                }
                else
                {
                    TopToolbarMobile.RedoView.View.IsEnabled = false;
                }
            }

            if (TopToolbarDesktop?.RedoView?.View != null)
            {
                if (changeTracker != null && changeTracker.RedoStack.Count > 0)
                {
                    TopToolbarDesktop.RedoView.View.IsEnabled = true;
                }
                else
                {
                    TopToolbarDesktop.RedoView.View.IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// Method to handle the 'Annotation Deselected' Event.
        /// </summary>
        private void
        AnnotationsLoader_AnnotationDeselected(object sender, AnnotationEventArgs e)
        {
            // Restores double-tap zoom on the continuous scroll view. Single pages follow the
            // control's own AllowDoubleTapZoom setting instead of being forced on.
            if (this.ScrollView != null && this.ScrollView.m_panZoomListener != null
              && !this.ScrollView.m_panZoomListener.AllowDoubleTapZoom)
            {
                this.ScrollView.m_panZoomListener.AllowDoubleTapZoom = true;
            }

            this.SetSinglePageDoubleTapZoom(this.AllowDoubleTapZoom);
            // Passing true puts every single page's pan listener back to PenGestures.
            this.DisableOrEnableSinglePagePanMode(true);
            SelectedAnnotation = null;

            // The comments panel is told about the deselection only while it is visible and the
            // event carries an annotation.
            if (IsCommentsPanelVisible && CommentsPanel != null && e.Annotation != null)
            {
                CommentsPanel.DeselectAnnotation(e.Annotation);
            }

            CloseDialog(StickyNoteDialog, false);
            this.EnableAnnotationsEditToolbarDesktopItems();
            // The signature button's background is cleared only while that button is enabled.
            if (this.AnnotationsToolbarViewDesktop != null && this.AnnotationsToolbarViewDesktop.SignatureButton != null && this.AnnotationsToolbarViewDesktop.SignatureButton.IsEnabled)
            {
                this.AnnotationsToolbarViewDesktop.SignatureButton.Background = Colors.Transparent;
            }

            // Hide toolbar view
            if (this.AnnotationsToolbarViewDesktop != null)
            {
                // If no toolbar item is named ColorPickerSeparator, or the toolbar or its items
                // are null, the null-conditional chain leaves everything unchanged.
                this.AnnotationsToolbarViewDesktop.ScrollableToolbar?.Items?.OfType<SfToolbarItem>().FirstOrDefault(i => i.Name == "ColorPickerSeparator")?.View.IsVisible = false;
                if (this.AnnotationsToolbarViewDesktop.DeleteButton is not null)
                {
                    this.AnnotationsToolbarViewDesktop.DeleteButton.IsVisible = false;
                }
            }

            // let ChangeTracker raise AnnotationDeselected event when undo/redo operation is performed.
            if (changeTracker == null || !changeTracker.UndoRedoOperationInProgress)
            {
                this.AnnotationDeselected?.Invoke(this, e);
            }
        }

        /// <summary>
        /// Method to enable Annotations Edit Toolbar.
        /// </summary>
        internal void EnableAnnotationsEditToolbarDesktopItems()
        {
            // Re-enables every item with a view across ten desktop toolbars. Any toolbar that is
            // null, or has no Items, is skipped.
            if (this.AnnotationsToolbarViewDesktop != null && this.AnnotationsToolbarViewDesktop.Items != null)
            {
                for (int i = 0; i < this.AnnotationsToolbarViewDesktop.Items.Count; i++)
                {
                    ToolbarItem? item = this.AnnotationsToolbarViewDesktop.Items[i];
                    if (item != null && item.View != null)
                    {
                        item.View.IsEnabled = true;
                    }
                }
            }

            if (this.InkSecondaryAnnotationToolbarViewDesktop != null && this.InkSecondaryAnnotationToolbarViewDesktop.Items != null)
            {
                for (int i = 0; i < this.InkSecondaryAnnotationToolbarViewDesktop.Items.Count; i++)
                {
                    ToolbarItem? item = this.InkSecondaryAnnotationToolbarViewDesktop.Items[i];
                    if (item != null && item.View != null)
                    {
                        item.View.IsEnabled = true;
                    }
                }
            }

            if (this.FreeTextSecondaryAnnotationToolbarViewDesktop != null && this.FreeTextSecondaryAnnotationToolbarViewDesktop.Items != null)
            {
                for (int i = 0; i < this.FreeTextSecondaryAnnotationToolbarViewDesktop.Items.Count; i++)
                {
                    ToolbarItem? item = this.FreeTextSecondaryAnnotationToolbarViewDesktop.Items[i];
                    if (item != null && item.View != null)
                    {
                        item.View.IsEnabled = true;
                    }
                }
            }

            if (this.CircleSecondaryAnnotationToolbarViewDesktop != null && this.CircleSecondaryAnnotationToolbarViewDesktop.Items != null)
            {
                for (int i = 0; i < this.CircleSecondaryAnnotationToolbarViewDesktop.Items.Count; i++)
                {
                    ToolbarItem? item = this.CircleSecondaryAnnotationToolbarViewDesktop.Items[i];
                    if (item != null && item.View != null)
                    {
                        item.View.IsEnabled = true;
                    }
                }
            }

            if (this.RectangleSecondaryAnnotationToolbarViewDesktop != null && this.RectangleSecondaryAnnotationToolbarViewDesktop.Items != null)
            {
                for (int i = 0; i < this.RectangleSecondaryAnnotationToolbarViewDesktop.Items.Count; i++)
                {
                    ToolbarItem? item = this.RectangleSecondaryAnnotationToolbarViewDesktop.Items[i];
                    if (item != null && item.View != null)
                    {
                        item.View.IsEnabled = true;
                    }
                }
            }

            if (this.LineSecondaryAnnotationToolbarViewDesktop != null && this.LineSecondaryAnnotationToolbarViewDesktop.Items != null)
            {
                for (int i = 0; i < this.LineSecondaryAnnotationToolbarViewDesktop.Items.Count; i++)
                {
                    ToolbarItem? item = this.LineSecondaryAnnotationToolbarViewDesktop.Items[i];
                    if (item != null && item.View != null)
                    {
                        item.View.IsEnabled = true;
                    }
                }
            }

            if (this.ArrowSecondaryAnnotationToolbarViewDesktop != null && this.ArrowSecondaryAnnotationToolbarViewDesktop.Items != null)
            {
                for (int i = 0; i < this.ArrowSecondaryAnnotationToolbarViewDesktop.Items.Count; i++)
                {
                    ToolbarItem? item = this.ArrowSecondaryAnnotationToolbarViewDesktop.Items[i];
                    if (item != null && item.View != null)
                    {
                        item.View.IsEnabled = true;
                    }
                }
            }

            if (this.PolygonSecondaryAnnotationToolbarViewDesktop != null && this.PolygonSecondaryAnnotationToolbarViewDesktop.Items != null)
            {
                for (int i = 0; i < this.PolygonSecondaryAnnotationToolbarViewDesktop.Items.Count; i++)
                {
                    ToolbarItem? item = this.PolygonSecondaryAnnotationToolbarViewDesktop.Items[i];
                    if (item != null && item.View != null)
                    {
                        item.View.IsEnabled = true;
                    }
                }
            }

            if (this.StickyNoteSecondaryAnnotationToolbarViewDesktop != null && this.StickyNoteSecondaryAnnotationToolbarViewDesktop.Items != null)
            {
                for (int i = 0; i < this.StickyNoteSecondaryAnnotationToolbarViewDesktop.Items.Count; i++)
                {
                    ToolbarItem? item = this.StickyNoteSecondaryAnnotationToolbarViewDesktop.Items[i];
                    if (item != null && item.View != null)
                    {
                        item.View.IsEnabled = true;
                    }
                }
            }

            if (this.StampAnnotationToolbarViewDesktop != null && this.StampAnnotationToolbarViewDesktop.Items != null)
            {
                for (int i = 0; i < this.StampAnnotationToolbarViewDesktop.Items.Count; i++)
                {
                    ToolbarItem? item = this.StampAnnotationToolbarViewDesktop.Items[i];
                    if (item != null && item.View != null)
                    {
                        item.View.IsEnabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Called when the <see cref="AnnotationsLoader"/> raise the <see cref="OnAnnotationRemoved" /> event.
        /// </summary>
        /// <param name="removedAnnotation">Annotation</param>
        private void OnAnnotationRemoved(Annotation removedAnnotation)
        {
            Annotation annotation = removedAnnotation;
            // A signature field whose current Signature is the removed annotation is detached from
            // it, so the field no longer points at an annotation that is gone.
            var signature = this.FormFields.Where(field => field is SignatureFormField sf && sf.Signature == annotation).FirstOrDefault() as SignatureFormField;
            if (signature != null)
            {
                signature.Signature = null;
            }

            this.CheckChangeTrackerReady();
            // The two delegates are passed in the reverse order to OnAnnotationAdded.
            // AddAnnotation takes the slot where an addition puts RemoveAnnotation, so the same
            // command type works in the opposite direction to an add.
            IChangeCommand changeCommand = new AnnotationAddRemoveCommand(
                annotation,
                this.AddAnnotation,
                this.RemoveAnnotation);
            changeTracker?.RegisterChange(changeCommand);
            if (changeTracker == null || !changeTracker.UndoRedoOperationInProgress)
            {
                this.AnnotationRemoved?.Invoke(this, new AnnotationEventArgs(annotation));
            }

            this.modificationMade = true;

            this.UpdateUndoRedoButtons();
            // A removed ink that was still wet and unconfirmed is dropped from the loader's
            // pending list. Only the canvas of that ink's page is reset in continuous view, while
            // the single-page container clears its unconfirmed ink outright.
            if (annotation is InkAnnotation ink
                && ink.State == InkState.Wet
                && annotationsLoader != null
                && this.annotationsLoader.UnconfirmedInks != null
                && this.annotationsLoader.UnconfirmedInks.Contains(ink))
            {
                this.annotationsLoader.UnconfirmedInks.Remove(ink);
                for (int i = 0; i < DocumentView?.Children.Count; i++)
                {
                    if (DocumentView.Children[i] is PdfPageView view && view.PageNumber == ink.PageNumber)
                    {
                        view.ResetInkCanvas();
                    }
                }

                if (this.SinglePageViewContainer != null && this.SinglePageViewContainer.Pages != null)
                {
                    this.SinglePageViewContainer.ClearUnconfirmedInkAnnotation();
                }
            }


            // Hides the mobile colour, thickness/opacity and sticky-note icon toolbars, since they
            // belonged to the annotation that no longer exists.
            if (ColorToolbarViewMobile?.FixedToolbarView != null)
            {
                ColorToolbarViewMobile.FixedToolbarView.IsVisible = false;
                this.ColorToolbarViewMobile.IsStrokeColorToolbarVisible = false;
                ColorToolbarViewMobile.IsFillColorToolbarVisible = false;
            }

            if (SliderToolbarViewMobile?.FixedToolbarView != null)
            {
                SliderToolbarViewMobile.FixedToolbarView.IsVisible = false;
                this.SliderToolbarViewMobile.IsThicknessToolbarVisible = false;
                SliderToolbarViewMobile.IsFillOpacityToolbarVisible = false;
            }

            if(StickyNoteIconsViewMobile?.ScrollableToolbar != null)
            {
               StickyNoteIconsViewMobile.ScrollableToolbar.IsVisible =false;
            }
        }

        /// <summary>
        /// Raises the <see cref="SignatureModalViewAppearing"/> event.
        /// </summary>
        /// <param name="e">FormFieldModalViewAppearingEventArgs</param>
        internal void OnSignatureModalViewAppearing(FormFieldModalViewAppearingEventArgs e)
        {
            SignatureModalViewAppearing?.Invoke(this, e);
        }

        /// <summary>
        /// Raises the <see cref="CustomStampModalViewAppearing"/> event.
        /// </summary>
        /// <param name="e">AnnotationModalViewAppearingEventArgs</param>
        internal void OnCustomStampModalViewAppearing(AnnotationModalViewAppearingEventArgs e)
        {
            CustomStampModalViewAppearing?.Invoke(this, e);
        }

        /// <summary>
        /// Raises the <see cref="SignatureModalViewDisappearing"/> event.
        /// </summary>
        /// <param name="e">EventArgs</param>
        internal void OnSignatureModalViewDisappearing(EventArgs e)
        {
            SignatureModalViewDisappearing?.Invoke(this, e);
        }

        /// <summary>
        /// Raises the <see cref="CustomStampModalViewDisappearing"/> event.
        /// </summary>
        /// <param name="e">EventArgs</param>
        internal void OnCustomStampModalViewDisappearing(EventArgs e)
        {
            CustomStampModalViewDisappearing?.Invoke(this, e);
        }

        /// <summary>
        /// Called when the <see cref="AnnotationsLoader"/> raise the <see cref="OnAnnotationAdded" /> event.
        /// </summary>
        /// <param name="addedAnnotation">Annotation</param>
        private void OnAnnotationAdded(Annotation addedAnnotation)
        {
            Annotation annotation = addedAnnotation;
            // Here the field is matched by AssociatedSignature rather than Signature. That lets a
            // re-added annotation, for example after undoing a removal, be attached again to the
            // field it came from.
            var signature = this.FormFields.Where(field => field is SignatureFormField sf && sf.AssociatedSignature == annotation).FirstOrDefault() as SignatureFormField;
            if (signature != null)
            {
                signature.Signature = annotation;
            }

            this.CheckChangeTrackerReady();
            // RemoveAnnotation takes the first slot and AddAnnotation the second, mirroring
            // OnAnnotationRemoved.
            IChangeCommand changeCommand = new AnnotationAddRemoveCommand(
                annotation,
                this.RemoveAnnotation,
                this.AddAnnotation);
            changeTracker?.RegisterChange(changeCommand);
            if (changeTracker == null || !changeTracker.UndoRedoOperationInProgress)
            {
                this.AnnotationAdded?.Invoke(this, new AnnotationEventArgs(annotation));
            }

            this.modificationMade = true;

            this.UpdateUndoRedoButtons();

            if (annotation is StickyNoteAnnotation)
            {
                // Sticky note mode ends as soon as one note is placed.
                if (this.AnnotationMode == AnnotationMode.StickyNote)
                {
                    this.AnnotationMode = AnnotationMode.None;
                }
            }
            else if (annotation is FreeTextAnnotation)
            {
                if (this.AnnotationMode == AnnotationMode.FreeText)
                {
                    // Free text mode is reset on a later dispatcher pass rather than inline. At
                    // the toolbar check below the mode is therefore still FreeText, so
                    // previousToolbar is not hidden on this path.
                    this.Dispatcher.Dispatch(() =>
                    {
                        this.AnnotationMode = AnnotationMode.None;
                    });
                }
            }

            // Hide the toolbar when annotation mode is none.
            if (this.previousToolbar != null && this.AnnotationMode == AnnotationMode.None)
            {
                this.previousToolbar.IsVisible = false;
            }
        }
        /// <summary>
        /// Triggers when the 'AnnotationAdded' event is raised.
        /// </summary>
        private void AnnotationsLoader_AnnotationAdded(object sender, AnnotationEventArgs e)
        {
            // Unlike OnAnnotationAdded, this path registers the command without checking
            // UndoRedoOperationInProgress. It also registers nothing when e.Annotation is null.
            this.CheckChangeTrackerReady();
            this.modificationMade = true;

            this.UpdateUndoRedoButtons();
            if (e.Annotation != null)
            {
                IChangeCommand changeCommand = new AnnotationAddRemoveCommand(
                    e.Annotation,
                    this.RemoveAnnotation,
                    this.AddAnnotation);
                changeTracker?.RegisterChange(changeCommand);
            }

            // When ink strokes are aggregated, each stroke added in Ink mode stays silent here.
            // The event for it is raised once the stroke is confirmed in
            // AnnotationsLoader_InkSessionEnded.
            if (e.Annotation is InkAnnotation ink && this.AnnotationMode == AnnotationMode.Ink && this.AnnotationSettings.Ink.AggregateInkStrokes)
            {
                return;
            }
            this.AnnotationAdded?.Invoke(this, e);
        }

        /// <summary>
        /// Called when redaction is applied.
        /// </summary>
        private void OnRedactionApplied(object sender, RedactionAppliedEventArgs e)
        {
            // The order matters. Marks are cleared first, then the document is reloaded, then undo
            // history is dropped, because entries made before the redaction may refer to content
            // that no longer exists. RedactAsync ends once this has run.
            var reloaded = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
            // The pending task is stored before dispatching, so a caller can await it even if the
            // work has not started. RunContinuationsAsynchronously keeps awaiting code from
            // running inline inside TrySetResult on the dispatcher.
            this.redactionReloaded = reloaded.Task;
            DispatcherUtils.Dispatch(
                this,
                () =>
            {
                try
                {
                    // Refresh view and reload PDF document.
                    if (this.PageLayoutMode == PageLayoutMode.Single)
                    {
                        // In single-page layout the annotation views are cleared before the
                        // reload, so no views from the old page content stay on screen.
                        this.SinglePageViewContainer?.ClearAnnotationViews();
                    }

                    ResetRedactionManager();
                    ReloadDocument();
                    this.CheckChangeTrackerReady();
                    // Both stacks are emptied, so the refreshes that follow see zero counts and
                    // disable the undo and redo buttons.
                    changeTracker?.ClearStacks();
                    this.modificationMade = true;
                    this.UpdateUndoRedoButtons();
                    this.UpdateUndoRedoToolbarVisibility();
                }
                finally
                {
                    // Completing in finally means awaiting code is released even if the reload or
                    // the reset throws.
                    reloaded.TrySetResult();
                }
            });
        }

        /// <summary>
        /// Called when redaction manager is reset.
        /// </summary>
        internal void ResetRedactionManager()
        {
            // Without a redaction manager there are no marks to reset, so this returns at once.
            if (this.RedactionManager == null)
            {
                return;
            }
            DispatcherUtils.Dispatch(this, () =>
            {
                // Removes the mark views first, then leaves redaction mode, then empties the
                // manager's mark collection.
                this.RemoveAllRedactionMarks();
                this.RedactionMode = RedactionMode.None;
                this.RedactionManager.RedactionMarks.Clear();
                this.CheckChangeTrackerReady();
                this.UpdateUndoRedoToolbarVisibility();
            });
        }

        /// <summary>
        /// Reload the pdf document after applying redaction.
        /// </summary>
        internal void ReloadDocument()
        {
            // The document manager reloads first, so the page views rebuilt next and the page and
            // content requests from the viewport manager all read the reloaded document.
            m_documentManager?.ReloadDocument();
            if (this.PageLayoutMode == PageLayoutMode.Continuous)
            {
                this.DocumentView?.ReloadPages();
            }
            else
            {
                this.SinglePageViewContainer?.ReloadPages();
            }
            m_viewportManager?.InvokePagesRequest();
            m_viewportManager?.InvokePageContentsRequest();
        }

        /// <summary>
        /// Removes the annotations within the bounds of the redaction mark.
        /// </summary>
        /// <param name="changeToken">Cancellation token for the change tracker operation.</param>
        internal void RemoveAnnotationsWithinRedactionBounds(CancellationToken changeToken)
        {
            // Cancellation is checked before each mark and before each annotation. It is not
            // checked inside the form field loop, so a field pass that has started runs to its
            // end.
            foreach (RedactionMark redactionMark in RedactionMarks)
            {
                if (changeToken.IsCancellationRequested)
                {
                    return;
                }

                // Pages are indexed from zero while mark page numbers start at one; for example, a
                // mark on page 1 reads Pages[0].
                PdfLoadedPage page =
                m_documentManager?.LoadedDocument?.Pages[redactionMark.PageNumber - 1] as PdfLoadedPage;

                // Remove available annotations from annotation loader.
                if (annotationsLoader?.Annotations?.Count > 0)
                {
                    // Start from the end to safely remove items while iterating.
                    for (int i = annotationsLoader.Annotations.Count - 1; i >= 0; i--)
                    {
                        if (changeToken.IsCancellationRequested)
                        {
                            return;
                        }

                        Annotation annotation = annotationsLoader.Annotations[i];
                        if (annotation.PageNumber == redactionMark.PageNumber)
                        {
                            var annotationBounds = annotation.BoundingBox;

                            // Any overlap is enough, and full containment is not required. For
                            // example, a mark at (0,0) sized 100x50 and an annotation at (90,40)
                            // sized 20x20 overlap in a 10x10 area, so the annotation is removed.
                            if (redactionMark.Bounds.IntersectsWith(annotationBounds))
                            {
                                RemoveAnnotationWithoutNotification(annotation);
                                // AnnotationRemoved is raised here directly rather than through
                                // OnAnnotationRemoved, so this method builds no
                                // AnnotationAddRemoveCommand for the removal.
                                AnnotationRemoved?.Invoke(this, new AnnotationEventArgs(annotation));
                            }
                        }
                    }
                }

                // Remove form fields annotations from form field dictionary.
                if (annotationsLoader?.FormFields?.Count > 0)
                {
                    // Start from the end to safely remove items while iterating.
                    for (int i = annotationsLoader.FormFields.Count - 1; i >= 0; i--)
                    {
                        FormField field = annotationsLoader.FormFields[i];
                        // Only the field's PageNumber is compared with the mark's page; each
                        // widget is then tested against the mark bounds on its own.
                        if (field.PageNumber == redactionMark.PageNumber && field.Widgets.Count > 0)
                        {
                            for (int j = field.Widgets.Count - 1; j >= 0; j--)
                            {
                                Widget widget = field.Widgets[j];
                                if (redactionMark.Bounds.IntersectsWith(widget.Bounds))
                                {
                                    RemoveFormWidgetWithoutNotification(widget);
                                    // After its view is removed, the widget leaves the field's
                                    // list. A field left with no widgets is removed from the
                                    // loader, and the backward outer loop keeps the remaining
                                    // indices valid.
                                    field.Widgets.Remove(widget);

                                    // If there are no widgets left, remove the
                                    // empty FormField from the collection.
                                    if (field.Widgets.Count == 0)
                                    {
                                        annotationsLoader.FormFields.Remove(field);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
