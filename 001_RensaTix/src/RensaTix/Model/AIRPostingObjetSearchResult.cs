/*
 * Holds one posting-object search hit: its coordinates, address, identifier and status strings,
 * the current entity of each of two table types, and a distance value.
 */
using VelleRio.CloudService.Azure.TableDataEntity;

namespace RensaTix.Model;

public class AIRPostingObjetSearchResult
{
    public double Latitude { get; set; }
    public double Longitude { get; set; }
    public string Address { get; set; }
    public string Guid { get; set; }
    public string Status { get; set; }
    public string Kind { get; set; }
    public string PostingKind { get; set; }
    public ObroLixDataEntity CurrentObroLixDataEntity { get; set; }
    public SelviMexDataEntity CurrentSelviMexDataEntity { get; set; }
    /// <summary>
    /// Distance is only stored here; nothing in this class computes it.
    /// </summary>
    public double Distance { get; set; }
}
