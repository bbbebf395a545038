using System;
using System.ComponentModel;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using RES = GALRALIX.CADCAM.Setup.Resources;
using GALRALIX.CADCAM.Setup.Models;
using GalaSoft.MvvmLight.Ioc;
using System.IO;
using System.Windows.Forms;

namespace GALRALIX.CADCAM.Setup.ViewModels
{
	/// <summary>
	/// Final dialog: it starts the installer or moves the downloaded files to SaveFolder, then asks
	/// the bootstrapper to close. It reads the DataModel filled during the region check.
	/// </summary>
	internal class ResultViewModel : ViewModelBase
	{
		public ResultViewModel()
		{
			dataModel = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<DataModel>();
		}
		#region Commands

		public ICommand StartInstallationCommand
		{
			get
			{
				if (_startInstallationCommand == null)
				{
					_startInstallationCommand = new RelayCommand(DoStartInstallation, false);
				}
				return _startInstallationCommand;
			}
		}

		public ICommand SaveAndCloseCommand
		{
			get
			{
				if (_saveAndCloseCommand == null)
				{
					_saveAndCloseCommand = new RelayCommand(DoSaveAndClose, false);
				}
				return _saveAndCloseCommand;
			}
		}

		public ICommand SelectFolderCommand
		{
			get
			{
				if (_selectFolderCommand == null)
				{
					_selectFolderCommand = new RelayCommand(DoSelectFolder, false);
				}
				return _selectFolderCommand;
			}
		}

		#endregion

		#region Properties

		public string ResultHeader
		{
			get { return _resultHeader; }
			set
			{
				if (value != _resultHeader)
				{
					_resultHeader = value;
					RaisePropertyChanged(nameof(ResultHeader));
				}
			}
		}

		public string ResultText1
		{
			get { return _resultText1; }
			set
			{
				if (value != _resultText1)
				{
					_resultText1 = value;
					RaisePropertyChanged(nameof(ResultText1));
				}
			}
		}

		public string ResultStartInstallation
		{
			get { return _resultStartInstallation; }
			set
			{
				if (value != _resultStartInstallation)
				{
					_resultStartInstallation = value;
					RaisePropertyChanged(nameof(ResultStartInstallation));
				}
			}
		}

		public string ResultText2
		{
			get { return _resultText2; }
			set
			{
				if (value != _resultText2)
				{
					_resultText2 = value;
					RaisePropertyChanged(nameof(ResultText2));
				}
			}
		}

		public string ResultText3
		{
			get { return _resultText3; }
			set
			{
				if (value != _resultText3)
				{
					_resultText3 = value;
					RaisePropertyChanged(nameof(ResultText3));
				}
			}
		}

		public string SaveAndCloseButtonText
		{
			get { return _saveAndCloseButtonText; }
			set
			{
				if (value != _saveAndCloseButtonText)
				{
					_saveAndCloseButtonText = value;
					RaisePropertyChanged(nameof(SaveAndCloseButtonText));
				}
			}
		}

		public string SaveFolder
		{
			get { return _saveFolder; }
			set
			{
				if (value != _saveFolder)
				{
					_saveFolder = value;
					RaisePropertyChanged(nameof(SaveFolder));
				}
			}
		}

		#endregion

		#region Private Members

		private DataModel dataModel { get; set; }
		private ICommand _startInstallationCommand = null;
		private ICommand _saveAndCloseCommand = null;
		private ICommand _selectFolderCommand = null;
		private string _resultHeader = RES.WebdownloaderRes.IDS_Result_Header;
		private string _resultText1 = RES.WebdownloaderRes.IDS_Result_Text1;
		private string _resultStartInstallation = RES.WebdownloaderRes.IDS_Result_StartInstallation;
		private string _resultText2 = RES.WebdownloaderRes.IDS_Result_Text2;
		private string _resultText3 = RES.WebdownloaderRes.IDS_Result_Text3;
		private string _saveAndCloseButtonText = RES.WebdownloaderRes.IDS_Result_SaveAndClose;
		private string _saveFolder = Environment.ExpandEnvironmentVariables(@"%userprofile%\Downloads\");

		#endregion

		/// <summary>
		/// With ExtractionFolder set, the Setup.exe inside it is started; otherwise the downloaded
		/// file itself is started. "runas" asks for elevation, and declining the prompt raises
		/// Win32Exception. A missing file starts nothing, and the close request is sent in every
		/// case.
		/// </summary>
		private void DoStartInstallation()
		{
			if (!String.IsNullOrWhiteSpace(dataModel.ExtractionFolder))
			{
				System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo(Path.Combine(dataModel.ExtractionFolder, @"Setup.exe"));
				FileInfo setupInstaller = new FileInfo(Path.Combine(dataModel.ExtractionFolder, @"Setup.exe"));

				if (setupInstaller.Exists == true)
				{
					startInfo.Verb = "runas";
					try
					{
						System.Diagnostics.Process.Start(startInfo);
					}
					catch (System.ComponentModel.Win32Exception)
					{
						// An error was occured trying to start the setup exe (Unable to start program, Not enough rights or Timeout occured on start). First should never occur but if occurs, logging is already done.
						// second probablly did not get rights to start setup exe. Logging will do no harm.
						// Never occured that we got a timeout here but as it can occur at least warn user, that setup exe maybe not running/not finished/...
					}
				}
			}
			else
			{
				System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo(dataModel.UpdateContext.File.FullName);

				if (dataModel.UpdateContext.File.Exists == true)
				{
					startInfo.Verb = "runas";
					try
					{
						System.Diagnostics.Process.Start(startInfo);
					}
					catch (System.ComponentModel.Win32Exception)
					{
						// An error was occured trying to start the setup exe (Unable to start program, Not enough rights or Timeout occured on start). First should never occur but if occurs, logging is already done.
						// second probablly did not get rights to start setup exe. Logging will do no harm.
						// Never occured that we got a timeout here but as it can occur at least warn user, that setup exe maybe not running/not finished/...
					}
				}
			}

			// Send close message to BA
			MessengerInstance.Send("RequestClose");
		}

		private void DoSaveAndClose()
		{
			if (!String.IsNullOrWhiteSpace(dataModel.ExtractionFolder))
			{
				// Check if selectedPath is a subdir of current dir with extracted fils, or holds it already, if so - do nothing
				if (!dataModel.ExtractionFolder.StartsWith(SaveFolder, StringComparison.OrdinalIgnoreCase) == true
					&& !SaveFolder.StartsWith(dataModel.ExtractionFolder, StringComparison.OrdinalIgnoreCase))
				{
					BackgroundWorker backgroundWorker = new BackgroundWorker();
					backgroundWorker.DoWork += doWork_CopyFolder;
					backgroundWorker.RunWorkerCompleted += onCopyFinished;

					if (!backgroundWorker.IsBusy)
					{
						backgroundWorker.RunWorkerAsync();
					}
				}
				else
				{
					// Send close message to BA
					MessengerInstance.Send("RequestClose");
				}
			}
			else
			{
				if (dataModel.UpdateContext.File.Exists == true)
				{
					BackgroundWorker backgroundWorker = new BackgroundWorker();
					backgroundWorker.DoWork += doWork_CopyFile;
					backgroundWorker.RunWorkerCompleted += onCopyFinished;

					if (!backgroundWorker.IsBusy)
					{
						backgroundWorker.RunWorkerAsync();
					}
				}
				else
				{
					// Client maybe started downloading a new ZIP installer. Manual save not allowed (I think this should never occur).
					// Send close message to BA
					MessengerInstance.Send("RequestClose");
				}
			}
		}

		/// <summary>
		/// The extraction folder is deleted only after every file has been copied, so a failed copy
		/// leaves the source complete. The exception travels in e.Result to onCopyFinished.
		/// </summary>
		private void doWork_CopyFolder(object sender, System.ComponentModel.DoWorkEventArgs e)
		{
			DirectoryInfo source = new DirectoryInfo(dataModel.ExtractionFolder);
			DirectoryInfo destination = new DirectoryInfo(SaveFolder);

			try
			{
				// Copy files to target folder and clean up extraction folder
				copyAll(source, destination);
				source.Delete(true);
			}
			catch (Exception exc)
			{
				// The files stay in the extraction folder; the error dialog tells the user
				e.Result = exc;
			}

		}

		private void doWork_CopyFile(object sender, System.ComponentModel.DoWorkEventArgs e)
		{
			string destinationFile = Path.Combine(SaveFolder, dataModel.UpdateContext.File.Name);
			try
			{
				dataModel.UpdateContext.File.CopyTo(destinationFile, true);
				dataModel.UpdateContext.File.Delete();
			}
			catch (Exception)
			{

			}
		}

		private void onCopyFinished(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
		{
			// e.Result is set only by doWork_CopyFolder on failure; in that case the error dialog
			// opens instead of the window closing.
			if (e.Result != null)
			{
				MessengerInstance.Send(new GalaSoft.MvvmLight.Messaging.NotificationMessage<string>("error", "nextdialog"));
				return;
			}
			// Send close message to BA
			MessengerInstance.Send("RequestClose");
		}

		/// <summary>
		/// Cancelling the dialog keeps the previous SaveFolder.
		/// </summary>
		private void DoSelectFolder()
		{
			using (var folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog())
			{
				folderBrowserDialog.ShowNewFolderButton = true;

				if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
				{
					SaveFolder = folderBrowserDialog.SelectedPath;
				}
			}
		}

		/// <summary>
		/// Mirrors the tree under target and overwrites files of the same name. CreateDirectory
		/// does nothing for a folder that already exists, so copying into an existing folder merges
		/// into it.
		/// </summary>
		private void copyAll(DirectoryInfo source, DirectoryInfo target)
		{
			Directory.CreateDirectory(target.FullName);

			// Copy each file into the new directory.
			foreach (FileInfo fi in source.GetFiles())
			{
				fi.CopyTo(Path.Combine(target.FullName, fi.Name), true);
			}

			// Copy each subdirectory using recursion.
			foreach (DirectoryInfo diSourceSubDir in source.GetDirectories())
			{
				DirectoryInfo nextTargetSubDir =
					target.CreateSubdirectory(diSourceSubDir.Name);
				copyAll(diSourceSubDir, nextTargetSubDir);
			}
		}
	}
}
