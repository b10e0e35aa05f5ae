// Stands in for the Android runtime-permission plugin (AndroidPermission and its event args, global namespace): the
// device already holds every permission asked for, so a check answers at once through OnCheckAlreadyAction.
using System;
using UnityEngine;

public class CheckEventArgs : EventArgs
{
    public string permission { get; set; }
}

public class ErrorEventArgs : CheckEventArgs
{
}

public class ResultEventArgs : EventArgs
{
    public string[] denined { get; set; }
}

public class AndroidPermission
{
    public Action<CheckEventArgs> OnCheckAlreadyAction;
    public Action<CheckEventArgs> OnCheckExplainAction;
    public Action<CheckEventArgs> OnCheckNonExplainAction;
    public Action<ErrorEventArgs> OnCheckFailedAction;
    public Action<ResultEventArgs> OnResultAction;

    public void Init()
    {
        Debug.Log("AndroidPermission Init");
    }

    public void CheckPermission(string permission, int requestCode)
    {
        if (OnCheckAlreadyAction != null)
        {
            OnCheckAlreadyAction(new CheckEventArgs { permission = permission });
        }
    }

    public void ShowDialog(string permission, int requestCode, string title, string message)
    {
        Debug.Log("AndroidPermission ShowDialog " + permission + " " + title + " " + message);
    }
}
