// Stand-in for the OneSignal push plug-in: initialises at once and prints its settings.
using System;

public class OSNotificationOpenedResult { }

public class OneSignal
{
    public enum OSInFocusDisplayOption { Notification }
    public delegate void NotificationOpened(OSNotificationOpenedResult result);

    public class Builder
    {
        internal string m_AppId;
        /// <summary>
        /// The handler is dropped here and never called; OneSignal's builder keeps it.
        /// </summary>
        public Builder HandleNotificationOpened(NotificationOpened handler) => this;
        public void EndInit() => Console.WriteLine("push: initialised with app id " + m_AppId);
    }

    static OSInFocusDisplayOption s_InFocusDisplayType;

    public static OSInFocusDisplayOption inFocusDisplayType
    {
        get => s_InFocusDisplayType;
        set { s_InFocusDisplayType = value; Console.WriteLine("push: in-focus display " + value); }
    }

    public static Builder StartInit(string appId) => new Builder { m_AppId = appId };
}
