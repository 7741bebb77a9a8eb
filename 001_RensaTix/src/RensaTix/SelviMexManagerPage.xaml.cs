/*
 * Code-behind for a MAUI Shell page that passes navigation query parameters to its view model and
 * copies the list's rendered width into it; both handlers use the view model only when
 * BindingContext is a SelviMexManagerViewModel and only trace exceptions.
 */
using RensaTix.ViewModel;
using CommunityToolkit.Mvvm.Input;
using ContentView = Microsoft.Maui.Controls.ContentView;
namespace RensaTix;

public partial class SelviMexManagerPage : ContentPage,IQueryAttributable
{
    private ShellShareData _shellsharedata;
    public void ApplyQueryAttributes(IDictionary<string,object> query)
    {
        try
        {
            SelviMexManagerViewModel dataContext= BindingContext as SelviMexManagerViewModel;
            // If BindingContext is unset or another type, the query is silently dropped.
            if (dataContext != null)
            {
                dataContext.ApplyQueryAttributes(query);
            }
        }
        catch (Exception ex)
        {
            System.Diagnostics.Trace.WriteLine("SelviMexManagerPage ApplyQueryAttributes Exception = " + ex.Message);
        }
    }
	public SelviMexManagerPage()
	{
		InitializeComponent();
    }

    private void selviMexList_SizeChanged(object sender, EventArgs e)
    {
        try
        {
            SelviMexManagerViewModel dataContext = BindingContext as SelviMexManagerViewModel;
            if (dataContext != null)
            {
                // Runs on every size change of the list, so CollectionViewWidth follows the
                // current width.
                dataContext.CollectionViewWidth = selviMexList.Width;
            }
        }
        catch (Exception ex)
        {
            System.Diagnostics.Trace.WriteLine("SelviMexManagerPage ApplyQueryAttributes Exception = " + ex.Message);
        }
    }
}
