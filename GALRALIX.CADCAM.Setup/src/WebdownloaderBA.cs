/*
 * Acts as the bootstrapper's UI entry point. Run first scans the command line for a debug-logging
 * flag and, if found, starts a Serilog file log. An uninstall request then runs detect, plan and
 * apply with no window. Any other action registers MainViewModel with SimpleIoc, shows MainView
 * and pumps a dispatcher loop until the window closes or a "RequestClose" string message arrives.
 * Both paths end with Engine.Quit(0).
 */
using Microsoft.Extensions.Logging;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Serilog;
using System;
using System.IO;
using System.Windows.Forms;
using GALRALIX.CADCAM.Setup.ViewModels;
using GALRALIX.CADCAM.Setup.Views;
using CommonServiceLocator;
using GalaSoft.MvvmLight.Messaging;
using System.Windows.Threading;
using GalaSoft.MvvmLight.Ioc;

namespace GALRALIX.CADCAM.Setup
{
    /// <summary>
    /// Main class for the bootstrap application.
    /// </summary>
    public class WebdownloaderBA : BootstrapperApplication
    {
        /// <summary>
        /// Stays false unless parseCommandLine finds the flag.
        /// </summary>
        public static Boolean IsDebugLogging;
        public static Dispatcher BootstrapperDispatcher { get; set; }
        /// <summary>
        /// Set only by StartLogging, so it is null when debug logging is off.
        /// </summary>
        public static Microsoft.Extensions.Logging.ILogger MSELToSerilogLogger { get; set; }

        /// <summary>
        /// This function is the entry point into the UX
        /// </summary>
        protected override void Run()
        {
            // Must run before the IsDebugLogging check below, which depends on it.
            parseCommandLine(this.Command.GetCommandLineArgs());

            if (IsDebugLogging)
            {
                StartLogging();
            }

            if (this.Command.Action == LaunchAction.Uninstall)
            {
                // The uninstall path shows no UI and passes no parent window handle to Apply.
                this.Engine.Detect();
                this.Engine.Plan(LaunchAction.Uninstall);
                this.Engine.Apply(IntPtr.Zero);
            }
            else
            {
               this.Engine.Log(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LogLevel.Verbose, "Starting Webdownloader UX.");
               BootstrapperDispatcher = Dispatcher.CurrentDispatcher; // Saving dispatcher for later shutdown
               // Receives every string message, but closeView acts only on "RequestClose".
               Messenger.Default.Register<string>(this, action => closeView(action));
               ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);
               // The factory captures this bootstrapper, which is how the view model reaches
               // Engine through BA below.
               SimpleIoc.Default.Register(() => new MainViewModel(this));
               var mainViewModel = ServiceLocator.Current.GetInstance<MainViewModel>();
               mainViewModel.BA.Engine.Detect();

               var mainView = new MainView { DataContext = mainViewModel };
               mainView.Closed += (sender, e) => BootstrapperDispatcher.InvokeShutdown();
               mainView.Show();
               // Blocks until InvokeShutdown is called, either from the window's Closed handler or
               // from closeView.
               Dispatcher.Run();

               if (IsDebugLogging) {
                  MSELToSerilogLogger.LogInformation("Logging stopped!");
               }

               this.Engine.Log(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LogLevel.Verbose, "Webdownloader UX closed.");
            }

            this.Engine.Quit(0);
        }

      private void parseCommandLine(string[] args)
      {
         foreach (var arg in args)
         {
            // Matching ignores case, so "--debuglog" also works, and a repeated flag has no
            // further effect.
            if (String.Equals(arg, "--DebugLog", StringComparison.OrdinalIgnoreCase))
            {
               IsDebugLogging = true;
            }
         }
      }

      private void StartLogging()
      {
         string logPath = System.IO.Path.GetTempPath();
         // Second-level timestamp, so runs in different seconds write to separate files in the
         // temp folder.
         string dateTimeText = System.DateTime.Now.ToString("yyyyMMddHHmmss");
         string filename = "AutoUpdateClient_" + dateTimeText + ".log";
         string logFile = Path.Combine(logPath, filename);

         var loggerFactory = new LoggerFactory();

         var serilogger = new Serilog.LoggerConfiguration()
         .WriteTo.File(logFile)
         .CreateLogger();

         loggerFactory.AddSerilog(serilogger);
         MSELToSerilogLogger  = loggerFactory.CreateLogger("MSExtensionsLogging");
         MSELToSerilogLogger.LogInformation("Logging started!");

      }

      private void closeView(string action)
        {
            // Ordinal and case-sensitive, so "requestclose" is ignored.
            if (String.Equals(action, "RequestClose"))
            {
                BootstrapperDispatcher.InvokeShutdown();
            }
        }
    }
}
