using RensaTix.ViewModel;

namespace RensaTix.Views.ObroLix;

public partial class ObroLixItemSelector : ContentPage
 {
	
}
