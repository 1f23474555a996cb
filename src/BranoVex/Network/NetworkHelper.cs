/*
 * Reports whether Unity currently sees any network route, whether carrier or local area network.
 */
namespace BranoVex.Network
{
    public class NetworkHelper
    {
        public static bool HasInternetReachability
        {
            get
            {
                return UnityEngine.Application.internetReachability != UnityEngine.NetworkReachability.NotReachable;
            }
        }
    }
}
