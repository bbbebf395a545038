/*
 * Runs the error dialog. The constructor picks the message from the shared DataModel.ErrorType,
 * fills the taskbar progress and switches it to the error state through the Messenger, and the
 * close command sends a string message asking to close. The text is chosen once, so ErrorType must
 * already be set when this view model is created.
 */
using System.Windows;
using System.Windows.Input;
using GALRALIX.CADCAM.Setup.Enums;
using GALRALIX.CADCAM.Setup.Models;
using GALRALIX.CADCAM.Setup.Resources;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;

namespace GALRALIX.CADCAM.Setup.ViewModels
{
    internal class ErrorViewModel : ViewModelBase
    {
        private ICommand _closeCommand;
        /// <summary>
        /// Defaults are read from WebdownloaderRes at construction. ErrorText keeps the generic
        /// text unless the constructor replaces it.
        /// </summary>
        private string _errorHeader = WebdownloaderRes.IDS_Error_Header;
        private string _errorText = WebdownloaderRes.IDS_Generic_Error_Text;
        private string _errorCloseLabel = WebdownloaderRes.IDS_Error_Close;

        public ICommand CloseCommand
        {
            get
            {
                if (this._closeCommand == null)
                {
                    // Built lazily and cached. It has no CanExecute, so it is always enabled.
                    this._closeCommand = new RelayCommand(DoCloseBootstrapper, false);
                }
                return this._closeCommand;
            }
        }

        /// <summary>
        /// Header text of the error information box.
        /// </summary>
        public string ErrorHeader
        {
            get { return this._errorHeader; }
            set
            {
                if (value != this._errorHeader)
                {
                    this._errorHeader = value;
                    RaisePropertyChanged("ErrorHeader");
                }
            }
        }

        /// <summary>
        /// Tetx content of the error information box.
        /// </summary>
        public string ErrorText
        {
            get { return this._errorText; }
            set
            {
                if (value != this._errorText)
                {
                    this._errorText = value;
                    RaisePropertyChanged("ErrorText");
                }
            }
        }

        /// <summary>
        /// Text content of the close button.
        /// </summary>
        public string ErrorCloseLabel
        {
            get { return this._errorCloseLabel; }
            set
            {
                if (value != this._errorCloseLabel)
                {
                    this._errorCloseLabel = value;
                    RaisePropertyChanged("ErrorCloseLabel");
                }
            }
        }

        public ErrorViewModel()
        {
            var model = SimpleIoc.Default.GetInstance<DataModel>();
            // Only these three error types get a specific text; NoError and any other value keep
            // the generic one. A later change to ErrorType is not picked up by this instance.
            switch (model.ErrorType)
            {
                case ErrorType.FreeSpaceError:
                    this.ErrorText = WebdownloaderRes.IDS_FreeSpace_Error_Text;
                    break;
                case ErrorType.RequestError:
                    this.ErrorText = WebdownloaderRes.IDS_Region_Error_Text;
                    break;
                case ErrorType.ConnectionError:
                    this.ErrorText = WebdownloaderRes.IDS_Connection_Error_Text;
                    break;
            }

            // Progress is set to 1.0 before the Error state, so the error indicator covers the
            // whole bar.
            Messenger.Default.Send<NotificationMessage<double>>(new NotificationMessage<double>(1.0, "TaskbarInfoProgress"));
            Messenger.Default.Send<NotificationMessage<System.Windows.Shell.TaskbarItemProgressState>>(new NotificationMessage<System.Windows.Shell.TaskbarItemProgressState>(System.Windows.Shell.TaskbarItemProgressState.Error, "TaskbarItemProgressState"));
        }

        private void DoCloseBootstrapper()
        {
            // Closing is left to whichever recipient is registered for string messages; this view
            // model only sends "RequestClose".
            Messenger.Default.Send<string>("RequestClose");
        }
    }
}
