/*
 * Data holder for one image details entry: file name and paths, per-type files, grid position,
 * visibility flag, image and count text.
 */
namespace RensaTix.Views.SelviMex;

public partial class SImageDetailsViewItem
{
	public string FileName { get; set; } = "";
	public string FinalImagePath { get; set; } = "";
	public Dictionary<FileTypeEnum, string> FileTypes { get; set; } = [];
	public int RowIndex { get; set; }
	public int ColumnIndex { get; set; }
	public bool MakeVisible { get; set; }
	public ImageSource? PhotoImage { get; set; }
	public string CountText { get; set; } = "";
}
