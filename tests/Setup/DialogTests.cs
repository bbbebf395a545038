/*
 * Tests the view models of the setup wizard. The constructor registers messenger handlers that
 * record "nextdialog" targets and note "RequestClose", and it registers DataModel and a
 * MainViewModel factory in SimpleIoc. Tests drive the view models through their commands, then
 * check the messages sent, the shared DataModel and files on disk. The download test runs a real
 * transfer from PortalFixture into the user's Downloads folder and removes only what it created
 * there.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using GALRALIX.CADCAM.Setup;
using GALRALIX.CADCAM.Setup.Enums;
using GALRALIX.CADCAM.Setup.Models;
using GALRALIX.CADCAM.Setup.ViewModels;
using GALRALIX.ConnectCaseCenter.AutoUpdate.Client;
using GALRALIX.Tests.AutoUpdate;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using Xunit;

namespace GALRALIX.Tests.Setup
{
    /// <summary>
    /// The dialogs share SimpleIoc.Default, Messenger.Default and the resource culture, so they run one at a time.
    /// </summary>
    [Collection("Setup dialogs")]
    public class DialogTests
    {
        private static readonly TimeSpan Patience = TimeSpan.FromSeconds(30);

        private readonly List<string> _nextDialogs = new List<string>();
        private readonly ManualResetEventSlim _nextDialogSent = new ManualResetEventSlim();
        private readonly ManualResetEventSlim _closeRequested = new ManualResetEventSlim();

        public DialogTests()
        {
            // The dialog names are recorded in order, so a test can check the full sequence. The
            // event lets a test wait for a message that arrives later.
            Messenger.Default.Register<NotificationMessage<string>>(this, message =>
            {
                if (message.Notification == "nextdialog")
                {
                    _nextDialogs.Add(message.Content);
                    _nextDialogSent.Set();
                }
            });
            Messenger.Default.Register<string>(this, message =>
            {
                if (message == "RequestClose")
                {
                    _closeRequested.Set();
                }
            });
            SimpleIoc.Default.Register<DataModel>();
            SimpleIoc.Default.Register(() => new MainViewModel(new WebdownloaderBA()));
        }

        [Fact]
        public void LanguageChoiceSwitchesTheLabelsAndNextGoesToTheRegions()
        {
            var language = new LanguageSelectionViewModel();
            // The languages must come in this order, and SelectedLanguage must be the one entry
            // marked IsSelected.
            Assert.Equal(new[] { "de-DE", "en-GB", "en-US", "es-ES", "fr-FR", "it-IT" }, language.Languages.Select(l => l.Name));
            Assert.Same(language.SelectedLanguage, language.Languages.Single(l => l.IsSelected));

            // The culture name switches the resource culture, so the labels below must change at
            // once. This test ends on en-US.
            language.UpdateSetupLanguage.Execute("de-DE");
            Assert.Equal("Weiter", language.NextLabel);
            Assert.Equal("Sprache des Setups auswählen", language.LanguageSelectionHeader);

            language.UpdateSetupLanguage.Execute("en-US");
            Assert.Equal("Next", language.NextLabel);
            Assert.Equal("Select the setup language", language.LanguageSelectionHeader);

            language.NextDialogCommand.Execute(null);
            // Exactly one message is expected, and it names the region dialog.
            Assert.Equal(new[] { "regionselection" }, _nextDialogs);
        }

        [Fact]
        public void RegionsStartWithTheWorldAndAreSortedInTheUiLanguageAndNextNeedsACode()
        {
            // German is chosen first so the region names come out in German.
            new LanguageSelectionViewModel().UpdateSetupLanguage.Execute("de-DE");

            var regions = new RegionSelectionViewModel();

            // The world entry stays first, and the others are sorted in German. Note that
            // "Vereinigte Staaten" comes before "Vereinigtes Königreich".
            Assert.Equal(new[]
            {
                "Welt (nur Englisch)", "Australien", "Brasilien", "Deutschland", "Frankreich", "Italien", "Japan",
                "Kanada", "Schweiz", "Spanien", "Vereinigte Staaten", "Vereinigtes Königreich"
            }, regions.Regions.Select(r => r.Name));
            Assert.Same(regions.Regions[0], regions.SelectedRegion);
            Assert.False(regions.IsNextEnabled);

            // Index 3 is the Germany entry. Choosing a country code turns Next on.
            regions.RegionChangedCommand.Execute(regions.Regions[3].IsoThreeLettersName);
            Assert.True(regions.IsNextEnabled);

            // Choosing the world entry again turns Next off, so the world entry alone never allows
            // going on.
            regions.RegionChangedCommand.Execute(regions.Regions[0].IsoThreeLettersName);
            Assert.False(regions.IsNextEnabled);
        }

        [Fact]
        public void FinishedDownloadIsUnzippedIntoDownloadsAndGoesToTheResult()
        {
            // A unique application name gives a unique package and extraction folder. This matters
            // because extraction goes into the real user Downloads folder.
            var application = "CEREC-" + Guid.NewGuid().ToString("N");
            var downloads = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads");
            // This is remembered so the cleanup only removes a Downloads folder that the test
            // created and left empty.
            var downloadsExisted = Directory.Exists(downloads);
            var extraction = Path.Combine(downloads, application + "_5.2.0.0");
            using (var portal = new PortalFixture(application, ZipWithSetup()))
            {
                try
                {
                    var client = new AutoUpdateClient(null, portal.Url);
                    var info = new UpdateRequestInfo { Application = new Application(application, new Version("5.2.0.0")), RegionIsoThreeLettersName = "DEU" };
                    var context = client.RequestUpdate(info, portal.Downloads);
                    var data = SimpleIoc.Default.GetInstance<DataModel>();
                    data.ErrorType = ErrorType.NoError;
                    data.AutoUpdateClient = client;
                    data.UpdateContext = context;
                    // The view model is created only after the shared DataModel holds the client
                    // and context of this download.
                    var download = new DownloadViewModel();

                    client.StartDownload(ref context);

                    Assert.True(_nextDialogSent.Wait(Patience));
                    Assert.Equal(new[] { "result" }, _nextDialogs);
                    Assert.Equal(100, download.DataProgress);
                    Assert.Equal(extraction, data.ExtractionFolder);
                    Assert.Equal("setup", File.ReadAllText(Path.Combine(extraction, "Setup.exe")));
                    Assert.False(File.Exists(context.File.FullName));
                }
                finally
                {
                    if (Directory.Exists(extraction))
                    {
                        Directory.Delete(extraction, true);
                    }
                    if (!downloadsExisted && Directory.Exists(downloads) && !Directory.EnumerateFileSystemEntries(downloads).Any())
                    {
                        Directory.Delete(downloads);
                    }
                }
            }
        }

        [Fact]
        public void SaveAndCloseCopiesTheUnzippedFolderAndClosesTheSetup()
        {
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "result-" + Guid.NewGuid().ToString("N"))).FullName;
            try
            {
                var extraction = Directory.CreateDirectory(Path.Combine(folder, "unzipped")).FullName;
                File.WriteAllText(Path.Combine(extraction, "Setup.exe"), "setup");
                // A nested Data folder checks that subfolders are copied too.
                File.WriteAllText(Path.Combine(Directory.CreateDirectory(Path.Combine(extraction, "Data")).FullName, "package.cab"), "cab");
                SimpleIoc.Default.GetInstance<DataModel>().ExtractionFolder = extraction;
                // The "saved" folder is not created here, so the save itself must create it.
                var result = new ResultViewModel { SaveFolder = Path.Combine(folder, "saved") };

                result.SaveAndCloseCommand.Execute(null);

                Assert.True(_closeRequested.Wait(Patience));
                Assert.Equal("setup", File.ReadAllText(Path.Combine(folder, "saved", "Setup.exe")));
                Assert.Equal("cab", File.ReadAllText(Path.Combine(folder, "saved", "Data", "package.cab")));
                // After copying, the extraction folder is expected to be gone.
                Assert.False(Directory.Exists(extraction));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void SaveAndCloseCopiesTheDownloadedFileWhenNothingWasUnzipped()
        {
            using (var portal = new PortalFixture("CEREC", new byte[] { 1, 2, 3 }))
            {
                var info = new UpdateRequestInfo { Application = new Application("CEREC", new Version("5.2.0.0")), RegionIsoThreeLettersName = "DEU" };
                var context = new AutoUpdateClient(null, portal.Url).RequestUpdate(info, portal.Downloads);
                // The package is written straight to the download path in place of a real
                // transfer. Refresh lets the FileInfo see the new file.
                File.WriteAllBytes(context.File.FullName, portal.Package);
                context.File.Refresh();
                var data = SimpleIoc.Default.GetInstance<DataModel>();
                // With no extraction folder, saving copies the downloaded file itself.
                data.ExtractionFolder = null;
                data.UpdateContext = context;
                // The save folder lies under the portal folder, so the fixture's Dispose removes
                // it.
                var saved = Directory.CreateDirectory(Path.Combine(portal.Folder, "saved")).FullName;

                new ResultViewModel { SaveFolder = saved }.SaveAndCloseCommand.Execute(null);

                Assert.True(_closeRequested.Wait(Patience));
                Assert.Equal(portal.Package, File.ReadAllBytes(Path.Combine(saved, portal.PackageName)));
                Assert.False(File.Exists(context.File.FullName));
            }
        }

        [Fact]
        public void MainViewModelShowsTheDialogThatNextDialogNames()
        {
            var main = new MainViewModel(new WebdownloaderBA());
            Assert.IsType<LanguageSelectionViewModel>(main.CurrentViewModel);

            // Notifications sent directly, without any dialog command, are enough to switch
            // CurrentViewModel.
            Messenger.Default.Send(new NotificationMessage<string>("regionselection", "nextdialog"));
            Assert.IsType<RegionSelectionViewModel>(main.CurrentViewModel);

            Messenger.Default.Send(new NotificationMessage<string>("result", "nextdialog"));
            Assert.IsType<ResultViewModel>(main.CurrentViewModel);
        }

        private static byte[] ZipWithSetup()
        {
            using (var stream = new MemoryStream())
            {
                // The archive must be disposed before ToArray, because only then is its central
                // directory written. ToArray still works on the MemoryStream after the archive has
                // closed it.
                using (var zip = new ZipArchive(stream, ZipArchiveMode.Create))
                using (var writer = new StreamWriter(zip.CreateEntry("Setup.exe").Open()))
                {
                    writer.Write("setup");
                }
                return stream.ToArray();
            }
        }
    }
}
