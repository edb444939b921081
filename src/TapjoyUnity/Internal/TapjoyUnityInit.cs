using UnityEngine;

namespace TapjoyUnity.Internal
{
    public sealed class TapjoyUnityInit : MonoBehaviour
    {

        /// <summary>
        /// To set the API Binding and Find objects to avoid conflicts and null reference.
        /// </summary>
        private void Awake()
        {
            ApiBindingAndroid.Install();
        }

    }

}
