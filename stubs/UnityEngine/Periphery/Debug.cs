// Unity engine stand-in (plain, not the real engine): Debug (prints to the console) and
// Application (version of the game assembly "Assembly-CSharp").
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            Console.WriteLine("Exception: " + exception);
        }
    }

    public static class Application
    {
        /// <summary>
        /// Taken from the game assembly's version (first three parts, "1.0" when none is found);
        /// Unity returns the version string set in the player settings.
        /// </summary>
        public static string version
        {
            get
            {
                Assembly game = AppDomain.CurrentDomain.GetAssemblies()
                    .FirstOrDefault(a => a.GetName().Name == "Assembly-CSharp");
                if (game == null)
                {
                    try
                    {
                        game = Assembly.Load("Assembly-CSharp");
                    }
                    catch (Exception)
                    {
                        game = Assembly.GetEntryAssembly();
                    }
                }
                Version v = game == null ? null : game.GetName().Version;
                return v == null ? "1.0" : v.ToString(3);
            }
        }
    }
}
