/*
 * Base for view models: a busy flag and a title that raise change notifications, plus the data
 * store for T resolved through the Xamarin.Forms DependencyService.
 */
using MvvmHelpers;
using Xamarin.Forms;

namespace JALRANO.Core
{
    public class BaseViewModel<T> : ObservableObject
    {
        bool isBusy = false;
        string title = string.Empty;

        /// <summary>
        /// Looked up again on every access, not cached.
        /// </summary>
        public IDataStore<T> DataStore => DependencyService.Get<IDataStore<T>>();

        public bool IsBusy
        {
            get { return isBusy; }
            set { SetProperty(ref isBusy, value); }
        }

        public string Title
        {
            get { return title; }
            set { SetProperty(ref title, value); }
        }
        public BaseViewModel()
        {
            
        }
    }
}
