/*
 * Builds a menu page: a four-column grid of tappable icon tiles from a UserMenuViewModel, plus a
 * quick-start strip on the root page. LoadData adds a settings toolbar button on its first call
 * and asks the view model to load the items. AddSLView then lays out the tiles and collects the
 * image codes that have no local png, and PageHelper.UpdatImage receives those codes together with
 * each tile's Image. A tap goes to ItemSelected, which either opens a form by ID and passes the
 * item to viewModel.SetQSItem, or pushes a new instance of this page scoped to the tapped item.
 * The root page is the one whose currUserMenu is null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JALRANO.Core.Popup.Services;

namespace JALRANO.Core
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmMainDetail : ContentPage
    {
        /// <summary>
        /// Public so that ItemSelected can set currUserMenu on a child page before pushing it and
        /// calling LoadData.
        /// </summary>
        public UserMenuViewModel viewModel;
        /// <summary>
        /// Set while a tap is being handled, so a second tap is ignored until the handler's finally
        /// clears it.
        /// </summary>
        private bool IsBusy { get; set; }
        /// <summary>
        /// Created once in the constructor and cancelled on a back press when the page does not
        /// allow closing.
        /// </summary>
        private CancellationTokenSource cts;
        //首次显示
        private bool isFirstload;
        /// <summary>
        /// CheckUpdate runs its check only while this is MinValue or more than one hour old.
        /// </summary>
        private DateTime upddt;
        public FrmMainDetail()
        {
            // Stays true until the first LoadData call, which uses it to add the toolbar button
            // only once per instance.
            this.isFirstload = true;
            InitializeComponent();
            cts = new CancellationTokenSource();
            // The view model is also the binding context, so bindings declared in XAML resolve
            // against it.
            BindingContext = viewModel = new UserMenuViewModel();
        }
        /// <summary>
        /// Each time the page appears it registers itself as AppData.mainPage. A root page also
        /// rebuilds the quick-start strip, because SetQSItem may have changed the items while a
        /// form was open.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            AppData.mainPage = this;
            if (viewModel.currUserMenu == null)
            {
                // Only the root page allows closing; child pages set false so that a back press
                // cancels cts.
                AppData.IsAllowClose = true;
                if (slvQStart.IsVisible == false)
                {
                    this.AddSLQStartView();
                }
                else
                {
                    // When the strip is already visible it is rebuilt on the calling thread,
                    // without the main-thread dispatch that AddSLQStartView uses.
                    this.UpdateSLQStartView();
                }
            }
            else
            {
                AppData.IsAllowClose = false;
            }
        }
        /// <summary>
        /// Refreshes the banners, then shows the FrmUpdate popup only when an APK URL is set, the
        /// session is connected and FileHelper reports that an update is needed.
        /// </summary>
        public async Task CheckUpdate()
        {
            // Example: if upddt is 10:00 and the time is now 11:30, the cutoff is 10:30; 10:00 is
            // earlier, so the check runs.
            if (upddt == DateTime.MinValue || upddt < DateTime.Now.AddHours(-1))
            {
                await viewModel.GetBanners();
                if (!string.IsNullOrEmpty(AppData.APKUrl) && AppData.session.isConnection)
                {
                    if (await FileHelper.Instance.CheckUpdateProgress())
                    {
                        var frmUpdate = new FrmUpdate();
                        await PopupNavigation.Instance.PushAsync(frmUpdate);     //显示升级功能窗口
                    }
                }
            }
        }
        protected override bool OnBackButtonPressed()
        {
            if (AppData.IsAllowClose == false)
            {
                cts.Cancel();
            }
            // The base result is returned, so back navigation still happens after the cancel.
            return base.OnBackButtonPressed();

        }
        /// <summary>
        /// 装载菜单数据
        /// </summary>
        /// <returns></returns>
        public async Task LoadData()
        {
            // Errors are logged rather than rethrown, and the finally block closes the wait form
            // even when loading fails.
            try
            {
                //初始化设置方法和装载事件
                if (this.isFirstload)
                {
                    // The flag is cleared before any await, so a repeated LoadData call does not
                    // add a second toolbar button.
                    this.isFirstload = false;
                    var btnSetting = new ToolbarItem { Order = ToolbarItemOrder.Default };
                    btnSetting.Clicked += btnSetting_Clicked; //装载设置按钮方法;
                    this.ToolbarItems.Add(btnSetting);
                    await PageLanguage.InitBarButton(btnSetting, "more", ""); //设置按钮的显示名称
                    if (viewModel.currUserMenu == null)
                    {
                        //装载SCAN接收程序的COM名称                    
                        var SCANReceiveName = await AppData.session.GetSetting("Default.ComActionScanner");
                        // The scanner receiver is set only from the root page, and only when the
                        // setting is not blank.
                        if (!string.IsNullOrWhiteSpace(SCANReceiveName))
                        {
                            FileHelper.Instance.SetScannerReceiver(SCANReceiveName);
                        }
                    }

                }
                //加载菜单数据    
                await viewModel.ExecuteLoadItemsCommand().ContinueWith(async (a) =>
                {
                    // The continuation runs even if the load faulted. Because its lambda is async,
                    // ContinueWith returns a nested task, and Unwrap makes the outer await wait
                    // for the tiles and image update to finish before finally runs.
                    Dictionary<UserMenu, Image> images = new Dictionary<UserMenu, Image>();
                    var msg = await AddSLView(images);
                    await PageHelper.UpdatImage(msg, images);
                    // The root page refreshes the quick-start strip after the menu load.
                    if (viewModel.currUserMenu == null)
                    {
                        this.AddSLQStartView();
                    }
                }).Unwrap();
            }
            catch (Exception ex)
            {
                await AppData.session.AppendLog("LoadMenuData", LogOPTTypeEnum.Error, ExceptionHelper.GetMessage(ex), ExceptionHelper.GetStackTrace(ex));
            }
            finally
            {
                //关闭等待窗口
                await AppData.CloseWaitForm();
            }
        }
        /// <summary>
        /// 填装菜单视图
        /// </summary>
        private async Task<string> AddSLView(Dictionary<UserMenu, Image> images)
        {
            // Opens its own wait form and closes it at the end; LoadData closes the wait form
            // again in its finally.
            await AppData.ShowWaitForm(null);
            var where = "";
            // Example: with a grid width of 400, each of the four columns is 100 wide, so picwidth
            // is 80 and textMargin is 10. AddItemFunc then gives a 60x60 image and a 100-wide
            // stack, and each row gets a star weight of 100.
            var picwidth = grid.Width / 4 * 0.8;          //图标显示的大小
            var textMargin = grid.Width / 4 * 0.1;        //左右两侧间隔      
            //删除对象
            if (grid.Children.Count > 0)
            {
                // The clear is posted to the main thread before the tile additions below, so it
                // runs before them.
                Device.BeginInvokeOnMainThread(() =>
                {
                    grid.Children.Clear();
                });
            }

            for (int i = 0; i < viewModel.MenuItems.Count; i++)
            {
                var item = viewModel.MenuItems[i];
                // Example: item 5 lands in column 1 of row 1.
                var column = i % 4;
                var row = i / 4;

                //添加界面对象
                var frame = AddItemFunc(item, images, picwidth, textMargin);

                //装载图片对应的文件
                var fileName = Path.Combine(AppData.session.AppPath, "image", item.Images_Code + ".png");
                if (FileHelper.Instance.GetFileExists(fileName))
                {
                    item.MenuImage = ImageSource.FromFile(fileName);
                }
                else
                {
                    // Tiles without a local file show a placeholder. Their codes are gathered for
                    // UpdatImage as a comma-separated list, each quoted, e.g. 'A','B'.
                    item.MenuImage = ImageSource.FromResource("loading.gif");       //装载加载文件
                    if (where.Length == 0)
                    {
                        where += string.Format("'{0}'", item.Images_Code);
                    }
                    else
                    {
                        where += string.Format(",'{0}'", item.Images_Code);
                    }
                }

                Device.BeginInvokeOnMainThread(() =>
                {
                    // A row definition is added only when a row starts at column 0, so n items
                    // give ceil(n/4) rows.
                    if (column == 0)
                    {
                        double height = picwidth + textMargin * 2;
                        // Before layout the grid width can be 0, which makes the height 0; it is
                        // raised to 1 so the row weight stays positive.
                        if (height <= 0)
                        {
                            height = 1;
                        }
                        var rowDefinition = new RowDefinition { Height = new GridLength(height, GridUnitType.Star) };
                        grid.RowDefinitions.Add(rowDefinition);
                    }
                    grid.Children.Add(frame, column, row);
                });
            }
            await AppData.CloseWaitForm();
            return where;
        }
        /// <summary>
        /// 添加快速功能视图
        /// </summary>
        private void AddSLQStartView()
        {
            // The whole rebuild is marshalled to the main thread. QStartItems is static and shared
            // by every page instance; this method only shows the strip and never hides it.
            Device.BeginInvokeOnMainThread(() =>
            {
                //显示下栏
                if (UserMenuViewModel.QStartItems?.Count() > 0)     //显示快速开始
                {
                    slvQStart.IsVisible = true;
                }
                //删除对象
                if (slQStart.Children.Count > 0)
                {
                    lock (slQStart)
                    {
                        slQStart.Children.Clear();
                    }
                }
                // ToArray takes a snapshot before the loop, so the collection is not enumerated
                // while tiles are being added.
                foreach (var item in UserMenuViewModel.QStartItems.ToArray())
                {
                    AddSLQStartView(item);
                }
            });
        }
        /// <summary>
        /// 更新快速功能视图
        /// </summary>
        private void UpdateSLQStartView()
        {
            //删除对象
            if (slQStart.Children.Count > 0)
            {
                // Same rebuild as AddSLQStartView, but it runs on the caller's thread and leaves
                // the strip's visibility unchanged.
                lock (slQStart)
                {
                    slQStart.Children.Clear();
                }
            }
            foreach (var item in UserMenuViewModel.QStartItems.ToArray())
            {
                AddSLQStartView(item);
            }
        }
        /// <summary>
        /// 添加快速功能视图
        /// </summary>
        /// <param name="userMenu"></param>
        private void AddSLQStartView(UserMenu userMenu)
        {
            // Quick-start tiles have a fixed size, a 64x64 image in an 84-wide stack, and are not
            // handed to UpdatImage. When the file is missing, MenuImage is left as it is, with no
            // placeholder.
            var frame = AddItemFunc(userMenu, null, 74, 5);
            var fileName = Path.Combine(AppData.session.AppPath, "image", userMenu.Images_Code + ".png");
            if (FileHelper.Instance.GetFileExists(fileName))
            {
                userMenu.MenuImage = ImageSource.FromFile(fileName);
            }
            lock (slQStart)
            {
                slQStart.Children.Add(frame);
            }
        }
        /// <summary>
        /// 添加视图项
        /// </summary>
        /// <param name="userMenu"></param>
        /// <param name="images"></param>
        /// <param name="picwidth"></param>
        /// <param name="textMargin"></param>
        /// <returns></returns>
        private Frame AddItemFunc(UserMenu userMenu, Dictionary<UserMenu, Image> images, double picwidth, double textMargin)
        {
            // The tile nests as Frame, then StackLayout, then an image Frame and a Label. The
            // image binds to MenuImage and the label to Menu_Name, so setting MenuImage later
            // updates the tile.
            var parameterImage = new Image { HeightRequest = picwidth - textMargin * 2, WidthRequest = picwidth - textMargin * 2 };
            parameterImage.SetBinding(Image.SourceProperty, "MenuImage");
            var imageContainer = new Frame { WidthRequest = parameterImage.WidthRequest, HorizontalOptions = LayoutOptions.Center, Content = parameterImage };
            var label = new Label { VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.CenterAndExpand, HorizontalTextAlignment = TextAlignment.Center };
            label.SetBinding(Label.TextProperty, "Menu_Name");
            // The tap recognizer is attached to the stack, so the tap handler's sender is this
            // StackLayout and its BindingContext is the UserMenu.
            var stackLayout = new StackLayout { BindingContext = userMenu, WidthRequest = picwidth + textMargin * 2, Spacing = 1, Padding = 8 };
            stackLayout.Children.Add(imageContainer);
            stackLayout.Children.Add(label);
            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += TapGestureRecognizer_Tapped;
            stackLayout.GestureRecognizers.Add(tapGestureRecognizer);
            var frame = new Frame { Margin = new Thickness(0, 3, 0, 3) };
            var bgcolor = Application.Current.Resources["MainMenuColor"];
            // The background color is applied only when the resource really holds a Color.
            if (bgcolor is Color color)
            {
                imageContainer.BackgroundColor = color;
                stackLayout.BackgroundColor = color;
                frame.BackgroundColor = color;
            }

            frame.Content = stackLayout;
            frame.BindingContext = userMenu;
            // images is null for quick-start tiles, so they are skipped here.
            images?.Add(userMenu, parameterImage);
            return frame;
        }
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                var v = sender as StackLayout;
                var data = v.BindingContext as UserMenu;
                //显示等待界面
                await AppData.ShowWaitForm(data.Menu_Name);
                var child = v.Children[0];
                // The outer await waits only for the shrink. The scale-back runs in a continuation
                // that is not awaited, so ItemSelected can start while the tile grows back.
                await v.ScaleTo(0.9, 100).ContinueWith(async (a) =>
                {
                    await v.ScaleTo(1.0, 100);
                }); ;
                // ItemSelected also closes the wait form on most of its paths; the finally block
                // closes it again.
                await this.ItemSelected(data);
            }
            catch (Exception ex)
            {
                await AppData.ShowMsg("Error", ExceptionHelper.GetMessage(ex));
                await AppData.session.AppendLog("OpenMenuData", LogOPTTypeEnum.Error, ExceptionHelper.GetMessage(ex), ExceptionHelper.GetStackTrace(ex));
            }
            finally
            {
                IsBusy = false;
                //关闭等待界面
                await AppData.CloseWaitForm();
            }
        }
        /// <summary>
        /// 设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void btnSetting_Clicked(object sender, EventArgs e)
        {
            // Returns without any message when there is no session, no current user, or a
            // SessionID that is not positive.
            if (AppData.session == null || AppData.session.CurrentUser == null || AppData.session.SessionID <= 0)
            {
                return;
            }
            // When offline, only a toast is shown; the user page still opens.
            if (!NetHelper.Instance.IsNetWorkConnected())
            {
                await PageHelper.Instance.ShowToast("无法连接服务器！", 2);
            }
            FrmUsersPage frmUser = new FrmUsersPage { Title = (await AppData.GetProfileDesc()) + " " + AppData.session.CurrentUser.Code };
            await this.Navigation.PushAsync(frmUser);
        }
        /// <summary>
        /// Item被选择
        /// </summary>
        /// <param name="item"></param>
        private async Task ItemSelected(UserMenu item)
        {
            if (item == null)
            {
                return;
            }

            // As in the settings handler, being offline shows a toast but does not stop the
            // navigation.
            if (!NetHelper.Instance.IsNetWorkConnected())
            {
                await PageHelper.Instance.ShowToast("无法连接服务器！", 2);
            }
            AppData.mainPage = this;
            // An item with an Object_ID that is neither blank nor the empty Guid opens a form; any
            // other item opens a child menu page.
            if (!string.IsNullOrWhiteSpace(item.Object_ID) && !item.Object_ID.Equals(Guid.Empty.ToString()))
            {
                try
                {
                    //加载页面
                    var ret = await PageHelper.OpenFrmByID(item.ID);
                    // A non-empty result is passed through GetMsg and shown as an error, and the
                    // item is not passed to SetQSItem.
                    if (ret != "")
                    {
                        ret = await AppData.session.GetMsg(ret);
                        await AppData.ShowMsg("Error", ret);
                        return;
                    }
                    await viewModel.SetQSItem(item);
                    // The strip becomes visible once the first quick-start item exists.
                    if (UserMenuViewModel.QStartItems.Count() > 0 && slvQStart.IsVisible == false)     //显示快速开始
                    {
                        slvQStart.IsVisible = true;
                    }
                }
                catch (Exception ex)
                {
                    await AppData.ShowMsg("Error", ExceptionHelper.GetMessage(ex));
                    await AppData.session.AppendLog("OpenFrm", LogOPTTypeEnum.Error, ExceptionHelper.GetMessage(ex), item.Menu_Name);
                    return;
                }
                finally
                {
                    //关闭等待窗口
                    await AppData.CloseWaitForm();
                }
                return;
            }
            //打开子级
            FrmMainDetail page = new FrmMainDetail { Title = item.Menu_Name };
            // currUserMenu is set before the push, so the child's OnAppearing treats it as
            // non-root and disallows closing.
            page.viewModel.currUserMenu = item;
            await this.Navigation.PushAsync(page);
            await page.LoadData();
            //关闭等待窗口
            await AppData.CloseWaitForm();
        }
        private void btnAppButton_Clicked(object sender, EventArgs e)
        {
            var page = new FrmUpdate();
            // The update popup is pushed without being awaited, unlike in CheckUpdate.
            PopupNavigation.Instance.PushAsync(page);     //显示升级功能窗口
        }

        private async void image_Tapped(object sender, EventArgs e)
        {
            // A snapshot of the banner items is passed to the popup.
            await ImagePopup.ShowImage(viewModel.bannerItems.ToArray());
        }
    }
}
