/*
 * Shows a label's base details and, when the label ID entry is completed, fetches that label
 * through the view model while a wait form is displayed. After the fetch, the parent FrmLabel
 * gains or loses the model and model-history pages depending on whether ModelBase.S1 has a value,
 * and a part image is loaded from LabelBase.S4.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;




using JALRANO.Core;
using JALRANO.Utility;
using System.Threading.Tasks;

namespace JALRANO.WMS
{
    public partial class FrmLabelBase : ContentPage
    {
        LabelViewModel _viewModel;

        public FrmLabelBase(LabelViewModel model)
        {
            InitializeComponent();
            _viewModel = model;
            BindingContext = _viewModel.LabelBase;
        }




        public FrmLabelBase()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        string GetLastName(string name)
        {
            string[] result = name.Split('.');
            if (result.Length > 1)
                return result[result.Length - 1];
            else
                return "";
        }

        /// <summary>
        /// IsBusy rejects a second call while one is running; a null or empty ID skips all loading
        /// and only clears the flag.
        /// </summary>
        public async Task GetData(string labelid)
        {
            if (IsBusy)
                return;

            IsBusy = true;

            if (labelid != null && labelid.Length > 0)
            {


                labelid = TkBar.GetLabel(labelid);



                await AppData.ShowWaitForm();

                await AppData.session.GetListBox("LabelStatus");
               

                // The continuation runs on the UI synchronization context because it edits the
                // parent's Children and the image, and Unwrap makes this await wait for the async
                // lambda itself, so IsBusy clears only after the pages, image and wait form are
                // handled.
                await _viewModel.ExecuteGetItemsCommand(labelid).ContinueWith(async (Task a) =>
                {
                    var parent = this.Parent as FrmLabel;

                    // Fewer than three children means the two model pages are absent, so both are
                    // added; more than two means they are present and both are removed.
                    if (!string.IsNullOrEmpty(_viewModel.ModelBase.S1))
                    {
                        if (parent.Children.Count<3)
                        {
                            parent.model = new frmlabelmodel(_viewModel);
                            parent.Children.Add(parent.model);
                            parent.modelhist = new frmlabelmodelhist(_viewModel);
                            parent.Children.Add(parent.modelhist);
                        }
                    }
                    else
                    {
                        if (parent.Children.Count>2)
                        {
                            parent.Children.Remove(parent.model);
                            parent.Children.Remove(parent.modelhist);
                        }
                    }

                    if (_viewModel.LabelBase != null && _viewModel.LabelBase.S4 != null)
                    {
                        await Utility.Utility.LoadPartImage(slImg, _viewModel.LabelBase.S4);
                    }

                    await AppData.CloseWaitForm();
                }, TaskScheduler.FromCurrentSynchronizationContext()).Unwrap();
            }

            IsBusy = false;
        }

        async void LabelID_Completed(object sender, EventArgs e)
        {
            await GetData(txtLabelID.Text);
        }
    }
}
