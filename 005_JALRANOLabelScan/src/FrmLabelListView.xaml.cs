/*
 * Shows the caller's label rows in an editable list where rows can be added or removed, and
 * enabled rows are renumbered after a removal. On confirm, it sums the row quantities against
 * AllQty: a shortfall is padded with one extra row, and an excess is rejected with an alert. It
 * then fills missing Remark values as a running sequence, hands the collection to OnSelected and
 * removes the page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace JALRANO.LabelScan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmLabelListView : ContentPage
    {
        
        /// <summary>
        /// Target total that the confirm handler checks the row quantities against.
        /// </summary>
        public decimal AllQty = 0;
        public delegate void OnEventHandler(object value);
        public event OnEventHandler OnSelected;
        public ObservableCollection<Label> Qtydrs;

        public FrmLabelListView(ObservableCollection<Label> labels,decimal allQty)
        {
            InitializeComponent();
            // The caller's collection is kept as is, so every add, remove or edit here changes it
            // directly.
            this.Qtydrs = labels;
            this.AllQty = allQty;
            MyListView.ItemsSource = Qtydrs;
        }

        private void BtnRemoveQty_Clicked(object sender, EventArgs e)
        {
            // IsBusy guards against overlapping clicks, and any exception during removal is
            // swallowed.
            if (IsBusy) return;
            IsBusy = true;
            try
            {
                if (sender is Button btn)
                {
                    if (btn.CommandParameter is Label label)
                    {
                        Qtydrs.Remove(label);
                        // Only enabled rows are renumbered from 1; for example, removing the
                        // middle of enabled rows 1, 2, 3 leaves 1, 2, while disabled rows keep
                        // their old ID.
                        int ID = 1;
                        foreach (var Label in Qtydrs)
                        {
                            if (Label.IsEnable == true)
                            {
                                Label.ID = ID.ToString();
                                ID++;
                            }
                        }
                    }
                }
            }
            catch { }
            finally { IsBusy = false; }
        }


        /// <summary>
        /// 新增一行
        /// </summary>
        private void QtydrsAddRow_Clicked(object sender, EventArgs e)
        {
            int num = 1;
            if (Qtydrs.Count > 0)
            {
                // The next ID is the last row's ID plus one, so it must parse as an integer.
                num = Convert.ToInt32(Qtydrs[Qtydrs.Count - 1].ID) + 1;
            }

            Label label = new Label();
            label.ID = num.ToString();
            label.IsEnable = true;


            this.Qtydrs.Add(label);
            MyListView.ItemsSource = Qtydrs;
            MyListView.ScrollTo(label, ScrollToPosition.MakeVisible, false);
        }

        private void ButtonSuccess_Clicked(object sender, EventArgs e)
        {
            decimal allqty = 0;
            foreach (var item in this.Qtydrs)
            {
                // Qty is converted through its string form to decimal.
                allqty = allqty + decimal.Parse(item.Qty.ToString());
            }
            // For example, if AllQty is 10 and the rows sum to 7, a row with Qty 3 is appended;
            // that row gets no ID.
            if (allqty < AllQty)
            {
                Label label = new Label();
                label.Qty = (float)(this.AllQty - allqty);
                label.IsEnable = true;
                this.Qtydrs.Add(label);
            }
            else if (allqty > AllQty)
            {
                DisplayAlert("警告", string.Format("总数不正确,当前{0}总数{1}", allqty, AllQty), "OK");
                // The alert is not awaited, and returning here keeps the page open.
                return;
            }
            for (int i = 0; i < Qtydrs.Count; i++)
            {
                // Row 0 is never filled; for example, Remarks null, null, null become null, "1",
                // "2".
                if (Qtydrs[i].Remark == null && i>0)
                {
                    if (Qtydrs[i-1].Remark == null)
                    {
                        Qtydrs[i].Remark = "1";
                    }
                    else
                    {
                        Qtydrs[i].Remark = (Convert.ToInt32(Qtydrs[i - 1].Remark) + 1).ToString();
                    }
                      
                }
            }
            // The handler runs on the main thread and receives the same collection.
            Device.BeginInvokeOnMainThread(() =>
            {
                OnSelected?.Invoke(Qtydrs);
            });
            Navigation.RemovePage(this);
        }
        private void Entry_TextChanged(object sender, TextChangedEventArgs e)
        {

        }
    }
}
