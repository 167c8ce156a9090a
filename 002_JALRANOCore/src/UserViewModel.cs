using System;
using System.Threading.Tasks;
using JALRANO.Core;
using Xamarin.Forms;

namespace JALRANO.Core
{
    public class UserViewModel : BaseViewModel<UserSetting>
    {
        /// <summary>
        /// 当前修改对象
        /// </summary>
        public UserSetting Item { get; set; }
        /// <summary>
        /// 构造对象
        /// </summary>
        /// <param name="item">UserSetting</param>
        public UserViewModel(UserSetting item = null)
        {
            // LoadData is async void and sets Title later; any exception it throws cannot be
            // caught here.
            LoadData();
            this.Item = item;
        }
        /// <summary>
        /// 初始化数据
        /// </summary>
        private async void LoadData()
        {
            // Resumes on the captured context, so Title is set on the UI thread.
            string title=await AppData.GetProfileDesc();
            this.Title = title;
        }
    }
}
