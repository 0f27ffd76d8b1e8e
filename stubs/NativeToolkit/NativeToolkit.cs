// Stand-in for the Native Toolkit asset's dialogs (global class NativeToolkit): each dialog is printed and recorded;
// an alert is answered with its one button, the rate dialog stays open until the player answers it (Answer).
using System;
using System.Collections.Generic;
using UnityEngine;

public static class NativeToolkit
{
    /// <summary>Every dialog shown ("title: message"), in order, for tests to read.</summary>
    public static readonly List<string> Dialogs = new List<string>();

    private static string[] s_RateButtons;
    private static Action<string> s_RateCallback;

    public static void ShowAlert(string title, string message, Action<bool> callback = null, string btnText = "OK")
    {
        Show(title, message, "[" + btnText + "]");
        callback?.Invoke(true);
    }

    public static void RateApp(string title = "Rate This App", string message = "Please take a moment to rate this App", string positiveBtnText = "Rate Now", string neutralBtnText = "Later", string negativeBtnText = "No, Thanks", string appleId = "", Action<string> callback = null)
    {
        Show(title, message, "[" + positiveBtnText + "] [" + neutralBtnText + "] [" + negativeBtnText + "]");
        s_RateButtons = new[] { positiveBtnText, neutralBtnText, negativeBtnText };
        s_RateCallback = callback;
    }

    /// <summary>The player taps a button of the open rate dialog: the callback gets its index ("0", "1" or "2").</summary>
    public static bool Answer(string button)
    {
        int index = s_RateButtons == null ? -1 : Array.IndexOf(s_RateButtons, button);
        if (index < 0)
        {
            return false;
        }
        Action<string> callback = s_RateCallback;
        s_RateButtons = null;
        s_RateCallback = null;
        callback?.Invoke(index.ToString());
        return true;
    }

    private static void Show(string title, string message, string buttons)
    {
        Dialogs.Add(title + ": " + message);
        Debug.Log("Dialog: " + title + ": " + message + " " + buttons);
    }
}
