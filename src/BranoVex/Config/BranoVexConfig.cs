/*
 * Unity component that gathers the feature flags and the network, Facebook, auth, support and
 * Android plugin settings into one object.
 */
using Calleza.Enums;
using UnityEngine;

namespace BranoVex.Config
{
    public class BranoVexConfig : MonoBehaviour
    {
        public bool MultiTouchEnabled;
        public bool TutorialEnabled;
        public bool AddDebugInfoInProd;
        public NetworkConfig NetworkConfig;
        public FacebookConfig FacebookConfig;
        public AuthConfig AuthConfig;
        public SupportInfo SupportConfig;
        public AndroidPlugin.CallezaAndroidConfig AndroidPluginConfig;
    }
}
