/*
 * Runs the region step of a setup downloader. It builds a list of regions with localized names and
 * lets the user pick one. When Next is pressed, a background worker checks whether a package for
 * that region can be downloaded. The constructor registers a shared DataModel. The worker fills it
 * with the update client, the update context and an error type, which ResultViewModel and later
 * dialogs read. regionChanged stores the chosen code and enables Next. NextDialog starts the
 * check, and OnCheckFinished sends a "nextdialog" notification whose content is "download" or
 * "error".
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using GALRALIX.CADCAM.Setup.Models;
using GALRALIX.ConnectCaseCenter.AutoUpdate.Client;
using GALRALIX.ConnectCaseCenter.AutoUpdate.Client.Interface;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using RES = GALRALIX.CADCAM.Setup.Resources;
using Microsoft.Extensions.Logging;
using System.ComponentModel;
using GALRALIX.CADCAM.Setup.Enums;
using GalaSoft.MvvmLight.Ioc;
using Microsoft.Win32;

namespace GALRALIX.CADCAM.Setup.ViewModels
{
	internal class RegionSelectionViewModel : ViewModelBase
	{
		/// <summary>
		/// Registers DataModel before anything resolves it, because the background check and
		/// ResultViewModel both call SimpleIoc.Default.GetInstance&lt;DataModel&gt;() and so share
		/// this one cached instance.
		/// </summary>
		public RegionSelectionViewModel()
		{
			SimpleIoc.Default.Register<DataModel>();

			initRegionsList();
		}

		#region Commands

		/// <summary>
		/// Built on first access and reused afterwards. The string parameter is stored as the
		/// requested region code, and a null parameter disables Next again.
		/// </summary>
		public ICommand RegionChangedCommand
		{
			get
			{
				if (_regionChangedCommand == null)
				{
					_regionChangedCommand = new RelayCommand<string>((p) =>
					{
						regionChanged(p);
					}, false);
				}
				return _regionChangedCommand;
			}
		}

		/// <summary>
		/// The command has no CanExecute predicate, so IsNextEnabled is the only gate this class
		/// offers for starting the check.
		/// </summary>
		public ICommand NextDialogCommand
		{
			get
			{
				if ( _nextDialogCommand == null )
				{
					_nextDialogCommand = new RelayCommand(NextDialog, false);
				}
				return _nextDialogCommand;
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// Holds the default entry first, followed by the regions from RegionsModel in localized
		/// alphabetical order.
		/// </summary>
		public ObservableCollection<RegionModel> Regions
		{
			get
			{
				return _regions;
			}
			set
			{
				if ( _regions != value)
				{
					_regions = value;

					RaisePropertyChanged(nameof(Regions));
				}
			}
		}

		/// <summary>
		/// initRegionsList selects the default entry. Setting this property does not change the
		/// requested region code, which arrives only through RegionChangedCommand.
		/// </summary>
		public RegionModel SelectedRegion
		{
			get
			{
				return _selectedRegion;
			}
			set
			{
				if ( value != _selectedRegion)
				{
					_selectedRegion = value;

					RaisePropertyChanged(nameof(SelectedRegion));
				}
			}
		}

		public bool IsRegionSelectionDropDownOpen
		{
			get { return _isRegionSelectionDropDownOpen; }
			set
			{
				if (value != _isRegionSelectionDropDownOpen)
				{
					_isRegionSelectionDropDownOpen = value;

					RaisePropertyChanged(nameof(IsRegionSelectionDropDownOpen));
				}
			}
		}

		/// <summary>
		/// The field starts as true, but initRegionsList sets it to false, so after construction
		/// Next stays disabled until regionChanged gets a non-null code.
		/// </summary>
		public bool IsNextEnabled
		{
			get { return _isNextEnabled; }
			set
			{
				if (value != _isNextEnabled)
				{
					_isNextEnabled = value;
					RaisePropertyChanged(nameof(IsNextEnabled));
				}
			}
		}

		public string RegionSelectionHeader
		{
			get { return _regionSelectionHeader; }
			set
			{
				if (value != _regionSelectionHeader)
				{
					_regionSelectionHeader = value;

					RaisePropertyChanged(nameof(RegionSelectionHeader));
				}
			}
		}

		public string RegionSelectionText
		{
			get { return _regionSelectionText; }
			set
			{
				if (value != _regionSelectionText)
				{
					_regionSelectionText = value;
					RaisePropertyChanged(nameof(RegionSelectionText));
				}
			}
		}

		public string RegionSelectionComboBoxHeader
		{
			get { return _regionSelectionComboBoxHeader; }
			set
			{
				if (value != _regionSelectionComboBoxHeader)
				{
					_regionSelectionComboBoxHeader = value;
					RaisePropertyChanged(nameof(RegionSelectionComboBoxHeader));
				}
			}
		}

		/// <summary>
		/// Starts as the start-installation hint; NextDialog replaces it with the request hint
		/// while the check runs.
		/// </summary>
		public string RegionSelectionHint
		{
			get { return _regionSelectionHint; }
			set
			{
				if (value != _regionSelectionHint)
				{
					_regionSelectionHint = value;
					RaisePropertyChanged(nameof(RegionSelectionHint));
				}
			}
		}

		public string NextLabel
		{
			get { return _nextLabel; }
			set
			{
				if (value != _nextLabel)
				{
					_nextLabel = value;
					RaisePropertyChanged(nameof(NextLabel));
				}
			}
		}

		#endregion

		#region Private Members

		ObservableCollection<RegionModel> _regions = new ObservableCollection<RegionModel>();
		private ICommand _regionChangedCommand = null;
		private ICommand _nextDialogCommand = null;
		private bool _isNextEnabled = true;
		private string _regionSelectionHeader = RES.WebdownloaderRes.IDS_RegionSelection_Header;
		private string _regionSelectionText = RES.WebdownloaderRes.IDS_RegionSelection_Text;
		private string _regionSelectionComboBoxHeader = RES.WebdownloaderRes.IDS_RegionSelection_ComboBoxHeader;
		private string _regionSelectionHint = RES.WebdownloaderRes.IDS_RegionSelection_StartInstallationHint;
		private string _nextLabel = RES.WebdownloaderRes.IDS_NextDialog;
		/// <summary>
		/// Written by regionChanged on the UI side and read on the worker thread as the request's
		/// RegionIsoThreeLettersName.
		/// </summary>
		private string requestedRegionISOCode { get; set; }
		/// <summary>
		/// Written only by the worker and read by OnCheckFinished after the worker completes.
		/// </summary>
		private bool downloadPermitted { get; set; }
		RegionModel _selectedRegion = null;
		private bool _isRegionSelectionDropDownOpen=false;

		#endregion

		/// <summary>
		/// The resource culture decides which of the six localized names becomes Name, and by which
		/// name the file regions are sorted. For example, with "fr-FR" every entry gets its
		/// FrFRName and the list is ordered by FrFRName. Any other culture leaves Name unset and
		/// keeps the file order.
		/// </summary>
		void initRegionsList()
		{
			// Entry for "World (only English)
			RegionModel defaultEntry = new RegionModel();
			string uiLanguage = RES.WebdownloaderRes.Culture.Name;
			defaultEntry.DeDEName = RES.WebdownloaderRes.RegionsComboBox_Default_deDE;
			defaultEntry.EnGBName = RES.WebdownloaderRes.RegionsComboBox_Default_enGB;
			defaultEntry.EnUSName = RES.WebdownloaderRes.RegionsComboBox_Default_enUS;
			defaultEntry.FrFRName = RES.WebdownloaderRes.RegionsComboBox_Default_frFR;
			defaultEntry.ItITName = RES.WebdownloaderRes.RegionsComboBox_Default_itIT;
			defaultEntry.EsESName = RES.WebdownloaderRes.RegionsComboBox_Default_esES;
			// Append current selection
			switch (uiLanguage)
			{
				case "de-DE":
					defaultEntry.Name = defaultEntry.DeDEName;
					break;
				case "en-GB":
					defaultEntry.Name = defaultEntry.EnGBName;
					break;
				case "en-US":
					defaultEntry.Name = defaultEntry.EnUSName;
					break;
				case "fr-FR":
					defaultEntry.Name = defaultEntry.FrFRName;
					break;
				case "it-IT":
					defaultEntry.Name = defaultEntry.ItITName;
					break;
				case "es-ES":
					defaultEntry.Name = defaultEntry.EsESName;
					break;
				default:
					break;
			}

			// The default entry is added before the file regions are sorted and appended, so it
			// stays first whatever the sort order, and it becomes the initial selection.
			Regions.Add(defaultEntry);
			SelectedRegion = defaultEntry;

			System.Collections.Generic.List<RegionModel> regionsFromFile = (new RegionsModel()).Regions;
			// Sort regions (with default on top)
			switch (uiLanguage)
			{
				// Sorts by the same localized name that is later copied into Name, so the
				// displayed order is alphabetical in the display language. CompareTo compares
				// strings using the current culture.
				case "de-DE":
					regionsFromFile.Sort(delegate (RegionModel x, RegionModel y)
					{
						return x.DeDEName.CompareTo(y.DeDEName);
					});
					break;
				case "en-GB":
					regionsFromFile.Sort(delegate (RegionModel x, RegionModel y)
					{
						return x.EnGBName.CompareTo(y.EnGBName);
					});
					break;
				case "en-US":
					regionsFromFile.Sort(delegate (RegionModel x, RegionModel y)
					{
						return x.EnUSName.CompareTo(y.EnUSName);
					});
					break;
				case "fr-FR":
					regionsFromFile.Sort(delegate (RegionModel x, RegionModel y)
					{
						return x.FrFRName.CompareTo(y.FrFRName);
					});
					break;
				case "it-IT":
					regionsFromFile.Sort(delegate (RegionModel x, RegionModel y)
					{
						return x.ItITName.CompareTo(y.ItITName);
					});
					break;
				case "es-ES":
					regionsFromFile.Sort(delegate (RegionModel x, RegionModel y)
					{
						return x.EsESName.CompareTo(y.EsESName);
					});
					break;
				default:
					break;
			}

			// Fill UI colection
			foreach (var region in regionsFromFile)
			{
				// Append current selection
				switch (uiLanguage)
				{
					case "de-DE":
						region.Name = region.DeDEName;
						break;
					case "en-GB":
						region.Name = region.EnGBName;
						break;
					case "en-US":
						region.Name = region.EnUSName;
						break;
					case "fr-FR":
						region.Name = region.FrFRName;
						break;
					case "it-IT":
						region.Name = region.ItITName;
						break;
					case "es-ES":
						region.Name = region.EsESName;
						break;
					default:
						break;
				}
				// The RegionModel objects from RegionsModel are added themselves, so the Name set
				// above lives on those instances.
				Regions.Add(region);
			}

			// Default is deactivated
			IsNextEnabled = false;
		}

		/// <summary>
		/// Any non-null string enables Next, including an empty one; null disables it.
		/// </summary>
		private void regionChanged(string requestedRegion)
		{
			requestedRegionISOCode = requestedRegion;
			IsNextEnabled = (requestedRegion != null) ? true : false;
		}

		/// <summary>
		/// Runs on the BackgroundWorker thread. It picks a server and requests the update into the
		/// user's Downloads folder. It then removes any existing file at the context's path and
		/// compares free space with the package size. The outcome is left in downloadPermitted and
		/// DataModel.ErrorType for OnCheckFinished.
		/// </summary>
		private void doWork_CheckDownloadAvailability(object sender, DoWorkEventArgs e)
		{
			var logger = WebdownloaderBA.MSELToSerilogLogger;
			if( WebdownloaderBA.IsDebugLogging)
			{
				logger.LogInformation("Start doWork_CheckDownloadAvailability");
			}

			DataModel data = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<DataModel>();

			IAutoUpdateClient client;
			// The registry value chooses between the two base addresses. Debug logging only
			// decides whether the logger is passed or null.
			if (isDemoPortalKeySet())
			{
				if (WebdownloaderBA.IsDebugLogging)
				{
					client = new AutoUpdateClient(logger, "https://portal-staging.example"); // use new Demo Server
				}
				else
				{
					client = new AutoUpdateClient(null, "https://portal-staging.example"); // use new Demo Server
				}
			}  
			else if (WebdownloaderBA.IsDebugLogging)
			{
				client = new AutoUpdateClient(logger, "https://portal.example");
			}
			else 
			{
				client = new AutoUpdateClient(null, "https://portal.example");
			}

			// Expose the AutoUpdateClient to get the health check information
			data.AutoUpdateClient = client as AutoUpdateClient;

			// An update is requested only when the server answers; otherwise only ErrorType is set
			// to ConnectionError.
			if (client.IsServerAvailable() == true)
			{
				UpdateRequestInfo upinfo = new UpdateRequestInfo();
				// The application identity sent is fixed in code; only the region code varies with
				// user input.
				upinfo.Application = new Application("CEREC", new System.Version("5.2.0.0"));
				upinfo.RegionIsoThreeLettersName = requestedRegionISOCode;

				// The request targets the Downloads folder under the user's profile.
				string userFolder = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile), "Downloads");
				var destination = new System.IO.DirectoryInfo(userFolder);
				
				try
				{
					// Check here for download problems:
					// => Connection Error (No Internet?)
					// => Issue Error (Unspecified error or maybe unsupported Region but i think the services handles that correctly)
					// => Not enough disk space
					UpdateContext context = client.RequestUpdate(upinfo, destination);
					// The download counts as permitted as soon as the request succeeds; the
					// free-space check below may reset this.
					data.UpdateContext = context;
					downloadPermitted = true;

					// Delete old Installer and extracted data
					context.File.Refresh();
					// Refresh reloads the FileInfo state, because Exists is cached; without it a
					// stale answer could skip or attempt the delete.
					if (context.File.Exists)
					{
						context.File.Delete();
					}

					// Check for free disk space
					var driveInfo = new System.IO.DriveInfo(destination.Root.FullName);
					// The space is measured on the root drive of the Downloads folder. For
					// example, 500 MB free against a FileSizeInBytes of 800 MB sets
					// downloadPermitted to false and ErrorType to FreeSpaceError.
					long freeSpaceOnDisk = driveInfo.AvailableFreeSpace;
					if (freeSpaceOnDisk < context.FileSizeInBytes)
					{
						downloadPermitted = false;
						data.ErrorType = ErrorType.FreeSpaceError;
					}
				}
				catch (System.IO.FileNotFoundException)
				{
					// => This is technically not a "not found" issue for a client but a problem in the service where the call to get the package was aborted/no response from Cosmosdb (e.g. ECanceled:task got canceled)
					downloadPermitted = false;
					// A FileNotFoundException from the request is reported as a request error
					// rather than a connection error.
					data.ErrorType = ErrorType.RequestError;
				}
				catch (System.NullReferenceException)
				{
					// If (in CCPortalUtils) RedirectionLocation == null (eg. by GetPackageUrlWithSasToken for unknown regions)
					downloadPermitted = false;
					// A NullReferenceException from the request is reported as a connection error.
					// Other exceptions are not caught here and reach OnCheckFinished through
					// e.Error.
					data.ErrorType = ErrorType.ConnectionError;
				}
			}
			else
			{
				// Server NOK doent mean NO Internet
				data.ErrorType = ErrorType.ConnectionError;
			}
			if (WebdownloaderBA.IsDebugLogging)
			{
				logger.LogInformation("End doWork_CheckDownloadAvailability");
			}
		}

		/// <summary>
		/// Reads from the 64-bit view of HKEY_CURRENT_USER with a read-only subtree check. It
		/// returns true whenever the value exists, whatever its content, and false if either the
		/// subkey or the value is missing.
		/// </summary>
		private bool isDemoPortalKeySet()
		{
			const string webdownloaderRegSubKey = "Software\\Valtara Evvovik\\CADCAM\\Setup\\Webdownloader";
			const string valueNameDemoServer = "DemoServer";

			using (RegistryKey rootKey = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry64))
			{
				using (RegistryKey subkey = rootKey.OpenSubKey(webdownloaderRegSubKey, RegistryKeyPermissionCheck.ReadSubTree))
				{
					if( subkey == null)
					{
						return false;
					}

					object objValue = subkey.GetValue(valueNameDemoServer);
					if( objValue == null)
					{
						return false;
					}

					// Entry in registry found.
					return true;
				}
			}
		}
		/// <summary>
		/// Disables Next first so the check cannot be started twice while it runs. A new worker is
		/// created on each call. RunWorkerCompleted is raised on the context that was current at
		/// RunWorkerAsync, which here is the UI thread.
		/// </summary>
		private void NextDialog()
		{
			IsNextEnabled = false;
			RegionSelectionHint = RES.WebdownloaderRes.IDS_RegionSelection_RequestHint;

			// Start check for Internet connection and install/not enough space on disk/... in background thread
			BackgroundWorker backgroundWorker = new BackgroundWorker();
			backgroundWorker.DoWork += doWork_CheckDownloadAvailability;
			backgroundWorker.RunWorkerCompleted += OnCheckFinished;

			if (!backgroundWorker.IsBusy)
			{
				backgroundWorker.RunWorkerAsync();
			}
		}

		/// <summary>
		/// The content is "download" only when DoWork finished without an uncaught exception and
		/// left downloadPermitted true. In every other case the content is "error", and
		/// DataModel.ErrorType tells which error applies.
		/// </summary>
		private void OnCheckFinished(object sender, RunWorkerCompletedEventArgs e)
		{
			if (e.Error == null && downloadPermitted == true)
			{
				// Goto next dialog
				MessengerInstance.Send(new GalaSoft.MvvmLight.Messaging.NotificationMessage<string>("download", "nextdialog"));
			}
			else
			{
				// Goto next dialog
				MessengerInstance.Send(new GalaSoft.MvvmLight.Messaging.NotificationMessage<string>("error", "nextdialog"));
			}
		}
	}
}
