using JALRANO.Core;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.MES
{
    /// <summary>One PID registration, new (the list's toolbar) or tapped in FrmPIDRegisterList; PID明细 lists its pieces (FrmPIDRegisterDetail).</summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmPIDRegisterEdit : ContentPage
    {
        UserMenu CurrUserMenu;
        PIDRegister pidRegister;

        public FrmPIDRegisterEdit(UserMenu menu, PIDRegister register)
        {
            CurrUserMenu = menu;
            InitializeComponent();
            BindingContext = pidRegister = register;
        }

        private async void Detail_Clicked(object sender, EventArgs e)
        {
            JObject jo = await AppData.session.GetData("select d.ID, d.MID, d.PID, d.Qty, d.PartCode, p.PartName, p.PartPicture from MES_PIDRegisterDetail d "
                + "left join MDC_Part p on p.PartCode = d.PartCode where d.MID = @MID order by d.PID", new Dictionary<string, object> { ["MID"] = pidRegister.ID ?? "" });
            var details = new ObservableCollection<PIDRegisterDetail>((jo?["Table"]?.ToArray() ?? new JToken[0]).Select(item => new PIDRegisterDetail
            {
                ID = Common.ConvertTo<string>(item["ID"], ""),
                MID = Common.ConvertTo<string>(item["MID"], ""),
                PID = Common.ConvertTo<string>(item["PID"], ""),
                Qty = Common.ConvertTo<decimal>(item["Qty"], 0m),
                PartCode = Common.ConvertTo<string>(item["PartCode"], ""),
                PartName = Common.ConvertTo<string>(item["PartName"], ""),
                PartPicture = Common.ConvertTo<string>(item["PartPicture"], ""),
            }));
            await Navigation.PushAsync(new FrmPIDRegisterDetail(details) { Title = Title });
        }
    }
}
