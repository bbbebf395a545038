// Stand-in for GalaSoft MvvmLight (MvvmLightLibs is not served): only what the setup calls.
using System.ComponentModel;
using GalaSoft.MvvmLight.Messaging;

namespace GalaSoft.MvvmLight
{
    /// <summary>
    /// Base of the view models: property change notification and the messenger.
    /// </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Fixed to Messenger.Default; MvvmLight's is settable and only defaults to it.
        /// </summary>
        protected Messenger MessengerInstance
        {
            get { return Messenger.Default; }
        }

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
