/*
 * Shortcuts that find the message box and the loading spinner by tag on each call and tell them to
 * show or hide.
 */
using UnityEngine;

public static class Dialogs
{
    public static void Message (string message)
    {
        GameObject.FindWithTag("DialogBox").GetComponent<DialogBoxManager>().onShow(message);
    }

    public static void Loading(bool isShow)
    {
        var dialog = GameObject.FindWithTag("DialogLoading");

        if (isShow)
        {
            dialog.GetComponent<DialogLoadingManager>().onShow();
        }
        else
        {
            dialog.GetComponent<DialogLoadingManager>().onHide();
        }
    }
}
