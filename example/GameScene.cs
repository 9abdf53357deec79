/*
 * Builds the whole game scene in code and then plays it as a text-driven player. Build creates
 * each object, adds its components and fills their serialized fields by name through
 * SceneManager.SetField, keeping references to the parts that Run drives and Report reads. Load
 * clears the engine, builds, loads the built scene and runs one frame before the first report. Run
 * turns one command into key, mouse, choice or slider input and advances engine frames. It then
 * returns Report, a few lines read straight off the kept objects.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using character;
using common;
using common.Interaction;
using Core;
using Core.Audio;
using DialogueSystem;
using DialogueSystem.ScriptableObjects;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The engine's part: builds the game's one scene in code from the classes of src/, loads it, and
/// plays a player's commands on it, reporting what the screen and speakers show.
/// </summary>
public class GameScene
{
    /// <summary>
    /// Layer index given to RoomFloor and shifted into OpenDoor's ground mask: 1 &lt;&lt; 8 is 256.
    /// </summary>
    public const int GroundLayer = 8;
    /// <summary>
    /// One id shared by the key's condition, its give and take effects and the item choice, so all
    /// of them refer to the same inventory entry.
    /// </summary>
    public const string KeyItem = "key";

    /// <summary>
    /// References kept from Build so Run and Report reach these objects without searching the
    /// scene.
    /// </summary>
    public GameObject Player;
    public GameObject Character;
    public GameObject Door;
    public GameObject Lock;
    public GameObject Room;
    public GameObject MenuPanel;
    public GameObject DayTwoObject;
    public GameObject DayThreeObject;
    public List<GameObject> Slides;
    /// <summary>
    /// DialogueUI fills these four buttons in order, and ShownChoices numbers the active ones, so
    /// "choose 1" is the first button shown.
    /// </summary>
    public List<Button> ChoiceButtons = new();
    /// <summary>
    /// Keyed by the names the slider command takes: music, effects, rain and sensitivity.
    /// </summary>
    public Dictionary<string, Slider> Sliders = new();
    public Image Dot;
    public TextMeshProUGUI Hint;
    public Transform DoorLeaf;
    public Image Fade;
    public TextMeshProUGUI NodeText;
    public TextMeshProUGUI RescueText;
    public AudioSource Music;
    public AudioSource Effects;
    public AudioSource Rain;
    public Light Sun;
    public Light Lightning;

    /// <summary>
    /// Clears the engine, builds the scene and loads it, as a fresh start of the game does.
    /// </summary>
    public static GameScene Load()
    {
        // Clearing first also reseeds Random, so the same commands replay the same run.
        SceneManager.Clear();
        var scene = new GameScene();
        scene.Build();
        SceneManager.LoadBuiltScene();
        // One frame runs before the caller's first Report, so the opening report already reflects
        // the scene's first update.
        SceneManager.RunFrame();
        return scene;
    }

    private void Build()
    {
        // Managers first: the character's DialogueTrigger subscribes to DialogueManager in OnEnable.
        var audioObject = Make("AudioManager");
        Music = Add<AudioSource>(audioObject);
        Effects = Add<AudioSource>(audioObject);
        Rain = Add<AudioSource>(audioObject);
        Add<AudioManager>(audioObject, ("musicSource", Music), ("sfxSource", Effects), ("rainSource", Rain));
        var timeManager = Add<TimeManager>(Make("TimeManager"));
        Add<Inventory>(Make("Inventory"));

        // Starts hidden. DialogueManager gets it as its dialogue canvas.
        var canvas = Make("DialogueCanvas", active: false);
        NodeText = Add<TextMeshProUGUI>(Make("Text", canvas));
        for (int i = 0; i < 4; i++)
        {
            var button = Make("Choice" + i, canvas);
            ChoiceButtons.Add(Add<Button>(button));
            // Each button gets a Label child, because DialogueUI.ShowChoice and Report both find
            // the text with GetComponentInChildren.
            Add<TextMeshProUGUI>(Make("Label", button));
        }

        Add<DialogueUI>(canvas, ("nodeText", NodeText), ("choiceButtons", ChoiceButtons));
        Add<DialogueManager>(Make("DialogueManager"), ("dialogueCanvas", canvas));

        // Room is the door's target room. Report prints it as shown or hidden from
        // Room.activeSelf.
        Room = Make("Room");
        var roomFloor = Make("RoomFloor", Room, new Vector3(8f, -0.5f, 0f));
        // Only this floor is on the ground layer. The player's Floor stays on the default layer.
        roomFloor.layer = GroundLayer;
        Box(roomFloor, new Vector3(8f, 1f, 8f));
        Add<RoomManager>(Make("RoomManager"), ("allRooms", new List<GameObject> { Room }));

        // The letter is set to appear on day 2 and the boat to disappear on day 3.
        DayTwoObject = Make("Letter");
        DayThreeObject = Make("Boat");
        Sun = Add<Light>(Make("Sun"));
        Add<DayManager>(
            Make("DayManager"),
            ("dayObjects", new List<DayObject>
            {
                new() { name = "Letter", targetObject = DayTwoObject, targetDay = 2, action = DayObject.Mode.Appear },
                new() { name = "Boat", targetObject = DayThreeObject, targetDay = 3, action = DayObject.Mode.Disappear },
            }),
            ("dailyMusic", new List<DayMusic> { new() { day = 1, clip = Clip("music_day1") }, new() { day = 2, clip = Clip("music_day2") } }),
            ("dailySounds", new List<DayMusic> { new() { day = 2, clip = Clip("rooster") } }),
            ("dayLights", new List<DayLight>
            {
                new()
                {
                    // From day 2 the sun turns orange at 3000 K, which Report prints as the sun's
                    // colour and temperature.
                    name = "Sun", lightSource = Sun, targetDay = 2, lightColor = new Color(1f, 0.6f, 0.4f),
                    controlMode = DayLight.LightControlMode.FilterAndTemperature, temperature = 3000f,
                },
            }));

        MenuPanel = Make("Menu");
        foreach (var name in new[] { "music", "effects", "rain", "sensitivity" })
        {
            Sliders[name] = Add<Slider>(Make(name, MenuPanel));
        }

        // Sensitivity starts at 1 here. The three volume sliders take their values from
        // AudioManager in SettingsMenu.Start instead.
        Sliders["sensitivity"].value = 1f;

        Add<SettingsMenu>(
            Make("SettingsMenu"),
            ("menuPanel", MenuPanel),
            ("musicSlider", Sliders["music"]),
            ("sfxSlider", Sliders["effects"]),
            ("rainSlider", Sliders["rain"]),
            ("sensitivitySlider", Sliders["sensitivity"]));

        Dot = Add<Image>(Make("Dot"));
        Hint = Add<TextMeshProUGUI>(Make("Hint"));
        // Report prints this text when the hint shows instead of the dot.
        Hint.text = "[E]";
        Add<CrosshairManager>(Make("Crosshair"), ("dotImage", Dot), ("hintText", Hint));

        RescueText = Add<TextMeshProUGUI>(Make("RescueText"));
        // The countdown is given five days and writes into RescueText, which Report copies onto
        // its day line.
        Add<RescueCountdown>(Make("RescueCountdown"), ("totalRescueDays", 5), ("textDisplay", RescueText), ("timeManager", timeManager));

        var sleepScreen = Make("SleepScreen", active: false);
        Fade = Add<Image>(Make("Fade", sleepScreen));
        // The fade starts fully transparent, and its alpha is reported only while the sleep screen
        // is active.
        Fade.color = new Color(0f, 0f, 0f, 0f);
        Add<SleepScreen>(sleepScreen, ("_fadeImage", Fade));

        // IntroSlides.Start shows only the first slide. Each Space or left click moves one slide
        // on.
        Slides = new List<GameObject> { Make("Slide1"), Make("Slide2") };
        Add<IntroSlides>(Make("Intro"), ("slides", Slides));

        Player = Make("Player", position: new Vector3(0f, 1f, 0f));
        Add<CharacterController>(Player);
        Add<Move>(Player);
        var eyes = Make("Camera", Player, new Vector3(0f, 1.6f, 0f));
        Add<Camera>(eyes);
        Add<MouseLook>(eyes);
        // The mask ~0 covers every layer. The keeper stands 3.5 ahead of the player, so its box's
        // near face at z 3 lies inside the 4-unit reach.
        Add<PlayerInteraction>(eyes, ("interactionDistance", 4f), ("interactableLayer", (LayerMask)~0));
        Box(Make("Floor", position: new Vector3(0f, -0.5f, 0f)), new Vector3(12f, 1f, 12f));

        // The keeper carries a box collider, so the interaction raycast can hit it.
        Character = Make("Keeper", position: new Vector3(0f, 1f, 3.5f));
        Box(Character, new Vector3(1f, 2f, 1f));
        Add<LockInteraction>(Character);
        var trigger = Add<DialogueTrigger>(Character);
        // The returned effect is the one the key choice runs, and it is handed to the door's
        // registrator below.
        var openDoorEffect = BuildDialogues(trigger);

        Door = Make("Door", position: new Vector3(3f, 1f, 0f));
        // A 90 degree turn about Y points the door along the X axis, toward the player who stands
        // at the origin.
        Door.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
        DoorLeaf = Make("DoorLeaf", Door, Door.transform.position).transform;
        // The collider and OpenDoor start disabled, which Report calls locked. Report calls the
        // door unlocked once OpenDoor is enabled.
        Box(Door, new Vector3(0.2f, 2f, 1.2f)).enabled = false;
        Add<OpenDoor>(Door, ("visualChild", DoorLeaf), ("targetRoom", Room), ("groundLayer", (LayerMask)(1 << GroundLayer)))
            .enabled = false;
        // The lock stands 0.3 in front of the door, on the player's side. Report calls it cleared
        // once its collider is disabled.
        Lock = Make("Lock", position: new Vector3(2.7f, 1f, 0f));
        Box(Lock, new Vector3(0.2f, 2f, 1.2f));
        Add<DialogueObjectCleaner>(Lock);
        var registrator = Add<DoorRegistrator>(Door);
        // These are set directly after the component is added, not through SetField.
        registrator.effectAsset = openDoorEffect;
        registrator.lockerObject = Lock;

        Lightning = Add<Light>(Make("Lightning"));
        // BlinkingLight is given a 4-second interval. Report prints the light's intensity while it
        // is enabled and "dark" otherwise.
        Add<BlinkingLight>(Lightning.gameObject, ("interval", 4f));
    }

    /// <summary>
    /// The keeper gives a key, opens the door for it, lets the player sleep or says goodbye; from
    /// day 2 on he greets otherwise.
    /// </summary>
    private static OpenLockDoorEffect BuildDialogues(DialogueTrigger trigger)
    {
        var bye = Node("Пока.");
        // bye uses endDialogue while sleep uses fullEndDialogue, and sleep also starts the sleep
        // effect when it is entered.
        bye.endDialogue = true;
        var sleep = Node("Спокойной ночи.");
        sleep.fullEndDialogue = true;
        sleep.onEnterEffects.Add(ScriptableObject.CreateInstance<StartSleepEffect>());
        var opened = Node("Дверь открыта. Снимешь замок сам.", new DialogueChoice { text = "Пока", nextNode = bye });
        opened.voiceLine = Clip("voice_door");

        var start = Node("Привет. Чем помочь?");
        // The give-key choice leads back to start. After it, the player holds the key, so
        // NotItemCondition hides this choice and the item choice below shows in its place.
        var takeKey = new DialogueChoice { text = "Дай ключ", nextNode = start };
        takeKey.conditions.Add(Asset<NotItemCondition>(("itemId", KeyItem)));
        takeKey.effects.Add(Asset<AddItemEffect>(("itemId", KeyItem)));
        takeKey.effects.Add(Asset<SetFlagEffect>(("flag", "got_key")));
        start.choices.Add(takeKey);
        start.choices.Add(new DialogueChoice { text = "Спать", nextNode = sleep });
        start.choices.Add(new DialogueChoice { text = "Пока", nextNode = bye });
        var openDoorEffect = ScriptableObject.CreateInstance<OpenLockDoorEffect>();
        // DialogueUI shows an item choice only while the inventory holds its item. This one opens
        // the door and then takes the key away.
        var openWithKey = new ItemDialogueChoice { text = "Открой дверь ключом", itemId = KeyItem, nextNode = opened };
        openWithKey.effects.Add(openDoorEffect);
        openWithKey.effects.Add(Asset<RemoveItemEffect>(("itemId", KeyItem)));
        start.itemChoices.Add(openWithKey);

        var dayTwo = Node("Новый день. Спасатели всё ближе.");
        // The day-two greeting offers start's choices and item choices under a different line.
        dayTwo.choices = start.choices;
        dayTwo.itemChoices = start.itemChoices;
        trigger.defaultDialogue = Asset<Dialogue>(("startNode", start));
        // Once DayPassed with day 2 is met, this entry supplies the day-two dialogue.
        trigger.conditionalDialogues = new List<ConditionalDialogue>
        {
            new() { conditions = new List<Condition> { Asset<DayPassed>(("day", 2)) }, dialogue = Asset<Dialogue>(("startNode", dayTwo)) },
        };
        return openDoorEffect;
    }

    /// <summary>
    /// Plays one command and returns the report, or one line that says what was wrong.
    /// </summary>
    public string Run(string line)
    {
        var words = line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
        var culture = CultureInfo.InvariantCulture;
        // The numbers line up with the words after the command: "hold w 0.5" gives [NaN, 0.5], so
        // numbers[1] is the duration, and any word that does not parse becomes NaN.
        float[] numbers = words.Skip(1).Select(w => float.TryParse(w, culture, out float n) ? n : float.NaN).ToArray();
        // The switch matches on the command and the word count. A known command whose guard fails,
        // or whose count is wrong, falls to the "bad value" case.
        switch (words.FirstOrDefault(), words.Length)
        {
            // The key is pressed before one frame and released after it. The Input stub marks it
            // pressed for the next frame, so scripts see wasPressedThisFrame exactly once.
            case ("press", 2) when KeyOf(words[1]) is { } key:
                Hold(key, 1);
                break;
            case ("hold", 3) when KeyOf(words[1]) is { } key && numbers[1] >= 0f:
                // The duration in seconds becomes a whole number of frames. "hold e 0" runs no
                // frame, so no script sees the press.
                Hold(key, (int)System.MathF.Round(numbers[1] / SceneManager.FrameTime));
                break;
            case ("look", 3) when !numbers.Any(float.IsNaN):
                Mouse.current.delta.Set(new Vector2(numbers[0], numbers[1]));
                SceneManager.RunFrame();
                break;
            case ("click", 3) when !numbers.Any(float.IsNaN):
                Mouse.current.position.Set(new Vector2(numbers[0], numbers[1]));
                // Clicking also passes an intro slide, because IntroSlides accepts a left click as
                // well as Space.
                Hold(Mouse.current.leftButton, 1);
                break;
            // Choices count from 1. "choose 0", or a number past the shown buttons, gives null and
            // is reported as a bad value. A number like 2.7 truncates to 2.
            case ("choose", 2) when ShownChoices().ElementAtOrDefault((int)numbers[0] - 1) is { } button:
                button.onClick.Invoke();
                SceneManager.RunFrame();
                break;
            // The sliders sit under MenuPanel, so they accept a value only while the pause menu
            // shows it.
            case ("slider", 3) when Sliders.TryGetValue(words[1], out var slider) && slider.gameObject.activeInHierarchy
                && !float.IsNaN(numbers[1]):
                slider.value = numbers[1];
                SceneManager.RunFrame();
                break;
            // Waiting is given in seconds, and a negative time is refused.
            case ("wait", 2) when numbers[0] >= 0f:
                SceneManager.RunSeconds(numbers[0]);
                break;
            case ("press" or "hold" or "look" or "click" or "choose" or "slider" or "wait", _):
                return "bad value, or not shown now: " + line;
            default:
                return "unknown command: " + line;
        }

        return Report();
    }

    /// <summary>
    /// Keeps button order, so the numbering matches DialogueUI's layout: plain choices first, then
    /// item choices.
    /// </summary>
    public List<Button> ShownChoices() => ChoiceButtons.Where(b => b.gameObject.activeInHierarchy).ToList();

    /// <summary>
    /// What the screen and speakers show now, a few short lines.
    /// </summary>
    public string Report()
    {
        var culture = CultureInfo.InvariantCulture;
        // This is -1 when no slide is active. It is printed only while the intro plays.
        int slide = Slides.FindIndex(s => s.activeSelf);
        string intro = IntroSlides.IsIntroPlaying ? $"slide {slide + 1} of {Slides.Count}" : "over";
        // The dot wins over the hint, and "hidden" means neither is active.
        string crosshair = Dot.gameObject.activeSelf ? "dot" : Hint.gameObject.activeSelf ? "hint " + Hint.text : "hidden";
        string dialogue = DialogueManager.Instance.IsDialogueActive
            ? $"\"{NodeText.text}\" " + string.Join(" ", ShownChoices().Select((b, i) => $"{i + 1}) {b.GetComponentInChildren<TextMeshProUGUI>().text}"))
            : "none";
        var eyes = Player.GetComponentInChildren<Camera>().transform.forward;
        var forward = Player.transform.forward;
        // Each sound shows the clip name or "-", whether it plays, the volume to two places and,
        // if any, the last one-shot with its volume.
        string Sound(AudioSource s) => (s.clip == null ? "-" : s.clip.name) + (s.isPlaying ? " playing" : "") + string.Create(culture, $" {s.volume:0.00}")
            + (s.LastOneShot == null ? "" : string.Create(culture, $", one-shot {s.LastOneShot.name} at {s.LastOneShotVolume:0.00}"));
        return string.Join(
            "\n",
            $"intro: {intro} | crosshair: {crosshair} | menu: {(SettingsMenu.Instance.IsPaused ? "paused" : "closed")}",
            $"dialogue: {dialogue}",
            $"day {TimeManager.Instance.currentDay} | {RescueText.text} | fade: " + (Fade.gameObject.activeInHierarchy ? string.Create(culture, $"{Fade.color.a:0.00}") : "none"),
            string.Create(culture, $"player: {Player.transform.position} facing {Degrees(System.MathF.Atan2(forward.x, forward.z))} pitch {Degrees(-System.MathF.Asin(System.Math.Clamp(eyes.y, -1f, 1f)))}"),
            $"room: {(Room.activeSelf ? "shown" : "hidden")} | door: {(Door.GetComponent<OpenDoor>().enabled ? "unlocked" : "locked")}, "
                + $"{(DoorLeaf.localPosition.magnitude > 0.01f ? "open" : "shut")} | lock: {(Lock.GetComponent<Collider>().enabled ? "on" : "cleared")}",
            $"music: {Sound(Music)} | effects: {Sound(Effects)} | rain: {Sound(Rain)}",
            string.Create(culture, $"lightning: {(Lightning.enabled ? $"flash {Lightning.intensity:0.00}" : "dark")} | sun: {Sun.color} {Sun.colorTemperature:0}K"));
    }

    /// <summary>
    /// Adding 0f turns a rounded -0 into +0, so a value such as -0.3 degrees prints as "0", not
    /// "-0".
    /// </summary>
    private static float Degrees(float radians) => System.MathF.Round(radians * 180f / System.MathF.PI) + 0f;

    /// <summary>
    /// Any other name gives null, which fails the command's guard and is reported as a bad value.
    /// </summary>
    private static KeyControl KeyOf(string name) => name switch
    {
        "e" => Keyboard.current.eKey,
        "escape" => Keyboard.current.escapeKey,
        "space" => Keyboard.current.spaceKey,
        "w" => Keyboard.current.wKey,
        "a" => Keyboard.current.aKey,
        "s" => Keyboard.current.sKey,
        "d" => Keyboard.current.dKey,
        _ => null,
    };

    /// <summary>
    /// The press is set before the frames run and released after the last one, so a script sees the
    /// button down throughout.
    /// </summary>
    private static void Hold(ButtonControl button, int frames)
    {
        button.Press();
        for (int i = 0; i < frames; i++)
        {
            SceneManager.RunFrame();
        }

        button.Release();
    }

    /// <summary>
    /// The parent is set before the position, and the object is activated or deactivated last.
    /// </summary>
    private static GameObject Make(string name, GameObject parent = null, Vector3 position = default, bool active = true)
    {
        var go = new GameObject(name);
        go.transform.parent = parent?.transform;
        go.transform.position = position;
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Each field is set by name after the component is added. This is how private serialized
    /// fields such as _fadeImage get their values.
    /// </summary>
    private static T Add<T>(GameObject go, params (string Field, object Value)[] fields) where T : Component, new()
    {
        var component = go.AddComponent<T>();
        foreach (var (field, value) in fields)
        {
            SceneManager.SetField(component, field, value);
        }

        return component;
    }

    /// <summary>
    /// The collider is returned so callers can resize it or disable it, as the Door does.
    /// </summary>
    private static BoxCollider Box(GameObject go, Vector3 size)
    {
        var box = go.AddComponent<BoxCollider>();
        box.size = size;
        return box;
    }

    /// <summary>
    /// Works like Add, but for ScriptableObject assets such as conditions, effects and dialogues.
    /// </summary>
    private static T Asset<T>(params (string Field, object Value)[] fields) where T : ScriptableObject, new()
    {
        var asset = ScriptableObject.CreateInstance<T>();
        foreach (var (field, value) in fields)
        {
            SceneManager.SetField(asset, field, value);
        }

        return asset;
    }

    private static DialogueNode Node(string text, params DialogueChoice[] choices)
    {
        var node = ScriptableObject.CreateInstance<DialogueNode>();
        node.text = text;
        node.choices.AddRange(choices);
        return node;
    }

    /// <summary>
    /// The clip is one sample long on one channel at 44100 Hz. Report prints only its name.
    /// </summary>
    private static AudioClip Clip(string name) => AudioClip.Create(name, 1, 1, 44100, false);
}
