/*
 * Edits the rework of one quality order, bound to the order passed in. The button handler checks
 * the rework quantity, then runs one SQL batch that inserts a rework record and sets the order
 * status to 'Remove'. On success the page replaces itself with a fresh order list.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.MES
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class FrmQualityOrderReworkEdit : ContentPage
  {
    private QualityOrder qualityOrder = null;
    private Core.UserMenu CurrUserMenu = null;

    public FrmQualityOrderReworkEdit()
    {
      InitializeComponent();
    }

    /// <summary>
    /// 初始化窗体带权限控制
    /// </summary>
    /// <param name="menu"></param>
    public FrmQualityOrderReworkEdit(Core.UserMenu menu, QualityOrder qualityorder)
    {
      CurrUserMenu = menu;
      InitializeComponent();
      qualityOrder = qualityorder;
      this.BindingContext = qualityorder;

    }

    /// <summary>
    /// Set only once, on the first appearance with a menu; nothing else reads it.
    /// </summary>
    private bool isFirstLoad = true;
    protected override void OnAppearing()
    {
      base.OnAppearing();
      if (CurrUserMenu != null)
      {
        Core.AppData.IsAllowClose = false;  //控制下当前页面在返回时，不允许自动关闭。
        if (isFirstLoad)
        {
          isFirstLoad = false;
        }
      }

    }

    private async void NewItem_Clicked(object sender, EventArgs e)
    {
      if (IsBusy)
        return;
      IsBusy = true;

      // The rework quantity may equal but not exceed NoQualifiedUsedQty: 5 against 5 proceeds,
      // while 6 against 5 shows the error.
      if (qualityOrder.ReworkQty <= qualityOrder.NoQualifiedUsedQty)
      {
        //创建返工工单
        qualityOrder.Number = await Core.AppData.session.GetNextID(CurrUserMenu.CodeID, new Dictionary<string, object>());
        string SQL = $" insert into MES_QualityOrderRework(ID,MID,ScatterOrderID,ReworkQty,ReworkDate,IsEnable,IsDelete,CreateUser,CreateDate) " +
            $"values(newid(), '{qualityOrder.ID}', '{qualityOrder.ScatterOrderID}', '{qualityOrder.ReworkQty}', getdate(),1,0,'{Core.AppData.session.CurrentUser.UserID}',getdate());" +
            $"  update MES_QualityOrder set QualityOrderStatus = 'Remove' where ID = '{qualityOrder.ID}';";
        // Any affected-row count above zero counts as success.
        if (await Core.AppData.session.DoSQL(SQL) > 0)
        {
          // Removing this page before pushing the list keeps it out of the back stack, so Back
          // cannot return to the finished edit.
          Navigation.RemovePage(this);
          FrmQualityOrderList frmList = new FrmQualityOrderList(CurrUserMenu);
          frmList.Title = this.Title;
          await Navigation.PushAsync(frmList);
        }
        else
          await Core.AppData.ShowMsg("系统提示", "更新数据失败");
      }
      else
      {
        await Core.AppData.ShowMsg("系统提示", "返工数量不能大于之间不良数量");
      }
      // Both branches reach here, which re-enables the button.
      IsBusy = false;
    }

  }
}
