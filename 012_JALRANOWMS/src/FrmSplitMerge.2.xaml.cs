using Xamarin.Forms.Xaml;

namespace JALRANO.WMS
{
   [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmSplitMerge : FrmTrBase
    {
    }
}
