using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shell;
using GALRALIX.CADCAM.Setup.Models;
using GALRALIX.CADCAM.Setup.ViewModels;
using GalaSoft.MvvmLight.Messaging;

namespace GALRALIX.CADCAM.Setup.Views
{
    /// <summary>
    /// Main window of the setup: shows the current dialog and its progress in the taskbar.
    /// </summary>
    public partial class MainView : Window
    {
        public MainView()
        {
            InitializeComponent();
            // The dialogs send these from worker threads too; they must not wait for the UI thread,
            // which may itself be waiting for the download thread (pause).
            Messenger.Default.Register<NotificationMessage<double>>(this, message =>
            {
                if (message.Notification == "TaskbarInfoProgress")
                {
                    Dispatcher.BeginInvoke(new Action(() => Taskbar.ProgressValue = message.Content));
                }
            });
            Messenger.Default.Register<NotificationMessage<TaskbarItemProgressState>>(this, message =>
            {
                if (message.Notification == "TaskbarItemProgressState")
                {
                    Dispatcher.BeginInvoke(new Action(() => Taskbar.ProgressState = message.Content));
                }
            });
        }

        /// <summary>
        /// Hands the code of the chosen region (none for "World") to the region dialog's command.
        /// </summary>
        private void OnRegionChanged(object sender, SelectionChangedEventArgs e)
        {
            // When the DataContext is not the region dialog's view model, the casts yield null and
            // the call is skipped. A cleared selection passes null, which disables Next.
            var comboBox = (ComboBox) sender;
            (comboBox.DataContext as RegionSelectionViewModel)?.RegionChangedCommand.Execute((comboBox.SelectedItem as RegionModel)?.IsoThreeLettersName);
        }
    }
}
