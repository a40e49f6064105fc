/*
 * Static notification entry points with empty bodies, so calling any of the void methods has no
 * effect. ComeBack returns false on every call, and GetNotificationInfo returns an empty string
 * for any name and key. Callers that branch on these always take the no-notification path.
 */
using UnityEngine;
using System.Collections.Generic;

public class NotificationsManager : MonoBehaviour
{

    private static string NotificationName = "Taltano";
    static bool fakevalues = false;
    
    static void Send1Notif(int delay,string key, string message)
    {
    }

    public static void UserPleaseComeBack()
    {
    }

    public static void UserDataCameTrough()
    {
    }

    public static void UserPleaseRegisterScores()
    {
    }

    public static void Clear()
    {
    }

    public static bool ComeBack()
    {
        return false;
    }

    static void DialogFinished(bool result)
    {
    }

    public static void ClearNotification()
    {
    }

    public static string GetNotificationInfo(string notifName,string info)
    {
        return string.Empty;
    }

    public static void RegisterLocalNotification(string notifName, int amount, string message, Dictionary<string, string> indict)
    {
    }

}
