using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Boots the game in this process the way example/ does, with a fresh engine, fresh game statics
/// and a PlayerPrefs folder of its own.
/// </summary>
public static class GameBoot
{
    /// <summary>A fresh start on a new PlayerPrefs folder; returns the example's command runner.</summary>
    public static CommandRunner Start(string prefsDir = null)
    {
        Fresh(prefsDir);
        SceneSetup.Boot();
        return new CommandRunner();
    }

    /// <summary>Fresh engine and game statics without booting; returns the PlayerPrefs folder.</summary>
    public static string Fresh(string prefsDir = null)
    {
        prefsDir ??= NewDir();
        Environment.SetEnvironmentVariable("UNITY_PREFS_DIR", prefsDir);
        // The game's config URL goes to this machine (a closed port) unless a test serves it.
        Environment.SetEnvironmentVariable("UNITY_URL_BASE", Environment.GetEnvironmentVariable("UNITY_URL_BASE") ?? "http://127.0.0.1:9");
        Host.Reset();
        ResetStatics(typeof(GameApp).Assembly);
        return prefsDir;
    }

    /// <summary>A new, empty PlayerPrefs folder.</summary>
    public static string NewDir()
    {
        return Directory.CreateTempSubdirectory("prefs").FullName;
    }

    /// <summary>The player's gold.</summary>
    public static double Gold => SingleBase<PlayerInfo>.getInstance.GetItemType(ItemType.Gold);

    /// <summary>The loaded view T, or null.</summary>
    public static T View<T>() where T : UIBase
    {
        return SingleBase<UIManager>.getInstance.GetView<T>();
    }

    /// <summary>A returning player (guide and tutorial seen) booted and waited until the main menu.</summary>
    public static CommandRunner AtMenu(string prefsDir = null)
    {
        Fresh(prefsDir);
        PlayerPrefsTools.SetData("IsShowGuideAnimation", true);
        PlayerPrefsTools.SetData("IsGuideComplete", true);
        SceneSetup.Boot();
        CommandRunner game = new CommandRunner();
        game.Run("wait 3");
        return game;
    }

    private static void ResetStatics(Assembly game)
    {
        var types = new HashSet<Type>();
        foreach (Type t in game.GetTypes())
        {
            for (Type b = t; b != null && b.Assembly == game; b = b.BaseType)
            {
                if (!b.ContainsGenericParameters)
                {
                    types.Add(b);
                }
            }
        }
        foreach (Type t in types)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (!f.IsLiteral && !f.IsInitOnly)
                {
                    f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
                }
            }
            if (t.TypeInitializer != null)
            {
                // The runtime runs a type initializer once; calling its body again restores the fields.
                DynamicMethod rerun = new DynamicMethod("rerun", null, Type.EmptyTypes, typeof(GameBoot).Module, true);
                ILGenerator il = rerun.GetILGenerator();
                il.Emit(OpCodes.Call, t.TypeInitializer);
                il.Emit(OpCodes.Ret);
                rerun.Invoke(null, null);
            }
        }
    }
}
