/*
 * Runs the language selection dialog. It lists six fixed cultures, preselects the one that exactly
 * matches the current UI culture (en-US otherwise) and sets WebdownloaderRes.Culture to it, so
 * resource texts read afterwards come in that language. Choosing a language through
 * UpdateSetupLanguage sets the resource culture again, refreshes this view model's two labels and
 * broadcasts "updateResources" so that other recipients can reread their texts. The next command
 * sends "regionselection" with the "nextdialog" notification.
 */
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows.Input;
using GALRALIX.CADCAM.Setup.Models;
using GALRALIX.CADCAM.Setup.Resources;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;

namespace GALRALIX.CADCAM.Setup.ViewModels
{
    internal class LanguageSelectionViewModel : ViewModelBase
    {
        private ICommand _updateSetupLanguageCommand;
        private ICommand _nextDialogCommand;
        /// <summary>
        /// Filled once in the constructor. The private setter is never called in this class, so
        /// bindings always see this one instance.
        /// </summary>
        private ObservableCollection<WebdownloaderLanguageModel> _languages = new ObservableCollection<WebdownloaderLanguageModel>();
        /// <summary>
        /// Holds a newly built model that the constructor also puts into Languages in place of the
        /// original entry, so the selection is the very same object as one list item.
        /// </summary>
        private WebdownloaderLanguageModel _selectedLanguage;
        /// <summary>
        /// These are read before the constructor sets the culture; the constructor reassigns both
        /// once the culture is chosen.
        /// </summary>
        private string _nextLabel = WebdownloaderRes.IDS_NextDialog;
        private string _languageSelectionHeader = WebdownloaderRes.IDS_LanguageSelection_Header;

        /// <summary>
        /// Referencing the language selection command.
        /// </summary>
        public ICommand UpdateSetupLanguage
        {
            get
            {
                if (this._updateSetupLanguageCommand == null)
                {
                    // The parameter is a culture name such as "fr-FR". An unknown name makes
                    // CultureInfo.GetCultureInfo throw CultureNotFoundException, which is not
                    // caught here.
                    this._updateSetupLanguageCommand = new RelayCommand<string>((p) =>
                    {
                        this.changeResourceCulture(p);
                    }, false);
                }
                return this._updateSetupLanguageCommand;
            }
        }

        /// <summary>
        /// Proceeding with the setup to the next dialog.
        /// </summary>
        public ICommand NextDialogCommand
        {
            get
            {
                if (this._nextDialogCommand == null)
                {
                    this._nextDialogCommand = new RelayCommand(NextDialog, false);
                }
                return this._nextDialogCommand;
            }
        }

        /// <summary>
        /// Collection of languages supported by the setup.
        /// </summary>
        public ObservableCollection<WebdownloaderLanguageModel> Languages
        {
            get { return this._languages; }
            private set
            {
                if (value != this._languages)
                {
                    this._languages = value;
                    RaisePropertyChanged("Languages");
                }
            }
        }

        /// <summary>
        /// Selected language which is a subset of the culture info structure.
        /// </summary>
        public WebdownloaderLanguageModel SelectedLanguage
        {
            get { return this._selectedLanguage; }
            set
            {
                if (value != this._selectedLanguage)
                {
                    this._selectedLanguage = value;
                    RaisePropertyChanged("SelectedLanguage");
                }
            }
        }

        /// <summary>
        /// Text content of the next dialog button.
        /// </summary>
        public string NextLabel
        {
            get { return this._nextLabel; }
            set
            {
                if (value != this._nextLabel)
                {
                    this._nextLabel = value;
                    RaisePropertyChanged("NextLabel");
                }
            }
        }

        /// <summary>
        /// Title for the language selection box.
        /// </summary>
        public string LanguageSelectionHeader
        {
            get { return this._languageSelectionHeader; }
            set
            {
                if (value != this._languageSelectionHeader)
                {
                    this._languageSelectionHeader = value;
                    RaisePropertyChanged("LanguageSelectionHeader");
                }
            }
        }

        /// <summary>
        /// Creating the collection of supported languages.
        /// </summary>
        public LanguageSelectionViewModel()
        {
            #region Defining language list items

            // The order de-DE, en-GB, en-US, es-ES, fr-FR, it-IT fixes indices 0 to 5, which the
            // switch below uses. Reordering or inserting entries means changing those indices.
            var deDE = CultureInfo.GetCultureInfo("de-DE");
            Languages.Add(new WebdownloaderLanguageModel(deDE.Name, deDE.DisplayName, deDE.NativeName));

            var enGB = CultureInfo.GetCultureInfo("en-GB");
            Languages.Add(new WebdownloaderLanguageModel(enGB.Name, enGB.DisplayName, enGB.NativeName));

            var enUS = CultureInfo.GetCultureInfo("en-US");
            Languages.Add(new WebdownloaderLanguageModel(enUS.Name, enUS.DisplayName, enUS.NativeName));

            var esES = CultureInfo.GetCultureInfo("es-ES");
            Languages.Add(new WebdownloaderLanguageModel(esES.Name, esES.DisplayName, esES.NativeName));

            var frFR = CultureInfo.GetCultureInfo("fr-FR");
            Languages.Add(new WebdownloaderLanguageModel(frFR.Name, frFR.DisplayName, frFR.NativeName));

            var itIT = CultureInfo.GetCultureInfo("it-IT");
            Languages.Add(new WebdownloaderLanguageModel(itIT.Name, itIT.DisplayName, itIT.NativeName));

            #endregion

            // The match is exact on the full name, so cultures such as "de-AT" or "fr-CA" fall
            // through to the en-US default.
            switch (CultureInfo.CurrentUICulture.Name)
            {
                case "de-DE":
                    {
                        SelectedLanguage = new WebdownloaderLanguageModel(deDE.Name, deDE.DisplayName, deDE.NativeName);
                        // Only the replacement item is flagged as selected here.
                        SelectedLanguage.IsSelected = true;
                        // Replacing the list entry keeps SelectedLanguage identical to an item in
                        // Languages.
                        Languages[0] = SelectedLanguage;
                        // Culture is static, so it affects every later WebdownloaderRes lookup, in
                        // this view model and in the others.
                        WebdownloaderRes.Culture = CultureInfo.GetCultureInfo("de-DE");
                        break;
                    }
                case "en-GB":
                    {
                        SelectedLanguage = new WebdownloaderLanguageModel(enGB.Name, enGB.DisplayName, enGB.NativeName);
                        SelectedLanguage.IsSelected = true;
                        Languages[1] = SelectedLanguage;
                        WebdownloaderRes.Culture = CultureInfo.GetCultureInfo("en-GB");
                        break;
                    }
                case "en-US":
                {
                        SelectedLanguage = new WebdownloaderLanguageModel(enUS.Name, enUS.DisplayName, enUS.NativeName);
                        SelectedLanguage.IsSelected = true;
                        Languages[2] = SelectedLanguage;
                        WebdownloaderRes.Culture = CultureInfo.GetCultureInfo("en-US");
                        break;
                    }
                case "es-ES":
                    {
                        SelectedLanguage = new WebdownloaderLanguageModel(esES.Name, esES.DisplayName, esES.NativeName);
                        SelectedLanguage.IsSelected = true;
                        Languages[3] = SelectedLanguage;
                        WebdownloaderRes.Culture = CultureInfo.GetCultureInfo("es-ES");
                        break;
                    }
                case "fr-FR":
                    {
                        SelectedLanguage = new WebdownloaderLanguageModel(frFR.Name, frFR.DisplayName, frFR.NativeName);
                        SelectedLanguage.IsSelected = true;
                        Languages[4] = SelectedLanguage;
                        WebdownloaderRes.Culture = CultureInfo.GetCultureInfo("fr-FR");
                        break;
                    }
                case "it-IT":
                    {
                        SelectedLanguage = new WebdownloaderLanguageModel(itIT.Name, itIT.DisplayName, itIT.NativeName);
                        SelectedLanguage.IsSelected = true;
                        Languages[5] = SelectedLanguage;
                        WebdownloaderRes.Culture = CultureInfo.GetCultureInfo("it-IT");
                        break;
                    }
                default:
                {
                        // Any unlisted UI culture selects en-US at index 2.
                        SelectedLanguage = new WebdownloaderLanguageModel(enUS.Name, enUS.DisplayName, enUS.NativeName);
                        SelectedLanguage.IsSelected = true;
                        Languages[2] = SelectedLanguage;
                        WebdownloaderRes.Culture = CultureInfo.GetCultureInfo("en-US");
                        break;
                    }
            }

            // Updates the control labels after selecting a new UI language.
            LanguageSelectionHeader = WebdownloaderRes.IDS_LanguageSelection_Header;
            NextLabel = WebdownloaderRes.IDS_NextDialog;
            // Sent after the culture is set, so recipients read texts in the new language. Only
            // recipients already registered at construction time receive it.
            Messenger.Default.Send(new NotificationMessage("updateResources"));
        }

        /// <summary>
        /// Changes only the resource culture and the labels; SelectedLanguage and the IsSelected
        /// flags keep the values the constructor set.
        /// </summary>
        private void changeResourceCulture(string requestedCulture)
        {
            // Static, so every later WebdownloaderRes lookup in the process uses the requested
            // culture.
            WebdownloaderRes.Culture = CultureInfo.GetCultureInfo(requestedCulture);

            // Updates the control labels after selecting a new UI language.
            LanguageSelectionHeader = WebdownloaderRes.IDS_LanguageSelection_Header;
            NextLabel = WebdownloaderRes.IDS_NextDialog;
            Messenger.Default.Send(new NotificationMessage("updateResources"));
        }

        private void NextDialog()
        {
            // Sends "regionselection" as the content and "nextdialog" as the notification; moving
            // to the next dialog is left to the recipient.
            Messenger.Default.Send<NotificationMessage<string>>(new NotificationMessage<string>("regionselection", "nextdialog"));
        }
    }
}
