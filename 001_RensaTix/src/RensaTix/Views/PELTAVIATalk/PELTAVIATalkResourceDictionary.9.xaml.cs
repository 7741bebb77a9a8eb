using RensaTix.Models;
using RensaTix.Services;
using System.Net.Http.Headers;
using System.Text.Json;

namespace RensaTix.Views.PELTAVIATalk
{
	public partial class PELTAVIATalkResourceDictionary : ResourceDictionary
	{
	}
}
