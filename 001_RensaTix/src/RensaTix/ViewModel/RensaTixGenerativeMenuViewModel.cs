/*
 * Builds a menu for one selected item. The constructor reads the item's DataKind, and for FileData
 * also its DataExtKind, then picks a kind icon and fills MenuItems with entries that each carry an
 * icon and a label. Every entry is wired to the single command passed in, and entries differ from
 * each other only by icon, label and CommandParam string (OpenContent, WriteToSelviMex, ReplyTo,
 * CopyToClipboard or MakeBookMark). All of this work happens once, during construction. Nothing
 * here rebuilds the menu if the item's kind changes later. The Korean labels read write, copy,
 * open, bookmark and reply.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace RensaTix.ViewModel;
/// <summary>
/// One instance serves one item view model. The constructor is the only code that fills MenuItems
/// or sets KindIcon, so showing the menu for a different item means constructing a new instance.
/// </summary>
public class RensaTixGenerativeMenuViewModel : ObservableObject, IDisposable
{ 
    public void Dispose()
    {
    }


    /// <summary>
    /// Plain auto-properties raise no change notification, so replacing Command, KindIcon,
    /// RensaTixItemViewModel or MenuItems after binding will not update the view; only changes
    /// inside MenuItems notify.
    /// </summary>
    public ICommand Command { get; set; }
    /// <summary>
    /// Stays null when DataKind matches no case. It also stays null for FileData when DataExtKind
    /// is anything other than File, VideoFile or Images, because the FileData section sets no icon
    /// of its own.
    /// </summary>
    public ImageSource KindIcon { get; set; }
    /// <summary>
    /// The item the menu was built from. The constructor reads its DataKind, DataExtKind and Data
    /// once; later changes to those values do not reach this menu.
    /// </summary>
    public RensaTix.Views.PELTAVIATalk.PELTAVIATalkViewItemViewModel RensaTixItemViewModel { get; set; }
    /// <summary>
    /// The order of the Add calls is the order the entries keep in the collection. For example,
    /// UrlData yields four entries: open, write, reply, copy.
    /// </summary>
    public ObservableCollection<RensaTixGenerativeMenuItemViewModel> MenuItems { get; set; }

    /// <summary>
    /// A null viewmodel gets through the first two assignments but throws NullReferenceException
    /// when the switch reads DataKind. A null command is stored and handed to every entry with no
    /// check.
    /// </summary>
    public RensaTixGenerativeMenuViewModel(RensaTix.Views.PELTAVIATalk.PELTAVIATalkViewItemViewModel viewmodel,  ICommand command)
    {
        RensaTixItemViewModel = viewmodel;
        this.Command = command;

        // Created before the switch, so a kind that adds no entries (MessageData, an unmatched
        // kind, or an unlisted FileData subkind) still leaves an empty, non-null collection for
        // binding.
        MenuItems = new ObservableCollection<RensaTixGenerativeMenuItemViewModel>();
        // A string switch matches constants exactly and with case sensitivity. A null DataKind
        // matches no case, so KindIcon stays null and MenuItems stays empty. All sections of a
        // switch statement share one scope, which is why each section declares a differently named
        // local; a new case needs a fresh name as well.
        switch (viewmodel.DataKind)
        {
            // Text gets two entries, write then copy, with no open or reply entry.
            case "Text":
                this.KindIcon = ImageSource.FromFile("text_48.png");
                // The value is read only for the trace line below and does not affect the menu.
                // The ?. operator makes the result null when Data is null, and the as cast makes
                // it null when the stored value is not a string; in both cases the trace shows an
                // empty operation.
                var operationProperty = viewmodel.Data?.Properties.Get("Operation") as string;
                System.Diagnostics.Trace.WriteLine($"selected.Kind operation={operationProperty}");

                // Every entry receives the same command instance passed to the constructor. Among
                // the entries that share it, CommandParam is the value that tells the actions
                // apart.
                var textWriteMenuItemViewModel = new RensaTixGenerativeMenuItemViewModel()
                {
                    ItemIcon = ImageSource.FromFile("bookwrite_b_100.png"),
                    ItemText = "쓰기",
                    Command = command,
                    CommandParam = "WriteToSelviMex"
                };
                MenuItems.Add(textWriteMenuItemViewModel);

                var textCopyMenuItemViewModel = new RensaTixGenerativeMenuItemViewModel()
                {
                    ItemIcon = ImageSource.FromFile("copy_b_96.png"),
                    ItemText = "복사",
                    Command = command,
                    CommandParam = "CopyToClipboard"
                };
                MenuItems.Add(textCopyMenuItemViewModel);

                // C# does not let a non-empty section fall through into the next case, so each
                // section ends with a break.
                break;
            // MessageData sets only its icon and adds no entries, so its MenuItems stays empty.
            case "MessageData":
                this.KindIcon = ImageSource.FromFile("msg_b_64.png");
                break;
            // SelviMex gets two entries, open then bookmark. It has no write, reply or copy entry.
            case "SelviMex":
                this.KindIcon = ImageSource.FromFile("book_s_96.png");

                var menuItemViewModel = new RensaTixGenerativeMenuItemViewModel()
                {
                    ItemIcon = ImageSource.FromFile("open_b_64.png"),
                    ItemText = "열기",
                    Command = command,
                    CommandParam = "OpenContent"
                };

                MenuItems.Add(menuItemViewModel);
                // Reassigning the local does not touch the entry already added. The collection
                // keeps the first instance, and this line creates a separate second one.
                menuItemViewModel = new RensaTixGenerativeMenuItemViewModel()
                {
                    ItemIcon = ImageSource.FromFile("bookflag_64.png"),
                    ItemText = "북마크하기",
                    Command = command,
                    CommandParam = "MakeBookMark"
                };
                MenuItems.Add(menuItemViewModel);

                break;
            // The case label is "ObroLix" as spelled; a DataKind of any other spelling matches no
            // case and gets no menu.
            case "ObroLix":
                // Builds the same open-then-bookmark pair as SelviMex, with a different kind icon.
                // The two sections are independent copies, so editing one does not change the
                // other.
                this.KindIcon = ImageSource.FromFile("object_be_96.png");

                var objectmenuItemViewModel = new RensaTixGenerativeMenuItemViewModel()
                {
                    ItemIcon = ImageSource.FromFile("open_b_64.png"),
                    ItemText = "열기",
                    Command = command,
                    CommandParam = "OpenContent"
                };

                MenuItems.Add(objectmenuItemViewModel);
                objectmenuItemViewModel = new RensaTixGenerativeMenuItemViewModel()
                {
                    ItemIcon = ImageSource.FromFile("bookflag_64.png"),
                    ItemText = "북마크하기",
                    Command = command,
                    CommandParam = "MakeBookMark"
                };
                MenuItems.Add(objectmenuItemViewModel);

                break;
            // UrlData, MapData, AudioData and the three FileData subkinds all build the same four
            // entries in the same order: open, write, reply, copy. Only KindIcon differs between
            // them.
            case "UrlData":
                this.KindIcon = ImageSource.FromFile("website_48.png");

                var urlmenuItemViewModel = new RensaTixGenerativeMenuItemViewModel()
                {
                    ItemIcon = ImageSource.FromFile("open_b_64.png"),
                    ItemText = "열기",
                    Command = command,
                    CommandParam = "OpenContent"
                };

                MenuItems.Add(urlmenuItemViewModel);
                urlmenuItemViewModel = new RensaTixGenerativeMenuItemViewModel()
                {
                    ItemIcon = ImageSource.FromFile("bookwrite_b_100.png"),
                    ItemText = "쓰기",
                    Command = command,
                    CommandParam = "WriteToSelviMex"
                };
                MenuItems.Add(urlmenuItemViewModel);
                urlmenuItemViewModel = new RensaTixGenerativeMenuItemViewModel()
                {
                    ItemIcon = ImageSource.FromFile("chatreply_bre_100.png"),
                    ItemText = "응답",
                    Command = command,
                    CommandParam = "ReplyTo"
                };
                MenuItems.Add(urlmenuItemViewModel);
                urlmenuItemViewModel = new RensaTixGenerativeMenuItemViewModel()
                {
                    ItemIcon = ImageSource.FromFile("copy_b_96.png"),
                    ItemText = "복사",
                    Command = command,
                    CommandParam = "CopyToClipboard"
                };

                MenuItems.Add(urlmenuItemViewModel);
                break;
            // The same four entries as UrlData, with a map icon for the kind.
            case "MapData":
                this.KindIcon = ImageSource.FromFile("gps_s_80.png");

                var mapmenuItemViewModel = new RensaTixGenerativeMenuItemViewModel()
                {
                    ItemIcon = ImageSource.FromFile("open_b_64.png"),
                    ItemText = "열기",
                    Command = command,
                    CommandParam = "OpenContent"
                };

                MenuItems.Add(mapmenuItemViewModel);
                mapmenuItemViewModel = new RensaTixGenerativeMenuItemViewModel()
                {
                    ItemIcon = ImageSource.FromFile("bookwrite_b_100.png"),
                    ItemText = "쓰기",
                    Command = command,
                    CommandParam = "WriteToSelviMex"
                };
                MenuItems.Add(mapmenuItemViewModel);
                mapmenuItemViewModel = new RensaTixGenerativeMenuItemViewModel()
                {
                    ItemIcon = ImageSource.FromFile("chatreply_bre_100.png"),
                    ItemText = "응답",
                    Command = command,
                    CommandParam = "ReplyTo"
                };
                MenuItems.Add(mapmenuItemViewModel);
                mapmenuItemViewModel = new RensaTixGenerativeMenuItemViewModel()
                {
                    ItemIcon = ImageSource.FromFile("copy_b_96.png"),
                    ItemText = "복사",
                    Command = command,
                    CommandParam = "CopyToClipboard"
                };

                MenuItems.Add(mapmenuItemViewModel);
                break;
            // The same four entries as UrlData, with an audio icon for the kind.
            case "AudioData":
                this.KindIcon = ImageSource.FromFile("iaudio_b_96.png");

                var audiomenuItemViewModel = new RensaTixGenerativeMenuItemViewModel()
                {
                    ItemIcon = ImageSource.FromFile("open_b_64.png"),
                    ItemText = "열기",
                    Command = command,
                    CommandParam = "OpenContent"
                };

                MenuItems.Add(audiomenuItemViewModel);
                audiomenuItemViewModel = new RensaTixGenerativeMenuItemViewModel()
                {
                    ItemIcon = ImageSource.FromFile("bookwrite_b_100.png"),
                    ItemText = "쓰기",
                    Command = command,
                    CommandParam = "WriteToSelviMex"
                };
                MenuItems.Add(audiomenuItemViewModel);
                audiomenuItemViewModel = new RensaTixGenerativeMenuItemViewModel()
                {
                    ItemIcon = ImageSource.FromFile("chatreply_bre_100.png"),
                    ItemText = "응답",
                    Command = command,
                    CommandParam = "ReplyTo"
                };
                MenuItems.Add(audiomenuItemViewModel);
                audiomenuItemViewModel = new RensaTixGenerativeMenuItemViewModel()
                {
                    ItemIcon = ImageSource.FromFile("copy_b_96.png"),
                    ItemText = "복사",
                    Command = command,
                    CommandParam = "CopyToClipboard"
                };

                MenuItems.Add(audiomenuItemViewModel);
                break;
            // FileData has no icon or entries of its own. Both come only from the nested switch on
            // DataExtKind, so the outer DataKind alone does not decide the menu here.
            case "FileData":

                // The extra brace block below only wraps the nested switch. ext is declared
                // outside the block and stays visible to the whole FileData section.
                var ext = viewmodel.DataExtKind;
                {
                    // Follows the same exact, case-sensitive matching as the outer switch. A null
                    // or unlisted DataExtKind reaches default, which leaves KindIcon null and
                    // MenuItems empty even though DataKind was FileData.
                    switch (ext)
                    {
                        // The plain file subkind gets the four shared entries (open, write, reply,
                        // copy) and a file icon.
                        case "File":
                            this.KindIcon = ImageSource.FromFile("file_48.png");

                            var filemenuItemViewModel = new RensaTixGenerativeMenuItemViewModel()
                            {
                                ItemIcon = ImageSource.FromFile("open_b_64.png"),
                                ItemText = "열기",
                                Command = command,
                                CommandParam = "OpenContent"
                            };

                            MenuItems.Add(filemenuItemViewModel);
                            filemenuItemViewModel = new RensaTixGenerativeMenuItemViewModel()
                            {
                                ItemIcon = ImageSource.FromFile("bookwrite_b_100.png"),
                                ItemText = "쓰기",
                                Command = command,
                                CommandParam = "WriteToSelviMex"
                            };
                            MenuItems.Add(filemenuItemViewModel);
                            filemenuItemViewModel = new RensaTixGenerativeMenuItemViewModel()
                            {
                                ItemIcon = ImageSource.FromFile("chatreply_bre_100.png"),
                                ItemText = "응답",
                                Command = command,
                                CommandParam = "ReplyTo"
                            };
                            MenuItems.Add(filemenuItemViewModel);
                            filemenuItemViewModel = new RensaTixGenerativeMenuItemViewModel()
                            {
                                ItemIcon = ImageSource.FromFile("copy_b_96.png"),
                                ItemText = "복사",
                                Command = command,
                                CommandParam = "CopyToClipboard"
                            };

                            MenuItems.Add(filemenuItemViewModel);
                            break;
                        // The video subkind gets the same four entries with a video icon.
                        case "VideoFile":
                            this.KindIcon = ImageSource.FromFile("video_100.png");

                            var videomenuItemViewModel = new RensaTixGenerativeMenuItemViewModel()
                            {
                                ItemIcon = ImageSource.FromFile("open_b_64.png"),
                                ItemText = "열기",
                                Command = command,
                                CommandParam = "OpenContent"
                            };

                            MenuItems.Add(videomenuItemViewModel);
                            videomenuItemViewModel = new RensaTixGenerativeMenuItemViewModel()
                            {
                                ItemIcon = ImageSource.FromFile("bookwrite_b_100.png"),
                                ItemText = "쓰기",
                                Command = command,
                                CommandParam = "WriteToSelviMex"
                            };
                            MenuItems.Add(videomenuItemViewModel);
                            videomenuItemViewModel = new RensaTixGenerativeMenuItemViewModel()
                            {
                                ItemIcon = ImageSource.FromFile("chatreply_bre_100.png"),
                                ItemText = "응답",
                                Command = command,
                                CommandParam = "ReplyTo"
                            };
                            MenuItems.Add(videomenuItemViewModel);
                            videomenuItemViewModel = new RensaTixGenerativeMenuItemViewModel()
                            {
                                ItemIcon = ImageSource.FromFile("copy_b_96.png"),
                                ItemText = "복사",
                                Command = command,
                                CommandParam = "CopyToClipboard"
                            };

                            MenuItems.Add(videomenuItemViewModel);
                            break;
                        // The image subkind gets the same four entries with an image icon.
                        case "Images":
                            this.KindIcon = ImageSource.FromFile("image_48.png");

                            var imagemenuItemViewModel = new RensaTixGenerativeMenuItemViewModel()
                            {
                                ItemIcon = ImageSource.FromFile("open_b_64.png"),
                                ItemText = "열기",
                                Command = command,
                                CommandParam = "OpenContent"
                            };

                            MenuItems.Add(imagemenuItemViewModel);
                            imagemenuItemViewModel = new RensaTixGenerativeMenuItemViewModel()
                            {
                                ItemIcon = ImageSource.FromFile("bookwrite_b_100.png"),
                                ItemText = "쓰기",
                                Command = command,
                                CommandParam = "WriteToSelviMex"
                            };
                            MenuItems.Add(imagemenuItemViewModel);
                            imagemenuItemViewModel = new RensaTixGenerativeMenuItemViewModel()
                            {
                                ItemIcon = ImageSource.FromFile("chatreply_bre_100.png"),
                                ItemText = "응답",
                                Command = command,
                                CommandParam = "ReplyTo"
                            };
                            MenuItems.Add(imagemenuItemViewModel);
                            imagemenuItemViewModel = new RensaTixGenerativeMenuItemViewModel()
                            {
                                ItemIcon = ImageSource.FromFile("copy_b_96.png"),
                                ItemText = "복사",
                                Command = command,
                                CommandParam = "CopyToClipboard"
                            };

                            MenuItems.Add(imagemenuItemViewModel);
                            break;
                        // Any other subkind adds nothing. The menu for that item ends up with no
                        // icon and no entries.
                        default:
                            break;
                    }
                }
                // The breaks inside the nested switch only leave that inner switch. This break is
                // still required to end the outer FileData section.
                break;
        }
    }
}
