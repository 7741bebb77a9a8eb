/*
 * Connects a carousel of content items to commands and app-wide messages. The constructor fills
 * the item lists, binds commands that react to carousel visibility and selection changes, and
 * subscribes to MessagingCenter channels for pointer-wheel paging, buy-now requests and
 * table-of-contents navigation. Gesture and wheel handlers forward to the shared _carouselView
 * field through null-conditional calls. Dispose removes the subscriptions and drops Items and the
 * content manager.
 */
using RensaTix.Views.SelviMex;
using RensaTix.Views.PELTAVIATalk;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using DravaRen.Data;
using VelleRio;
using VelleRio.CloudService.Azure;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

namespace RensaTix.ViewModel {
    public partial class SelviMexContentViewModel : ObservableObject, IDisposable {

        public SelviMexContentViewModel() {

            // TItems is filled once, when the view model is constructed.
            TItems = GetTItems();

            BuyNowCommand.Command = new AsyncCommand(OnBuyButtonClicked);

            // Runs when the carousel reports a newly visible item. A table-of-contents entity has
            // its ObjectUi children expanded into Items. Any other entity becomes the current
            // selection and gets its title editor and footer set up.
            CarouselContentChangedCommand = new Command(obj => {

                var arg = obj as VisibleItemArg;

                if (arg != null) {
                    var item = arg.A;


                    if (item is SelviMexContentViewItemViewModel avm && avm.Value is not null) {
                        var s = ((avm.Value) as SelviMexDataItemEntity);

                        // Actual Print Data
                        if (s is not null) {
                            // Items is cleared for every entity, before the table-of-contents
                            // check. In the else branch it stays empty.
                            Items.Clear();
                        var so = s.ObjectUi;
                            if (s.IsToc && so is not null && so.Any()) {
                                so.ForEach(s => {
                                    // Each child goes through Clone before it is wrapped, and
                                    // every wrapper starts unselected.
                                    var cp = s.Clone() as ObjectUiBase;
                                    Items.Add(new SelviMexContentViewItemViewModel(cp, this) { IsSelected = false });
                                });
                                
                            } else {
                            
                                CurrentSelectedViewModel = avm;
                                // An editable title gets a fresh unselected LeftRightSection
                                // wrapper, and the manager is told which carousel position is
                                // being edited. Otherwise the title view model is cleared.
                                if (s.CanEditTitle) {
                                    TitleSectionViewModel = new SelviMexContentViewItemViewModel(new DravaRen.Data.ObjectUi.Section.LeftRightSection { IsSelected = false }, this);
                                    ActualSelviMexContentManager?.EditForeTitleOn(CarouselPositionIndex);
                                } else
                                    TitleSectionViewModel = null;
                                // The footer is deselected before it is made visible.
                                if (s.Footer is not null) {
                                    ((avm.Value) as SelviMexDataItemEntity).Footer.IsSelected = false;
                                    MakeFooterVisible = true;
                                }
                            }
                        }
                    }
                }

            });

            // An argument of any other type sets the current selection to null.
            CarouselSelectedItemChangedCommand = new Command((obj) => {
                var o = obj as SelviMexContentViewItemViewModel;
                CurrentSelectedViewModel = o;
            });

            // Applies a direct selection. IndexOf yields -1 when the argument is null or not in
            // Items. The footer is hidden, and a title wrapper is rebuilt only for content whose
            // title is editable. Edit mode is reset last.
            SelectContent = new Command((obj) => {

                CurrentSelectedViewModel = obj as SelviMexContentViewItemViewModel;
                CurrentSelectedIndex = Items.IndexOf(CurrentSelectedViewModel);
                MakeFooterVisible = false;
                TitleSectionViewModel = CurrentSelectedViewModel is not null && CurrentSelectedViewModel.Value.CanEditTitle ? new SelviMexContentViewItemViewModel(new DravaRen.Data.ObjectUi.Section.LeftRightSection { IsSelected = false }, this) : null;

                ResetEditMode();

            });


            // Waits 100 ms before running _YesCommand.
            YesCommand = new MvvmHelpers.Command(async () => {
                await Task.Delay(100); // 바텀 시트 닫히는 딜레이;
                await _YesCommand();
            });

            // Wheel messages are handled on the main thread. Only the "OnPointerWheelChanged"
            // command is acted on, and its Data is unboxed to an int.
            MessagingCenter.Subscribe<object, MessageData>(this, MessengerKeys.PELTAVIAContentSystem, (s, m) => {

                MainThread.BeginInvokeOnMainThread(async () => {

                    if (m.Command == "OnPointerWheelChanged") {

                        var delta = (int)m.Data;

                        System.Diagnostics.Trace.WriteLine($" SystemUIEvents delta = {delta}");

                        try {

                            // Only deltas past ±100 page the carousel: 120 goes back one item,
                            // -120 goes forward, and 50 does nothing. Any exception from paging is
                            // swallowed.
                            if (delta > 100)
                                _carouselView?.GoPrevious();
                            else if (delta < -100)
                                _carouselView?.GoNext();

                        } catch (Exception) {

                        }

                    }
                });
            });

            // Applies a copied thumbnail to the one selected item. SingleOrDefault throws if two
            // or more items are selected, so at most one may be selected.
            OnMessageRecived = new Command(async (obj) => {

                var arg = obj as CopyBlobData;

                var selected = Items.Where(s => s.IsSelected).SingleOrDefault();

                if (selected != null && arg is not null) {
                    var so = selected.Value;

                    if (!string.IsNullOrWhiteSpace(arg.ThumbImagePath))
                        if (so is SelviMexDataItemEntity)
                            ((SelviMexDataItemEntity)so).ThumbImageSource = arg.ThumbImagePath;

                    // The item is toggled off and back on after the thumbnail update, which leaves
                    // it selected. Then the image-source change is raised explicitly.
                    selected.IsSelected = false;
                    selected.IsSelected = true;

                    OnPropertyChanged(nameof(CurrentSelectedImageSource));
                }
            });

            SubscribeGotoItemActionTask();

            // Buy-now requests are dropped while no content manager is set. Otherwise the manager
            // opens the pricing page.
            MessagingCenter.Subscribe<object, string>(this, MessengerKeys.BuyNowSelviMex, async (s, m) => {

                if (this is null || ActualSelviMexContentManager is null)
                    return;

                await ActualSelviMexContentManager?.GotoDesignPricingURL();
            });

            // This GotoItems handler accepts any sender but does nothing while the carousel sits
            // at position 0.
            MessagingCenter.Subscribe<object, string>(this, MessengerKeys.GotoItems, async (s, m) => {

                if (CarouselPositionIndex!=0 && ActualSelviMexContentManager is not null)
                    await ActualSelviMexContentManager.GoTocVisible(CarouselPositionIndex);
            });
        }

        /// <summary>
        /// A second GotoItems subscription, for PELTAVIATalkPage senders only. With no carousel
        /// attached, it reloads Items with the table-of-contents view, selects index 0 and waits
        /// one second. With a carousel, _gotoTocTask guards against re-entry: a message that
        /// arrives while the previous navigation is still running is dropped, not queued.
        /// </summary>
        private async void SubscribeGotoItemActionTask() {
            MessagingCenter.Subscribe(this, MessengerKeys.GotoItems, async (PELTAVIATalkPage s, string m) => {
                if (_carouselView is null) {
                    Items.Clear();
                    Items.AddRange(GetTocItemsView());
                    CurrentSelectedIndex = 0;
                    await Task.Delay(1000);
                    return;
                }
                // If the command is already running, skip execution.
                if (_gotoTocTask?.IsCompleted == false)
                    return;

                // Start the command asynchronously
                _gotoTocTask = OnGotoTocCommand(m);
                await _gotoTocTask;
            });

        }

        /// <summary>
        /// Acts only when exactly one item is selected and it is a table-of-contents entity with
        /// children and a manager. The manager is first sent to position 0 and then given the
        /// children.
        /// </summary>
        protected virtual async Task OnGotoTocCommand(string arg) {

            if (Items.Where(s => s.IsSelected).SingleOrDefault() is SelviMexContentViewItemViewModel item) {
                if (item.Value is SelviMexDataItemEntity so && so.IsToc && so.ObjectUi is not null && ActualSelviMexContentManager is not null) {
                    await ActualSelviMexContentManager?.GoTocVisible(0);
                    await ActualSelviMexContentManager.GoTocVisible(so.ObjectUi);
                }
            }

        }

        /// <summary>
        /// MessagingCenter unsubscribes by sender type. GotoItems is therefore removed twice, once
        /// for object senders and once for PELTAVIATalkPage senders.
        /// </summary>
        public void Dispose() {
            MessagingCenter.Unsubscribe<object, MessageData>(this, MessengerKeys.PELTAVIAContentSystem);
            MessagingCenter.Unsubscribe<object, string>(this, MessengerKeys.BuyNowSelviMex);
            MessagingCenter.Unsubscribe<object, string>(this, MessengerKeys.GotoItems);
            MessagingCenter.Unsubscribe<PELTAVIATalkPage, string>(this, MessengerKeys.GotoItems);
            Items = null;
            ActualSelviMexContentManager = null;
        }

        /// <summary>
        /// Every recognised gesture is forwarded to the carousel, and other strings are ignored.
        /// Vertical swipes also copy the carousel's CurrentIndex into ItemProgIndex, or 0 when
        /// there is no carousel.
        /// </summary>
        protected virtual async void OnVisibleAnimateCommand(string param) {

            // Perform the base logic
            switch (param) {
                case "Tap":
                    _carouselView?.GestureAction(param);
                    break;
                case "SwipeLeft":
                    _carouselView?.GestureAction(param);
                    break;
                case "SwipeRight":
                    _carouselView?.GestureAction(param);
                    break;
                case "SwipeUp":
                    _carouselView?.GestureAction(param);
                    ItemProgIndex = _carouselView?.CurrentIndex ?? 0;
                    break;
                case "SwipeDown":
                    _carouselView?.GestureAction(param);
                    ItemProgIndex = _carouselView?.CurrentIndex ?? 0;
                    break;
            }
        }

        /// <summary>
        /// Uses the same ±100 threshold as the wheel message, applied to ScrollWheelValue: 150
        /// pages back, -150 pages forward, and values in between are ignored.
        /// </summary>
        protected virtual async Task OnMouseWheelAnimationCommand(object arg) {
            if (arg != null) {
                var point = arg as MouseWhellData;

                if (point is not null) {

                    if (point.Point.ScrollWheelValue > 100)
                        _carouselView?.GoPrevious();
                    else if (point.Point.ScrollWheelValue < -100) {
                        _carouselView?.GoNext();
                    }
                }
            }
        }

        /// <summary>
        /// The Mac wheel handlers pass the point on only when the event args are MouseWhellData
        /// with a non-null Point.
        /// </summary>
        protected void OnMacRightMouseWheel(object? sender, EventArgs e) {
            var ee = e as MouseWhellData;
            if (ee is not null && ee.Point is not null)
                _carouselView?.MacRightMouseWheel(ee.Point);
        }

        protected void OnMacLeftMouseWheel(object? sender, EventArgs e) {
            var ee = e as MouseWhellData;
            if (ee is not null && ee.Point is not null)
                _carouselView?.MacLeftMouseWheel(ee.Point);
        }

        /// <summary>
        /// Starts as null. While it is null, gesture, wheel and paging calls do nothing, and the
        /// PELTAVIATalkPage GotoItems handler takes its reload path.
        /// </summary>
        SelviMexCarouselView _carouselView = null;
    }
}
