using System.Collections.Generic;
using System.Threading.Tasks;

// https://blog.xamarin.com/azure-app-service-and-xamarin-forms-part-3/
namespace JALRANO.Core
{
    /// <summary>
    /// Contract for a store of T items kept locally and synced with a server; items are looked up
    /// by a string id.
    /// </summary>
    public interface IDataStore<T>
    {
        /// <summary>
        /// The bool results report success per call, so callers check them rather than expect an
        /// exception.
        /// </summary>
        Task<bool> AddItemAsync(T item);
        Task<bool> UpdateItemAsync(T item);
        Task<bool> DeleteItemAsync(T item);

        Task<T> GetItemAsync(string id);

        /// <summary>
        /// Pass true to ask for a fresh read instead of what the store already holds.
        /// </summary>
        Task<IEnumerable<T>> GetItemsAsync(bool forceRefresh = false);

        /// <summary>
        /// Initialize the DataStore.
        /// </summary>
        /// <returns>A task that represents the asynchronous operation.</returns>
        Task InitializeAsync();
        /// <summary>
        /// Loads any changes from the remote server into the local store.
        /// </summary>
        /// <returns>A task that represents the asynchronous operation.</returns>
        Task<bool> PullLatestAsync();
        /// <summary>
        /// Pushes and pulls the latest changes from the local store to the remote server.
        /// </summary>
        /// <returns>A task that represents the asynchronous operation.</returns>
        Task<bool> SyncAsync();
    }
}
