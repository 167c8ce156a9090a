/*
 * Loads the labels recorded against one order detail and turns them into grid rows and visibility
 * flags for a label-print history screen. GetOrderLabel runs a parameterised query through the
 * shared AppData.session and passes the returned JSON to BindRow. BindRow fills pidPrintListItems
 * and sets the empty-list, print and reprint flags. Failures are shown through ShowListItemsMsg
 * rather than rethrown. Because BindRow is async void, GetOrderLabel's task can complete before
 * BindRow's awaited message lookups finish.
 */
using JALRANO.Core;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using JALRANO.PluginLib;

namespace JALRANO.LabelPrint
{
    public class LabelPrintHistViewModel : BaseViewModel<LabelPrintHistViewModel>
    {
        private UserMenu CurrUserMenu;
        private bool _isShowEmptyListItems;
        private string _showListItemsMsg;
        private bool _isshowprint;
        private bool isshowreprint;
        public OrderMasterDetailViewModel order { get; set; }

        /// <summary>
        /// Each row carries a label's ID, Code, Qty and Lot as strings in S1 to S4. The list is
        /// cleared only when the query returns rows, so an empty result leaves earlier rows in
        /// place.
        /// </summary>
        public ObservableCollection<GridModel> pidPrintListItems { get; set; }

        public LabelPrintHistViewModel(UserMenu menu)
        {
            CurrUserMenu = menu;
            order = new OrderMasterDetailViewModel();
            pidPrintListItems = new ObservableCollection<GridModel>();
        }

        public bool IsShowEmptyListItems
        {
            get => _isShowEmptyListItems;
            set => SetProperty(ref _isShowEmptyListItems, value);
        }

        public string ShowListItemsMsg
        {
            get => _showListItemsMsg;
            set => SetProperty(ref _showListItemsMsg, value);
        }

        public bool IsShowPrint
        {
            get => _isshowprint;
            set => SetProperty(ref _isshowprint, value);
        }

        public bool IsShowRePrint
        {
            get => isshowreprint;
            set => SetProperty(ref isshowreprint, value);
        }



        /// <summary>
        /// A null or blank ID returns at once and leaves all state as it was.
        /// </summary>
        public async Task GetOrderLabel(string ID)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(ID))
                {
                    return;
                }
                Dictionary<string, object> param = new Dictionary<string, object>();
                param.Add("ID", ID);
                // The ID is bound through @ID rather than formatted into the text. PrintDate, the
                // OrderLabel update time, is selected but not copied into the grid.
                string sql = string.Format("Select l.*,ol.UpdateTime PrintDate from OrderLabel ol inner join VB_Label l on ol.Label_ID = l.ID where ol.OrderDetail_ID=@ID");
                JObject objvalue = await AppData.session.GetData(sql, param);
                BindRow(objvalue);
            }
            catch (Exception ex)
            {
                ShowListItemsMsg = ex.Message;
            }
        }

        /// <summary>
        /// Expects a JObject whose "Table" entry is an array of row objects.
        /// </summary>
        private async void BindRow(JObject sqlvalue)
        {
            if (sqlvalue != null && sqlvalue.Count > 0 && sqlvalue.ContainsKey("Table"))
            {
                try
                {
                    if (Utility.ToArray(sqlvalue["Table"]).Length > 0)
                    {
                        // Reprint starts hidden and is switched on after the loop. If a row
                        // conversion throws part-way, the catch marks the list empty but leaves
                        // IsShowPrint true.
                        IsShowEmptyListItems = false;
                        IsShowPrint = true;
                        IsShowRePrint = false;

                        var datalist = Utility.ToArray(sqlvalue["Table"]);

                        pidPrintListItems.Clear();

                        foreach (var bd in datalist)
                        {
                            GridModel model = new GridModel();
                            // A missing or unconvertible column falls back to the string.Empty
                            // default passed here.
                            model.S1 = ConvertHelper.ConvertTo<string>(bd["ID"], string.Empty);
                            model.S2 = ConvertHelper.ConvertTo<string>(bd["Code"], string.Empty);
                            model.S3 = ConvertHelper.ConvertTo<string>(bd["Qty"], string.Empty);
                            model.S4 = ConvertHelper.ConvertTo<string>(bd["Lot"], string.Empty);
                            
                            pidPrintListItems.Add(model);
                        }
                        if (pidPrintListItems.Count > 0)
                        {
                            IsShowRePrint = true;
                        }

                    }
                    else
                    {
                        // A "Table" with zero rows hides both print buttons and shows the
                        // "NotContext" message text.
                        IsShowEmptyListItems = true;
                        ShowListItemsMsg = await AppData.session.GetMsg("NotContext");
                        IsShowPrint = false;
                        IsShowRePrint = false;
                    }
                }
                catch (Exception ex)
                {
                    IsShowEmptyListItems = true;
                    ShowListItemsMsg = ex.Message;
                }
            }
            else
            {
                // A null result, an empty object or a missing "Table" shows the same message but
                // leaves the print flags unchanged.
                IsShowEmptyListItems = true;
                ShowListItemsMsg = await AppData.session.GetMsg("NotContext");
            }
        }


    }
}
