/*
 * Copies display state out of a data item's property bag into this view model. It sets an audio
 * flag and command parameters tagged with this item's `Guid`, decodes the block source into
 * `HtmlText`, and for timeline documents formats the update timestamp as a long local date.
 */
using System.Diagnostics.Metrics;
using System.Net.NetworkInformation;
using System.Text.Json;

using Azure;
using Azure.Data.Tables;
using Azure.Storage.Blobs;
using Azure.Storage.Blobs.Models;

using RensaTix.Views.SelviMex;

using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Views;

using HtmlAgilityPack;

using LocalizationResourceManager.Maui;

using DravaRen;
using DravaRen.Data;

using static System.Math;

namespace RensaTix.Views.SelviMex
{
    public partial class SelviMexContentViewItemViewModel
    {

        private async void LoadDataProps(DravaRen.Data.DataItem data)
        {
            // Only the exact string "True" turns audio on. Any other value, or a missing property,
            // leaves `HasAudio` as it was rather than setting it to false.
            if (data.Properties.Get("Speech.HasSpeechData") as string == "True" ) this.HasAudio = true;
            // The parameter pairs this item's `Guid` with a command name, so a shared handler can
            // tell which item raised the speech menu.
            this.SpeechMenuCommandParamData = new CommandParamData() { Guid = this.Guid, CommandParam = "SpeechMenu" };


            var BlockKind = data.Properties.Get("Block.BlockKind");
            var BlockCoverImage = data.Properties.Get("Block.CoverImage");
            // The `as string` cast yields null when the property is missing or is not a string,
            // and that null is passed straight to the decoder.
            var BlockSource = data.Properties.Get("Block.Source") as string;
            this.HtmlText = DecodeUnicodeEscapeByCustom(BlockSource); 



            switch (this.Locale)
            {
                case "ja-JP":
                case "zh-CN":

                case "zh-TW":
                case "th-TH":

                case "vi-VN":

                case "in-ID":
                case "it-IT":


                case "fr-FR":

                case "es-ES":

                case "ru-RU":

                case "de-DE":

                case "en-US":

                default:

                    break;
            }



            this.TimeLineMenuCommandParamData = new CommandParamData() { Guid = this.Guid, CommandParam = "TimeLineMenu" };
            // The timestamp is only filled for timeline documents. For other documents `TimeStamp`
            // keeps its previous value.
            if(this.IsTimeLineDocument)
            {
                try
                {
                    // A missing property makes `Parse` receive null, and malformed text also fails
                    // to parse. Either exception is swallowed by the empty catch, leaving
                    // `TimeStamp` unchanged.
                    var topDataTimestamp = DateTimeOffset.Parse(data.Properties.Get("Data.UpdateTimestamp") as string);
                    // The offset is converted to local time and its date part is formatted, so
                    // the shown day follows the device's time zone and culture.
                    this.TimeStamp = topDataTimestamp.ToLocalTime().Date.ToLongDateString() ?? "";
                }
                catch
                {
                }
            }

        }
    }

}
