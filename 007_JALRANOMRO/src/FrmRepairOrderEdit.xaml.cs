/*
 * Shows one equipment repair order, refreshes it from the server, and lets the user save it or
 * move it through its workflow steps. The constructor takes the selected order and a BaseDTO from
 * the shared CurrentGobal state and binds the order. GetDataFromServer then queries the order by
 * Number, rebinds it, rebuilds the image list through DownFile and recolours the status. Menu
 * buttons arrive through BTNCallBackRequest and BTNCallBackWriteForLocal; each workflow action
 * asks for confirmation, calls the order service, sets BackFrom to "OUTOK" on success and pops the
 * page, and OnAppearing reloads the order when it sees that flag. Photos taken or picked go to the
 * ClickImgview control, and ConfirmForLocal writes the ids of images without a Loc into FaultImgs
 * before it creates or updates the order.
 */
using JALRANO.MRO.Model;
using JALRANO.MRO.Standard;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using Plugin.Media;
using Plugin.Media.Abstractions;
using JALRANO.MRO.Standard.MyUserControl.ImgControl;
using JALRANO.MRO.WebAPI.Interface;
//当前类命名空间MUYA.MRO，Xaml布局命名空间MUYA.MRO.Standard，取名不同，保证不发送歧义
namespace JALRANO.MRO
{
    /// <summary>
    /// 维修的单据明细
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmRepairOrderEdit : ContentPage
    {
        #region 变量
        /// <summary>
        /// Request context taken from the shared state in the constructor; it is passed to every
        /// ApprovalAsync call and to the online image download.
        /// </summary>
        private BaseDTO dto = new BaseDTO();
        /// <summary>
        /// The order shown on the page. GetDataFromServer and ConfirmForLocal replace it with the
        /// query result and rebind BindingContext after each replacement, so the views always bind
        /// to whichever instance is current.
        /// </summary>
        private Phone_EQU_RepairOrderForNumberDTO curItemDTO = new Phone_EQU_RepairOrderForNumberDTO();
        private bool _isPage = false;
        /// <summary>
        /// Set in the constructor when the timeout check fails or no order is selected; OnAppearing
        /// then skips all of its work.
        /// </summary>
        private bool _isCloseing = false;
        //图片ID
        private List<string> lstImgCodeForTemp = new List<string>();
        //图片缓存
        private List<OA_AttachmentModel> lstImgObjForTemp = new List<OA_AttachmentModel>();

        /// <summary>
        /// Each entry is a status text, the '¤' separator, then a category key. SetStatusColor
        /// compares the text part with the order's Status and passes the key and the 1-based
        /// position to ColorConvert.ColorListBox.
        /// </summary>
        string[] statusStr = new string[] { "待分配¤OSPMaintenanceStatus", "待接单¤MRO_RepairOrderStatus", "已接单¤MRO_RepairOrderStatus", "维修中¤MRO_RepairOrderStatus", "已完工¤MRO_RepairOrderStatus", "待验收¤MRO_RepairOrderStatus", "已验收¤MRO_RepairOrderStatus", "已评价¤MRO_RepairOrderStatus", "已关闭¤MRO_RepairOrderStatus", "已取消¤MRO_RepairOrderStatus" };

        #endregion

        #region 页面加载
        public FrmRepairOrderEdit()
        {
            InitializeComponent();

            this.Title = "设备报修明细";
            // If the session check fails, the page is flagged for closing and left unbound, and
            // nothing else in the constructor runs.
            if (!CommonFunction.CheckTimeout())
            {
                _isCloseing = true;
                return;
            }
            // The selected order must be stored in the shared state before this page is created;
            // without it a message is shown and the page is flagged as closing.
            if (CurrentGobal.SharedGobal().curItemPhone_EQU_RepairOrderForNumberDTO == null)
            {
                CommonFunction.ShowMessage("设备报修单获取异常，请重新打开！");
                _isCloseing = true;
                return;
            }
            curItemDTO = CurrentGobal.SharedGobal().curItemPhone_EQU_RepairOrderForNumberDTO;
            dto = CurrentGobal.SharedGobal().curItemDTO;
            // Binding the locally held copy first shows its fields at once. GetDataFromServer is
            // async void, so the constructor returns before the server copy arrives and is
            // rebound.
            this.BindingContext = curItemDTO;
            GetDataFromServer();

        }
        #endregion
       

        #region 后台取数

        /// <summary>
        /// Loads the current order from the server by its Number and refreshes every part of the
        /// page that depends on it. IsLoading is raised for the whole call and cleared on both the
        /// success path and the exception path. A null or empty result leaves a blank order bound
        /// and the shared selected order unchanged; a non-empty result replaces both the field and
        /// the shared order with the first row.
        /// </summary>
        private async void GetDataFromServer()
        {
            try
            {
                CurrentGobal.SharedGobal().IsLoading = true;
                IPhone_EQU_RepairOrderForNumberService service = ServiceContainer.Resolve<IPhone_EQU_RepairOrderForNumberService>();
                SearchKey skey = new SearchKey();
                skey.And("Number", curItemDTO.Number);
                // Filters on Number and also passes the Number, the signed-in site code, the
                // "VIEW" mode and true to the service; only the first row of the result is used.
                List<Phone_EQU_RepairOrderForNumberDTO> result = await service.Query<Phone_EQU_RepairOrderForNumberDTO>(skey.JoinWhere, skey.JoinValues, curItemDTO.Number, CurrentGobal.SharedGobal().CurIdentityDTO.site_code, "VIEW", true); ;
                // Display density, used to turn device-independent units into the density-scaled
                // HeightRequest below.
                double rate = DeviceDisplay.MainDisplayInfo.Density;

                if (result != null && result.Count > 0)
                {
                    curItemDTO = result[0];
                    CurrentGobal.SharedGobal().curItemPhone_EQU_RepairOrderForNumberDTO = result[0];

                    // Worked through: with Height set to -90, HeightRequest is |(90 - 10 + 90) ×
                    // rate| = 170 × rate. At density 2 that is 340, and Height is then set to 340
                    // / 2 = 170.
                    safeStackView.Height = -90;
                    listImg.HeightRequest = Math.Abs((90 - 10 - safeStackView.Height) * rate);
                    safeStackView.Height = listImg.HeightRequest / rate;
                }
                else
                {
                    curItemDTO = new Phone_EQU_RepairOrderForNumberDTO();
                }

                // Rebinding is needed because curItemDTO may now refer to a different object than
                // the one bound in the constructor.
                this.BindingContext = curItemDTO;
                // Images must load after curItemDTO is replaced, because LoadImgLst reads
                // FaultImgs and Number from it.
                LoadImgLst();
                SetStatusColor();
                // The button bar is cleared before it is rebuilt, so buttons for an earlier status
                // do not stay beside the new ones.
                flexLayout.Children.Clear();
                CurrentGobal.SharedGobal().SetMenuItemVisiableForButtonDiv(flexLayout, MenuList);
                CurrentGobal.SharedGobal().IsLoading = false;
            }
            catch (Exception ex)
            {
                // The exception is caught here because the method is async void; an escaping
                // exception would not reach the caller.
                CurrentGobal.SharedGobal().IsLoading = false;
                CommonFunction.ShowMessage(ex.ToString());
                return;
            }
        }

        /// <summary>
        /// Finds the first status entry whose text equals Status and sets StatusColor from it. For
        /// Status "已接单" the match is at index 2, so the key "MRO_RepairOrderStatus" and the number
        /// 3 are passed. If no entry matches, StatusColor keeps its previous value.
        /// </summary>
        private void SetStatusColor()
        {
            for (int i = 0; i < statusStr.Length; i++)
            {
                if (statusStr[i].Split('¤')[0] == curItemDTO.Status)
                {
                    curItemDTO.StatusColor = Color.FromHex(ColorConvert.ColorListBox(statusStr[i].Split('¤')[1], i + 1));
                    break;
                }
            }
        }
        #endregion

        #region 图片功能
        /// <summary>
        /// 图片加载
        /// </summary>
        private void LoadImgLst()
        {
            try
            {
                // Both lists are emptied first, so repeated loads, such as the reload in
                // OnAppearing, do not add to the images from the previous load.
                lstImgObjForTemp.Clear();
                lstImgCodeForTemp.Clear();
                if (curItemDTO != null && !string.IsNullOrEmpty(curItemDTO.FaultImgs))
                {
                    if (curItemDTO.FaultImgs.Split(',').Length > 0)
                    {
                        // FaultImgs holds comma-separated file ids. For "a,b" two entries are
                        // built in that order, and each file is downloaded before the next one
                        // starts.
                        var imgidarray = curItemDTO.FaultImgs.Split(',');
                        for (int i = 0; i < imgidarray.Length; i++)
                        {
                            // lstImgCodeForTemp is cleared at the start of each load, so only ids
                            // seen in this call are skipped. A repeated id inside one FaultImgs string
                            // also yields only one image.
                            if (lstImgCodeForTemp.Contains(imgidarray[i]))//判断是否已经存在这个图片
                            {
                                continue;
                            }
                            lstImgCodeForTemp.Add(imgidarray[i]);
                            OA_AttachmentModel model = new OA_AttachmentModel();
                            model.ModelID = curItemDTO.Number;
                            model.FileId = imgidarray[i];
                            model.FileName = DownFile(curItemDTO.Number, imgidarray[i], false);
                            model.FilePath = "file://" + DependencyService.Get<IPicture>().GetPicturePath() + "/" + model.FileName;
                            // Each entry is marked as .png, the same type DownFile requests.
                            model.FileType = ".png";
                            lstImgObjForTemp.Add(model);
                        }
                    }
                }
                // The control shows lstImgObjForTemp, the list that ConfirmForLocal reads when it
                // builds FaultImgs and that AddImageForImgControlAsync passes to the viewer.
                listImg.ItemsSource = lstImgObjForTemp;
                //图片颜色背景
                listImg.BackgroundColor = Color.FromHex("#ffffff");
            }
            catch (Exception ex)
            {
                CommonFunction.ShowMessage(ex.Message);
            }
        }

        /// <summary>
        /// 下载文件到本地
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="fileid"></param>
        private string DownFile(string filename, string fileid, bool isonlyOne = false)
        {
            try
            {
                // The model passed to the helper carries the order Number as FileName and the id
                // to fetch. The value returned below is read from model.FilePath after the helper
                // call.
                OA_AttachmentModel model = new OA_AttachmentModel();
                model.FileName = filename;
                model.FileType = ".png";
                model.FileId = fileid;

                RestAPIHelper helper = new RestAPIHelper();
                // Only the RepairOrder page type is handled; for any other type no download is
                // attempted before FilePath is read.
                switch (CurrentGobal.SharedGobal().curType)
                {
                    case FrmType.RepairOrder:
                        {
                            // The server is used only for a saved order (Id not 0) while the
                            // device reports a connection; otherwise the file is taken from local
                            // storage.
                            if (curItemDTO != null && curItemDTO.Id != 0 && CurrentGobal.SharedGobal().IsIntenetConected)
                            {
                                helper.DownFile(APIURL.EquipmentRepair.EquRepair, "View", model, isonlyOne, curItemDTO, dto);
                            }
                            else
                                helper.DownFileFromLocal(model, isonlyOne);
                        }
                        break;
                }
                return model.FilePath.Replace("file://", "");
            }
            catch (Exception ex)
            {
                // On any failure a message is shown and an empty string is returned, so LoadImgLst
                // still adds an entry for that id.
                CommonFunction.ShowMessage(ex.ToString());
                return string.Empty;
            }
        }

        /// <summary>
        /// 点击图片展示图片
        /// </summary>
        private void img_click(Image sender, TappedEventArgs e)
        {
            try
            {
                // The tapped image must have a UriImageSource; any other source makes the cast
                // throw, and the catch then hides the viewer.
                var f = sender.Source;
                var o = (UriImageSource)f;
                // The absolute URI is looked up in lstImgCodeForTemp, which holds the file ids
                // from FaultImgs, so the viewer opens only when the URI text equals one of those
                // ids.
                var imageUri = o.Uri.AbsoluteUri;
                if (lstImgCodeForTemp != null && lstImgCodeForTemp.Any() && lstImgCodeForTemp.Contains(imageUri))
                {
                    // The viewer's index is 1-based: a tap on the second stored id gives IndexOf
                    // 1, and Init receives 2.
                    int imgnumber = lstImgCodeForTemp.IndexOf(imageUri);
                    if (imgnumber != -1)
                    {
                        ClickImgview.IsVisible = true;
                        // The viewer is made visible first, but it is initialised only when the
                        // order is read-only or editable.
                        if (curItemDTO.IsReadOnly == true || curItemDTO.IsEdit == true)
                        {
                            ClickImgview.Init(ImgStatus.VIEW, lstImgObjForTemp, imgnumber + 1);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ClickImgview.IsVisible = false;
                CommonFunction.ShowMessage(ex.ToString());
                return;
            }
        }
        #endregion

        #region overrider
        protected override void OnAppearing()
        {
            // A page flagged in the constructor has no order bound, so none of the refresh below
            // runs.
            if (_isCloseing) return;

            // The workflow actions and ConfirmForLocal set BackFrom to "OUTOK" on success; seeing
            // that value here starts a fresh server load.
            if (CurrentGobal.SharedGobal().BackFrom != null && CurrentGobal.SharedGobal().BackFrom == "OUTOK")
            {
                GetDataFromServer();
            }
            // The bar is rebuilt on every appearance. When a reload was started above, it runs
            // asynchronously and rebuilds the bar again when it finishes.
            flexLayout.Children.Clear();
            CurrentGobal.SharedGobal().SetMenuItemVisiableForButtonDiv(flexLayout, MenuList);
            // Resetting the flag means one success leads to one reload, not a reload on every
            // later appearance.
            CurrentGobal.SharedGobal().BackFrom = "";
            base.OnAppearing();
        }

        protected override bool OnBackButtonPressed()
        {
            // While the image viewer is open, Back only hides the viewer, and returning true keeps
            // the page.
            if (ClickImgview.IsVisible == true)
            {
                ClickImgview.IsVisible = false;
                return true;
            }
            // The shared selected order is replaced by an empty object before the page leaves, so
            // the shared state no longer holds this order.
            CurrentGobal.SharedGobal().curItemPhone_EQU_RepairOrderForNumberDTO = new Phone_EQU_RepairOrderForNumberDTO();
            return base.OnBackButtonPressed();
        }
        #endregion

        #region 按钮调用

        #region 当菜单调用

        /// <summary>
        /// Dispatches a menu button by its RequestCode. Workflow codes go to the private action
        /// methods on this page. Lookup codes call CommonFunction with the shared BaseDTO, except
        /// SiteRequest, which passes curItemDTO and reloads the order afterwards.
        /// ResponsibleRequest and any unknown code do nothing.
        /// </summary>
        protected async Task BTNCallBackRequest(MenuItemForButton menuItemVisibility)
        {
            switch (menuItemVisibility.RequestCode)
            {
                case "SiteRequest"://取组织
                    {
                        await CommonFunction.SiteInfo(curItemDTO);
                        // Not awaited: the reload keeps running after this method returns.
                        GetDataFromServer();
                        break;
                    }
                case "AcceptSingleRequest"://接单
                    {
                        await AcceptSingleRequest();
                        break;
                    }
                case "EqBarcodeRequest"://取设备条码
                    {
                        await CommonFunction.DeviceCodeInfo(CurrentGobal.SharedGobal().curItemDTO);
                        break;
                    }
                case "DepartmentRequest"://取部门
                    {
                        await CommonFunction.DepartmentInfo(CurrentGobal.SharedGobal().curItemDTO);
                        break;
                    }
                case "FaultClassficationRequest"://取故障类别
                    {
                        await CommonFunction.FaultClassficationInfo(CurrentGobal.SharedGobal().curItemDTO);
                        break;
                    }
                case "FaultTypeRequest"://取故障类型
                    {
                        await CommonFunction.FaultTypeInfo(CurrentGobal.SharedGobal().curItemDTO);
                        break;
                    }
                case "ResponsibleRequest"://取班组

                    break;
                case "StaffRequest"://取员工
                    {
                        await CommonFunction.StaffInfo(CurrentGobal.SharedGobal().curItemDTO);
                        break;
                    }
                case "ArrivalRequest"://到场
                    {
                        await ArrivalRequest();
                        break;
                    }
                case "RepaireCompletedRequest"://维修完成
                    {
                        await RepaireCompletedRequest();
                        break;
                    }
                case "CheckOkRequest"://验收
                    {
                        await CheckOkRequest();
                        break;
                    }
                case "CancelRequest"://取消
                    {
                        await CancelRequest();
                        break;
                    }
            }
        }
        /// <summary>
        /// 按钮事件-保存本地
        /// </summary>
        /// <param name="menuItemVisibility"></param>
        /// <returns></returns>
        protected async Task BTNCallBackWriteForLocal(MenuItemForButton menuItemVisibility)
        {
            // Only the "ConfirmLocal" code is handled; any other LocalCode returns without action.
            switch (menuItemVisibility.LocalCode)
            {
                case "ConfirmLocal":
                    {
                        await ConfirmForLocal(menuItemVisibility);
                        break;
                    }
            }
        }
        #endregion

        #region 本地方法

        /// <summary>
        /// 确认保存
        /// </summary>
        /// <returns></returns>
        private async Task ConfirmForLocal(MenuItemForButton menuItemVisibility)
        {
            try
            {
                #region 判断必填项
                // Required fields are checked in this order, and only the first missing one is
                // reported. IsNullOrEmpty is used, so a value of only spaces passes here.
                if (string.IsNullOrEmpty(curItemDTO.SiteCode))
                {
                    CommonFunction.ShowMessage("[组织]是必填项，请先选择！");
                    return;
                }

                if (string.IsNullOrEmpty(curItemDTO.DepartmentName))
                {
                    CommonFunction.ShowMessage("[所属部门]是必填项，请先选择！");
                    return;
                }

                if (string.IsNullOrEmpty(curItemDTO.StaffName))
                {
                    CommonFunction.ShowMessage("[报修人员]是必填项，请先选择！");
                    return;
                }

                if (string.IsNullOrEmpty(curItemDTO.DeviceCode))
                {
                    CommonFunction.ShowMessage("[设备编码]是必填项，请先选择！");
                    return;
                }
                if (string.IsNullOrEmpty(curItemDTO.FaultType))
                {
                    CommonFunction.ShowMessage("[故障类型]是必填项，请重新选择！");
                    return;
                }
                if (string.IsNullOrEmpty(curItemDTO.FaultContent))
                {
                    CommonFunction.ShowMessage("[故障描述]是必填项，请重新填写！");
                    return;
                }

                #region 说明:图片在选择的时候已经完成了上传,所以这里是写入FaultImgs 字段
                // FaultImgs is rebuilt only when the list has entries; with an empty list the
                // value from the server is sent unchanged. Entries with an empty Loc add their
                // FileId, so ids "a" and "b" give "a,b". Entries with a Loc are converted from
                // that Loc and have their Loc cleared instead.
                if (lstImgObjForTemp != null && lstImgObjForTemp.Count > 0)
                {
                    curItemDTO.FaultImgs = "";
                    for (int i = 0; i < lstImgObjForTemp.Count; i++)
                    {
                        //应该只有拍照的时候存在loc，相册那边的图片是不存在loc的
                        if (lstImgObjForTemp[i].Loc == null || lstImgObjForTemp[i].Loc == "")
                        {
                            curItemDTO.FaultImgs = (curItemDTO.FaultImgs == "") ? lstImgObjForTemp[i].FileId : curItemDTO.FaultImgs + "," + lstImgObjForTemp[i].FileId;
                            continue;
                        }
                        else
                        {
                            string FileStr = CommonFunction.ImageSourceTranStreamBase64(lstImgObjForTemp[i].Loc);
                            lstImgObjForTemp[i].Loc = null;
                        }
                    }
                }
                #endregion
                //提交到服务器完成以后清空，防止重复提交
                lstImgCodeForTemp = new List<string>();
                lstImgObjForTemp = new List<OA_AttachmentModel>();
                #endregion
                #region 正式提交到服务器
                // The image lists were replaced just before this point, so they are empty whether
                // the create or update below succeeds or not.
                IPhone_EQU_RepairOrderForNumberService service = ServiceContainer.Resolve<IPhone_EQU_RepairOrderForNumberService>();
                OperationResultType r = OperationResultType.NoChanged;
                // Id 0 marks an order that is not yet on the server. It is created, then fetched
                // again by Number so that curItemDTO holds the server's copy.
                if (curItemDTO.Id == 0)
                {
                    r = await service.CreateAsync(curItemDTO);
                    if (r == OperationResultType.Success)
                    {
                        SearchKey skey = new SearchKey();
                        skey.And("Number", curItemDTO.Number);
                        List<Phone_EQU_RepairOrderForNumberDTO> lst = await service.Query<Phone_EQU_RepairOrderForNumberDTO>(skey.JoinWhere, skey.JoinValues, curItemDTO.Number, CurrentGobal.SharedGobal().CurIdentityDTO.site_code, "VIEW", true);
                        // If the re-query returns nothing, curItemDTO keeps the submitted data and
                        // BackFrom is not set, but the success path below still runs.
                        if (lst != null && lst.Count > 0)
                        {
                            CurrentGobal.SharedGobal().BackFrom = "OUTOK";
                            curItemDTO = lst[0];
                        }
                    }
                    else
                    {
                        // If creation fails, the entered data is kept and the error message is
                        // shown.
                        CommonFunction.ShowMessage("失败，请联系管理员");
                        return;
                    }
                }
                else
                {
                    // An order that already exists is updated instead of created, and on success
                    // the list page is told to reload.
                    r = await service.UpdateAsync(curItemDTO, true);
                    if (r != OperationResultType.Success)
                    {
                        CommonFunction.ShowMessage("失败，请联系管理员");
                        return;
                    }
                    CurrentGobal.SharedGobal().BackFrom = "OUTOK";
                }
                #endregion
                CommonFunction.ShowMessage("提交成功...");
                // The toolbar is rebuilt with a single item bound to MoreCommand.
                List<MyMenuItem> items = new List<MyMenuItem>();
                items.Add(new MyMenuItem { Command = MoreCommand });
                FrmMenu.CreateToolBarItem(ToolbarItems, items, false);
                // Rebinding and recolouring update the page for the saved order even though the
                // page closes right afterwards.
                this.BindingContext = curItemDTO;
                flexLayout.Children.Clear();
                CurrentGobal.SharedGobal().SetMenuItemVisiableForButtonDiv(flexLayout, MenuList);
                SetStatusColor();
                // The page closes after this path completes; a failed save returns before this
                // point.
                this.CloseForm_Clicked();
            }
            catch (Exception ex)
            {
                CommonFunction.ShowMessage(ex.ToString());
            }
        }
        #endregion

        #region 上位机调用
        /// <summary>
        /// 关闭当前窗体
        /// </summary>
        private async void CloseForm_Clicked()
        {
            try
            {
                // The method is async void, so callers continue without waiting for the pop; a
                // navigation failure is shown as a message and is not passed on.
                await Navigation.PopAsync();
            }
            catch (Exception ex)
            {
                CommonFunction.ShowMessage(ex.Message);
            }
        }

        /// <summary>
        /// 取消
        /// </summary>
        /// <returns></returns>
        private async Task CancelRequest()
        {
            try
            {
                // Nothing is sent unless the user confirms the dialog.
                if (await DisplayAlert("提示", "确认要取消报修单？", "确定", "取消"))
                {
                    OperationResultType rt = OperationResultType.NoChanged;
                    // OperateType is set to "cancel" only when WFStep equals that exact string;
                    // otherwise the order's current OperateType is sent unchanged.
                    if (curItemDTO.WFStep == "0 ")
                        curItemDTO.OperateType = "cancel";
                    IPhone_EQU_RepairOrderForNumberService service = ServiceContainer.Resolve<IPhone_EQU_RepairOrderForNumberService>();
                    rt = await service.ApprovalAsync(curItemDTO, false, dto);

                    if (rt == OperationResultType.Success)
                    {
                        CommonFunction.ShowMessage("取消成功！");
                        CurrentGobal.SharedGobal().BackFrom = "OUTOK";
                        // These fields change only on the local object, after the server call.
                        // When the order came from GetDataFromServer, it is the same object as the
                        // shared selected order.
                        curItemDTO.OperateType = null;
                        curItemDTO.RealOperateType = OperateTypeConst.AuditQuit;
                        CloseForm_Clicked();
                    }
                    else
                    {
                        CommonFunction.ShowMessage("取消失败！");
                    }
                }
            }
            catch (Exception ex)
            {
                CommonFunction.ShowMessage(ex.Message);
            }
        }

        /// <summary>
        /// 接单
        /// </summary>
        /// <returns></returns>
        private async Task AcceptSingleRequest()
        {
            try
            {
                if (await DisplayAlert("提示", "确认接单？", "确定", "取消"))
                {
                    // Eight fields must be non-blank, and whitespace counts as blank. The check
                    // runs after the confirmation, so the user confirms before learning that a
                    // field is missing.
                    if ((string.IsNullOrWhiteSpace(curItemDTO.SiteCode)) || (string.IsNullOrWhiteSpace(curItemDTO.ResponsibleName)) || (string.IsNullOrWhiteSpace(curItemDTO.StaffName))
                        || (string.IsNullOrWhiteSpace(curItemDTO.OperatorName)) || (string.IsNullOrWhiteSpace(curItemDTO.DepartmentName)) || (string.IsNullOrWhiteSpace(curItemDTO.DeviceCode))
                        || (string.IsNullOrWhiteSpace(curItemDTO.FaultType)) || (string.IsNullOrWhiteSpace(curItemDTO.FaultLevel)))
                    {
                        CommonFunction.ShowMessage("前面蓝色都是必填字段。点击后面的按钮可以获取相关信息！");
                        return;
                    }
                    OperationResultType rt = OperationResultType.NoChanged;
                    IPhone_EQU_RepairOrderForNumberService service = ServiceContainer.Resolve<IPhone_EQU_RepairOrderForNumberService>();
                    // Only ApprovalAsync is called here; no UpdateAsync comes before it, unlike
                    // the completion, acceptance and arrival steps.
                    rt = await service.ApprovalAsync(curItemDTO, false, dto);

                    if (rt == OperationResultType.Success)
                    {
                        CommonFunction.ShowMessage("操作成功！");
                        CurrentGobal.SharedGobal().BackFrom = "OUTOK";
                        curItemDTO.OperateType = null;
                        // RealOperateType records on the local object the step just done, and only
                        // after success.
                        curItemDTO.RealOperateType = OperateTypeConst.AuditAcceptForm;
                        CloseForm_Clicked();
                    }
                    else
                    {
                        CommonFunction.ShowMessage("操作失败！");
                    }
                }
            }
            catch (Exception ex)
            {
                CommonFunction.ShowMessage(ex.Message);
            }
        }

        /// <summary>
        /// 维修完成
        /// </summary>
        /// <returns></returns>
        private async Task RepaireCompletedRequest()
        {
            try
            {
                if (await DisplayAlert("提示", "确认维修完成？", "确定", "取消"))
                {
                    OperationResultType rt = OperationResultType.NoChanged;
                    // OperateType is cleared before sending, so neither UpdateAsync nor
                    // ApprovalAsync receives a previous value.
                    curItemDTO.OperateType = null;
                    IPhone_EQU_RepairOrderForNumberService service = ServiceContainer.Resolve<IPhone_EQU_RepairOrderForNumberService>();
                    // The update result is discarded; only the approval result decides between the
                    // success and failure messages.
                    await service.UpdateAsync(curItemDTO, true);
                    rt = await service.ApprovalAsync(curItemDTO, false, dto);

                    if (rt == OperationResultType.Success)
                    {
                        CommonFunction.ShowMessage("操作成功！");
                        CurrentGobal.SharedGobal().BackFrom = "OUTOK";
                        curItemDTO.OperateType = null;
                        curItemDTO.RealOperateType = OperateTypeConst.AuditRepaireCompleted;
                        CloseForm_Clicked();
                    }
                    else
                    {
                        CommonFunction.ShowMessage("操作失败！");
                    }
                }
            }
            catch (Exception ex)
            {
                CommonFunction.ShowMessage(ex.Message);
            }
        }

        /// <summary>
        /// 验收
        /// </summary>
        /// <returns></returns>
        private async Task CheckOkRequest()
        {
            try
            {
                if (await DisplayAlert("提示", "确认验收？", "确定", "取消"))
                {
                    OperationResultType rt = OperationResultType.NoChanged;

                    // RealOperateType is set before the calls here, so the acceptance step is part
                    // of what UpdateAsync and ApprovalAsync receive, and it stays set even if they
                    // fail.
                    curItemDTO.RealOperateType = OperateTypeConst.AuditCheckOk;
                    IPhone_EQU_RepairOrderForNumberService service = ServiceContainer.Resolve<IPhone_EQU_RepairOrderForNumberService>();
                    await service.UpdateAsync(curItemDTO, true);
                    rt = await service.ApprovalAsync(curItemDTO, false, dto);
                    // OperateType is cleared after the calls, on both success and failure.
                    curItemDTO.OperateType = null;
                    if (rt == OperationResultType.Success)
                    {
                        CommonFunction.ShowMessage("操作成功！");
                        CurrentGobal.SharedGobal().BackFrom = "OUTOK";
                        CloseForm_Clicked();
                    }
                    else
                    {
                        CommonFunction.ShowMessage("操作失败！");
                    }
                }
            }
            catch (Exception ex)
            {
                CommonFunction.ShowMessage(ex.Message);
            }
        }

        /// <summary>
        /// 到场
        /// </summary>
        /// <returns></returns>
        private async Task ArrivalRequest()
        {
            try
            {
                if (await DisplayAlert("提示", "确认到场？", "确定", "取消"))
                {
                    OperationResultType rt = OperationResultType.NoChanged;
                    // OperateType is cleared before the update and approval, as in
                    // RepaireCompletedRequest.
                    curItemDTO.OperateType = null;
                    IPhone_EQU_RepairOrderForNumberService service = ServiceContainer.Resolve<IPhone_EQU_RepairOrderForNumberService>();
                    await service.UpdateAsync(curItemDTO, true);
                    rt = await service.ApprovalAsync(curItemDTO, false, dto);

                    if (rt == OperationResultType.Success)
                    {
                        CommonFunction.ShowMessage("操作成功！");
                        CurrentGobal.SharedGobal().BackFrom = "OUTOK";
                        // RealOperateType is set only after a successful approval, unlike in
                        // CheckOkRequest.
                        curItemDTO.RealOperateType = OperateTypeConst.AuditArrival;

                        CloseForm_Clicked();
                    }
                    else
                    {
                        CommonFunction.ShowMessage("操作失败！");
                    }
                }
            }
            catch (Exception ex)
            {
                CommonFunction.ShowMessage(ex.Message);
            }
        }
        #endregion
        #endregion

        #region 事件

        /// <summary>
        /// 故障信息的单选框按钮事件
        /// </summary>
        private async void FaultType_Clicked(Object sender, EventArgs e)
        {
            // These lookups edit the shared BaseDTO from CurrentGobal, not curItemDTO, and the
            // page is not reloaded afterwards.
            await CommonFunction.FaultTypeInfo(CurrentGobal.SharedGobal().curItemDTO);
        }

        /// <summary>
        /// 故障信息的单选框按钮事件
        /// </summary>
        private async void FaultLevel_Clicked(Object sender, EventArgs e)
        {
            // Edits the same shared object as the other lookups; FaultLevel is among the fields
            // AcceptSingleRequest checks on curItemDTO.
            await CommonFunction.FaultLevelInfo(CurrentGobal.SharedGobal().curItemDTO);
        }

        /// <summary>
        /// 报修人员(点击触发)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void Staff_Clicked(Object sender, EventArgs e)
        {
            // Runs the same staff lookup as the StaffRequest menu code.
            await CommonFunction.StaffInfo(CurrentGobal.SharedGobal().curItemDTO);
        }
        /// <summary>
        /// 设备编码(点击触发)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void DeviceCode_Clicked(Object sender, EventArgs e)
        {
            // Runs the same device lookup as the EqBarcodeRequest menu code.
            await CommonFunction.DeviceCodeInfo(CurrentGobal.SharedGobal().curItemDTO);
        }
        #endregion
        #region 图片事件
        private async void Pick_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Cancelling or dismissing the sheet returns a value that matches neither option,
                // so the default branch does nothing.
                var action = await DisplayActionSheet("选择操作", "取消", null, "拍照", "识别文字");
                switch (action)
                {
                    case "拍照":
                        {
                            // The camera is started through BeginInvokeOnMainThread, and this
                            // handler does not wait for it; exceptions inside TakePhotoNewAsync
                            // are caught in that method.
                            Device.BeginInvokeOnMainThread(async () => await TakePhotoNewAsync());
                        }
                        break;
                    case "识别文字":
                        {
                            // The second option opens the gallery picker, and its result goes to
                            // the viewer in OCR mode.
                            Device.BeginInvokeOnMainThread(async () => await PickPhotoAsync());
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                CommonFunction.ShowMessage(ex.Message);
            }
        }
        #region 拍照方法
        public async Task TakePhotoNewAsync()
        {
            try
            {
                // Photos are refused unless the page is taller than it is wide; a square screen is
                // refused as well, because equal sizes take this branch.
                if (Application.Current.MainPage.Width >= Application.Current.MainPage.Height)
                {
                    CommonFunction.ShowMessage("请竖屏拍照", DisposeTime: 1);
                    return;
                }
                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    CommonFunction.ShowMessage(ConstDefine.Error_NoCamera);
                    return;
                }
                // Size limits and whether to save to the album come from CurrentGobal settings.
                // The name is "IMG_" plus the value of CommonFunction.GetGuid, the directory is
                // ".", and the compression quality is 88.
                var file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                {
                    PhotoSize = CurrentGobal.GetPhotoSize(),
                    Directory = ".",
                    MaxWidthHeight = CurrentGobal.GetMaxWidthAndHeight(),
                    SaveToAlbum = CurrentGobal.GetIsPhotoFromPhoto() == true ? true : false,
                    CompressionQuality = 88,
                    Name = "IMG_" + CommonFunction.GetGuid
                });
                // A null file means no photo was returned, as when the user cancels, and nothing
                // further happens.
                if (null != file)
                {
                    AddImageForImgControlAsync(file.Path);
                }
            }
            catch (Exception ex)
            {
                CommonFunction.ShowMessage(ex.Message);
            }
            return;
        }
        #endregion


        #region 挑相片方法
        /// <summary>
        /// 挑相册图片方法 
        /// </summary>
        /// <returns></returns>
        public async Task PickPhotoAsync()
        {
            try
            {
                // When picking is not supported, only a message is shown.
                if (!CrossMedia.Current.IsPickPhotoSupported)
                {
                    CommonFunction.ShowMessage(ConstDefine.Error_NoPhoto);
                }
                else
                {
                    var file = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions
                    {
                        PhotoSize = CurrentGobal.GetPhotoSize(),
                        MaxWidthHeight = CurrentGobal.GetMaxWidthAndHeight()
                    });
                    if (file != null)
                    {
                        ClickImgview.IsVisible = true;
                        // The picked file opens in OCR mode with an empty current list, index 0,
                        // and the file as the single new item; it is not added to lstImgObjForTemp
                        // here.
                        ClickImgview.Init(ImgStatus.OCR, new List<OA_AttachmentModel>(), 0, new List<OA_AttachmentModel>() { new OA_AttachmentModel() { FilePath = file.Path } });
                    }
                }
            }
            catch (Exception ex)
            {
                CommonFunction.ShowMessage(ex.Message);
            }
            return;
        }
        #endregion

        /// <summary>
        /// 图片添加处理--文件ID默认后台生成Guid
        /// </summary>
        private void AddImageForImgControlAsync(string imgPath)
        {
            try
            {
                // Runs synchronously. The viewer is shown in PHOTO mode with lstImgObjForTemp
                // itself as the current list, start index 0, and the new file as the added item.
                ClickImgview.IsVisible = true;
                ClickImgview.Init(ImgStatus.PHOTO, lstImgObjForTemp, 0, new List<OA_AttachmentModel>() { new OA_AttachmentModel() { FilePath = imgPath } });

            }
            catch (Exception ex)
            {
                CommonFunction.ShowMessage(ex.Message);
                return;
            }
        }
        #endregion

    }
}
