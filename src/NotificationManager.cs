/*
 * Calls CancelNotification on start and whenever the app regains focus, and calls AddNotification
 * when it quits or loses focus.
 */
using UnityEngine;

public class NotificationManager : Singleton<NotificationManager> {

    public NotificationManager() : base()
    {
    }

    void Start() {

        CancelNotification();
    }

    void OnApplicationQuit()
    {
        AddNotification();
    }

    void OnApplicationFocus(bool i_Focus)
    {
        if (i_Focus)
            CancelNotification();
        else
            AddNotification();
    }

    void AddNotification()
    {

    }

    void CancelNotification()
    {
    }   
}
