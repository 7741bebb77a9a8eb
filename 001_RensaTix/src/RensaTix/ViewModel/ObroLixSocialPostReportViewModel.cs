/*
 * Files a user report against one of four kinds of content. Each constructor stores one source
 * view model and sets a mode string. That string later picks the branch of SelectCommand that
 * reads the source, so only the field paired with the mode is dereferenced. NavigateCommand maps
 * page button parameters to state changes or messenger messages, and asks for confirmation before
 * the removal and blocking actions. SelectCommand records the chosen report kind, switches the
 * page to its sending state, and on a background task writes a report log entry. When the log call
 * returns a record, it also mails an HTML notice that quotes that record's key.
 */
using System.Net;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using RensaTix.Helpers;
using RensaTix.Views.SelviMex;
using RensaTix.Views.PELTAVIATalk;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using DravaRen.Data;
using DravaRen.Helpers;
using VelleRio.CloudService.Azure.TableDataEntity;

namespace RensaTix.ViewModel
{
    public partial class ObroLixSocialPostReportViewModel : ObservableObject
    {
        /// <summary>
        /// Each constructor sets just one of these four source view models and leaves the others
        /// null, so every read of one must sit inside the _reportMode case that belongs to it.
        /// </summary>
        private readonly SelviMexContentViewItemViewModel _viewModel;
        private readonly SelviMexCoverViewModel _selvimexviewModel;
        private readonly ObroLixViewModel _obrolixviewModel;
        private readonly PELTAVIATalkViewItemViewModel _axitalkviewModel;
        [ObservableProperty] bool _isBusy;
        /// <summary>
        /// This public property holds the chosen follow-up action at the moment a PostAction
        /// message goes out. It starts as "Report" and is overwritten only after a confirmed
        /// removal or block.
        /// </summary>
        public string ReportActionCommand { get; set; } = "Report";
        public string ReportActionCommandParam { get; set; } = "Report";
        /// <summary>
        /// Each constructor overwrites this value. It must match a case label in SelectCommand
        /// exactly; an unmatched value makes the switch do nothing, and no report is logged or
        /// mailed.
        /// </summary>
        string _reportMode = "axisocialbook";
        [ObservableProperty] private bool _enablePostCommand = true;
        /// <summary>
        /// Holds "ReportKind" while the user picks a reason and "ReportSend" once one is selected.
        /// It is observable, so the view is notified on each change.
        /// </summary>
        [ObservableProperty] private string _currentState = "ReportKind";
        [ObservableProperty] bool _canStateChange;
        /// <summary>
        /// SelectCommand replaces this with its parameter before every send, and the value is
        /// stored in the report as its ReportKind string.
        /// </summary>
        string _reportKind = "InappropriateContent";

        /// <summary>
        /// Used for social-book items. This is the only constructor that ties EnablePostCommand to
        /// the source data.
        /// </summary>
        public ObroLixSocialPostReportViewModel(SelviMexContentViewItemViewModel viewModel)
        {
            _viewModel = viewModel;
            _reportMode = "axisocialbook";
            InitPage();
            // Without an ObjetGuid the post command is turned off. The report built in the
            // "axisocialbook" branch would otherwise carry an empty or null ObjetGuid field.
            if (!string.IsNullOrEmpty(viewModel.ObjetGuid))
            {
                EnablePostCommand = true;
            }
            else
            {
                EnablePostCommand = false;
            }
        }

        /// <summary>
        /// This constructor and the two after it differ only in which field and mode they set. They
        /// leave EnablePostCommand at its default of true.
        /// </summary>
        public ObroLixSocialPostReportViewModel(SelviMexCoverViewModel viewModel)
        {
            _selvimexviewModel = viewModel;
            _reportMode = "selvimex";
            InitPage();
        }

        public ObroLixSocialPostReportViewModel(ObroLixViewModel viewModel)
        {
            _obrolixviewModel = viewModel;
            _reportMode = "obrolix";
            InitPage();
        }

        public ObroLixSocialPostReportViewModel(PELTAVIATalkViewItemViewModel viewModel)
        {
            _axitalkviewModel = viewModel;
            _reportMode = "axitalk";
            InitPage();
        }

        public ICommand NavigateCommand { get; set; }
        public ICommand SelectCommand { get; set; }

        /// <summary>
        /// Encodes text for the HTML mail body, with null becoming an empty string. For example, a
        /// title of A&amp;B&lt;i&gt; becomes A&amp;amp;B&amp;lt;i&amp;gt;, so user text cannot add
        /// markup to the notice.
        /// </summary>
        private static string HtmlText(object value)
        {
            return WebUtility.HtmlEncode(value?.ToString() ?? string.Empty);
        }

        /// <summary>
        /// Builds both commands. Each constructor calls it after storing its source view model; the
        /// lambdas read the fields only when they run, so they see the values set by then.
        /// </summary>
        void InitPage()
        {
            NavigateCommand = new Command<string>(
                async (param) =>
                {
                    // A parameter that matches no case is ignored. "GoMenu", "Opened" and "Closed"
                    // are accepted but also do nothing.
                    switch (param)
                    {
                        case "GoMenu": break;
                        case "GoBackward":
                            // The token is this instance's hash code as a string, so the messenger
                            // delivers the message only to recipients registered under that same
                            // token. "GoBackward" and "ExitPage" both end by sending "ExitPage".
                            WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() {CommandParam = "ExitPage"}), GetHashCode().ToString());
                            break;
                        case "Opened": break;
                        case "Closed": break;
                        // Returns the page to reason selection without sending anything or
                        // clearing the stored report kind.
                        case "BackToReportKind": CurrentState = "ReportKind";
                            break;
                        case "RemoveSelviMex":
                            // The dialog returns true only when the accept button (the third
                            // argument) is pressed. On cancel, ReportActionCommand keeps its
                            // previous value and no message is sent.
                            if (await Shell.Current.DisplayAlertAsync("확인", "신고내용으로 함께 해당 스토리 컨텐츠를 삭제합니다. 진행할까요?", "삭제하기", "취소"))
                            {
                                // The action name is stored before the message is sent, so a
                                // receiver that reads ReportActionCommand while handling
                                // PostAction sees "RemoveSelviMex". The four cases that follow use
                                // the same pattern.
                                ReportActionCommand = "RemoveSelviMex";
                                WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = "PostAction" }), GetHashCode().ToString());
                            }
                            break;
                        case "RemoveObroLix":
                            if (await Shell.Current.DisplayAlertAsync("확인", "신고내용으로 함께 해당 오브제 컨텐츠를 삭제합니다. 진행할까요?", "삭제하기", "취소"))
                            {
                                ReportActionCommand = "RemoveObroLix";
                                WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = "PostAction" }), GetHashCode().ToString());
                            }
                            break;
                        case "RemoveChattingItem":
                            if (await Shell.Current.DisplayAlertAsync("확인", "신고내용으로 함께 해당 채팅 컨텐츠를 삭제합니다. 진행할까요?", "삭제하기", "취소"))
                            {
                                ReportActionCommand = "RemoveChattingItem";
                                WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = "PostAction" }), GetHashCode().ToString());
                            }
                            break;
                        case "ProfileClose":
                            if (await Shell.Current.DisplayAlertAsync("확인", "신고내용으로 함께 해당 컨텐츠의 소유자를 차단합니다. 진행할까요?", "차단하기", "취소"))
                            {
                                ReportActionCommand = "ProfileClose";
                                WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = "PostAction" }), GetHashCode().ToString());
                            }
                            break;
                        case "RemoveSocialObroLix":
                            if (await Shell.Current.DisplayAlertAsync("확인", "신고내용으로 함께 해당 소셜 피드 컨텐츠를 삭제합니다. 진행할까요?", "삭제하기", "취소"))
                            {
                                ReportActionCommand = "RemoveSocialObroLix";
                                WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = "PostAction" }), GetHashCode().ToString());
                            }
                            break;
                        // Sends PostAction with no confirmation and leaves ReportActionCommand
                        // unchanged, so the message carries the last confirmed action, or "Report"
                        // if none was confirmed.
                        case "PostAction": WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = "PostAction" }), GetHashCode().ToString());
                            break;
                        case "ExitPage": WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = "ExitPage" }), GetHashCode().ToString());
                            break;
                    }
                },
                (arg) =>
                {
                    // The can-execute check always returns true, so this command never disables
                    // its buttons.
                    return true;
                });
            SelectCommand = new Command<string>(
                // Execute
                async (param) =>
                {
                    // The kind and state are set on the calling thread before the background task
                    // starts. The view can then switch to the sending state at once, and the task
                    // reads the new kind.
                    _reportKind = param;
                    CurrentState = "ReportSend"; 
                    // The logging and mail calls run on the thread pool. The outer await resumes
                    // only after the whole report attempt has finished, including a failed one.
                    await Task.Run(async () =>
                    {
                    try
                    {
                        // Picks the source according to the constructor that ran. Each branch
                        // builds a data item, logs it, and then mails a notice only if the log
                        // call returned a record.
                        switch (_reportMode)
                        {
                            case "selvimex":
                                // Trace: a story cover whose Entity has RowKey K and PartitionKey
                                // P gives a report item with Guid K, Name "SelviMexReport",
                                // ReportKind set to the chosen reason, and ReportUserGuid P. If
                                // Entity is null, both Guid and ReportUserGuid are null.
                                var item = DataItemHelper.BuildDefaultDataItem();
                                item.Guid = _selvimexviewModel.Entity?.RowKey;
                                item.Name = "SelviMexReport";
                                DataItemHelper.SetString(item, "ReportKind", _reportKind);
                                DataItemHelper.SetString(item, "ReportUserGuid", _selvimexviewModel.Entity?.PartitionKey);
                                // The arguments are the reporting user's RowKey, the log kind
                                // "Report", the category, the app name, the action "ReportSend"
                                // and the item serialized to JSON. The ?? turns a null
                                // serialization into an empty string.
                                var reportResult =
                                    await LogHelper.CreateLogWithResult(GlobalParameters.Instance.UserEntity?.RowKey, "Report",
                                        "SelviMexReport", "RensaTix", "ReportSend",
                                        JsonDataController.GetJSONStringFromData(item) ?? "");
                                // A null result means nothing was recorded, so no mail is sent.
                                // Otherwise the returned RowKey is put into the body so the notice
                                // points at the stored report.
                                if (reportResult != null)
                                {
                                    // Every value taken from user or content data passes through
                                    // HtmlText before it enters the body.
                                    string mailBody =
                                        $"<html><body> <div> <h3> {HtmlText(GlobalParameters.Instance.UserEntity?.UserName)}님의 신고</h3> <br> <h2> {HtmlText(_selvimexviewModel.User)}의 스토리북 [{HtmlText(_selvimexviewModel.TitleText)}] 에 대한 신고를 받았습니다. <br/>신고 데이터 상세 Guid: {HtmlText(reportResult.RowKey)} </div></body></html>";
                                    var mailData = new MailData()
                                    {
                                        senderAddress = GlobalParameters.Instance.UserEntity?.UserEmailAddress,
                                        senderName = GlobalParameters.Instance.UserEntity?.UserName,
                                        title = "[사용자 신고] - 사용자 [" + _selvimexviewModel.User + "님에 대한 스토리북에 대한 신고] ",
                                        body = mailBody,
                                        recipients = new List<recipients>()
                                        {
                                        }
                                    };
                                    // The mail has a single recipient of type "R", whose display
                                    // name is the reporting user's name.
                                    mailData.recipients.Add(new recipients()
                                    {
                                        address = "reports@mail.example",
                                        name = GlobalParameters.Instance.UserEntity?.UserName,
                                        type = "R"
                                    });
                                    // The send is awaited inside the try block, so a mail failure
                                    // reaches the shared catch after the log entry has already
                                    // been written.
                                    await SendEmailUsingNaverCloudService.SendMail(mailData);
                                }

                                break;
                            case "axisocialbook":
                                var item2 = DataItemHelper.BuildDefaultDataItem();
                                // The social-item report takes its Guid and owner from the current
                                // data item entity. It also records all four Objet identifiers, so
                                // the exact linked item can be found from the logged JSON.
                                item2.Guid = _viewModel.CurrentSelviMexDataItemEntity?.RowKey;
                                item2.Name = "Report";
                                DataItemHelper.SetString(item2, "ReportKind", _reportKind);
                                DataItemHelper.SetString(item2, "ObjetGuid", _viewModel.ObjetGuid);
                                DataItemHelper.SetString(item2, "ObjetItemGuid", _viewModel.ObjetItemGuid);
                                DataItemHelper.SetString(item2, "ObjetLinkGuid", _viewModel.ObjetLinkGuid);
                                DataItemHelper.SetString(item2, "ObjetLinkItemGuid", _viewModel.ObjetLinkItemGuid);
                                DataItemHelper.SetString(item2, "ReportUserGuid", _viewModel.CurrentSelviMexDataItemEntity?.PartitionKey);
                                // Uses the "SocialReport" category. The other branches use a
                                // category named after their type, for example "ObroLixReport".
                                var reportResult2 =
                                    await LogHelper.CreateLogWithResult(GlobalParameters.Instance.UserEntity?.RowKey, "Report",
                                        "SocialReport", "RensaTix", "ReportSend",
                                        JsonDataController.GetJSONStringFromData(item2) ?? "");
                                // This branch gates the mail on the log result in the same way.
                                // The mail names the collaborator info and the item's title.
                                if (reportResult2 != null)
                                {
                                    string mailBody =
                                        $"<html><body> <div> <h3> {HtmlText(GlobalParameters.Instance.UserEntity?.UserName)}님의 신고</h3> <br> <h2> {HtmlText(_viewModel.CollabUserInfo)}의 소셜 항목 [{HtmlText(_viewModel.TitleText)}] 에 대한 신고를 받았습니다. <br/>신고 데이터 상세 Guid: {HtmlText(reportResult2.RowKey)} </div></body></html>";
                                    var mailData2 = new MailData()
                                    {
                                        senderAddress = GlobalParameters.Instance.UserEntity?.UserEmailAddress,
                                        senderName = GlobalParameters.Instance.UserEntity?.UserName,
                                        title = "[사용자 신고] - 사용자 [" + _viewModel.CollabUserInfo + "님에 대한 소셜 항목에 대한 신고] ",
                                        body = mailBody,
                                        recipients = new List<recipients>()
                                        {
                                        }
                                    };
                                    mailData2.recipients.Add(new recipients()
                                    {
                                        address = "reports@mail.example",
                                        name = GlobalParameters.Instance.UserEntity?.UserName,
                                        type = "R"
                                    });
                                    await SendEmailUsingNaverCloudService.SendMail(mailData2);
                                }

                                break;
                            case "obrolix":
                                var item3 = DataItemHelper.BuildDefaultDataItem();
                                // The object report uses the object entity's RowKey as its Guid
                                // and the entity's PartitionKey as the reported user. If the
                                // entity is null, both are null.
                                item3.Guid = _obrolixviewModel.Entity?.RowKey;
                                item3.Name = "ObroLixReport";
                                DataItemHelper.SetString(item3, "ReportKind", _reportKind);
                                DataItemHelper.SetString(item3, "ReportUserGuid", _obrolixviewModel.Entity?.PartitionKey);
                                var reportResult3 =
                                    await LogHelper.CreateLogWithResult(GlobalParameters.Instance.UserEntity?.RowKey, "Report",
                                        "ObroLixReport", "RensaTix", "ReportSend",
                                        JsonDataController.GetJSONStringFromData(item3) ?? "");

                                // The mail is sent only when the log returned a record, and the
                                // notice names the object owner and title.
                                if (reportResult3 != null)
                                {
                                    string mailBody =
                                        $"<html><body> <div> <h3> {HtmlText(GlobalParameters.Instance.UserEntity?.UserName)}님의 신고</h3> <br> <h2> {HtmlText(_obrolixviewModel.ObjetOwner)}의 오브제  [{HtmlText(_obrolixviewModel.TitleText)}] 에 대한 신고를 받았습니다. <br/>신고 데이터 상세 Guid: {HtmlText(reportResult3.RowKey)} </div></body></html>";
                                    var mailData3 = new MailData()
                                    {
                                        senderAddress = GlobalParameters.Instance.UserEntity?.UserEmailAddress,
                                        senderName = GlobalParameters.Instance.UserEntity?.UserName,
                                        title = "[사용자 신고] - 사용자 [" + _obrolixviewModel.ObjetOwner + "님에 대한 오브제에 대한 신고] ",
                                        body = mailBody,
                                        recipients = new List<recipients>()
                                        {
                                        }
                                    };
                                    mailData3.recipients.Add(new recipients()
                                    {
                                        address = "reports@mail.example",
                                        name = GlobalParameters.Instance.UserEntity?.UserName,
                                        type = "R"
                                    });
                                    await SendEmailUsingNaverCloudService.SendMail(mailData3);
                                }
                                break;
                            case "axitalk":
                                var item4 = DataItemHelper.BuildDefaultDataItem();
                                // Chat reports take the item's Guid and UserID directly from the
                                // view model instead of from an entity's keys.
                                item4.Guid = _axitalkviewModel.Guid;
                                item4.Name = "PELTAVIATalkReport";
                                DataItemHelper.SetString(item4, "ReportKind", _reportKind);
                                DataItemHelper.SetString(item4, "ReportUserGuid", _axitalkviewModel.UserID);
                                var reportResult4 =
                                    await LogHelper.CreateLogWithResult(GlobalParameters.Instance.UserEntity?.RowKey, "Report",
                                        "PELTAVIATalkReport", "RensaTix", "ReportSend",
                                        JsonDataController.GetJSONStringFromData(item4) ?? "");

                                // As in the other branches, a null log result means no mail. Only
                                // the chat author's name and the record key are quoted.
                                if (reportResult4 != null)
                                {
                                    string mailBody =
                                        $"<html><body> <div> <h3> {HtmlText(GlobalParameters.Instance.UserEntity?.UserName)}님의 신고</h3> <br> <h2> {HtmlText(_axitalkviewModel.UserName)}의 채팅항목에 대한 신고를 받았습니다. <br/>신고 데이터 상세 Guid: {HtmlText(reportResult4.RowKey)} </div></body></html>";
                                    var mailData4 = new MailData()
                                    {
                                        senderAddress = GlobalParameters.Instance.UserEntity?.UserEmailAddress,
                                        senderName = GlobalParameters.Instance.UserEntity?.UserName,
                                        title = "[사용자 신고] - 사용자 [" + _axitalkviewModel.UserName + "님에 대한 채팅항목에 대한 신고] ",
                                        body = mailBody,
                                        recipients = new List<recipients>()
                                        {
                                        }
                                    };
                                    mailData4.recipients.Add(new recipients()
                                    {
                                        address = "reports@mail.example",
                                        name = GlobalParameters.Instance.UserEntity?.UserName,
                                        type = "R"
                                    });
                                    await SendEmailUsingNaverCloudService.SendMail(mailData4);
                                }

                                break;
                        }
                    }
                    catch(Exception ex)
                    {
                        // Any exception from any branch is logged under this class name and the
                        // "ReportSend" action and then swallowed. CurrentState stays "ReportSend",
                        // and the user is shown no error from here.
                        LogHelper.CreateLogWithException("ObroLixSocialPostReportViewModel", "ReportSend",ex);
                    }

                    });
                },
                (arg) =>
                {
                    // Selection is always allowed. Repeated taps can therefore start overlapping
                    // report tasks, each logging and mailing on its own.
                    return true;
                });
        }
    }
}
