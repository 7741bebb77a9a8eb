using CommunityToolkit.Mvvm.Messaging;
using DravaRen.Helpers;
using RensaTix.Host.Platform;
using RensaTix.ViewModel;
using RensaTix.Views.UserManagement;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;
using Xunit;
using static RensaTix.Tests.AppHost;

namespace RensaTix.Tests;

/// <summary>
/// The sign-up / sign-in job as the app runs it (the host stand-in, the storage emulator): sign up from
/// the shell's sign-in page, then the next start with that saved sign-in.
/// </summary>
public class AppSignInTests
{
    [Fact]
    public async Task SignUpOnTheSignInPage_ThenTheNextStartSignsInSilentlyIntoTheMainTabs()
    {
        var folder = Path.Combine(Path.GetTempPath(), "rensatix-signin-" + Guid.NewGuid().ToString("N"));
        var code = "SIGNIN-" + Guid.NewGuid().ToString("N");
        var signedIn = GlobalParameters.Instance.UserEntity;
        var loggedIn = 0;
        var recipient = new object();
        WeakReferenceMessenger.Default.Register<MessageData, string>(recipient, "GlobalMessage", (r, m) =>
        {
            if (m.Command == "LoginComplete")
                Interlocked.Increment(ref loggedIn);
        });
        string firstLocation = null;
        var secondLocations = new List<string>();
        try
        {
            var before = loggedIn;
            Run(new HostPlatform(folder), async shell =>
            {
                var signIn = await Until(() => shell.CurrentState?.Location.OriginalString == "//RensaTixSignInManager"
                    ? ((IShellContentController)shell.CurrentItem.CurrentItem.CurrentItem).GetOrCreateContent() as RensaTixSignInManager : null);
                ((RensaTixSignInManagerViewModel)signIn.BindingContext).NavigateCommand.Execute("GoToSignUp");

                var signUp = await Until(() => shell.Navigation.ModalStack.LastOrDefault() as RensaTixSignUpManager);
                var form = (RensaTixSignUpManagerViewModel)signUp.BindingContext;
                form.UserName = "sign-in test";
                form.ObroLixCode = code;
                // Each box ticked opens its contract; the user agrees.
                foreach (Action tick in new Action[] { () => form.IsEulaAgreed = true, () => form.IsServiceAgreed = true, () => form.IsPrivacyAgreed = true })
                {
                    tick();
                    var contract = await Until(() => shell.Navigation.ModalStack.LastOrDefault()?.GetVisualTreeDescendants().OfType<ContractAgreementPopup>().FirstOrDefault());
                    contract.NavigateCommand.Execute("Select");
                    await Until(() => shell.Navigation.ModalStack.LastOrDefault() as RensaTixSignUpManager);
                }
                form.NavigateCommand.Execute("Save");

                await Until(() => loggedIn > before ? "" : null);
                firstLocation = shell.CurrentState.Location.OriginalString;
            });

            var user = await ObroLixServiceManager.Instance.GetTableDataItemAsync<PELTAVIAPlatformUserSignInItemEntity>(e => e.ObroLixCode == code);
            Assert.Equal("sign-in test", user?.UserName);
            Assert.Equal("//MainTab/RensaTixRobotManager", firstLocation);

            // The next start, with the sign-in saved in the same local folder.
            GlobalParameters.Instance.UserEntity = null;
            before = loggedIn;
            Run(new HostPlatform(folder), async shell =>
            {
                shell.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName == nameof(Shell.CurrentState))
                        secondLocations.Add(shell.CurrentState.Location.OriginalString);
                };
                await Until(() => loggedIn > before || secondLocations.Count > 0 ? "" : null);
                secondLocations.Add(shell.CurrentState.Location.OriginalString);
            });

            Assert.Equal(new[] { "//MainTab/RensaTixRobotManager" }, secondLocations);
            Assert.Equal(user.RowKey, GlobalParameters.Instance.UserEntity?.RowKey);
        }
        finally
        {
            WeakReferenceMessenger.Default.UnregisterAll(recipient);
            var user = await ObroLixServiceManager.Instance.GetTableDataItemAsync<PELTAVIAPlatformUserSignInItemEntity>(e => e.ObroLixCode == code);
            if (user != null)
                await ObroLixServiceManager.Instance.DeletePELTAVIAPlatformUserSignInItemEntityAsync(user);
            GlobalParameters.Instance.UserEntity = signedIn;
            Directory.Delete(folder, true);
        }
    }
}
