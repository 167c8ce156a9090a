/*
 * Shows one picking plan chosen from a list: its number, work order, part, quantity and warehouses
 * in the header, and its detail lines below. The header comes from the GridModel passed in. The
 * lines are fetched by plan number each time the page appears and are bound to the list view
 * through an observable collection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Newtonsoft.Json.Linq;
using JALRANO.Core;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.PGM
{
    /// <summary>
    /// 配货单明细：所选配货单的表头和明细行
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmPHDDetail : ContentPage
    {
        private readonly GridModel plan;
        private readonly ObservableCollection<GridModel> lines = new ObservableCollection<GridModel>();

        public FrmPHDDetail(UserMenu userMenu, object item, ObservableCollection<GridModel> drs)
        {
            InitializeComponent();
            // The item must be a GridModel. Its S fields fill the three header labels, and S3, the
            // plan number, keys the detail query.
            plan = (GridModel)item;
            lblNumber.Text = $"配货单：{plan.S3} 工单：{plan.S4}";
            lblPart.Text = $"物料：{plan.S7} {plan.S12} 数量：{plan.I1}";
            lblWH.Text = $"仓库：{plan.S8} → {plan.S9} 备注：{plan.S10}";
            // The list view is bound to the collection once here, and OnAppearing only refills it,
            // so the view follows each change.
            listView.ItemsSource = lines;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            var parameter = new Dictionary<string, object> { { "@Number", plan.S3 } };
            JObject js = await AppData.session.GetData("select Line,PartCode,PartName,PartQty from VW_PGM_PlanDetail where Number=@Number order by Line", parameter);
            // Cleared before the check so old rows never remain. An empty answer leaves the list
            // empty and shows a timed notice.
            lines.Clear();
            if (js == null || !js.ContainsKey("Table") || !js["Table"].HasValues)
            {
                await AppData.ShowMsg("NotContent", "暂时没有数据", false, 1500);
                return;
            }
            foreach (JToken jt in js["Table"])
            {
                // Each row becomes a GridModel: line number in I2, part code and name in S1 and
                // S2, quantity in I1. A missing text value becomes an empty string.
                lines.Add(new GridModel
                {
                    I2 = Common.ConvertTo<float>(jt["Line"]),
                    S1 = Common.ConvertTo<string>(jt["PartCode"], string.Empty),
                    S2 = Common.ConvertTo<string>(jt["PartName"], string.Empty),
                    I1 = Common.ConvertTo<float>(jt["PartQty"])
                });
            }
        }
    }
}
