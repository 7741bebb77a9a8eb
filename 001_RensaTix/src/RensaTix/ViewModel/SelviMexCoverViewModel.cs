// The story cover view model is the ObroLix cover view model under its story name: both names are used
// for one class (its constructors take the story entity or its guid).
global using SelviMexCoverViewModel = RensaTix.ViewModel.ObroLixCoverViewModel;
