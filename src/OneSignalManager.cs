/*
 * Initialises the OneSignal SDK when the scene starts, registers a handler for opened
 * notifications, and shows notifications even while the app is in focus.
 */
using UnityEngine;

public class OneSignalManager : MonoBehaviour
{
    void Start()
    {
        OneSignal.StartInit("YOUR_ONESIGNAL_APP_ID")
          .HandleNotificationOpened(HandleNotificationOpened)
          .EndInit();

        OneSignal.inFocusDisplayType = OneSignal.OSInFocusDisplayOption.Notification;
    }

    // Gets called when the player opens the notification.
    private static void HandleNotificationOpened(OSNotificationOpenedResult result)
    {
        return;
    }
}
