/*
 * Static dialog calls that do no dialog work here. The string prompt returns its default value,
 * the overlay queries report inactive and not canceled, and the value getter returns string.Empty.
 */
using UnityEngine;

public class WebNativeDialog
{
    public static string OpenNativeStringDialog(string title, string defaultValue)
    {
        return defaultValue;
    }

    public static void SetUpOverlayDialog(string title, string defaultValue, string okBtnText, string cancelBtnText)
    {
        
    }

    public static bool IsOverlayDialogActive()
    {
        return false;
    }

    public static bool IsOverlayDialogCanceled()
    {
        return false;
    }

    public static string GetOverlayDialogValue()
    {
        return string.Empty;
    }
}
