/*
 * Reports whether the device has any network access, through one shared instance that is created
 * on first use.
 */
using Xamarin.Essentials;

namespace JALRANO.Core
{
    /// <summary>Whether the device has a network to reach the server through.</summary>
    public class NetHelper
    {
        static NetHelper _instance;
        public static NetHelper Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new NetHelper();
                }
                return _instance;
            }
        }

        public bool IsNetWorkConnected()
        {
            // Any level but None counts as connected, so Local, ConstrainedInternet and Unknown
            // access also return true.
            return Connectivity.NetworkAccess != NetworkAccess.None;
        }
    }
}
