/*
 * Builds the game's two scenes in code and registers them under the scene names that MainSettings
 * holds, so that loading either name runs its builder. The builders create objects with the
 * helpers Make, Add, Model and Event. They fill each component's serialized fields by name through
 * chained Set calls, so the names given must match those fields. The main menu gets its menus,
 * settings bars and the colour and hat shops. The play scene gets the player, the task system and
 * tasks, the task list, impostor spawning, the end, pause and hiding setups, the minimap and the
 * HUD.
 */
using BehaviorDesigner.Runtime;
using DaBois.Settings;
using Opsive.UltimateCharacterController.Camera;
using Opsive.UltimateCharacterController.Character;
using Opsive.UltimateCharacterController.Character.Abilities;
using Opsive.UltimateCharacterController.Input;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The game's two scenes, built in code with the game's classes and the fields that the scenes
/// set, and registered under the scene names of MainSettings.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The task camera shows every layer but this one when the task hides the player.
    /// </summary>
    const int PlayerLayer = 8;

    /// <summary>
    /// Program calls this before its first LoadScene, so both scene names are registered by the
    /// time the main menu is loaded.
    /// </summary>
    public static void Register()
    {
        Host.AddScene(EasySettingsProvider<MainSettings>.Instance.MainMenuScene, BuildMainMenu);
        Host.AddScene(EasySettingsProvider<MainSettings>.Instance.PlayScene, BuildPlay);
    }

    /// <summary>
    /// SetParent with false keeps the new object's local transform as made instead of adjusting it
    /// to hold a world pose; a null parent leaves it at the root.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, bool active = true)
    {
        GameObject gameObject = new GameObject(name);
        gameObject.transform.SetParent(parent, false);
        gameObject.SetActive(active);
        return gameObject;
    }

    /// <summary>
    /// Wraps Make for the common case of one object holding one component.
    /// </summary>
    static T Add<T>(string name, Transform parent = null) where T : Component
    {
        return Make(name, parent).AddComponent<T>();
    }

    /// <summary>
    /// Each part gets its own new material named after the object, so parts never share one
    /// material instance.
    /// </summary>
    static Renderer Model(string name, Transform parent, bool active = true)
    {
        Renderer renderer = Make(name, parent, active).AddComponent<Renderer>();
        renderer.sharedMaterial = new Material { name = name };
        return renderer;
    }

    /// <summary>
    /// Turns a single call into a UnityEvent for fields that take an event rather than a delegate.
    /// </summary>
    static UnityEvent Event(UnityAction call)
    {
        UnityEvent unityEvent = new UnityEvent();
        unityEvent.AddListener(call);
        return unityEvent;
    }

    static void BuildMainMenu()
    {
        Add<AnalyticsReporter>("AnalyticsReporter");
        MusicManager music = Add<MusicManager>("MusicManager");
        // The music and SFX sources are children of the manager; only the music source gets a
        // clip.
        music.Set("_music", Add<AudioSource>("Music", music.transform).Set("clip", new AudioClip { name = "MenuMusic" }))
            .Set("_sfx", Add<AudioSource>("SFX", music.transform));

        Transform canvas = Make("Canvas").transform;
        // Only the title menu starts active; the levelup, store and pause menus start hidden.
        GameObject title = Make("TitleMenu", canvas);
        GameObject store = Make("StoreMenu", canvas, false);
        // Program reads SelectedLevelText and LevelPowerText back with GameObject.Find, so these
        // object names must stay as they are.
        Add<MainMenu>("MainMenu")
            .Set("_titleMenu", title)
            .Set("_levelupMenu", Make("LevelupMenu", canvas, false))
            .Set("_storeMenu", store)
            .Set("_pauseMenu", Make("PauseMenu", canvas, false))
            .Set("_selectedLevelText", Add<TextMeshProUGUI>("SelectedLevelText", title.transform))
            .Set("_levelPowerText", Add<TextMeshProUGUI>("LevelPowerText", title.transform));

        SettingsMenu settings = Add<SettingsMenu>("SettingsMenu", canvas);
        // Each bar's value event calls the matching toggle on the settings menu, so SetValue on a
        // bar reaches that setting.
        settings.Set("SFXVolume", Bar("SFXVolume", settings.transform, settings.ToggleSFX))
            .Set("MusicVolume", Bar("MusicVolume", settings.transform, settings.ToggleMusic))
            .Set("LookSensitivity", Bar("LookSensitivity", settings.transform, settings.ToggleSensitivity));

        // One preview skinner is shared by both shops; false turns off first-person hats for it.
        PlayerSkinner preview = Skinner(Make("Preview", store.transform), false);
        ColorShopItem colorItem = ShopItem<ColorShopItem>("ColorItem", Make("Colors", store.transform).transform);
        // The colour shop gets the template item built under Colors, plus the shared preview.
        Add<ColorsShop>("ColorsShop", store.transform).Set("_itemTemplate", colorItem).Set("_preview", preview);

        HatShopItem hatItem = ShopItem<HatShopItem>("HatItem", Make("Hats", store.transform).transform);
        GameObject hatLock = Make("Lock", hatItem.transform);
        // The price text sits under the lock object, so hiding the lock also hides the price.
        hatItem.Set("_lockedIndicator", hatLock).Set("_priceText", Add<TextMeshProUGUI>("Price", hatLock.transform));
        GameObject notEnoughMoney = Make("NotEnoughMoney", store.transform, false);
        // NotEnoughMoney starts hidden, and a failed purchase shows it through this event.
        Add<HatsShop>("HatsShop", store.transform)
            .Set("_itemTemplate", hatItem)
            .Set("_preview", preview)
            .Set("_purchaseButton", Make("PurchaseButton", store.transform))
            .Set("_onPurchaseFailed", Event(() => notEnoughMoney.SetActive(true)));

        // The exit window's container is a separate canvas child and starts active.
        Add<ExitConfirmationWindow>("ExitConfirmationWindow", canvas).Set("_container", Make("ExitConfirmation", canvas));
        Add<ExitButton>("ExitButton", title.transform);
        Add<ChangeScene>("ChangeScene");
    }

    static VolumeBarControl Bar(string name, Transform parent, UnityAction<float> onValueChanged)
    {
        // The event is made first and wired to the callback, then stored on the bar. For example,
        // SetValue(0.5f) on the SFX bar fills it halfway and calls ToggleSFX(0.5f).
        CustomUnityEvents.floatEvent valueChanged = new CustomUnityEvents.floatEvent();
        valueChanged.AddListener(onValueChanged);
        VolumeBarControl bar = Add<VolumeBarControl>(name, parent);
        // The fill Image lives on the bar's own object.
        return bar.Set("_bar", bar.gameObject.AddComponent<Image>()).Set("_onValueChanged", valueChanged);
    }

    /// <summary>
    /// A shop item template: its toggle joins the items' toggle group, and its change calls the
    /// item's Select.
    /// </summary>
    static T ShopItem<T>(string name, Transform root) where T : ShopItem
    {
        GameObject template = Make(name, root);
        T item = template.AddComponent<T>().Set("_icon", Add<Image>("Icon", template.transform));
        Toggle toggle = template.AddComponent<Toggle>();
        // A new ToggleGroup is added to the root on every call. Each call here passes a fresh
        // root, Colors or Hats, so each root holds one group.
        toggle.group = root.gameObject.AddComponent<ToggleGroup>();
        // Select receives the toggle's new on/off state.
        toggle.onValueChanged.AddListener(item.Select);
        return item;
    }

    /// <summary>
    /// A character body's renderer and its three hats, hidden.
    /// </summary>
    static Renderer[] Body(GameObject body)
    {
        body.AddComponent<Renderer>().sharedMaterial = new Material { name = "Body" };
        // There is one hat renderer per hat in ShopSettings, named from 1 up to match hat numbers,
        // where 0 means no hat. With three hats, hats[0] is "Hat 1" and shows hat number 1.
        Renderer[] hats = new Renderer[EasySettingsProvider<ShopSettings>.Instance.Hats.Length];
        for (int i = 0; i < hats.Length; i++)
        {
            // Hats start hidden; the skinner decides which one to show.
            hats[i] = Model("Hat " + (i + 1), body.transform, false);
        }
        return hats;
    }

    /// <summary>
    /// A character body with a visor that takes its colour, a backpack seen in third person only,
    /// and three hats.
    /// </summary>
    static PlayerSkinner Skinner(GameObject body, bool firstPersonHats)
    {
        // The visor goes in the extra renderers and the backpack in the third-person-only list;
        // the hats come from Body.
        return body.AddComponent<PlayerSkinner>()
            .Set("_hats", Body(body))
            .Set("_extraRenderers", new[] { Model("Visor", body.transform) })
            .Set("_thirdPersonOnly", new[] { Model("Backpack", body.transform) })
            .Set("_firstPersonHats", firstPersonHats);
    }

    static void BuildPlay()
    {
        GameObject player = Make("Player");
        // The tag and layer mark the player. The layer is the one the task camera leaves out when
        // a task hides the player.
        player.tag = "Player";
        player.layer = PlayerLayer;
        player.AddComponent<Collider>().size = new Vector3(1, 2, 1);
        // The locomotion's abilities are Teleport and Interact, in that order.
        player.AddComponent<UltimateCharacterLocomotion>().Set("m_Abilities", new Ability[] { new Teleport(), new Interact() });
        player.AddComponent<UltimateCharacterLocomotionHandler>();
        player.AddComponent<UnityInput>();
        Skinner(player, true);
        // The trigger child carries its own tag, separate from the player's solid collider.
        GameObject playerTrigger = Make("PlayerTrigger", player.transform);
        playerTrigger.tag = "PlayerTrigger";
        playerTrigger.AddComponent<Collider>().isTrigger = true;
        // The head sits 1.6 units up and anchors the camera controller.
        Transform head = Make("Head", player.transform).transform;
        head.localPosition = new Vector3(0, 1.6f, 0);
        Add<CameraController>("CameraController").Set("m_Anchor", head);

        Camera taskCamera = Add<Camera>("TaskCamera");
        // The task camera starts inactive.
        taskCamera.gameObject.SetActive(false);
        TasksManager tasksManager = Add<TasksManager>("TasksManager")
            .Set("_titleText", Add<Text>("TaskTitle"))
            .Set("_taskCamera", taskCamera);
        // The tasks audio source shares the manager's object.
        tasksManager.Set("_tasksAudio", tasksManager.gameObject.AddComponent<AudioSource>());
        InteractMessageUI message = Add<InteractMessageUI>("InteractMessage");
        GameObject prompt = Make("Prompt", message.transform);
        // The message text sits on the prompt object, so hiding the container hides the text with
        // it.
        message.Set("_container", prompt).Set("_messageText", prompt.AddComponent<TextMeshProUGUI>());
        // InputManager shows or hides this object through EnableInput.
        Add<InputManager>("InputManager").Set("_controls", Make("TouchControls"));

        Task<BaseTask>("WiringTask", "Fix wiring", new Vector3(-10, 0, 0));
        BaseTask upload = Task<BaseTask>("UploadTask", "Upload data", new Vector3(0, 0, -10));
        // Upload starts disabled and is reached as Download's sub-task.
        upload.enabled = false;
        Task<BaseTask>("DownloadTask", "Download data", new Vector3(0, 0, 10)).Set("_subTask", upload);
        // Garbage keeps the player visible in the task camera.
        Task<BaseTask>("GarbageTask", "Empty garbage", new Vector3(-10, 0, 10)).Set("_playerVisible", true);
        SimonSays();
        // The reactor task cannot be locked itself, and completing it calls LockTasks(false). It
        // starts disabled and is listed only as a challenge task.
        BaseTask challenge = Task<BaseTask>("ReactorTask", "Reactor meltdown", new Vector3(10, 0, 10))
            .Set("_canBeLocked", false)
            .Set("_onComplete", Event(() => tasksManager.LockTasks(false)));
        challenge.enabled = false;

        GameObject taskText = Host.Prefab(new GameObject("TaskText"));
        // Program prints each line under Container through its TMP_Text, so the line prefab needs
        // this text component.
        taskText.AddComponent<TextMeshProUGUI>();
        GameObject taskIcon = Host.Prefab(new GameObject("TaskIcon"));
        TaskList taskList = Add<TaskList>("TaskList");
        // The list is set to show four tasks.
        taskList.TaskCount = 4;
        taskList.TaskTextPrefab = taskText;
        taskList.MiniMapIconPrefab = taskIcon.AddComponent<bl_MiniMapItem>();
        taskList.Container = Make("TaskLines", taskList.transform).transform;
        taskList.Set("_challengeTasks", new[] { challenge });

        AISpawner spawner = Add<AISpawner>("AISpawner");
        Transform[] spawnPoints = new Transform[3];
        for (int i = 0; i < spawnPoints.Length; i++)
        {
            spawnPoints[i] = Make("SpawnPoint " + i, spawner.transform).transform;
            // Three spawn points stand at x 20, with z at 0, 5 and 10. AISpawner takes point i
            // modulo 3, so a fourth impostor reuses point 0.
            spawnPoints[i].position = new Vector3(20, 0, i * 5);
        }
        Transform patrolPoints = Make("PatrolPoints", spawner.transform).transform;
        for (int i = 0; i < 4; i++)
        {
            // Four patrol points lie along z 15, at x 0, 5, 10 and 15.
            Make("PatrolPoint " + i, patrolPoints).transform.position = new Vector3(i * 5, 0, 15);
        }
        spawner.Set("_spawnPoints", spawnPoints).Set("_patrolPointsContainer", patrolPoints);
        LevelManager levelManager = Add<LevelManager>("LevelManager").Set("_impostorPrefab", Impostor());

        Transform endScreen = Make("EndScreen").transform;
        // Both result panels start hidden, and the end events show one of them.
        GameObject win = Make("WinPanel", endScreen, false);
        GameObject lose = Make("LosePanel", endScreen, false);
        EndGame endGame = Add<EndGame>("EndGame")
            .Set("_rewardText", Add<TextMeshProUGUI>("RewardText", endScreen))
            .Set("_nextLevelText", Add<TextMeshProUGUI>("NextLevelText", endScreen))
            .Set("_onDoubleReward", Event(levelManager.DoubleReward));
        endGame.OnWinEvent.AddListener(() => win.SetActive(true));
        endGame.OnLoseEvent.AddListener(() => lose.SetActive(true));

        GameObject pausePanel = Make("PausePanel", null, false);
        PauseMenu.boolEvent onPause = new PauseMenu.boolEvent();
        // The pause flag goes straight to SetActive, so true shows the panel and false hides it.
        onPause.AddListener(pausePanel.SetActive);
        Add<PauseMenu>("PauseMenu").Set("_onPause", onPause);

        GameObject locker = Make("Locker");
        locker.transform.position = new Vector3(0, 0, 30);
        Collider lockerTrigger = locker.AddComponent<Collider>();
        // The locker's trigger volume is 2 by 3 by 2. The hiding place gets a hidden occluder and
        // a teleport point, both children of the locker.
        lockerTrigger.size = new Vector3(2, 3, 2);
        lockerTrigger.isTrigger = true;
        locker.AddComponent<HidingPlace>().Set("Occluder", Make("Occluder", locker.transform, false)).Set("TeleportPoint", Make("TeleportPoint", locker.transform).transform);
        Add<DetectHidingSpotEvents>("HidingSpotEvents");

        MiniMapManager miniMap = Add<MiniMapManager>("MiniMap");
        Add<bl_MiniMap>("MiniMapView", miniMap.transform);
        Add<Canvas>("MiniMapCanvas", miniMap.transform);
        // Program reads LevelText back by name.
        Add<ShowPlayerLevel>("HUD").Set("LevelText", Add<TextMeshProUGUI>("LevelText"));
    }

    /// <summary>
    /// A task with its trigger, its outlined model and the point its camera looks from.
    /// </summary>
    static T Task<T>(string name, string title, Vector3 position) where T : BaseTask
    {
        GameObject task = Make(name);
        task.transform.position = position;
        // The trigger collider marks the task's area.
        task.AddComponent<Collider>().isTrigger = true;
        Transform cameraPoint = Make("CameraPoint", task.transform).transform;
        // The camera point sits one unit up and one unit behind the task.
        cameraPoint.localPosition = new Vector3(0, 1, -1);
        // The task's model is its only outlinable object.
        return task.AddComponent<T>().Set("_name", title).Set("_cameraPoint", cameraPoint).Set("_outlinableObjects", new[] { Model("Model", task.transform) });
    }

    /// <summary>
    /// Simon says with four buttons in a row one unit in front of its camera point, four steps
    /// that light up, and a sequence of three.
    /// </summary>
    static void SimonSays()
    {
        SimonSaysTask simon = Task<SimonSaysTask>("SimonTask", "Simon says", new Vector3(10, 0, 0));
        GameObject[] steps = new GameObject[4];
        GameObject[] buttons = new GameObject[4];
        for (int i = 0; i < buttons.Length; i++)
        {
            // The copy gives each lambda its own index. The loop variable itself is one shared
            // variable, so capturing i would make every button send 4.
            int id = i;
            steps[i] = Make("Step " + i, simon.transform, false);
            buttons[i] = Make("Button " + i, simon.transform);
            // The x offsets -0.45 + 0.3i give -0.45, -0.15, 0.15 and 0.45, centred on the task at
            // height 1. That puts the buttons one unit in front of the camera point at z -1.
            buttons[i].transform.localPosition = new Vector3(-0.45f + 0.3f * i, 1, 0);
            // Each button gets a 0.2 cube collider to be clicked.
            buttons[i].AddComponent<Collider>().size = Vector3.one * 0.2f;
            buttons[i].AddComponent<TaskClickable>().Set("_onClickDown", Event(() => simon.SendInput(id)));
        }
        // There are three indicator groups, one per step of the sequence, each with a Simon and a
        // player indicator that start hidden.
        SimonSaysTask.IndicatorGroup[] indicators = new SimonSaysTask.IndicatorGroup[3];
        for (int i = 0; i < indicators.Length; i++)
        {
            indicators[i] = new SimonSaysTask.IndicatorGroup()
                .Set("_simonIndicator", Make("SimonIndicator " + i, simon.transform, false))
                .Set("_playerIndicator", Make("PlayerIndicator " + i, simon.transform, false));
        }
        simon.Set("_progressIndicators", indicators).Set("_steps", steps).Set("_playerButtons", buttons)
            .Set("_pressFeedback", Make("PressFeedback", simon.transform, false))
            .Set("_correctAudio", Add<AudioSource>("CorrectAudio", simon.transform))
            .Set("_wrongAudio", Add<AudioSource>("WrongAudio", simon.transform));
    }

    static ImpostorAI Impostor()
    {
        // Built as a prefab for LevelManager to spawn from.
        GameObject impostor = Host.Prefab(new GameObject("Impostor"));
        impostor.AddComponent<UltimateCharacterLocomotion>();
        impostor.AddComponent<NavMeshAgent>();
        impostor.AddComponent<BehaviorTree>();
        impostor.AddComponent<AudioSource>();
        // The skinner is set not to repeat, and its hats come from Body like the player's.
        impostor.AddComponent<CharacterSkinner>().Set("_notRepeated", true).Set("_hats", Body(impostor));
        Transform victimPivot = Make("VictimPivot", impostor.transform).transform;
        // The victim pivot is one unit in front of the impostor.
        victimPivot.localPosition = new Vector3(0, 0, 1);
        // Pursuit speed is twice the patrol speed, 4 against 2.
        return impostor.AddComponent<ImpostorAI>()
            .Set("_patrolSpeed", 2f)
            .Set("_pursueSpeed", 4f)
            .Set("_victimPivot", victimPivot)
            .Set("_idleNoises", new[] { new AudioClip { name = "Idle" } })
            .Set("_chaseNoises", new[] { new AudioClip { name = "Chase" } })
            .Set("_killNoise", new AudioClip { name = "Kill" })
            .Set("_spottingNoise", new AudioClip { name = "Spotted" });
    }
}
