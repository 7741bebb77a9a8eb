using RensaTix.Models;
using System;

namespace RensaTix.Views.PELTAVIATalk;

/// <summary>
/// Picks the message list template from each item's DataKind, and for file data also from
/// DataExtKind.
/// </summary>
public class PELTAVIATalkDataItemDataTemplateSelector : DataTemplateSelector
{
    /// <summary>
    /// 通常のテキストトークアイテム
    /// </summary>
	public DataTemplate GenericTextTalkItem { get; set; }
    /// <summary>
    /// コレクション
    /// </summary>
	public DataTemplate CollectionTalkItem { get; set; }
    /// <summary>
    /// キュレータ
    /// </summary>
	public DataTemplate CuratorTalkItem { get; set; }
    /// <summary>
    /// AXIオブジェクト
    /// </summary>
	public DataTemplate ObroLixTalkItem { get; set; }
    /// <summary>
    /// ファイル
    /// </summary>
	public DataTemplate FileDataTalkItem { get; set; }
    /// <summary>
    /// 画像
    /// </summary>
	public DataTemplate ImageDataTalkItem { get; set; }
    /// <summary>
    /// 画像リスト
    /// </summary>
	public DataTemplate ImageListDataTalkItem { get; set; }
    /// <summary>
    /// イベントメッセージ
    /// </summary>
	public DataTemplate EventDataTalkItem { get; set; }
    /// <summary>
    /// タイムスタンプメッセージ
    /// </summary>
	public DataTemplate TimestampTalkItem{ get; set; }
    /// <summary>
    /// AXIブック
    /// </summary>
	public DataTemplate SelviMexTalkItem{ get; set; }
    /// <summary>
    /// Video
    /// </summary>
	public DataTemplate VideoDataTalkItem{ get; set; }
    /// <summary>
    /// URL
    /// </summary>
	public DataTemplate URLDataTalkItem{ get; set; }
    /// <summary>
    /// Map
    /// </summary>
	public DataTemplate MapDataTalkItem{ get; set; }
    /// <summary>
    /// Audio
    /// </summary>
	public DataTemplate AudioDataTalkItem{ get; set; }
    /// <summary>
    /// メッセージID指定
    /// </summary>
	public DataTemplate MessageDataTalkItem{ get; set; }

	protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
	{
		try
		{
			// Items must be PELTAVIATalkViewItemViewModel; any other type throws here and the
			// selector returns null.
			PELTAVIATalkViewItemViewModel tempViewItem = (PELTAVIATalkViewItemViewModel)item;

			// Copies the list's current size onto the item so its layout can size itself before
			// the template is built.
			if (container is CollectionView collectionView)
			{
				tempViewItem.MainViewWidth = collectionView.Width;
				tempViewItem.MainViewHeight = collectionView.Height;
			}

			// Starts on the plain text template so any kind without its own case falls back to it.
			DataTemplate resultDataTemplate = GenericTextTalkItem;
			switch (tempViewItem.DataKind)
			{
				case "TimeStamp":
					resultDataTemplate = TimestampTalkItem;
					break;
				case "AudioData":
					resultDataTemplate = AudioDataTalkItem;
					break;
				case "UrlData":
					resultDataTemplate = URLDataTalkItem;
					break;
				case "MapData":
					resultDataTemplate = MapDataTalkItem;
					break;
				case "SelviMex":
				// Book items share the objet template; SelviMexTalkItem is never returned.
				case "ObroLix":
					resultDataTemplate = ObroLixTalkItem;
					break;						
				case "MessageData":
					resultDataTemplate = MessageDataTalkItem;
					break;
				// Group exit and member add notices keep the plain text template.
				case "TalkDataExitGroupEvent":
				case "TalkDataAddMemberEvent":
					break;
				case "FileData":
					switch (tempViewItem.DataExtKind)
					{
						case "File":
							resultDataTemplate = FileDataTalkItem;
							break;
						case "VideoFile":
							resultDataTemplate = VideoDataTalkItem;
							break;
						// Any unknown extension kind, including null, shows as an image list;
						// ImageDataTalkItem is never returned.
						case "Images":
						default:
							resultDataTemplate = ImageListDataTalkItem;
							break;
					}
					break;
				default:
					resultDataTemplate = GenericTextTalkItem;
					break;
			}
			return resultDataTemplate;
		}
		catch (Exception) { }
		return null;
	}
}
