using DravaRen.Data;
namespace RensaTix.ViewModel;

/// <summary>
/// One file of a file list being edited: its data item and how it shows (icon, name, size), where
/// it lives ("Remote" blob or local) and its edit status ("View", "Add", "Update", "None").
/// </summary>
public partial class FileEditInfo
{
    public DataItem CurrentDataItem { get; set; }
    public string Status { get; set; }
    public string FileIcon { get; set; }
    public string FileName { get; set; }
    public string Blob { get; set; }
    public string FileLocation { get; set; }
    public string FileSize { get; set; }
}
