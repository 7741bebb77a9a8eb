/*
 * Loads platform configuration from a JSON file in cloud blob storage and answers version queries
 * from it through one lazily created shared instance. GetPlatformData must run first, because it
 * downloads, parses and caches the file. GetVerion reads only that cache and returns null until
 * the cache is filled.
 */
using DravaRen.Data;
using VelleRio.CloudService.Azure.CloudServices;
using System;
using System.Threading.Tasks;
using System.Diagnostics;
using Microsoft.Maui.Devices;

namespace DravaRen.Helpers;

public class PlatformDataHelper
{
    const string platformdatablobstorage = @"platformdata";

    private PlatformDataHelper() { }
    static readonly Lazy<PlatformDataHelper> instanceHolder = new Lazy<PlatformDataHelper>(() => new PlatformDataHelper());

    public static PlatformDataHelper Instance => instanceHolder.Value;

    /// <summary>
    /// Returns null for a null or empty string instead of passing it to the parser.
    /// </summary>
    private DataItem GetContentsJsonData(string jsonstr)
    {
        DataItem d = null;

        if (!string.IsNullOrEmpty(jsonstr))
        {
            Trace.WriteLine("jsonstr = " + jsonstr);
            d = JSONDataController.LoadDataFromJSON(jsonstr);
        }
        return d;
    }

    public async Task<DataItem> GetDataItemFromCS()
    {
        return GetContentsJsonData(await ObroLixServiceManager.Instance.DownloadToStringFromContainerAsync("PlatformConfig.json", platformdatablobstorage));
    }

    private DataItem _data = null;


    public async Task<DataItem> GetPlatformData()
    {
        _data = await GetDataItemFromCS();
        return _data;
    }

    /// <summary>
    /// Chooses the key Ver.Android, Ver.iOS, Ver.MacCatalyst or Ver.WinUI according to the current
    /// platform. Any other platform, a missing key or a non-string value gives null.
    /// </summary>
    public string GetVerion()
    {
        if (_data!=null)
        {
            if (DeviceInfo.Platform == DevicePlatform.Android)
            {
                return _data.Properties.Get("Ver.Android") as string;
            }
            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                return _data.Properties.Get("Ver.iOS") as string;
            }
            if (DeviceInfo.Platform == DevicePlatform.MacCatalyst)
            {
                return _data.Properties.Get("Ver.MacCatalyst") as string;
            }
            if (DeviceInfo.Platform == DevicePlatform.WinUI)
            {
                return _data.Properties.Get("Ver.WinUI") as string;
            }
        }
        return null;

    }


}
