using System;
using System.Diagnostics;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Microsoft.Maui.Storage;

namespace RensaTix.Helpers;

/// <summary>
/// The device's own string key: made once (256 random bits) and kept in the platform's secure
/// storage. InitializeAsync loads it, or makes and stores it on first start.
/// </summary>
public partial class StringCryptoHelper
{
    static readonly Lazy<StringCryptoHelper> instanceHolder = new Lazy<StringCryptoHelper>(() => new StringCryptoHelper());

    public static StringCryptoHelper Instance => instanceHolder.Value;

    const string KeyName = "StringCryptoHelper.Key";

    byte[] _key;

    public async Task InitializeAsync()
    {
        if (_key != null)
        {
            return;
        }
        try
        {
            var stored = await SecureStorage.Default.GetAsync(KeyName);
            if (string.IsNullOrEmpty(stored))
            {
                var key = RandomNumberGenerator.GetBytes(32);
                await SecureStorage.Default.SetAsync(KeyName, Convert.ToBase64String(key));
                _key = key;
            }
            else
            {
                _key = Convert.FromBase64String(stored);
            }
        }
        catch (Exception ex)
        {
            Trace.WriteLine($"StringCryptoHelper.InitializeAsync: {ex.Message}");
        }
    }
}
