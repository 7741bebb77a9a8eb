/*
 * Picks the ObroLix template only when the view model's Kind is exactly "ObroLix"; every other
 * case falls back to the SelviMex template.
 */
using RensaTix.ViewModel;

namespace RensaTix.Views.ObroLix;

public class ObroLixPostingSearchViewTemplateSelector : DataTemplateSelector
{
    public DataTemplate SelviMexDataTemplate { get; set; }
    public DataTemplate ObroLixDataTemplate { get; set; }

    protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
    {
        // A null item passes this cast, but a non-null item of any other type throws
        // InvalidCastException.
        var viewModel = (ObroLixPostingSearchViewModel)item;
        if (viewModel == null) return SelviMexDataTemplate;

        DataTemplate t;
        switch (viewModel.Kind)
        {
            case "SelviMex": t = SelviMexDataTemplate; break;
            case "ObroLix":
                t = ObroLixDataTemplate;
                break;
            // A null Kind also lands here, as does any differently cased spelling.
            default: t = SelviMexDataTemplate; break;
        }

        return t;
    }
}
