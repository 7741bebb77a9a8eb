/*
 * A popup that lets the signed-in user spend stored credits on a new indexing record, and closes
 * with true after a completed purchase or false on exit. The constructor builds the commands,
 * binds the popup to itself and then hooks Opened and Closed. Opened copies the global user's
 * credit amount into CurrentMicroCreditValue for display. "BuyNow" checks the balance against
 * CurrentBuyMicroCreditValue, creates the object remotely and saves three records in a fixed
 * order: the indexing entity, a linked consume-credit item, then the updated user. MakePurchase
 * runs a store consumable purchase through Plugin.InAppBilling on its own.
 */
using System;
using CommunityToolkit.Maui.Views;

namespace RensaTix.Views.ObroLixIndexing;

public partial class ObroLixIndexingPaymentManager : Popup<bool>
{

    /// <summary>
    /// Built by "BuyNow" before it is saved, and reset to null when that save reports failure.
    /// </summary>
    public VelleRio.CloudService.Azure.TableDataEntity.ObroLixIndexingDataEntity CurrentObroLixIndexingDataEntity { get; set; }


    /// <summary>
    /// Price of one indexing purchase in credits. It is compared with the user's credit amount and
    /// subtracted from it on success.
    /// </summary>
    public double CurrentBuyMicroCreditValue { get; set; } = 1000;


    /// <summary>
    /// InitializeComponent runs before InitPage so the XAML elements exist when BindingContext is
    /// set. Opened is hooked last, and its handler fills in the displayed balance.
    /// </summary>
    public ObroLixIndexingPaymentManager()
    {
        InitializeComponent();

        InitPage();

        this.Closed += Popup_Closed;
        this.Opened += Popup_Opened;
    }

    public System.Windows.Input.ICommand NavigateCommand { get; set; }
    public System.Windows.Input.ICommand MDXContentItemCommand { get; set; }



    private void InitPage()
    {
        // The string parameter picks the action: "BuyNow" purchases, "ExitPage" closes with false,
        // and "GoMenu" does nothing.
        NavigateCommand = new Command<string>(async (param) =>
        {
            switch (param)
            {

                case "BuyNow":

                    {
                        // Balance check example: with 800 credits and a price of 1000 the alert
                        // shows and the command returns. With 1500 credits it continues and leaves
                        // 500 after the deduction below.
                        var currententity = DravaRen.Helpers.GlobalParameters.Instance.UserEntity;
                        //한번에 구입하는게 가능한지 확인
                        if (currententity.PELTAVIACreditAmount < CurrentBuyMicroCreditValue)
                        {
                            // The message shows CurrentMicroCreditValue, the amount copied when
                            // the popup opened, not the live amount read above.
                            await Microsoft.Maui.Controls.Application.Current.MainPage.DisplayAlert("알림", $"현재 사용가능한 크레딧은 {this.CurrentMicroCreditValue} 입니다. 크레딧을 충전해 주세요.", "확인");
                            return;
                        }

                        //오브제 인덱싱을 생성하기
                        var axiobject = await DravaRen.Helpers.MicroPlatformHelper.CreatePELTAVIAIndexing("SelviMex");
                        // If either value is null, no record is written, no alert is shown, and
                        // the popup stays open.
                        if (axiobject != null && currententity != null)
                        {


                            // The new row key is an upper-case GUID, and the partition key is the
                            // user's RowKey, so the record is grouped under that user.
                            this.CurrentObroLixIndexingDataEntity = new VelleRio.CloudService.Azure.TableDataEntity.ObroLixIndexingDataEntity(System.Guid.NewGuid().ToString().ToUpper(), currententity.RowKey)
                            {
                                Status = "Assign",
                                ObroLixClassCode = axiobject.ClassCode,
                                ObroLixCode = axiobject.ObroLixCode,
                                PaymentTimeStamp = DateTimeOffset.UtcNow,
                                PaymentStatus = "Paid",
                                Version = "1.0"
                            };

                            //비용 소모 
                            var currentcreditentity = new VelleRio.CloudService.Azure.TableDataEntity.PELTAVIACreditItemDataEntity(System.Guid.NewGuid().ToString().ToUpper(), currententity.RowKey)
                            {
                                Kind = "Consume",
                                LinkGuid = this.CurrentObroLixIndexingDataEntity.RowKey,
                                Amount = CurrentBuyMicroCreditValue,
                                Status = "Paid"
                            };

               
                            // The two records point at each other: the credit item's LinkGuid
                            // holds the indexing RowKey, and PaymentGuid holds the credit item's
                            // RowKey. PaymentGuid is set before the save so the stored indexing
                            // record carries the link.
                            this.CurrentObroLixIndexingDataEntity.PaymentGuid = currentcreditentity.RowKey;
                            if (await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.SaveObroLixIndexingDataEntityAsync(this.CurrentObroLixIndexingDataEntity))
                            {
                                // The in-memory balance is lowered only after the indexing save
                                // succeeds, and before the credit item and the user entity are
                                // saved.
                                currententity.PELTAVIACreditAmount = currententity.PELTAVIACreditAmount - CurrentBuyMicroCreditValue;
                                if (await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.SavePELTAVIACreditItemDataEntityAsync(currentcreditentity) == false)
                                {
                                    // Breaking here leaves the switch with the popup still open
                                    // and skips saving the user entity.
                                    break; 
                                }

                                if(await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.SavePELTAVIAPlatformUserSignInItemEntityAsync(currententity) == false)
                                {
                                    break; 
                                }
                                
                                // Closing with true reports a completed purchase to whoever awaits
                                // the popup result. The token cancels the close after five
                                // seconds.
                                CancellationTokenSource cts = new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(5));
                                await this.CloseAsync(true, cts.Token);
                            }
                            else
                            {
                                this.CurrentObroLixIndexingDataEntity = null; 
                            }
                        }

                    }
                    break;


                case "ExitPage":
                    {
                        System.Threading.CancellationTokenSource cts = new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(5));
                        await this.CloseAsync(false, cts.Token);
                    }
                    break;

                case "GoMenu":
                    {

                    }
                    break;
            }
            // Logs every parameter that reaches the end of the switch. The early return on low
            // credit skips this line.
            System.Diagnostics.Trace.WriteLine($"NavigateCommand = {param}");
        }, (arg) =>
        {
            // The can-execute check returns true for every argument. The "ExitSelviMex" case
            // leaves the result unchanged.
            bool result = true;

            var paramstring = arg as String;

            switch (paramstring)
            {
                case "ExitSelviMex":
                    {

                    }
                    break;
            }
            return result;
        });


        MDXContentItemCommand = new Command<Object>(async (param) =>
        {
            if (param is String)
            {
                var paramstring = param as String;

                switch (paramstring)
                {
                    case "Selected":
                        {

                        }
                        break;



                }
            }
            // Logs the runtime type of whatever parameter the command received, after the string
            // check.
            System.Diagnostics.Trace.WriteLine($"MDXContentItemCommand = {param.GetType()}");
        }, (arg) =>
        {
            // As with NavigateCommand, every argument yields true.
            bool result = true;
            var paramstring = arg as String;

            switch (paramstring)
            {

                case "VoiceRecoginition":
                    {

                    }
                    break;
            }
            return result;
        });

        // XAML bindings resolve against this popup's own properties, such as the commands and
        // CurrentMicroCreditValue.
        this.BindingContext = this;

        // Registers on the default weak-reference messenger with the class name as token, so only
        // messages sent with that token arrive here. The weak registration does not keep the popup
        // alive.
        CommunityToolkit.Mvvm.Messaging.IMessengerExtensions.Register<MessageData, String>(CommunityToolkit.Mvvm.Messaging.WeakReferenceMessenger.Default, this, this.GetType().Name, (r, m) =>
        {

            // The handler can run on any thread, so its work is posted to the main thread before
            // the command is read.
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                System.Diagnostics.Trace.WriteLine(this.GetType().Name + " = " + m.Command);
                switch (m.Command)
                {
                    case "ExperienceCPR":
                        break;
                }
            });

        });


        (this.NavigateCommand as Command).ChangeCanExecute();
    }

    /// <summary>
    /// The balance displayed in the popup. It stays 0 until Opened copies the user's amount.
    /// </summary>
    public double CurrentMicroCreditValue { get; set; } = 0.00;
    private void Popup_Opened(object sender, EventArgs e)
    {
        // Dispatches onto the popup's dispatcher. The property does not notify by itself, so
        // PropertyChanged is raised by hand.
        this.Dispatcher.Dispatch(async () =>
        {

            try
            {
                var entity = DravaRen.Helpers.GlobalParameters.Instance.UserEntity;
                if (entity != null)
                {
                    this.CurrentMicroCreditValue = entity.PELTAVIACreditAmount;
                    OnPropertyChanged("CurrentMicroCreditValue");
                }

            }
            catch (Exception ex)
            {
                // Errors are only traced, and the displayed balance keeps its previous value.
                System.Diagnostics.Trace.WriteLine($"{ex.Message}{ex.InnerException?.Message} {ex.StackTrace}");
            }
        });
    }

    private void Popup_Closed(object sender, EventArgs e)
    {
        MainThread.BeginInvokeOnMainThread(() =>
        {
        });
    }



    /// <summary>
    /// Returns false only when billing is unsupported or the connection fails. Every other path,
    /// including cancelled, failed or thrown purchases, reaches the final return true.
    /// </summary>
    public async Task<bool> MakePurchase(String productId)
    {

        //인앱결제가 호환되는지 여부
        if (Plugin.InAppBilling.CrossInAppBilling.IsSupported == false)
        {
            return false;
        }

        Plugin.InAppBilling.IInAppBilling billing = Plugin.InAppBilling.CrossInAppBilling.Current;
        try
        {


            if (await billing.ConnectAsync(true) == false)
            {
                return false;
            }

            // The product is bought as a consumable, which is why a purchased item is consumed
            // below.
            var _purchase = await billing.PurchaseAsync(productId, Plugin.InAppBilling.ItemType.InAppPurchaseConsumable);


            if (_purchase == null)
            {
                System.Diagnostics.Trace.WriteLine($"NO Payed...");
            }
            else
            {
                System.Diagnostics.Trace.WriteLine($"State =  {_purchase.State} purchase =  {_purchase.ToString()}");
                switch (_purchase.State)
                {
                    case Plugin.InAppBilling.PurchaseState.Purchased:
                        {
                            // Consuming is done only on Android, so the same product can be bought
                            // again there.
                            if (Microsoft.Maui.Controls.Device.RuntimePlatform == Microsoft.Maui.Controls.Device.Android)
                            {
                                await Plugin.InAppBilling.CrossInAppBilling.Current.ConsumePurchaseAsync(_purchase.ProductId, _purchase.TransactionIdentifier);
                            }
                        }
                        break;
                    case Plugin.InAppBilling.PurchaseState.Canceled:
                        await Microsoft.Maui.Controls.Application.Current.MainPage.DisplayAlert("결제상태", "결제가 취소되었습니다.", "확인");
                        break;
                    case Plugin.InAppBilling.PurchaseState.Failed:
                        await Microsoft.Maui.Controls.Application.Current.MainPage.DisplayAlert("결제상태", "결제에 오류가 발생하였습니다..", "확인");
                        break;
                    case Plugin.InAppBilling.PurchaseState.Unknown:
                        await Microsoft.Maui.Controls.Application.Current.MainPage.DisplayAlert("결제상태", "모르는 결제에 오류가 발생하였습니다..", "확인");
                        break;
                }

            }

        }
        catch (Plugin.InAppBilling.InAppBillingPurchaseException purchaseEx)
        {
            // Maps the store's error kind to a user-facing message. Unlisted kinds fall to the
            // generic default message.
            string message = String.Empty;
            switch (purchaseEx.PurchaseError)
            {
                case Plugin.InAppBilling.PurchaseError.AppStoreUnavailable:
                    message = "현재 앱스토어가 활성화되지 않았습니다. 다시 시도해 주세요.";
                    break;
                case Plugin.InAppBilling.PurchaseError.BillingUnavailable:
                    message = "현재 앱결제가 활성화되지 않았습니다. 다시 시도해 주세요.";
                    break;
                case Plugin.InAppBilling.PurchaseError.PaymentInvalid:
                    message = "지불에  오류가  있습니다. 다시 시도해 주세요. ";
                    break;
                case Plugin.InAppBilling.PurchaseError.PaymentNotAllowed:
                    message = "지불이 허용되지 않았습니다. 다시 시도해 주세요. ";
                    break;
                default:
                    message = "인앱 결제에 오류가 발생했습니다. 다시 시도해 주세요. ";
                    break;
            }

            System.Diagnostics.Trace.WriteLine($"InAppBillingPurchaseException = {purchaseEx.Message} {message}");

            await Microsoft.Maui.Controls.Application.Current.MainPage.DisplayAlert("결제상태", message ?? "", "확인");

        }
        catch (Exception)
        {
        }
        finally
        {
            // Runs on every path after billing is obtained, including the early return when
            // connecting fails.
            await billing.DisconnectAsync();
        }

        return true;
    }


}
