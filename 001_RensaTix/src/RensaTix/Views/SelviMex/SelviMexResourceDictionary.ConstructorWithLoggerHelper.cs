/*
 * Loads the dictionary's markup; any exception goes to LoggerHelper.LogError instead of
 * propagating.
 */
namespace RensaTix.Views.SelviMex;

public partial class SelviMexResourceDictionary : ResourceDictionary
{
	public SelviMexResourceDictionary()
	{
		try
		{
			InitializeComponent();
		}
		catch (Exception e)
		{
			LoggerHelper.LogError(e);
		}
	}
}
