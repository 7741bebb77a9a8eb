using RensaTix.ViewModel;

namespace RensaTix.Views.ObroLix;

public partial class ObroLixResourceDictionary : ResourceDictionary
{
    #region ObroLixHeaderTemplate

    /// <summary>
    /// Builds a new array on every call, so each caller gets its own binding instances. Each
    /// binding reads from a ObroLixViewModel, so the header needs that view model as its
    /// BindingContext. All of them are TwoWay, so values changed in the header's controls are
    /// written back to the view model's properties.
    /// </summary>
    internal static IReadOnlyList<BindingBase> CreateHeaderTemplateBindings() => new BindingBase[]
    {
        // Import Muse => Mode story chat
        Binding.Create(static (ObroLixViewModel context) => context.IsActiveStoryChat, BindingMode.TwoWay),

        // Renseigner la propriete du control en fonction des paramétrages utilisateur
        Binding.Create(static (ObroLixViewModel context) => context.AccessControlIcon, BindingMode.TwoWay),

        // Renseigner la propriete du control en fonction des paramétrages utilisateur
        Binding.Create(static (ObroLixViewModel context) => context.AccessControlText, BindingMode.TwoWay),

        // Renseigner la propriete du control en fonction des paramétrages utilisateur
        Binding.Create(static (ObroLixViewModel context) => context.StatusText, BindingMode.TwoWay),

        // Renseigner la propriete du control en fonction des paramétrages utilisateur
        Binding.Create(static (ObroLixViewModel context) => context.StatusText, BindingMode.TwoWay),

        // Renseigner la propriete - Nombre de vue
        Binding.Create(static (ObroLixViewModel context) => context.ViewCount, BindingMode.TwoWay),

        // Renseigner la propriete - Nombre de vue
        Binding.Create(static (ObroLixViewModel context) => context.ViewCount, BindingMode.TwoWay),

        // Renseigner la propriete - Nombre de like
        Binding.Create(static (ObroLixViewModel context) => context.LikeCount, BindingMode.TwoWay),

        // Renseigner la propriete - Nombre de like
        Binding.Create(static (ObroLixViewModel context) => context.LikeCount, BindingMode.TwoWay),
    };

    #endregion

}
