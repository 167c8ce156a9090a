/*
 * Shows a popup carousel of images, either from local paths passed in or from files listed in the
 * rows of a JObject's "Table" array, which are downloaded, written to local storage and shown by
 * their saved path. The static ShowImage methods build the page and push it with PopupNavigation;
 * the JObject route keeps a wait form up while the files load. Images can be pinch-zoomed, reset
 * with a tap and swiped through with wrap-around.
 */
using JALRANO.Core.Popup.Pages;
using JALRANO.Core.Popup.Services;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.Core
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImagePopup : PopupPage
    {
        /// <summary>
        /// Bound as the carousel's ItemsSource, so adding or clearing paths here updates the view.
        /// </summary>
        System.Collections.ObjectModel.ObservableCollection<string> imageItems = new System.Collections.ObjectModel.ObservableCollection<string>();
        public ImagePopup()
        {
            InitializeComponent();
            carView.ItemsSource = imageItems;
        }
        /// <summary>
        /// Paths are shown in the order given; an empty array gives an empty carousel.
        /// </summary>
        public ImagePopup(params string[] filepaths)
        {
            InitializeComponent();
            foreach (string item in filepaths)
            {
                imageItems.Add(item);
            }
            carView.ItemsSource = imageItems;
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, so AppData.mainPage and IsAllowClose are set again each
            // time this popup comes back to the front.
            AppData.mainPage = this;
            AppData.IsAllowClose = false;
        }
        /// <summary>
        /// Clears any earlier images, then appends one path for each file that downloads and saves.
        /// </summary>
        public async Task LoadImage(JObject sqlvalue)
        {
            imageItems.Clear();
            await DlownloadImage(sqlvalue, (paths, path) =>
            {
                imageItems.Add(path);
                carView.ItemsSource = imageItems;
            });
        }
        /// <summary>
        /// Does nothing unless the object is non-null, non-empty and has a "Table" key; each row
        /// needs both a non-blank FileName and FilePath, and files are fetched one after another.
        /// An exception stops the remaining rows without error, but paths already reported stay.
        /// </summary>
        public static async Task DlownloadImage(JObject sqlvalue, Action<List<string>, string> loadsucess)
        {
            if (sqlvalue != null)
            {
                if (sqlvalue.Count > 0)
                {
                    if (sqlvalue.ContainsKey("Table"))
                    {
                        try
                        {
                            List<string> paths = new List<string>();
                            var items = sqlvalue["Table"].ToArray<JToken>();
                            foreach (var item in items)
                            {
                                var fname = item.Value<string>("FileName");
                                var dirpath = item.Value<string>("FilePath");
                                if (!string.IsNullOrWhiteSpace(fname) && !string.IsNullOrWhiteSpace(dirpath))
                                {
                                    var filebyte = await AppData.session.DownloadFile(dirpath, fname);
                                    // For example, a FilePath of "docs" and a FileName of "a.png"
                                    // give "docs/a.png", using the platform separator.
                                    var filepath = System.IO.Path.Combine(dirpath, fname);
                                    if (filebyte != null)
                                    {
                                        var path = await FileHelper.Instance.WriteAllByte(filepath, filebyte);
                                        // The callback is queued to the UI thread and not awaited,
                                        // so the returned task can finish before every callback
                                        // has run.
                                        Device.BeginInvokeOnMainThread(() =>
                                        {
                                            paths.Add(path);
                                            loadsucess?.Invoke(paths, path);
                                        });
                                    }
                                }
                            }
                        }
                        catch
                        {

                        }
                    }
                }
            }
        }
        public async void HidePopup()
        {
            await PopupNavigation.Instance.RemovePageAsync(this);
        }
        public static async Task ShowImage(JObject jObject)
        {
            // The popup is pushed only after LoadImage returns and the wait form is closed.
            await AppData.ShowWaitForm();
            var view = new ImagePopup();
            await view.LoadImage(jObject);
            await AppData.CloseWaitForm();
            await PopupNavigation.Instance.PushAsync(view);
        }
        public static async Task ShowImage(params string[] filepaths)
        {
            var view = new ImagePopup(filepaths);
            await PopupNavigation.Instance.PushAsync(view);
        }
        private void close_clicked(object sender, EventArgs e)
        {
            HidePopup();
        }
        /// <summary>
        /// scal holds the scale when a pinch starts; scals holds the latest scale reached during
        /// it.
        /// </summary>
        double scal = 1, scals = 1;
        private void PinchGestureRecognizer_PinchUpdated(object sender, PinchGestureUpdatedEventArgs e)
        {
            var img = sender as Image;
            if (img != null)
            {
                if (e.Status == GestureStatus.Started)
                {
                    scal = img.Scale;
                    scals = img.Scale;
                    img.AnchorX = e.ScaleOrigin.X;
                    img.AnchorY = e.ScaleOrigin.Y;
                }
                else if (e.Status == GestureStatus.Running)
                {
                    // The gesture scale multiplies the starting scale, for example a start of 1.5
                    // and an e.Scale of 2 give 3.
                    scals = scal * e.Scale;
                    img.Scale = scals;
                }
                else if (e.Status == GestureStatus.Completed)
                {
                    img.Scale = scals;
                }
                else if (e.Status == GestureStatus.Canceled)
                {
                    // A cancelled pinch goes back to the scale it started from.
                    img.Scale = scal;
                }
            }
        }
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            var img = sender as Image;
            if (img != null)
            {
                // Resets the zoom but keeps the anchor set by the last pinch.
                img.Scale = 1;
            }
        }
        private void SwipeGestureRecognizer_Swiped(object sender, SwipedEventArgs e)
        {
            // The current position is found by looking up the image source's binding context
            // string in imageItems.
            if (carView.CurrentItem is Image img)
            {
                if (e.Direction == SwipeDirection.Left)
                {
                    // Left moves forward and wraps: with 3 items at index 2, i becomes 3, equal to
                    // Count, so it scrolls to 0.
                    var i = imageItems.IndexOf(img.Source.BindingContext.ToString()) + 1;
                    if (i == imageItems.Count)
                    {
                        carView.ScrollTo(0, -1, ScrollToPosition.MakeVisible);
                    }
                    else
                    {
                        carView.ScrollTo(i, -1, ScrollToPosition.MakeVisible);
                    }
                }
                else if (e.Direction == SwipeDirection.Right)
                {
                    // Right moves back and wraps: at index 0, i becomes -1, so it scrolls to the
                    // last item.
                    var i = imageItems.IndexOf(img.Source.BindingContext.ToString()) - 1;
                    if (i == -1)
                    {
                        carView.ScrollTo(imageItems.Count - 1, -1, ScrollToPosition.MakeVisible);
                    }
                    else
                    {
                        carView.ScrollTo(i, -1, ScrollToPosition.MakeVisible);
                    }
                }
            }
        }
    }
}
