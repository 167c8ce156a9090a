/*
 * Runs the app's startup and resume flow. On start and on resume it creates the main page once,
 * loads the app config, and then either opens the login screen or waits for a network connection.
 * Once connected, it reloads the main page's data or logs in again with the saved session. OnSleep
 * sets isSleep, which ends the offline retry loop early, and closes the wait form.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Plugin.SimpleAudioPlayer;

namespace JALRANO.Core
{
    public partial class App : Application
    {
        /// <summary>
        /// Set by OnSleep and cleared by OnResume; the retry loop in Restart reads it only while
        /// the network is down, so it stops retrying once the app is backgrounded.
        /// </summary>
        private bool isSleep = false;

        public App()
        {
            InitializeComponent();
        }

        protected override void OnStart()
        {
            Restart();
        }

        protected override async void OnSleep()
        {
            isSleep = true;
            await AppData.CloseWaitForm();
        }

        protected override void OnResume()
        {
            isSleep = false;
            Restart();
        }

        private async void Restart()
        {
            // The main page is built only on the first call, so a resume keeps the existing
            // navigation stack.
            if (MainPage == null)
            {
                AppData.mainPage = new FrmMainDetail();
                MainPage = new NavigationPage(AppData.mainPage);
            }
            if (await AppData.LoadAppConfig())
            {
                await AppData.ChangeAppConfig().ContinueWith(async a =>
                {
                    // Tries up to five network checks. For ii 0 to 3 it shows a toast and waits 3
                    // seconds; at ii 4, still offline, it returns, about 12 seconds after the
                    // first check.
                    for (int ii = 0; ; ii++)
                    {
                        if (NetHelper.Instance.IsNetWorkConnected())
                        {
                            if (AppData.session.isConnection)
                            {
                                if (AppData.mainPage is FrmMainDetail frm)
                                    await frm.LoadData();
                            }
                            else
                            {
                                // ReLogin runs on the main thread because it may open the login
                                // page and change the page title.
                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    ReLogin();
                                });
                            }
                            break;
                        }
                        else if (isSleep || ii > 3)
                            return;

                        await PageHelper.Instance.ShowToast("无法连接服务器！", 1);
                        await Task.Delay(3000);
                    }
                });
            }
            else
            {
                await AppData.ChangeAppConfig().ContinueWith(a =>
                {
                    PageHelper.ShowLogin(true);
                });
            }
        }

        private bool isBusy = false;
        private async void ReLogin()
        {
            // Stops a second re-login from running while one is in progress; the finally block
            // clears the flag even if a step throws.
            if (isBusy) return;
            isBusy = true;
            try
            {
                bool b = await ValidLogin();
                if (!b)
                {
                    PageHelper.ShowLogin(true);
                    return;
                }
                else
                    AppData.session.isConnection = true;
                if (AppData.IsAllowClose)
                {
                    if (AppData.mainPage is FrmMainDetail frmmain)
                    {
                        frmmain.Title = await AppData.GetProfileDesc();
                        // Loads data, plugins and the update check together, and ShowLinkFrom runs
                        // only after all three tasks finish.
                        var uu = Task.WhenAll(new List<Task> { frmmain.LoadData(), AppData.session.LoadPlugIn(), frmmain.CheckUpdate() }.ToArray());
                        await uu.ContinueWith((a) =>
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                AppData.ShowLinkFrom();
                            });
                        });
                    }
                }

            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
            finally
            {
                isBusy = false;
            }
        }

        private async Task<bool> ValidLogin()
        {
            if (await AppData.LoadUserConfig())
            {
                // A SessionID of zero is treated as no saved session, so Logon is not called.
                if (AppData.session.SessionID == 0)
                    return false;
                string res = await AppData.session.Logon(AppData.session.CurrentUser.Code, string.Empty, string.Empty, AppData.session.SessionID, AppData.Domain);
                // Logon succeeds only when it returns exactly this string; any other result is
                // saved to CurrentMsg.
                if (res == "Sucess")
                {
                    AppData.session.isConnection = true;
                    return true;
                }
                else
                    AppData.CurrentMsg = res;
            }
            return false;
        }

    }
}
