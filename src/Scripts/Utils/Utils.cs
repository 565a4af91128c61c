using UnityEngine;
namespace Scripts.Utils
{
    public class Utils
    {
        public static void Vibrate()
        {
#if UNITY_IPHONE
            AudioServices.PlaySystemVibrate();
            //ææºéåå¨                                        
#elif UNITY_ANDROID
            Handheld.Vibrate();
#endif
        }
    }
}
