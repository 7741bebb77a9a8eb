/*
 * Backs the book-chat settings popup. It fills two collection views with choices: series-icon
 * image paths and accent colours. It also saves the settings, deletes the chat, unsubscribes the
 * chat's bound books and products, and closes. Every action works on the same chat identifier. The
 * popup's bool result is true after a save or a delete, which tells the caller to reload, and
 * false on a plain close. The tap handlers are async void, so each one catches and reports its own
 * exceptions instead of letting them escape.
 */
using RensaTix.Models;
using CommunityToolkit.Maui.Views;

namespace RensaTix.Views.PELTAVIATalk;

public partial class SelviMexChatManagerPopup : Popup<bool>
{
    /// <summary>
    /// Item type shared by both pickers. For accent colours, Value holds a hex string; for series
    /// icons, Value holds an image path and Name holds the file's base name.
    /// </summary>
    private sealed class ColorOption
    {
        public string Value { get; set; } = "";         // hex like "#1976D2"
        /// <summary>
        /// Computed on every read from the current Value rather than stored.
        /// </summary>
        public Color Color => Color.FromArgb(Value);
        public string Name { get; set; } = "";
    }

    /// <summary>
    /// Chat identifier passed to every save and delete request.
    /// </summary>
    private readonly string _chatId;
    /// <summary>
    /// Book ids the unsubscribe handler cancels one by one; together with the product list, an
    /// empty pair means there is nothing to unsubscribe.
    /// </summary>
    private readonly List<string> _subscribedBookIds;
    private readonly List<string> _subscribedProductIds;

    private async Task LoadSeriesIconsAsync()
    {
        try
        {
            const string dir = "Resources/Images/PELTAVIATalk/SeriesThmubnail";
            var files = new[]
            {
                "AlexanderHamilton.png", "BloodLegacy.png","BodyguardMiracle.png",
                "BuildingBlueDragonGod.png", "CabinetofCuriousities.png" ,
                "DivorceTALI.png","DragonHunterDestiny.png","EverestFateandJourney.png",
                "EverythingyouusetoknowisFiction.png","GodfatherTim.png", "HarryPotterWandfromScratch.png",
                "HumanAlchemist.png", "IronmanWealthtoToilet.png", "ItDidntHappenMyBrain.png",
                "JamesBondSpyTechLegend.png", "JourneytoGeniusHomeschooled.png", "KnightofTimeTravel.png",
                "LoveBeyondWorldsFromDatingAppto10000Miles.png", "LoveOverMountainsandMemories.png", "LoveOverMountainsandStars.png",
                "MagnaCarta.png","MillenniumPuzzle.png","MistakenMarriage.png","PiratesoftheCaribbean.png",
                "RoseftheSeaCarightDamnYouJack.png","RoseftheSeaCareEweMotuhead.png","RoseftheSeaCareEweMotuhead20ManyRoadstoWarmLight.png",
                "SpiderManNoWayHome.png","TartanArcpureblood.png","TartanCaComeCloser.png","TartanCaPGZtoQQQ.png","TartanCQQQtopN.png","TartanCZLtoPGZ.png",
                "TartanCpNtoZZ.png","TalesfromtheBarAI.png","TheMarriageoftheVillainess0.png",
                "TheTwinCitadels.png","TheWorldHistory0.png","TheWorldIllustratedHistory0.png","TheWorldSecretHistory0.png",
                "TimeTravelGolfinaReverseSwing.png","TreeMarovichTelegram.png","TreeMarovichTelegram2.png",
                "TwentyfirstCenturyLiFei0.png","TyrantTALI.png","UncleTom.png","UncleTom1.png","UncleTomsCabin.png","UncleTomsCouch.png",
                "UnderEmployedandExplosive.png","UnitetheElements.png","VirgilsFenetoRome.png","WarOfTime.png",
                "WhereTrueFriendshipBegins.png","Yelang.png"
            };

            // Each file becomes one item. For example, "Yelang.png" gets Name "Yelang" and Value
            // "Resources/Images/PELTAVIATalk/SeriesThmubnail/Yelang.png".
            var option = new List<ColorOption>();
            for (int i = 0; i < files.Length; i++)
            {
                var path = files[i];
                // Skips any entry that is not a .png; the comparison ignores case.
                if (!path.EndsWith(".png", StringComparison.OrdinalIgnoreCase))
                    continue;


                var name = Path.GetFileNameWithoutExtension(path);

                option.Add(new ColorOption
                {
                    Value = dir + "/" + path,
                    Name = name
                });
            }

            SeriesIconsCollectionView.ItemsSource = option;
        }
        catch (Exception ex)
        {
            await ShowErrorAsync(ex);
            // The error is shown here, and the exception is still passed on to the caller.
            throw;
        }
    }

    private async Task LoadAccentColorsAsync()
    {
        try
        {
            string[] available =
            [
                "#F4DDD8", // 灰粉（Blush Dusk）
                "#F5C8C8", // 灰莓（Mauve Grey）
                "#F6E4C6", // 米杏（Sand Cream）
                "#F2E8A8", // 灰香（Bee Muted）
                "#CFD0C8", // 灰竹（Greige Sage）
                "#BCC4AF", // 苔灰（Fern Mist）
                "#A6B3A7", // 灰绿（Eucalyptus）
                "#B6C5CB", // 灰蓝（Pond Fog）
                "#CFDCDD", // 灰水（Frost Sky）
                "#C7BCD4", // 灰紫（Lavender Mist）
                "#EDEDEB", // 灰度白（Storm Mist）
                "#E6E6E3"  // 灰度白（Storm Mist）
            ];

            var option = new List<ColorOption>();
            for (int i = 0; i < available.Length; i++)
            {
                // Entries are normalised before they are checked, so " #f4ddd8 " would be stored
                // as "#F4DDD8".
                var value = available[i].Trim().ToUpperInvariant();
                if (!value.StartsWith("#"))
                    continue;

                // #RRGGBB or #RGB
                if (value.Length is not (7 or 4))
                    continue;

                // Colour items get no display name; only the hex value is used.
                var name = "";

                option.Add(new ColorOption
                {
                    Value = value,
                    Name = name
                });
            }

            AccentColorsCollectionView.ItemsSource = option;
        }
        catch (Exception ex)
        {
            await ShowErrorAsync(ex);
            throw;
        }
    }

    private async void OnApplyTapped(object? sender, TappedEventArgs e)
    {
        try
        {
            // A null entry text becomes an empty string, so the calls below always receive
            // strings.
            var isbn = (IsbnEntry.Text ?? "").Trim();
            var productNo = (ProductNoEntry.Text ?? "").Trim();
            var bookChatTheme = (TopicEntry.Text ?? "").Trim();

            // Returns a nullable tuple; null stops the save before the busy indicator is shown.
            var payload = BuildBookEditPostPayload(isbn, productNo);
            if (payload is null)
                return; // already alerted if too long / invalid

            var accentColor = payload.Value.accentColor;
            var fontColor = payload.Value.fontColor;
            var iconImage = payload.Value.iconImage;

            // Shown only once the payload is valid, and kept up while the update request runs.
            await _busy("正在保存书本设置…");

            var api = new ChatApiService();
            await api.UpdateBookAccentColorAsync(_chatId, isbn, productNo, bookChatTheme, accentColor, fontColor, iconImage);

            // Return true so caller can reload
            await CloseAsync(true);
        }
        catch (Exception ex)
        {
            await ErrorReportHelper.ReportAsync(ex);
        }
        finally
        {
            // Runs on every exit from the try block, including the early return for a null payload
            // and a failed update.
            await _clearBusy();
        }
    }

    private async void OnDeleteTapped(object? sender, TappedEventArgs e)
    {
        try
        {
            // Asks for confirmation first; this handler shows no busy indicator.
            var yes = await Shell.Current.DisplayAlertAsync(
                "删除对话",
                "确定要删除当前对话吗？此操作不可撤销。",
                "删除",
                "取消");

            if (!yes)
                return;

            var api = new ChatApiService();
            // Deleting succeeds before the popup closes with true; if deletion throws, the error
            // is reported and the popup stays open.
            await api.DeleteBookAsync(_chatId);

            await CloseAsync(true);
        }
        catch (Exception ex)
        {
            await ErrorReportHelper.ReportAsync(ex);
        }
    }

    private async void OnUnsubscribeTapped(object? sender, TappedEventArgs e)
    {
        try
        {
            var yes = await Shell.Current.DisplayAlertAsync(
                "取消订阅",
                "确定要取消当前订阅吗？取消后将无法继续接收该书最新内容。",
                "确定",
                "取消");

            // The confirmation comes before the check for bound items, so the user confirms even
            // when there turns out to be nothing to cancel.
            if (!yes)
                return;

            if (_subscribedBookIds.Count == 0 && _subscribedProductIds.Count == 0)
            {
                await Shell.Current.DisplayAlertAsync("提示", "当前对话未绑定任何JA创作限定书本或课程，无需取消订阅。", LocalizationResourceManager.CancelTxt);
                return;
            }

            await _busy("正在提交取消订阅请求...");

            var tasks = new List<Task<int>>();
            // One key is fetched and reused for every request below.
            var backupDKey = await RetrieveBackupDKeyAsync(mainWindow: false);
            foreach (var id in _subscribedBookIds)
            {
                tasks.Add(AjaxHelper.UnsubscribeAsync2(id, backupDKey, accountId: App.userInformation?.UserId));
            }

            foreach (var id in _subscribedProductIds)
            {
                tasks.Add(AjaxHelper.UnsubscribeProduct(id, backupDKey, accountId: App.userInformation?.UserId));
            }

            // The requests run in parallel. Each one returns an int, and only 1 counts as success.
            var responses = await Task.WhenAll(tasks);
            // If any request fails, for example responses {1, 0}, the chat is not deleted and the
            // popup stays open.
            if (!responses.All(r => r == 1))
            {
                await Shell.Current.DisplayAlertAsync("取消订阅失败", "部分取消订阅请求未成功，请稍后再试。", LocalizationResourceManager.CancelTxt);
                return;
            }

            await Shell.Current.DisplayAlertAsync("操作成功", "已成功提交取消订阅请求。", LocalizationResourceManager.ConfirmTxt);

            // The chat is deleted only after every unsubscribe request has succeeded.
            var api = new ChatApiService();
            await api.DeleteBookAsync(_chatId);
            await CloseAsync(true);
        }
        catch (Exception ex)
        {
            await ErrorReportHelper.ReportAsync(ex);
        }
        finally
        {
            await _clearBusy();
        }
    }

    private async void OnCloseTapped(object? sender, TappedEventArgs e)
    {
        try
        {
            // Closes with false, so the caller knows nothing changed.
            await CloseAsync(false);
        }
        catch (Exception ex)
        {
            await ErrorReportHelper.ReportAsync(ex);
        }
    }
}
