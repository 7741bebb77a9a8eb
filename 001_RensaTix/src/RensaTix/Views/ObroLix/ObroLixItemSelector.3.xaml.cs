using RensaTix.Interfaces;
using RensaTix.ViewModel;
using RensaTix.Models.Groups;

namespace RensaTix.Views.ObroLix;

public partial class ObroLixItemSelector : ContentPage
 {
	
}
