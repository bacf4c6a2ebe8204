/*
 * Schedules and clears Android local notifications through one Java plugin object that both static
 * methods share and create on first use, sending the type's integer value as the notification id.
 */
using UnityEngine;

public class LocalNotification
{
    public enum eNotificationType : int
    {
        DebugTest = 0,
        RiceRecover,
    };
    /// <summary>
    /// Null until either method first runs, then reused.
    /// </summary>
    private static AndroidJavaObject m_plugin = null;

    public static void SendNotification(eNotificationType eType, System.DateTime time, string title, string content)
    {
        if( m_plugin == null )
        {
            m_plugin = new AndroidJavaObject("jp.co.welvaren.nyapurinativeplugin.LocalNotification");
        }
        // The time is converted to UTC before ToJavaTimeStamp, so local and UTC inputs give the
        // same result.
        m_plugin.Call("sendNotification", time.ToUniversalTime().ToJavaTimeStamp(), (int)eType, title, content);
    }

    public static void ClearNotification(eNotificationType eType)
    {
        if (m_plugin == null)
        {
            m_plugin = new AndroidJavaObject("jp.co.welvaren.nyapurinativeplugin.LocalNotification");
        }
        m_plugin.Call("clearNotification", (int)eType);
    }
}
