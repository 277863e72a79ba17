/*
 * Runs the login screen. The constructor creates the three validated input fields, fills them from
 * stored settings and reads the app version. Changing language stores the choice and refreshes
 * every label and error text. TryLogin validates and normalises the input and chooses the service
 * implementation for the domain. It then applies the profile's password-saving policy and logs in
 * behind a busy indicator. After login it fetches the service centres and navigates according to
 * how many there are. Each kind of failure ends in a matching toast or alert, and IsLoading is
 * reset.
 */
using MvvmCross.ViewModels;
using Evrinor.Core.Interfaces;
using Evrinor.Core.Validation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.IoC;
using MvvmCross.Commands;

using Evrinor.Core.Models;
using Version.Plugin.Abstractions;


namespace Evrinor.Core.ViewModels
{
    public class LoginViewModel : UserStateBaseViewModel<IUserService>
    {
        /// <summary>
        /// JsonFolderName is the value written to SettingsService.Language and matched back by
        /// SelectedLanguage.
        /// </summary>
        private List<LanguageItem> languages = new List<LanguageItem>
        {
            new LanguageItem { Code = "NL", DisplayName = "Nederlands", JsonFolderName = string.Empty },
            new LanguageItem { Code = "FR", DisplayName = "Français", JsonFolderName = "FR" },
            new LanguageItem { Code = "EN", DisplayName = "English", JsonFolderName = "EN" }
        };

        /// <summary>
        /// Each field is created with its localised "empty" error message. The stored password is
        /// restored only when saving passwords was enabled.
        /// </summary>
        public LoginViewModel()
        {
            Username = new ValidatableString(TextSource.GetText(locEmptyUserName));
            Password = new ValidatableString(TextSource.GetText(locEmptyPassword));
            Domain = new ValidatableString(TextSource.GetText(locEmptyDomain));

            AppVersion = MvvmCross.Mvx.Resolve<IVersion>().Version;

            Username.Value = SettingsService.Username;
            if (SettingsService.SavePassword)
            {
                Password.Value = SettingsService.Password;
            }

            Domain.Value = SettingsService.Domain;
            SavePassword = SettingsService.SavePassword;
        }

        public List<LanguageItem> Languages
        {
            get { return this.languages; }
            set
            {
                this.RaiseAndSetIfChanged(ref this.languages, value, () => this.Languages);
            }
        }

        /// <summary>
        /// The getter returns the language whose JsonFolderName equals the stored setting, or null
        /// when none matches. The setter stores the choice and then switches language through
        /// PickLanguage.
        /// </summary>
        public LanguageItem SelectedLanguage
        {
            get { return this.Languages.FirstOrDefault(lang => lang.JsonFolderName == SettingsService.Language); }
            set
            {
                SettingsService.Language = value.JsonFolderName;
                this.PickLanguage(value.JsonFolderName);
            }
        }

        public class LanguageItem
        {
            public string DisplayName { get; set; }
            public string Code { get; set; }
            public string JsonFolderName { get; set; }
        }

        /// <summary>
        /// After the base class switches language, the error messages are fetched again and each
        /// label property is raised, so bound views show the new texts.
        /// </summary>
        public override void PickLanguage(string whichLanguage)
        {
            base.PickLanguage(whichLanguage);
            Username.ErrorMessage = TextSource.GetText(locEmptyUserName);
            Password.ErrorMessage = TextSource.GetText(locEmptyPassword);
            Domain.ErrorMessage = TextSource.GetText(locEmptyDomain);

            RaisePropertyChanged(() => UsernameHint);
            RaisePropertyChanged(() => PasswordHint);
            RaisePropertyChanged(() => DomainHint);
            RaisePropertyChanged(() => CheckboxSavePassword);
            RaisePropertyChanged(() => LoginButtonText);
            RaisePropertyChanged(() => Title);
        }

        public string UsernameHint
        {
            get => TextSource.GetText("UsernameHint");
        }

        public string PasswordHint
        {
            get => TextSource.GetText("PasswordHint");
        }

        public string DomainHint
        {
            get => TextSource.GetText("DomainHint");
        }

        public string CheckboxSavePassword
        {
            get => TextSource.GetText("CheckboxSavePassword");
        }

        public string LoginButtonText
        {
            get => TextSource.GetText("Login");
        }

        /// <summary>
        /// Filled by MvvmCross property injection. InitFromBundle relies on it being set.
        /// </summary>
        [MvxInject]
        public IAssetService AssetService { get; set; }

        /// <summary>
        /// Resource keys for the messages shown when a field is left empty.
        /// </summary>
        public const string locEmptyUserName = "EmptyUsername";
        public const string locEmptyPassword = "EmptyPassword";
        public const string locEmptyDomain = "EmptyDomain";

        /// <summary>
        /// Key for the toast shown when any field fails validation.
        /// </summary>
        public const string locNotFilledIn = "NotFilledIn";

        private ValidatableString _username;
        private ValidatableString _password;
        private ValidatableString _domain;
        private bool _savePassword;
        private string _appVersion;
        private byte[] _headerImage;
        private byte[] _logoImage;

        /// <summary>
        /// The header and logo images are loaded after the base class has initialised.
        /// </summary>
        protected override void InitFromBundle(IMvxBundle parameters)
        {
            base.InitFromBundle(parameters);
            HeaderImage = AssetService.GetImageBytes("header2.jpg");
            LogoImage = AssetService.GetImageBytes("logo.png");
        }

        #region Data

        public ValidatableString Username
        {
            get { return _username; }
            set { this.RaiseAndSetIfChanged(ref _username, value, () => Username); }
        }

        public ValidatableString Password
        {
            get { return _password; }
            set { this.RaiseAndSetIfChanged(ref _password, value, () => Password); }
        }

        public ValidatableString Domain
        {
            get { return _domain; }
            set { this.RaiseAndSetIfChanged(ref _domain, value, () => Domain); }
        }

        public bool SavePassword
        {
            get { return _savePassword; }
            set { this.RaiseAndSetIfChanged(ref _savePassword, value, () => SavePassword); }
        }

        public string AppVersion
        {
            get { return _appVersion; }
            set { this.RaiseAndSetIfChanged(ref _appVersion, value, () => AppVersion); }
        }
        public byte[] HeaderImage
        {
            get { return _headerImage; }
            set { this.RaiseAndSetIfChanged(ref _headerImage, value, () => HeaderImage); }
        }
        public byte[] LogoImage
        {
            get { return _logoImage; }
            set { this.RaiseAndSetIfChanged(ref _logoImage, value, () => LogoImage); }
        }
        #endregion

        #region Commands

        /// <summary>
        /// Each read returns a new asynchronous command that runs TryLogin.
        /// </summary>
        public ICommand Login
        {
            get { return new MvxAsyncCommand(TryLogin); }
        }
        #endregion

        /// <summary>
        /// Returns true when at least one field is invalid, so true means failure. All three fields
        /// are validated before the check, so each one can show its own error.
        /// </summary>
        private bool ValidateFields()
        {
            Username.Validate();
            Password.Validate();
            Domain.Validate();

            return Username.IsNotValid || Password.IsNotValid || Domain.IsNotValid;
        }

        /// <summary>
        /// The login flow.
        /// </summary>
        private async Task TryLogin()
        {
            try
            {
                if (this.ValidateFields())
                {
                    DialogService.Toast(TextSource.GetText(locNotFilledIn));
                    return;
                }

                var username = Username.Value.Trim();
                var password = Password.Value.Trim();
                // Domains are compared and stored in lower case, so "Alsato.NL" and "alsato.nl"
                // are treated the same.
                var domain = Domain.Value.Trim().ToLowerInvariant();

                // Any domain containing this text stops the login. The user sees an alert and is
                // sent to the store page for another app.
                if (domain.Contains("alsato"))
                {
                    await DialogService.AlertAsync(TextSource.GetText("PleaseOpenAlsatoApp"));
                    const string googlePlayLocation = "market://details?id=nl.evrinor.droid.svcamvx&referrer=evrinorApp";
                    MvvmCross.Mvx.Resolve<IUriNavigator>().StartNavigationIntentForUri(googlePlayLocation);
                    return;
                }

                // The service implementation for the domain is selected before any service call
                // below is made.
                MvvmCross.Mvx.Resolve<IMvxEvrinorApplication>().SetEvrinorServiceImp(domain);

                // Check if password saving is allowed:
                IEvrinorProfile profile;
                // The profile is optional. When none is registered, no policy check takes place.
                // When the profile forbids saving passwords and the box is ticked, the user is
                // told and the box is cleared before the setting is stored.
                if (MvvmCross.Mvx.TryResolve(out profile))
                {
                    if (!profile.AllowSavingOfPassword && this.SavePassword)
                    {
                        await DialogService.AlertAsync(TextSource.GetText("PasswordSavingNotAllowed"));
                        this.SavePassword = false;
                    }
                }

                // Stored before the login attempt, whatever its outcome.
                base.SettingsService.SavePassword = SavePassword;

                // Set inside the busy block and acted on afterwards, so the alert appears once the
                // busy indicator is gone.
                var noServiceCentres = false;

                await RunWithBusyIndicator(async () =>
                {
                    var courierData = new Courier(username, password);
                    var result = await MvvmCross.Mvx.Resolve<IUserService>().Login(courierData);
                    LogService.Identify(courierData, domain);
                    if (!result.Result)
                    {
                        // A failed login is rethrown so that the catch blocks below map it to a
                        // message.
                        throw result.ThrownException;
                    }

                    // The domain is stored only after the login has succeeded.
                    SettingsService.Domain = domain;

                    var sc = await MvvmCross.Mvx.Resolve<IServiceCentreService>().GetServiceCentres(ViewModelLifeCycleCanellationTokenSource.Token);
                    // With two or more centres the user picks one on a separate screen. With
                    // exactly one, it is applied and the app navigates on. With none, an error
                    // alert follows once the busy block ends.
                    if (sc.Count > 1)
                    {
                        this.ShowViewModel<ServiceCentresViewModel>();
                    }
                    else if (sc.Any())
                    {
                        await SetServiceCentreAndNavigate(sc.First());
                    }
                    else
                    {
                        noServiceCentres = true;
                    }

                    // Cleared only when the login and the centre handling finished without an
                    // exception.
                    this.UserLoggedOut = false;
                }, TextSource.GetText("LoginMessage"));

                if (noServiceCentres)
                {
                    await DialogService.AlertAsync(TextSource.GetText("ServiceCentreError"));
                }
            }

            catch (ConnectionException ex)
            {
                this.IsLoading = false;
                // Connection errors read their text from BaseTextSource. The other catches use
                // TextSource.
                this.DialogService.Toast(BaseTextSource.GetText(locConnectionError));
            }
            catch (UnauthorizedAccessException ex)
            {
                this.IsLoading = false;
                this.DialogService.Toast(TextSource.GetText(locNotAllowedError));
            }
            catch (EvrinorException ex)
            {
                this.IsLoading = false;

                // The log uses the entered username, or an empty string when the field or its
                // value is null.
                LogService.ErrorFormat(
                    "RE: Failed to log in with {0}",
                    ex,
                    this.Username == null || this.Username.Value == null ? string.Empty : this.Username.Value);

                // A EvrinorException with no message gets the generic failure toast; otherwise
                // its message is shown as an alert.
                if (string.IsNullOrWhiteSpace(ex.Message))
                {
                    DialogService.Toast(TextSource.GetText("LoginFailMessage"));

                    return;
                }

                DialogService.Alert(ex.Message, TextSource.GetText("EvrinorExceptionTitle"));

            }
            catch (Exception ex)
            {
                this.IsLoading = false;

                LogService.Error(
                    string.Format("Failed to log in with {0}", this.Username == null || this.Username.Value == null ? string.Empty : this.Username.Value),
                    ex);

                DialogService.Toast(TextSource.GetText("LoginFailMessage"));
            }
        }

        /// <summary>
        /// There is nothing to load, so the task completes immediately.
        /// </summary>
        public override async System.Threading.Tasks.Task LoadDataWithBusyIndicator()
        {
            await System.Threading.Tasks.Task.FromResult(0);
        }
    }
}
