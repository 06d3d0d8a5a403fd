// Stand-in for the Google Play Games plug-in (sign-in): activating it makes Social the Play
// Games platform, which the Social stand-in serves.
using System;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static bool DebugLogEnabled;
        public static void Activate() => Console.WriteLine("play games: activated");
    }
}
