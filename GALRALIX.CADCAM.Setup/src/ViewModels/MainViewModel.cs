using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;

namespace GALRALIX.CADCAM.Setup.ViewModels
{
    /// <summary>
    /// View model of the main window: holds the dialog shown, starting with the language dialog,
    /// and switches to the dialog that a "nextdialog" message names.
    /// </summary>
    internal class MainViewModel : ViewModelBase
    {
        private ViewModelBase _currentViewModel;

        public MainViewModel(WebdownloaderBA ba)
        {
            this.BA = ba;
            this.CurrentViewModel = new LanguageSelectionViewModel();
            // The dialogs send through their MessengerInstance, which is Messenger.Default unless
            // another one is passed in, so their "nextdialog" messages arrive here.
            Messenger.Default.Register<NotificationMessage<string>>(this, OnNotification);
        }

        /// <summary>
        /// The bootstrapper application, for its engine.
        /// </summary>
        public WebdownloaderBA BA { get; }

        /// <summary>
        /// View model of the dialog shown.
        /// </summary>
        public ViewModelBase CurrentViewModel
        {
            get { return this._currentViewModel; }
            set
            {
                if (value != this._currentViewModel)
                {
                    this._currentViewModel = value;
                    RaisePropertyChanged("CurrentViewModel");
                }
            }
        }

        private void OnNotification(NotificationMessage<string> message)
        {
            if (message.Notification != "nextdialog")
            {
                return;
            }
            // Each case builds a fresh view model, so a dialog reached twice starts from its
            // initial state. An unknown dialog name keeps the current dialog.
            switch (message.Content)
            {
                case "regionselection":
                    this.CurrentViewModel = new RegionSelectionViewModel();
                    break;
                case "download":
                    this.CurrentViewModel = new DownloadViewModel();
                    break;
                case "error":
                    this.CurrentViewModel = new ErrorViewModel();
                    break;
                case "result":
                    this.CurrentViewModel = new ResultViewModel();
                    break;
            }
        }
    }
}
