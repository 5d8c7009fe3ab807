// Stand-in for the Prime31 Etcetera plug-in: the device's native dialogs, alert, progress dialog, e-mail and web view.
// An alert stays open (OpenAlert) until the start answers it with Etcetera.Answer(button); the rest prints what it would show.
using System;

public static class Etcetera
{
    /// <summary>
    /// Text of the alert on screen, like "title: message [b1/b2]", or null when none is open.
    /// </summary>
    public static string OpenAlert { get; private set; }

    private static string[] s_Buttons;
    private static Action<string> s_OnButton;

    public static void ShowAlert(string title, string message, string button)
    {
        Open(title, message, new string[] { button }, null);
    }

    public static void ShowAlert(string title, string message, string button1, string button2, Action<string> onButton)
    {
        Open(title, message, new string[] { button1, button2 }, onButton);
    }

    /// <summary>
    /// Presses a button of the open alert: closes it and calls back with the button's label. False when no alert is
    /// open or it has no such button (labels compare without case).
    /// </summary>
    public static bool Answer(string button)
    {
        if (OpenAlert == null || button == null)
        {
            return false;
        }
        string label = null;
        foreach (string b in s_Buttons)
        {
            if (string.Equals(b, button.Trim(), StringComparison.OrdinalIgnoreCase))
            {
                label = b;
                break;
            }
        }
        if (label == null)
        {
            return false;
        }
        Action<string> onButton = s_OnButton;
        Console.WriteLine("[Etcetera] Alert answered: " + label);
        OpenAlert = null;
        s_Buttons = null;
        s_OnButton = null;
        if (onButton != null)
        {
            onButton(label);
        }
        return true;
    }

    public static void ShowProgressDialog(string title, string message)
    {
        Console.WriteLine("[Etcetera] Progress dialog: " + title + ": " + message);
    }

    public static void HideProgressDialog()
    {
        Console.WriteLine("[Etcetera] Progress dialog hidden");
    }

    public static void SendSupportRequest(string appVersion, string userId)
    {
        Console.WriteLine("[Etcetera] Support e-mail composer: app version " + appVersion + ", user " + userId);
    }

    public static void SendShareRequest(bool isHtml)
    {
        Console.WriteLine("[Etcetera] Share e-mail composer" + (isHtml ? " (HTML)" : string.Empty));
    }

    public static void ShowWebView(string url)
    {
        Console.WriteLine("[Etcetera] Web view: " + url);
    }

    private static void Open(string title, string message, string[] buttons, Action<string> onButton)
    {
        if (OpenAlert != null)
        {
            Console.WriteLine("[Etcetera] Alert replaced: " + OpenAlert);
        }
        s_Buttons = buttons;
        s_OnButton = onButton;
        OpenAlert = string.Format("{0}: {1} [{2}]", title, message, string.Join("/", buttons));
        Console.WriteLine("[Etcetera] Alert: " + OpenAlert);
    }
}
