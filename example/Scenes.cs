// The host's scene builders: each makes the objects of one scene and wires them as the scene
// file would. Logo and Title are here; Main and Options have files of their own. A name with no
// builder loads an empty scene.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>The input actions of the project, kept across scenes; the host sets their values.</summary>
    public static InputActionAsset input;
    /// <summary>The objects that `show` names when they are shown.</summary>
    public static readonly List<GameObject> panels = new List<GameObject>();
    /// <summary>More lines for `show`, by the scene.</summary>
    public static Func<IEnumerable<string>> details = Enumerable.Empty<string>;

    public static void Register()
    {
        input = ScriptableObject.CreateInstance<InputActionAsset>();
        AddMap("Movement", "Mouse", "Sprinting");
        AddMap("Weapons", "Fire", "Tactical Equipment", "Slide");
        string[] layers = { "Enemy", "Friend", "Player", "Cover", "Obstacle" };
        layers.CopyTo(LayerMask.layerNames, 8);
        Engine.scenes["Logo"] = Logo;
        Engine.scenes["Title"] = Title;
        Engine.scenes["Main"] = MainScene;
        Engine.scenes["Options"] = OptionsScene;
        Engine.scenes["EndingA"] = Begin;
    }

    static void AddMap(string name, params string[] actions)
    {
        var map = new InputActionMap { name = name };
        map.actions.AddRange(actions.Select(a => new InputAction { name = a }));
        input.actionMaps.Add(map);
    }

    static void Begin()
    {
        panels.Clear();
        details = Enumerable.Empty<string>;
    }

    public static GameObject Make(string name, Transform parent = null, params Type[] components)
    {
        GameObject go = new GameObject(name, components);
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    public static T Add<T>(string name, Transform parent = null) where T : Component
    {
        return Make(name, parent, typeof(T)).GetComponent<T>();
    }

    /// <summary>
    /// The ranking board: the component on an object of its own, its ten rows of time and
    /// treasure, mode text and arrows under the panel that shows them.
    /// </summary>
    public static TresureLeaderboard2 Board(Transform panel)
    {
        TresureLeaderboard2 board = Add<TresureLeaderboard2>("RankingBoard");
        board.gameObject.AddComponent<AudioSource>();
        board.buttonSound = new AudioClip("Switch");
        Transform rows = panel != null ? panel : board.transform;
        board.rankTexts = Enumerable.Range(1, 10).Select(i => Add<TMPro.TextMeshProUGUI>("Time" + i, rows)).ToArray();
        board.treasureTexts = Enumerable.Range(1, 10).Select(i => Add<TMPro.TextMeshProUGUI>("Treasure" + i, rows)).ToArray();
        board.modeText = Add<TMPro.TextMeshProUGUI>("Mode", rows);
        board.leftImage = Make("SortLeft", rows);
        board.rightImage = Make("SortRight", rows);
        return board;
    }

    static void MainCamera()
    {
        GameObject camera = Make("Main Camera", null, typeof(Camera), typeof(AudioListener));
        camera.tag = "MainCamera";
    }

    static void Logo()
    {
        Begin();
        MainCamera();
        Make("Logo", null, typeof(Logo));
    }

    static void Title()
    {
        Begin();
        MainCamera();
        Make("EventSystem", null, typeof(EventSystem));
        GameObject canvas = Make("Canvas", null, typeof(RectTransform));
        Title3 title = Add<Title3>("Title");
        title.gameObject.AddComponent<AudioSource>();
        title.button = new AudioClip("Decide");
        title.buttonSound = Add<AudioSource>("SelectSound");
        title.buttonSound.clip = new AudioClip("Select");
        var actions = new Dictionary<string, UnityEngine.Events.UnityAction>
        {
            { "Start", title.GameBegin }, { "StrongStart", title.StrongGameBegin }, { "Continue", title.Continue },
            { "Options", title.OptionSetting }, { "End", title.GameEnd },
        };
        title.buttons = actions.Select(a =>
        {
            GameObject go = Make(a.Key, canvas.transform, typeof(RectTransform), typeof(Button));
            go.GetComponent<Button>().onClick.AddListener(a.Value);
            return go;
        }).ToArray();
        title.startButton = title.buttons[0].GetComponent<Button>();
    }
}
