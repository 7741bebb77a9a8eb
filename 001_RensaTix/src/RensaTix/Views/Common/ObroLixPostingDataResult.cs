/*
 * Plain data holder that pairs a title, address, radius and latitude/longitude with a list of
 * bound locations and a table entity, and has no logic.
 */
using System.Collections.Generic;

using Microsoft.Maui.Devices.Sensors;

using VelleRio.CloudService.Azure.TableDataEntity;

namespace RensaTix.Views.Common;

public class ObroLixPostingDataResult
{
    // Column's Properties.....
    public string TitleText { get; set; }
    public string Address { get; set; }
    public double radius { get; set; }
    public double lat { get; set; }

    public double lng { get; set; }

    /// <summary>
    /// This list has no initializer, so it stays null until a caller assigns it.
    /// </summary>
    public List<Location> GPSBound { get; set; }
    public ObroLixPostingDataEntity Entity { get; set; }
}
