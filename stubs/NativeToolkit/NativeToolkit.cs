// Stand-in for the Native Toolkit asset's dialogs (global class NativeToolkit): each dialog is printed and recorded;
// an alert is answered with its one button, the rate dialog with "Later" ("1").
using System;
using System.Collections.Generic;
using UnityEngine;

public static class NativeToolkit
{
    /// <summary>Every dialog shown ("title: message"), in order, for tests to read.</summary>
    public static readonly List<string> Dialogs = new List<string>();

    public static void ShowAlert(string title, string message, Action<bool> callback = null, string btnText = "OK")
    {
        Show(title, message, "[" + btnText + "]");
        callback?.Invoke(true);
    }

    public static void RateApp(string title = "Rate This App", string message = "Please take a moment to rate this App", string positiveBtnText = "Rate Now", string neutralBtnText = "Later", string negativeBtnText = "No, Thanks", string appleId = "", Action<string> callback = null)
    {
        Show(title, message, "[" + positiveBtnText + "] [" + neutralBtnText + "] [" + negativeBtnText + "] -> " + neutralBtnText);
        callback?.Invoke("1");
    }

    private static void Show(string title, string message, string buttons)
    {
        Dialogs.Add(title + ": " + message);
        Debug.Log("Dialog: " + title + ": " + message + " " + buttons);
    }
}
