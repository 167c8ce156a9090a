/*
 * In-memory IDataStore for UserMenu entries, whose list comes from the current session user's
 * ListRole. Each CRUD method first calls InitializeAsync, which loads the list once and then
 * returns early while isInitialized is set. GetItemsAsync(true) clears the flag to force a reload.
 * PullLatestAsync and SyncAsync do nothing and report success.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
namespace JALRANO.Core
{
    public class UserMenuDataStore : IDataStore<UserMenu>
    {
        bool isInitialized;

        List<UserMenu> items;

        public async Task<bool> AddItemAsync(UserMenu item)
        {
            await InitializeAsync();

            items.Add(item);

            return await Task.FromResult(true);
        }

        public async Task<bool> UpdateItemAsync(UserMenu item)
        {
            await InitializeAsync();

            // Replaces by ID: the first entry with the same ID is removed and the new item is
            // appended, so its position moves to the end; if none matches, Remove(null) does
            // nothing and the item is simply added.
            var _item = items.Where((UserMenu arg) => arg.ID == item.ID).FirstOrDefault();
            items.Remove(_item);
            items.Add(item);

            return await Task.FromResult(true);
        }

        public async Task<bool> DeleteItemAsync(UserMenu item)
        {
            await InitializeAsync();

            var _item = items.Where((UserMenu arg) => arg.ID == item.ID).FirstOrDefault();
            items.Remove(_item);

            return await Task.FromResult(true);
        }

        public async Task<UserMenu> GetItemAsync(string id)
        {
            await InitializeAsync();

            return await Task.FromResult(items.FirstOrDefault(s => s.ID == id));
        }

        public async Task<IEnumerable<UserMenu>> GetItemsAsync(bool forceRefresh = false)
        {
            if (forceRefresh)
            {
                isInitialized = false;
                await InitializeAsync();
            }

            return await Task.FromResult(items);
        }

        public Task<bool> PullLatestAsync()
        {
            return Task.FromResult(true);
        }


        public Task<bool> SyncAsync()
        {
            return Task.FromResult(true);
        }

        /// <summary>
        /// items is set to the session's own list, so Add, Update and Delete change ListRole as
        /// well. With no current user or no ListRole, items stays an empty list and the flag stays
        /// false, so the next call tries again.
        /// </summary>
        public async Task InitializeAsync()
        {
            if (isInitialized)
                return;

            items = new List<UserMenu>();

            await Task.Run(() =>
            {
                if (AppData.session.CurrentUser != null && AppData.session.CurrentUser.ListRole != null)
                {
                    items = AppData.session.CurrentUser.ListRole;
                    isInitialized = true;
                    return;
                }
                isInitialized = false;
            });
        }
    }
}
