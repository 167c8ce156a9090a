/*
 * Drives a hierarchical menu screen, a quick-start list and a banner strip.
 * ExecuteLoadItemsCommand fills MenuItems with the top-level entries, or with the children of
 * currUserMenu once one is set, and ExecuteBackItemsCommand climbs one level by resetting
 * currUserMenu to its parent. Quick-start entries live in the static QStartItems and are stored as
 * comma-joined IDs in QStartItems.tmp, which LoadQSItemsAsync reads back after each menu load.
 * GetBanners queries enabled banners for the user's site, writes each decoded image under the
 * Banner folder and adds its path to bannerItems on the main thread.
 */
using MvvmHelpers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using System.Diagnostics;

namespace JALRANO.Core
{
    public class UserMenuViewModel : BaseViewModel<UserMenu>
    {
        public ObservableRangeCollection<UserMenu> MenuItems { get; set; }
        /// <summary>
        /// Static, so every instance of this view model shares one quick-start list.
        /// </summary>
        public static ObservableRangeCollection<UserMenu> QStartItems = new ObservableRangeCollection<UserMenu>();
        public ObservableRangeCollection<string> bannerItems { get; set; }
        public Command LoadItemsCommand { get; set; }
        public Command GetWCommand { get; set; }
        /// <summary>
        /// Menu whose children are shown; null means the top level.
        /// </summary>
        public UserMenu currUserMenu;
        private bool isshowbanner;

        public bool IsShowBanner
        {
            get { return isshowbanner; }
            set { SetProperty(ref isshowbanner, value); }
        }

        public UserMenuViewModel()
        {
            isshowbanner = false;
            MenuItems = new ObservableRangeCollection<UserMenu>();
            bannerItems = new ObservableRangeCollection<string>();
            LoadItemsCommand = new Command(async () => await ExecuteLoadItemsCommand());
        }
        /// <summary>
        /// Returns at once if a load is already running; on failure an alert goes out through
        /// MessagingCenter under "message", and IsBusy is cleared in every case.
        /// </summary>
        public async Task ExecuteLoadItemsCommand()
        {
            if (IsBusy)
                return;

            IsBusy = true;

            try
            {
                MenuItems.Clear();
                var items = await DataStore.GetItemsAsync(true);
                IEnumerable<UserMenu> menus;
                // An entry is top level if its Upper_ID is null, empty or the empty GUID, or if no
                // loaded entry has that ID. Example: with A (no parent), B (Upper_ID = A.ID) and C
                // (Upper_ID naming an absent ID), A and C are shown and B is not.
                if (currUserMenu == null)
                {
                    menus = from a in items
                            where (!string.IsNullOrEmpty(a.Upper_ID)
                            && !a.Upper_ID.Equals(Guid.Empty.ToString())) ? (from i in items where i.ID == a.Upper_ID select i).Count() == 0 : true
                            select a;
                }
                else
                {
                    menus = from a in items
                        where a.Upper_ID == currUserMenu.ID
                        select a;
                }
                MenuItems.ReplaceRange(menus);

                await LoadQSItemsAsync();

            }
            catch (Exception ex)
            {
                MessagingCenter.Send(new MessagingCenterAlert
                {
                    Title = "Error",
                    Message = ExceptionHelper.GetMessage(ex),
                    Cancel = "OK"
                }, "message");
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// 清空快捷
        /// </summary>
        /// <returns></returns>
        public async static Task ClearQSItemsAsync()
        {
            // Empties both the in-memory list and the stored ID file.
            QStartItems.Clear();
            await Core.FileHelper.Instance.WriteAllText("QStartItems.tmp", "");
        }
        /// <summary>
        /// 加载快捷
        /// </summary>
        /// <returns></returns>
        public async Task LoadQSItemsAsync()
        {
            // IDs that no longer resolve to a menu are skipped, and menus for which
            // QStartItems.Contains is true are not added again, so repeated loads do not duplicate
            // them.
            string ids = await Core.FileHelper.Instance.ReadAllText("QStartItems.tmp");
            if (string.IsNullOrWhiteSpace(ids))
                return;

            string[] items = ids.Split(',');
            if (items != null && items.Length > 0)
            {
                foreach (string id in items)
                {
                    var menu = await DataStore.GetItemAsync(id);
                    if (menu != null && !QStartItems.Contains(menu))
                    {
                        QStartItems.Add(menu);
                    }
                }
            }
        }
        /// <summary>
        /// Moves the item to the front, inserting it if absent, then rewrites the file with all IDs
        /// in list order. Example: list with IDs b,a, then SetQSItem on a gives a,b, saved as
        /// "a,b".
        /// </summary>
        public async Task SetQSItem(UserMenu item)
        {
            if (!QStartItems.Contains(item))
            {
                QStartItems.Insert(0, item);
            }
            else
            {
                QStartItems.Remove(item);
                QStartItems.Insert(0, item);
            }
            string ids = string.Join(",", QStartItems.Select(a => a.ID).ToArray());
            await Core.FileHelper.Instance.WriteAllText("QStartItems.tmp", ids);
        }

        public async Task ExecuteBackItemsCommand()
        {
            try
            {
                // Needs currUserMenu set; if it is null, the exception is only written to debug
                // output. When the parent ID matches no entry, currUserMenu becomes null and the
                // reload shows the top level.
                currUserMenu = await DataStore.GetItemAsync(currUserMenu.Upper_ID);

                await ExecuteLoadItemsCommand();
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Failed to back menu. \n" + ex.Message);
            }
        }

        public async Task GetBanners()
        {
            try
            {
                string cmdtxt = "select Filename , Data from VW_Banner "
                    + "where Site_ID = @Site_ID and IsEnable = 1";
                var parameters = new Dictionary<string, object>
                {
                    { "@Site_ID", AppData.session.CurrentUser.Site_ID }
                };
                await AppData.session.GetData1(cmdtxt, parameters).ContinueWith(async a =>
                {
                    if (a.IsCompleted)
                    {
                        try
                        {
                            // Changes to bannerItems are posted to the main thread because this
                            // continuation does not run there.
                            Device.BeginInvokeOnMainThread(() => bannerItems.Clear());

                            foreach (var item in a.Result)
                            {
                                string filename = item.Value<string>("Filename");
                                if (!string.IsNullOrWhiteSpace(filename))
                                {
                                    string strdata = item.Value<string>("Data");
                                    if (!string.IsNullOrWhiteSpace(strdata))
                                    {
                                        string root = Path.Combine(AppData.session.AppPath, "Banner");
                                        string target = Path.Combine(root, filename);
                                        // Filenames that resolve outside the Banner folder, such
                                        // as "../x.png", are skipped.
                                        if (!IsInsideFolder(root, target))
                                            continue;
                                        // Invalid Base64 throws here; the empty catch then ends
                                        // the loop, so later banners are not written.
                                        var data = Convert.FromBase64String(strdata);
                                        string path = await FileHelper.Instance.WriteAllByte(target, data);
                                        Device.BeginInvokeOnMainThread(() =>
                                        {
                                            bannerItems.Add(path);
                                        });
                                    }
                                }
                            }
                        }
                        catch { }
                    }
                    // Queued behind the adds above, so it counts them.
                    Device.BeginInvokeOnMainThread(() => IsShowBanner = (bannerItems.Count > 0));
                });
            }
            catch { }
        }

        /// <summary>
        /// Compares full paths with a separator appended to the root. With root /app/Banner,
        /// /app/Banner/a.png passes, while /app/BannerX/a.png and /app/Banner/../a.png fail. The
        /// ordinal comparison is case-sensitive.
        /// </summary>
        private static bool IsInsideFolder(string root, string path)
        {
            string fullRoot = Path.GetFullPath(root).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(fullRoot, StringComparison.Ordinal);
        }
    }
}
