/*
 * Plain data holder that groups a title, an address, a radius, a latitude/longitude pair and a
 * list of boundary locations.
 */
using System.Collections.Generic;
using Microsoft.Maui.Devices.Sensors;

namespace RensaTix.Views.Common;
public class GPSDataResult
{
	public string TitleText { get; set; }
	public string Address { get; set; }
	public double radius { get; set; }
	public double lat { get; set; }
	public double lng { get; set; }
	public List<Location> GPSBound { get; set; }
}
