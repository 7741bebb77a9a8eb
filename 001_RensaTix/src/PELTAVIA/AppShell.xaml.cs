namespace PELTAVIA
{
	public partial class AppShell : Shell
	{
		/// <summary>
		/// Subscribes the routing handler so every completed navigation can redirect away from the
		/// first book page.
		/// </summary>
		public AppShell()
		{
			InitializeComponent();
			this.Navigated += AppShell_Navigated;
		}

		protected override void OnNavigating(ShellNavigatingEventArgs args)
		{
			base.OnNavigating(args);
		}

		protected override void OnAppearing()
		{
			// csharpier-ignore
			base.OnAppearing();
			// The Next button is only usable once the book page has loaded.
			NextButton.IsEnabled = GetGlobalResources.IsSelviMexPageLoaded;
			// Check if the page is loaded, but only if IsSelviMexPageLoaded after the Shell is existing.
			if (GetGlobalResources.IsSelviMexPageLoaded && Shell.Current != null)
			{
				// The shell has been created and the page is loaded at startup, so navigate to the Main page after the shell initialized.
				AppShell_Navigated(null, null);
			}
		}

		protected override void OnNavigated(ShellNavigatedEventArgs args)
		{
			// csharpier-ignore
			SearchNextPage.SetNextBinding(this);
			base.OnNavigated(args);
		}

		private async void AppShell_Navigated(object? sender, ShellNavigatedEventArgs? e)
		{
			// Nothing is redirected until the book page has loaded, so early navigations pass
			// through unchanged.
			if (GetGlobalResources.IsSelviMexPageLoaded)
			{
				// Check which page is the current one
				Page? MyCurrentPage = ((Shell?)Application.Current?.MainPage)?.CurrentPage as Page;
				// If the first PELTAVIA Book page is displayed, then navigate to the Main Page
				if (SelviMexPage.Instance.IsShownPage(MyCurrentPage))
				{
					//switch to this screen resolution, if specified
					if (!string.IsNullOrEmpty(GetGlobalResources.ScreenResolution))
					{
						DisplayOrientation displayOrientation = GetGlobalResources.MyDisplayInfo.Orientation;
						ScaledPageSizes? MyResolution = await GetGlobalResources.GetUserGlobal.AdjustedPageSize(GetGlobalResources.ScreenResolution, displayOrientation, this);
						// Falls back to 1200 by 800 when no scaled size comes back.
						this.WidthRequest = MyResolution?.ScaledWidth ?? 1200;
						this.HeightRequest = MyResolution?.ScaledHeight ?? 800;
					}
					// A cart with a subscription page code takes priority over the Discovery or
					// Main start page.
					if (ASPPageType.CurrentASCPayment != null && !string.IsNullOrEmpty(ASPPageType.CurrentASCPayment.CurrentShoppingCart?.SubscriptionPageURLCode))
					{
						// show edit shopping cart screen instead
						App.Current?.ToPage(nameof(PELTAVIA.Payment.PaymentShoppingCartEdit));
					}
					else
					{
						if (GetGlobalResources.StopDiscoveryOnMobile)
						{
							//goto Discovery page
							Task MyTask = this.GoToAsync($"///Discovery");
						}
						else
						{
							//goto Main Page
							Task MyTask = this.GoToAsync($"///Main");
						}
					}
				}
				else if (GetGlobalResources.AllowUnlockOnceLogIn)
				{
					// Cleared before the await so the unlock page is shown at most once per login,
					// even if another navigation arrives meanwhile.
					GetGlobalResources.AllowUnlockOnceLogIn = false;
					uint isMobilePages = await GetGlobalResources.GetUserGlobal.ShowUnlockPage(null, true, false);
					// Only a result above 1 leads on to the next page.
					if (isMobilePages > 1)
					{
						//goto Login Page
						Task MyTask = this.GoToAsync("...");
					}
				}
			}
		}
	}
}
