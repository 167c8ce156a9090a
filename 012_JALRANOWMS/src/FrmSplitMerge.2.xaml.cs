using Xamarin.Forms.Xaml;

namespace JALRANO.WMS
{
    public partial class FrmSplitMerge : FrmTrBase
    {
    }
}
