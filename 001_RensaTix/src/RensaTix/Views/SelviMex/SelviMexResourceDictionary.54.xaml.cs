namespace RensaTix.Views.SelviMex;

public partial class SelviMexResourceDictionary : ResourceDictionary
{
	/// <summary>
	/// A parameterless constructor lets markup create this dictionary directly.
	/// </summary>
	public SelviMexResourceDictionary()
	{

    }
}
