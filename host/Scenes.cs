// The scenes the game loads, as the editor would have saved them: each scene's root objects, named as
// the code finds them, with their components (by type name, as a scene file names its scripts), the
// prefabs their fields point at, and the Animator controllers whose states the code relies on.
// The persistent managers live in the first scene, as in the game.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
    private static readonly System.Reflection.Assembly Game = typeof(LevelManager).Assembly;

    private static readonly Dictionary<string, Action> Table = new Dictionary<string, Action>
    {
        ["A0_PreliminaryScene"] = () =>
        {
            Managers();
            ManagerWiring();
            Root("PreSceneCanvas", "PreSceneCanvasManager")
                .Wire("PreSceneCanvasManager", "privacyWindowPrefab", Prefab("PrivacyWindowCanvas", "PrivacyWindowCanvasManager"));
        },
        ["AA_MainMenu"] = MainMenu,
        ["AB_Localization"] = Localization,
        ["BA_CharacterCustomization"] = CharacterCustomization,
        ["CB_MainGame"] = MainGame,
        ["DA_EndGameWin"] = EndGameWin,
        ["DB_EndGameLose"] = EndGameLose,
        ["EA_Credits"] = Credits,
    };

    /// <summary>Inspector values from the command line ("Type.field=value"), set on the scene's
    /// components of that type before they wake, as the editor's saved scene would hold them.</summary>
    public static readonly List<string> InspectorValues = new List<string>();

    /// <summary>Builds the named scene (EngineHost.SceneBuilder).</summary>
    public static void Build(string scene)
    {
        if (Table.TryGetValue(scene, out Action build)) build();
        else Console.WriteLine("[host] scene " + scene + " is not in the host's table");
        foreach (string setting in InspectorValues)
        {
            int dot = setting.IndexOf('.'), eq = setting.IndexOf('=');
            string type = setting.Substring(0, dot), field = setting.Substring(dot + 1, eq - dot - 1);
            foreach (GameObject go in EngineHost.AllObjects())
                foreach (Component c in go.GetComponents<Component>())
                    if (c.GetType().Name == type)
                        SceneWiring.Set(c, field, Player.Convert(setting.Substring(eq + 1), FieldType(c.GetType(), field)));
        }
    }

    private static Type FieldType(Type type, string field)
    {
        for (Type t = type; t != null; t = t.BaseType)
        {
            var f = t.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
            if (f != null) return f.FieldType;
        }
        throw new MissingFieldException(type.Name, field);
    }

    /// <summary>The managers the game keeps alive through every scene (each keeps itself with DontDestroyOnLoad).</summary>
    private static void Managers()
    {
        foreach (string manager in new[] { "LevelManager", "GameManager", "DatabaseManager", "LocalizationService", "AssetBundleManager",
            "MusicPlayer", "AdsManager", "ConnectivityCheckerManager", "RemoteConfigManager", "GameServicesManager", "ShopManager", "ExceptionManager" })
            Root(manager, manager);
    }

    public static Type TypeOf(string name)
    {
        return Game.GetTypes().FirstOrDefault(t => t.Name == name) ?? typeof(GameObject).Assembly.GetTypes().FirstOrDefault(t => t.Name == name);
    }

    public static GameObject Root(string name, params string[] components)
    {
        GameObject go = new GameObject(name);
        foreach (string c in components) Add(go, c);
        return go;
    }

    private static void Add(GameObject go, string component)
    {
        Type t = TypeOf(component);
        if (t == null) Console.WriteLine("[host] " + component + " is not in the build yet");
        else go.AddComponent(t);
    }

    public static GameObject Prefab(string name, params string[] components)
    {
        Type[] types = components.Select(TypeOf).Where(t => t != null).ToArray();
        return EngineHost.MakePrefab(name, types);
    }

    /// <summary>Points a component's serialized field at an object, as the inspector would.</summary>
    public static GameObject Wire(this GameObject go, string component, string field, object value)
    {
        Component c = go.GetComponents<Component>().FirstOrDefault(x => x.GetType().Name == component);
        if (c != null) SceneWiring.Set(c, field, value);
        return go;
    }
}
