// The image collection editor popup's view model: the same editor view model as the one the
// image block editor binds (a list of images to edit and the container they are stored in).
global using ImageCollectionEditManagerViewModel = RensaTix.ViewModel.ImageCollectionEditingViewModel;
