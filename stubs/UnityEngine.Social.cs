// Stand-in for Unity's Social API, the sign-in and leaderboard service: the local user signs in,
// ReportScore keeps the best score per leaderboard id, ShowLeaderboardUI prints them.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine
{
    public static class Social
    {
        class LocalUser : ILocalUser
        {
            public bool authenticated { get; private set; }
            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                Console.WriteLine("sign-in: signed in as the local player");
                callback(true);
            }
        }

        static readonly Dictionary<string, long> s_Best = new Dictionary<string, long>();
        static LocalUser s_User = new LocalUser();

        /// <summary>
        /// Unity's Social has no Reset; here it forgets every kept best score and puts in a user
        /// who has not signed in.
        /// </summary>
        internal static void Reset()
        {
            s_Best.Clear();
            s_User = new LocalUser();
        }

        public static ILocalUser localUser => s_User;

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!s_Best.TryGetValue(board, out var best) || score > best) s_Best[board] = score;
            Console.WriteLine($"leaderboard: {score} reported to {board}");
            callback(true);
        }

        public static void ShowLeaderboardUI()
        {
            Console.WriteLine("leaderboard shown:");
            foreach (var pair in s_Best) Console.WriteLine($"  {pair.Key}: {pair.Value}");
        }
    }
}
