/*
 * Runs the download page of the setup. It starts, pauses and resumes a download through the shared
 * auto-update client and turns the client's progress events into bindable progress, volume and
 * remaining-time values. When the client reports completion, it extracts a downloaded zip on a
 * background worker and then sends a "nextdialog" message. Every client call passes
 * DataModel.UpdateContext by ref and writes it back, so the shared model always holds the newest
 * context. Taskbar state, taskbar progress and dialog changes all go out through the MVVM Light
 * Messenger as NotificationMessage objects; the notification strings tell them apart.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Windows;
using System.Windows.Input;
using GALRALIX.CADCAM.Setup.Enums;
using GALRALIX.CADCAM.Setup.Models;
using GALRALIX.ConnectCaseCenter.AutoUpdate.Client;
using GALRALIX.CADCAM.Setup.Resources;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Extensions.Logging;

namespace GALRALIX.CADCAM.Setup.ViewModels
{
    internal class DownloadViewModel : ViewModelBase
    {
        /// <summary>
        /// Used only to log extraction failures to the WiX bootstrapper engine log through
        /// mainVM.BA.Engine.
        /// </summary>
        private MainViewModel mainVM { get; set; }
        /// <summary>
        /// Shared DataModel from SimpleIoc. It holds the UpdateContext that every client call reads
        /// and writes back, and the ErrorType that ErrorViewModel reads later.
        /// </summary>
        private DataModel dataModel { get; set; }
        /// <summary>
        /// Same instance as dataModel.AutoUpdateClient. Its three events are wired once, in the
        /// constructor.
        /// </summary>
        private AutoUpdateClient auClient { get; set; }
        private ILogger mselToSerilogLogger { get; set; }

        private ICommand _startDownloadCommand;
        private ICommand _pauseDownloadCommand;
        private ICommand _continueDownloadCommand;

        /// <summary>
        /// Starts true, so no lost connection is reported before a download is tried. Only the
        /// error handler and DoContinueDownload change it in this class.
        /// </summary>
        private bool _isDownloadConnectionAvailable = true;
        private bool _isDownloadActivated;
        private bool _isDownloadPaused;
        private double _totalDataVolume;
        private double _downloadedDataVolume;
        private int _dataProgress;
        /// <summary>
        /// Holds whole seconds or whole minutes; TimeRemainingText tells which.
        /// </summary>
        private double _timeRemaining;

        /// <summary>
        /// These defaults are read from WebdownloaderRes once, at construction, in whatever
        /// WebdownloaderRes.Culture is set at that moment.
        /// </summary>
        private string _downloadHeader = WebdownloaderRes.IDS_Download_Header;
        private string _downloadProduct = WebdownloaderRes.IDS_Download_Product;
        private string _downloadVersion = WebdownloaderRes.IDS_Download_Version;
        private string _downloadButtonText = WebdownloaderRes.IDS_Download_StartDownload;
        private string _downloadPausedHint = WebdownloaderRes.IDS_Download_PausedHint;
        private string _downloadConnectionLost = WebdownloaderRes.IDS_Download_NoConnection;
        private string _downloadHint = WebdownloaderRes.IDS_Download_Hint;
        private string _dataUnitOf = WebdownloaderRes.IDB_Download_MegaByteOf;
        private string _gigabyte = WebdownloaderRes.IDB_Download_GigaByte;
        private string _timeRemainingText = WebdownloaderRes.IDB_Download_MinutesRemaining;

        public ICommand StartDownloadCommand
        {
            get
            {
                if (this._startDownloadCommand == null)
                {
                    // Built on first access and then cached. The false argument is MVVM Light's
                    // keepTargetAlive flag. No CanExecute is given, so the command is always
                    // executable.
                    this._startDownloadCommand = new RelayCommand(DoStartDownload, false);
                }
                return this._startDownloadCommand;
            }
        }

        public ICommand PauseDownloadCommand
        {
            get
            {
                if (this._pauseDownloadCommand == null)
                {
                    this._pauseDownloadCommand = new RelayCommand(DoPauseDownload, false);
                }
                return this._pauseDownloadCommand;
            }
        }

        public ICommand ContinueDownloadCommand
        {
            get
            {
                if (this._continueDownloadCommand == null)
                {
                    this._continueDownloadCommand = new RelayCommand(DoContinueDownload, false);
                }
                return this._continueDownloadCommand;
            }
        }

        /// <summary>
        /// Set true by DoStartDownload; nothing in this class sets it back to false.
        /// </summary>
        public bool IsDownloadActivated
        {
            get { return this._isDownloadActivated; }
            set
            {
                if (value != this._isDownloadActivated)
                {
                    this._isDownloadActivated = value;
                    RaisePropertyChanged("IsDownloadActivated");
                }
            }
        }

        /// <summary>
        /// Becomes true after a pause, a lost connection or a failed server check on resume. Only a
        /// successful DoContinueDownload clears it.
        /// </summary>
        public bool IsDownloadPaused
        {
            get
            {
                return this._isDownloadPaused;
            }
            set
            {
                if (value != this._isDownloadPaused)
                {
                    this._isDownloadPaused = value;
                    RaisePropertyChanged("IsDownloadPaused");
                }
            }
        }

        public bool IsDownloadConnectionAvailable
        {
            get
            {
                return this._isDownloadConnectionAvailable;
            }
            set
            {
                if (value != this._isDownloadConnectionAvailable)
                {
                    // Losing the connection forces the paused state first, so that change
                    // notification is raised while this property still reads true. Restoring the
                    // connection does not unpause; DoContinueDownload does that separately.
                    if (!value)
                    {
                        IsDownloadPaused = true;
                    }
                    this._isDownloadConnectionAvailable = value;
                    RaisePropertyChanged("IsDownloadConnectionAvailable");
                }
            }
        }

        /// <summary>
        /// Size in MB or GB as returned by bytesToDisplay. DataUnitOf holds the matching unit text.
        /// </summary>
        public double TotalDataVolume
        {
            get { return this._totalDataVolume; }
            set
            {
                if (value != this._totalDataVolume)
                {
                    this._totalDataVolume = value;
                    RaisePropertyChanged("TotalDataVolume");
                }
            }
        }

        public double DownloadedDataVolume
        {
            get { return this._downloadedDataVolume; }
            set
            {
                if (value != this._downloadedDataVolume)
                {
                    this._downloadedDataVolume = value;
                    RaisePropertyChanged("DownloadedDataVolume");
                }
            }
        }

        public int DataProgress
        {
            get { return this._dataProgress; }
            set
            {
                if (value != this._dataProgress)
                {
                    this._dataProgress = value;
                    RaisePropertyChanged("DataProgress");
                }
            }
        }

        public double TimeRemaining
        {
            get { return this._timeRemaining; }
            set
            {
                if (value != this._timeRemaining)
                {
                    // The check compares the raw value with the stored rounded one. A new 3.2
                    // against a stored 3 therefore still raises the notification and stores 3
                    // again. Math.Round rounds halves to even, so 2.5 is stored as 2.
                    this._timeRemaining = Math.Round(value, 0);
                    RaisePropertyChanged("TimeRemaining");
                }
            }
        }

        /// <summary>
        /// Header text of the download information group.
        /// </summary>
        public string DownloadHeader
        {
            get { return this._downloadHeader; }
            set
            {
                if (value != this._downloadHeader)
                {
                    this._downloadHeader = value;
                    RaisePropertyChanged("DownloadHeader");
                }
            }
        }

        /// <summary>
        /// Product to be downloaded.
        /// </summary>
        public string DownloadProduct
        {
            get { return this._downloadProduct; }
            set
            {
                if (value != this._downloadProduct)
                {
                    this._downloadProduct = value;
                    RaisePropertyChanged("DownloadProduct");
                }
            }
        }

        /// <summary>
        /// Version number of the product to be downloaded.
        /// </summary>
        public string DownloadVersion
        {
            get { return this._downloadVersion; }
            set
            {
                if (value != this._downloadVersion)
                {
                    this._downloadVersion = value;
                    RaisePropertyChanged("DownloadVersion");
                }
            }
        }

        /// <summary>
        /// Text content of the start/pause/continue dowload button.
        /// </summary>
        public string DownloadButtonText
        {
            get { return this._downloadButtonText; }
            set
            {
                if (value != this._downloadButtonText)
                {
                    this._downloadButtonText = value;
                    RaisePropertyChanged("DownloadButtonText");
                }
            }
        }

        /// <summary>
        /// Text content of the download pause information.
        /// </summary>
        public string DownloadPausedHint
        {
            get { return this._downloadPausedHint; }
            set
            {
                if (value != this._downloadPausedHint)
                {
                    this._downloadPausedHint = value;
                    RaisePropertyChanged("DownloadPausedHint");
                }
            }
        }

        /// <summary>
        /// Text content of the no connection to server error message.
        /// </summary>
        public string DownloadConnectionLost
        {
            get { return this._downloadConnectionLost; }
            set
            {
                if (value != this._downloadConnectionLost)
                {
                    this._downloadConnectionLost = value;
                    RaisePropertyChanged("DownloadConnectionLost");
                }
            }
        }

        /// <summary>
        /// Text content of the download details.
        /// </summary>
        public string DownloadHint
        {
            get { return this._downloadHint; }
            set
            {
                if (value != this._downloadHint)
                {
                    this._downloadHint = value;
                    RaisePropertyChanged("DownloadHint");
                }
            }
        }

        /// <summary>
        /// Text content of the "of" part in the data progress.
        /// </summary>
        public string DataUnitOf
        {
            get { return this._dataUnitOf; }
            set
            {
                if (value != this._dataUnitOf)
                {
                    this._dataUnitOf = value;
                    RaisePropertyChanged("DataUnitOf");
                }
            }
        }

        /// <summary>
        /// Text content of the gigantyte.
        /// </summary>
        public string Gigabyte
        {
            get { return this._gigabyte; }
            set
            {
                if (value != this._gigabyte)
                {
                    this._gigabyte = value;
                    RaisePropertyChanged("Gigabyte");
                }
            }
        }

        /// <summary>
        /// Text content of the certainty of the time remaining estiamtion.
        /// </summary>
        public string TimeRemainingText
        {
            get { return this._timeRemainingText; }
            set
            {
                if (value != this._timeRemainingText)
                {
                    this._timeRemainingText = value;
                    RaisePropertyChanged("TimeRemainingText");
                }
            }
        }

        /// <summary>
        /// View model constructor.
        /// </summary>
        public DownloadViewModel()
        {
            // All dependencies come from static or SimpleIoc state. DataModel must be registered,
            // with its AutoUpdateClient set, before this view model is created; a null client
            // makes the event wiring below throw.
            mselToSerilogLogger = WebdownloaderBA.MSELToSerilogLogger;
            this.mainVM = SimpleIoc.Default.GetInstance<MainViewModel>();
            this.dataModel = SimpleIoc.Default.GetInstance<DataModel>();
            this.auClient = this.dataModel.AutoUpdateClient;

            // Handlers are attached here and never detached in this class, so every constructed
            // instance keeps receiving the client's events.
            this.auClient.DownloadCompleted += AuClient_DownloadCompleted;
            this.auClient.DownloadErrorOccured += AuClient_DownloadErrorOccured;
            this.auClient.DownloadProgressChanged += AuClient_DownloadProgressChanged;
        }

        /// <summary>
        /// Is called when the download was completed.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Event arguments.</param>
        private void AuClient_DownloadCompleted(Object sender, EventArgs e)
        {
            var updateContext = this.dataModel.UpdateContext;
            // Extraction starts only for an existing file whose extension is .zip in any letter
            // case. For any other file this handler does nothing, and no dialog message is sent.
            if (string.Equals(updateContext.File.Extension, ".zip", StringComparison.OrdinalIgnoreCase) && updateContext.File.Exists)
            {
                // A new worker is created for each completion. Extraction runs off the calling
                // thread, and onExtractionFinished reports the outcome.
                var worker = new System.ComponentModel.BackgroundWorker();
                worker.DoWork += doWork_ExtractArchive;
                worker.RunWorkerCompleted += onExtractionFinished;

                if (!worker.IsBusy)
                {
                    worker.RunWorkerAsync();
                }
            }
        }

        /// <summary>
        /// Unziping the downloaded archive.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Event arguments.</param>
        private void doWork_ExtractArchive(object sender, DoWorkEventArgs e)
        {
            var updateContext = this.dataModel.UpdateContext;
            // The target is the Downloads folder under the user profile, named after the archive
            // without its extension. For example, package.zip extracts to
            // <profile>\Downloads\package.
            this.dataModel.ExtractionFolder = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads", System.IO.Path.GetFileNameWithoutExtension(updateContext.File.Name));
            var dirInfo = new DirectoryInfo(this.dataModel.ExtractionFolder);
            // ZipFile.ExtractToDirectory throws if a target file already exists, so an earlier
            // folder of that name is removed with all its contents. This delete is outside the
            // try, so a failure here reaches onExtractionFinished as e.Error.
            if (dirInfo.Exists)
            {
                dirInfo.Delete(true);
            }

            try
            {
                ZipFile.ExtractToDirectory(updateContext.File.FullName, this.dataModel.ExtractionFolder);

                // The archive is removed only after the whole extraction finished without an
                // exception.
                updateContext.File.Delete();
            }
            catch (Exception exc)
            {
                // Every caught exception, whatever its cause, is recorded as FreeSpaceError, which
                // ErrorViewModel maps to the free-space text. It is logged to the bootstrapper
                // engine, not to mselToSerilogLogger.
                this.dataModel.ErrorType = ErrorType.FreeSpaceError;
                this.mainVM.BA.Engine.Log(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LogLevel.Error, "Extraction Exception! Message = " + exc.Message);
            }
        }

        /// <summary>
        /// Is called wehn the extraction is finished.
        /// </summary>
        /// <param name="sender">Object sender.</param>
        /// <param name="e">Event arguments.</param>
        private void onExtractionFinished(object sender, RunWorkerCompletedEventArgs e)
        {
            // Both checks are needed. e.Error carries exceptions that escaped the worker, such as
            // a failed folder delete, while caught extraction failures show up only in ErrorType.
            // Success sends "result" and either failure sends "error", both with the "nextdialog"
            // notification.
            if (e.Error == null && this.dataModel.ErrorType == ErrorType.NoError)
            {
                Messenger.Default.Send(new NotificationMessage<string>("result", "nextdialog"));
            }
            else
            {
                Messenger.Default.Send(new NotificationMessage<string>("error", "nextdialog"));
            }
        }

        /// <summary>
        /// Is called when an error occurs during the download.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Event arguments.</param>
        private void AuClient_DownloadErrorOccured(Object sender, EventArgs e)
        {
            try
            {
                // Also called directly from doWork_StartDownload when starting fails. Setting this
                // false also sets IsDownloadPaused through the setter, so no separate pause call
                // is needed.
                this.IsDownloadConnectionAvailable = false;

                Messenger.Default.Send<NotificationMessage<System.Windows.Shell.TaskbarItemProgressState>>(new NotificationMessage<System.Windows.Shell.TaskbarItemProgressState>(System.Windows.Shell.TaskbarItemProgressState.Paused, "TaskbarItemProgressState"));
            }
            catch (Exception exc)
            {
                mselToSerilogLogger.LogError("DownloadErrorOccured Message = " + exc.Message);
            }
        }

        /// <summary>
        /// Is called when the download progress is changed.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Event arguments.</param>
        private void AuClient_DownloadProgressChanged(Object sender, ProgressChangedEventArgs e)
        {
            // The client reports a whole percentage from 0 to 100.
            this.DataProgress = e.ProgressPercentage;

            // The taskbar expects a fraction, so 45 becomes 0.45. Dividing by the double 100.0
            // avoids integer division, which would give 0.
            Messenger.Default.Send<NotificationMessage<double>>(new NotificationMessage<double>(DataProgress / 100.0, "TaskbarInfoProgress"));

            // Remaining time is recalculated only when the client reports a positive speed.
            // Otherwise TimeRemaining and its text keep their last values, and no division by zero
            // occurs.
            if (this.auClient.GetDownloadSpeed() > 0)
            {
                // Remaining bytes are the expected size minus the file's current length, divided
                // by speed times 60, treating the speed as bytes per second. For example,
                // 180,000,000 bytes left at 1,000,000 per second gives 3 minutes.
                double minutes = (this.dataModel.UpdateContext.FileSizeInBytes - this.dataModel.UpdateContext.File.Length) / (this.auClient.GetDownloadSpeed() * 60);
                // Below one minute the unit switches to seconds. For example, 30,000,000 bytes
                // left at 1,000,000 per second falls under 1 and shows 30.
                if (minutes < 1)
                {
                    TimeRemainingText = WebdownloaderRes.IDB_Download_SecondsRemaining;
                    TimeRemaining = (this.dataModel.UpdateContext.FileSizeInBytes - this.dataModel.UpdateContext.File.Length) / (this.auClient.GetDownloadSpeed());
                }
                else
                {
                    TimeRemainingText = WebdownloaderRes.IDB_Download_MinutesRemaining;
                    TimeRemaining = minutes;
                }
            }

            // bytesToDisplay also rewrites DataUnitOf on each event, so the unit text follows the
            // downloaded amount rather than the total that DoStartDownload used.
            DownloadedDataVolume = this.bytesToDisplay(this.dataModel.UpdateContext.File.Length);

            // Informs the user that the download is completed and the data is being verified.
            if (this.dataModel.UpdateContext.File.Length == this.dataModel.UpdateContext.FileSizeInBytes)
            {
                this.DownloadHint = "Verifying downloaded data ...";
            }
        }

        /// <summary>
        /// Starts the download of the requested product with the requested version.
        /// </summary>
        private void DoStartDownload()
        {
            var updateContext = this.dataModel.UpdateContext;

            // The total is set before starting. bytesToDisplay sets DataUnitOf from the total
            // here, until the first progress event replaces it.
            TotalDataVolume = this.bytesToDisplay(updateContext.FileSizeInBytes);

            this.IsDownloadActivated = true;

            Messenger.Default.Send<NotificationMessage<System.Windows.Shell.TaskbarItemProgressState>>(new NotificationMessage<System.Windows.Shell.TaskbarItemProgressState>(System.Windows.Shell.TaskbarItemProgressState.Normal, "TaskbarItemProgressState"));

            // No completion handler is attached. Start failures are handled inside
            // doWork_StartDownload, and progress and completion arrive through the client's
            // events.
            var worker = new System.ComponentModel.BackgroundWorker();
            worker.DoWork += doWork_StartDownload;

            if (!worker.IsBusy)
            {
                worker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Starts the download.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Event arguments.</param>
        private void doWork_StartDownload(object sender, DoWorkEventArgs e)
        {
            try
            {
                var updateContext = this.dataModel.UpdateContext;
                this.auClient.StartDownload(ref updateContext);
                // Written back so that pause and resume use whatever the client changed in the
                // context.
                this.dataModel.UpdateContext = updateContext;
            }
            catch (Exception exc)
            {
                mselToSerilogLogger.LogError("StartDownload Error! Message = " + exc.Message);
                // A failure to start is treated like a client-reported error: the connection is
                // marked lost, the download paused and the taskbar set to paused.
                AuClient_DownloadErrorOccured(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Pause the downlaod.
        /// </summary>
        private void DoPauseDownload()
        {
            try
            {
                var updateContext = this.dataModel.UpdateContext;
                this.auClient.SuspendDownload(ref updateContext);
                this.dataModel.UpdateContext = updateContext;

                // The paused state and taskbar change only after SuspendDownload returns. If it
                // throws, only the log entry records the attempt and the flags stay as they were.
                IsDownloadPaused = true;

                Messenger.Default.Send<NotificationMessage<System.Windows.Shell.TaskbarItemProgressState>>(new NotificationMessage<System.Windows.Shell.TaskbarItemProgressState>(System.Windows.Shell.TaskbarItemProgressState.Paused, "TaskbarItemProgressState"));
            }
            catch (Exception exc)
            {
                mselToSerilogLogger.LogError("PauseDownload Error! Message = " + exc.Message);
            }
        }

        /// <summary>
        /// Continues a paused download.
        /// </summary>
        private void DoContinueDownload()
        {
            // The server is checked before any resume. If it is unreachable, the connection is
            // marked lost, which keeps the download paused, and the taskbar shows paused.
            if (this.auClient.IsServerAvailable())
            {
                try
                {
                    var updateContext = this.dataModel.UpdateContext;
                    this.auClient.ResumeDownload(ref updateContext);
                    this.dataModel.UpdateContext = updateContext;

                    // The connection setter never clears the pause, so IsDownloadPaused is reset
                    // explicitly on the next step.
                    IsDownloadConnectionAvailable = true;

                    IsDownloadPaused = false;

                    Messenger.Default.Send<NotificationMessage<System.Windows.Shell.TaskbarItemProgressState>>(new NotificationMessage<System.Windows.Shell.TaskbarItemProgressState>(System.Windows.Shell.TaskbarItemProgressState.Normal, "TaskbarItemProgressState"));
                }
                catch (Exception exc)
                {
                    mselToSerilogLogger.LogError("ContinueDownload Error! Message = " + exc.Message);
                }
            }
            else
            {
                IsDownloadConnectionAvailable = false;

                Messenger.Default.Send<NotificationMessage<System.Windows.Shell.TaskbarItemProgressState>>(new NotificationMessage<System.Windows.Shell.TaskbarItemProgressState>(System.Windows.Shell.TaskbarItemProgressState.Paused, "TaskbarItemProgressState"));
            }
        }

        /// <summary>
        /// Calculates the data presenation in the required measure.
        /// </summary>
        private double bytesToDisplay(long byteCount)
        {
            // Zero must return early: Math.Log(0) is negative infinity, and Convert.ToInt32 would
            // throw on it.
            if (byteCount == 0)
                return 0;

            long bytes = Math.Abs(byteCount);
            // The place is the power of 1024, but never below 2, so sizes always show in MB or
            // larger. For example, 512,000 bytes gives log about 1.9, which is raised to 2 and
            // shows as 0.5. A file of 1,610,612,736 bytes gives place 3 and shows as 1.5.
            int place = Math.Max(2, Convert.ToInt32(Math.Floor(Math.Log(bytes, 1024))));
            // For place 4 and above, DataUnitOf keeps its previous text, but the value is still
            // divided by 1024 to that power.
            switch (place)
            {
                case 2:
                    DataUnitOf = WebdownloaderRes.IDB_Download_MegaByteOf;
                    break;
                case 3:
                    DataUnitOf = WebdownloaderRes.IDB_Download_GigaByteOf;
                    break;
            }
            // The result is rounded to one decimal place.
            return Math.Round(bytes / Math.Pow(1024, place), 1);
        }
    }
}
