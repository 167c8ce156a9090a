namespace JALRANO.MES {
    [global::Xamarin.Forms.Xaml.XamlFilePathAttribute("工序工票\\FrmScatterOrderEdit.xaml")]
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class FrmScatterOrderEdit : global::Xamarin.Forms.ContentPage {
        
        private void __InitComponentRuntime() {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(FrmScatterOrderEdit));
        }
    }
}
