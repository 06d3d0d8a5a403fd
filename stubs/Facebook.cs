// Stand-in for the Facebook SDK (sign-in and sharing): initialises at once and prints what it is
// asked to do.
using System;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public enum ShareDialogMode { AUTOMATIC }

    public static class FB
    {
        public static bool IsInitialized { get; internal set; }

        public static class Mobile
        {
            public static ShareDialogMode ShareDialogMode;
        }

        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
        {
            IsInitialized = true;
            Console.WriteLine("facebook: initialised");
            onInitComplete();
        }

        public static void ActivateApp() => Console.WriteLine("facebook: app activated");

        public static void ShareLink(Uri contentURL, string contentTitle = "", string contentDescription = "") =>
            Console.WriteLine("facebook: share " + contentURL);
    }
}
