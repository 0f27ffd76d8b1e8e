/*
 * Calls into native platform features: sending mail, sharing text or a Texture2D image, alert and
 * confirm dialogs with optional bool callbacks and default button labels, and showing or hiding a
 * preloader.
 */
using System;
using UnityEngine;

namespace Root
{
    public interface IPlatformNative
    {
        void SendMail(string title, string message, string address);

        void Share(string title, string message);

        void Share(string title, string message, Texture2D image);

        void ShowAlert(string title, string message, Action<bool> callback = null, string btnText = "Ok");

        void ShowConfirm(string title, string message, Action<bool> callback = null, string positiveBtnText = "Ok", string negativeBtnText = "Cancel");

        void ShowPreloader();

        void HidePreloader();
    }
}
