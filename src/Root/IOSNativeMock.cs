/*
 * Implements IPlatformNative by only writing each call to the Unity console. Mail, share, alert,
 * confirm and preloader requests show nothing on screen, and dialog callbacks get an answer at
 * once.
 */
using UnityEngine;
using System;

namespace Root
{
    public class IOSNativeMock : IPlatformNative
    {
        public IOSNativeMock()
        {

        }
        
        /// <summary>
        /// The address is not logged.
        /// </summary>
        public void SendMail(string title, string message, string address)
        {
            Debug.Log("SendMail");
            Debug.Log(title + " : " + message);
        }

        public void Share(string title, string message)
        {
            Debug.Log("Share");
            Debug.Log(title + " : " + message);
        }

        /// <summary>
        /// The image is ignored; only the title and message are logged.
        /// </summary>
        public void Share(string title, string message, Texture2D image)
        {
            Debug.Log("Share image");
            Debug.Log(title + " : " + message);
        }

        /// <summary>
        /// The callback runs synchronously with true before this method returns.
        /// </summary>
        public void ShowAlert(string title, string message, Action<bool> callback = null, string btnText = "Ok")
        {
            Debug.Log("ShowAlert");
            Debug.Log(title + " : " + message);
            if (callback != null)
            {
                callback(true);
            }
        }

        /// <summary>
        /// It always answers true, as if the positive button were pressed; the button texts are
        /// unused.
        /// </summary>
        public void ShowConfirm(string title, string message, Action<bool> callback = null, string positiveBtnText = "Ok", string negativeBtnText = "Cancel")
        {
            Debug.Log("ShowConfirm");
            Debug.Log(title + " : " + message);
            if (callback != null)
            {
                callback(true);
            }
        }

        public void ShowPreloader()
        {
            Debug.Log("ShowPreloader");
        }

        public void HidePreloader()
        {
            Debug.Log("HidePreloader");
        }
    }
}
