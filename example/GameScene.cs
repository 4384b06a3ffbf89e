using System.Collections.Generic;
using System.Reflection;
using Cinemachine;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// What a host presses or watches in the built scene; the rest is reached through the scripts'
/// own instances.
/// </summary>
public class Scene
{
    public Button startButton, shopOpenButton, shopCloseButton, trippleHpButton, trippleGoldButton, goldButton;
    public Text goldText;
    public BuildingScript building, bigBuilding;
    public TreeScript tree;
    public VehicleScript vehicle;
    public DiamondSpawner spawner;
    public Cinemachine3rdPersonFollow follow;
    public CinemachineVirtualCamera nearCamera;
}

/// <summary>
/// Builds the scene as Unity would load it, from the scripts' own classes; prefabs are stand-in
/// assets. The player starts at the origin, a spawner, a tree and a building lie along +x.
/// </summary>
public static class GameScene
{
    public const int AiCount = 3;

    public static Scene Build()
    {
        Scene scene = new Scene();
        Engine.LoadScene(() => Fill(scene));
        return scene;
    }

    static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
    {
        GameObject g = new GameObject(name);
        g.transform.SetParent(parent);
        g.transform.localPosition = new Vector3(x, y, z);
        return g;
    }

    static T Make<T>(string name, Transform parent) where T : Component => Make(name, parent).AddComponent<T>();

    static Button MakeButton(string name, Transform parent, UnityAction onClick)
    {
        Button button = Make<Button>(name, parent);
        button.onClick.AddListener(onClick);
        return button;
    }

    static TuoluoScript Top(string name, Transform parent)
    {
        TuoluoScript top = Make<TuoluoScript>(name, parent);
        top.animator = top.gameObject.AddComponent<Animator>();
        return top;
    }

    static BuildingScript Building(string name, int hp, float x, float z, float size, Transform canvas)
    {
        GameObject g = Make(name, null, x, size / 2, z);
        g.layer = 7;
        BoxCollider box = g.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = Vector3.one * size;
        BuildingScript building = g.AddComponent<BuildingScript>();
        building.Hp = hp;
        building.text = Make<Text>(name + "Hp", canvas);
        building.fragments = Make(name + "Fragments", null, x, 1, z);
        for (int i = 0; i < 4; i++)
        {
            GameObject fragment = Make("Fragment", building.fragments.transform, i - 1.5f, 0, 0);
            fragment.AddComponent<FragmentScript>();
            fragment.AddComponent<BoxCollider>().size = Vector3.one * 0.5f;
        }
        building.fragments.SetActive(false);
        return building;
    }

    static void Fill(Scene scene)
    {
        int ground = LayerMask.NameToLayer("Ground"), tree = LayerMask.NameToLayer("Tree"), gem = LayerMask.NameToLayer("Diamond");
        GameObject canvas = new GameObject("Canvas", typeof(RectTransform));
        canvas.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height);

        // GameStatus with its audio, settings, shop and tops.
        GameStatus status = Make<GameStatus>("GameStatus", null);
        AudioManager audio = Make<AudioManager>("AudioManager", null);
        audio.listener = audio.gameObject.AddComponent<AudioListener>();
        foreach (FieldInfo f in typeof(AudioManager).GetFields())
        {
            if (f.FieldType == typeof(AudioSource)) f.SetValue(audio, audio.gameObject.AddComponent<AudioSource>());
            if (f.FieldType == typeof(AudioClip)) f.SetValue(audio, new AudioClip { name = f.Name });
        }
        status.audioManager = audio;

        ConfigPannel config = Make<ConfigPannel>("ConfigPannel", canvas.transform);
        config.muteToggle = Make<Toggle>("MuteToggle", config.transform);
        config.muteToggle.onValueChanged.AddListener(config.OnMuteCheckChanged);
        config.ShakeToggle = Make<Toggle>("ShakeToggle", config.transform);
        config.ShakeToggle.onValueChanged.AddListener(config.OnSHakedCheckChanged);
        status.configPannel = config.gameObject;

        SelectTuoluoPanel panel = Make<SelectTuoluoPanel>("SelectTuoluoPanel", canvas.transform);
        panel.animator = panel.gameObject.AddComponent<Animator>();
        panel.selectedSkin = Make<Image>("SelectedSkin", panel.transform);
        panel.selectedTuoluoItemContainer = Make<ToggleGroup>("Items", panel.transform).transform;
        GameObject itemPrefab = Engine.Prefab("SelectTuoluoItem");
        SelectTuoluoItem item = itemPrefab.AddComponent<SelectTuoluoItem>();
        item.toggle = itemPrefab.AddComponent<Toggle>();
        item.icon = Make<Image>("Icon", itemPrefab.transform);
        item.inUse = Make("InUse", itemPrefab.transform);
        item.equipButton = Make<Button>("Equip", itemPrefab.transform);
        item.buyButton = Make<Button>("Buy", itemPrefab.transform);
        item.unLockWithAds = Make<Button>("UnLockWithAds", itemPrefab.transform);
        item.priceText = Make<Text>("Price", itemPrefab.transform);
        panel.selectedTuoluoItemPrefab = itemPrefab;
        status.selectTuoluoPannel = panel;

        status.tuoluos = new List<TuoluoScriptableObject>();
        for (int i = 1; i <= 9; i++)
        {
            TuoluoScriptableObject top = ScriptableObject.CreateInstance<TuoluoScriptableObject>();
            top.name = top.tuoluoName = "b" + i;
            top.price = (i - 1) * 100;
            top.img = new Sprite { name = top.tuoluoName };
            top.Reset();
            status.tuoluos.Add(top);
        }
        status.randomsNames = new[] { "阿强", "小美", "大壮", "老王" };
        status.alertText = Make<Text>("Alert", canvas.transform);
        status.alertText.gameObject.SetActive(false);

        // GameInstance with its prefabs: the AI, the diamond and the +hp label.
        GameInstance game = Make<GameInstance>("GameInstance", null);
        PrefabManager prefabs = game.gameObject.AddComponent<PrefabManager>();
        game.prefabManager = prefabs;
        prefabs.selectTuoluoPrefab = itemPrefab;

        GameObject aiPrefab = Engine.Prefab("AI");
        aiPrefab.layer = 16;
        CapsuleCollider capsule = aiPrefab.AddComponent<CapsuleCollider>();
        capsule.isTrigger = true;
        capsule.height = 1;
        AIScript ai = aiPrefab.AddComponent<AIScript>();
        ai.agent = aiPrefab.GetComponent<NavMeshAgent>();
        ai.tuoluos = new[] { Top("b2", aiPrefab.transform), Top("b3", aiPrefab.transform), Top("b4", aiPrefab.transform) };
        prefabs.aiPrefab = aiPrefab;

        GameObject diamondPrefab = Engine.Prefab("Diamond");
        diamondPrefab.layer = gem;
        DiamondSript diamond = diamondPrefab.AddComponent<DiamondSript>();
        diamond.r = diamondPrefab.AddComponent<Rigidbody>();
        diamond.s = diamondPrefab.AddComponent<SphereCollider>();
        diamond.s.radius = 0.05f;
        prefabs.diamondPrefab = diamondPrefab;

        GameObject hpTextPrefab = Engine.Prefab("AddHpText", typeof(RectTransform));
        hpTextPrefab.AddComponent<AddHpScript>().text = hpTextPrefab.AddComponent<Text>();
        prefabs.addHpText = hpTextPrefab;

        game.aiSpawnPoints = new Transform[AiCount];
        for (int i = 0; i < AiCount; i++)
        {
            game.aiSpawnPoints[i] = Make("AiSpawnPoint", null, 50 + i * 25, 0.5f, 0).transform;
        }
        game.addHpTextContainer = Make("AddHpTexts", canvas.transform).transform;

        // The player, one top per asset.
        GameObject playerObject = Make("Player", null, 0, 1, 0);
        playerObject.tag = "Player";
        playerObject.layer = 12;
        CharacterController controller = playerObject.AddComponent<CharacterController>();
        controller.height = 1;
        PlayerControllerScript player = playerObject.AddComponent<PlayerControllerScript>();
        player.speed = 8;
        player.impulseSource = playerObject.AddComponent<CinemachineImpulseSource>();
        player.tuoluos = status.tuoluos.ConvertAll(t => Top(t.tuoluoName, playerObject.transform).gameObject).ToArray();
        game.playerControllerScript = player;

        // The arena.
        Transform patrol = Make("AiPatrolPoints").transform;
        for (int i = 0; i < 4; i++)
        {
            Make("PatrolPoint", patrol, -30 + i * 50, 0.5f, 0);
        }
        GameObject groundObject = Make("Ground", null, 0, -0.5f, 0);
        groundObject.layer = ground;
        groundObject.AddComponent<BoxCollider>().size = new Vector3(400, 1, 400);

        scene.building = Building("Building", 10, 32, 0, 3, canvas.transform);
        scene.bigBuilding = Building("BigBuilding", 500, 0, 40, 10, canvas.transform);
        HideBigBuildingScript hide = scene.bigBuilding.gameObject.AddComponent<HideBigBuildingScript>();
        hide.buildingScript = scene.bigBuilding;
        hide.meshrender = new[] { scene.bigBuilding.gameObject.AddComponent<MeshRenderer>() };
        hide.meshrender[0].material = new Material { name = "Wall" };
        hide.transparentMat = new Material { name = "Transparent" };

        scene.tree = Make<TreeScript>("Tree", null);
        scene.tree.transform.position = new Vector3(12, 1, 0.8f);
        scene.tree.gameObject.layer = tree;
        scene.tree.GetComponent<BoxCollider>().size = new Vector3(1, 2, 1);

        scene.vehicle = Make<VehicleScript>("Vehicle", null);
        scene.vehicle.transform.position = new Vector3(-20, 0.5f, -20);
        scene.vehicle.gameObject.layer = tree;
        scene.vehicle.patrolPoints = new[] { Make("VehiclePoint", null, -20, 0, 20).transform, Make("VehiclePoint", null, -40, 0, 20).transform };

        scene.spawner = Make<DiamondSpawner>("DiamondSpawner", null);
        scene.spawner.transform.position = new Vector3(22, 2, 0);
        BoxCollider zone = scene.spawner.gameObject.AddComponent<BoxCollider>();
        zone.isTrigger = true;
        zone.size = new Vector3(10, 2, 4);
        scene.spawner.diamondPrefab = diamondPrefab;

        // The canvas: joystick, hp labels and markers.
        Make<ControlPannelScript>("Joystick", canvas.transform);
        ControlNpcHpUI labels = canvas.AddComponent<ControlNpcHpUI>();
        StatusCanvasScript markers = canvas.AddComponent<StatusCanvasScript>();
        labels.npcHpUis = new NpcHpUI[AiCount];
        markers.npcHpUI_Fars = new NpcHpUI_Far[AiCount];
        for (int i = 0; i < AiCount; i++)
        {
            NpcHpUI label = Make<NpcHpUI>("NpcHpUI", canvas.transform);
            label.hp = Make<Text>("Hp", label.transform);
            label.npcName = Make<Text>("Name", label.transform);
            label.bg = Make<Image>("Bg", label.transform);
            labels.npcHpUis[i] = label;

            GameObject far = new GameObject("NpcHpUI_Far", typeof(RectTransform));
            far.transform.SetParent(canvas.transform);
            NpcHpUI_Far marker = far.AddComponent<NpcHpUI_Far>();
            marker.rectTransform = far.GetComponent<RectTransform>();
            marker.rectTransform.sizeDelta = new Vector2(80, 40);
            marker.img = far.AddComponent<Image>();
            marker.text = Make<Text>("Hp", far.transform);
            markers.npcHpUI_Fars[i] = marker;
        }

        // The cameras.
        GameObject mainCamera = Make("Main Camera", null, 0, 30, -25);
        mainCamera.tag = "MainCamera";
        mainCamera.AddComponent<Camera>();
        mainCamera.transform.LookAt(Vector3.zero);
        CinemachineVirtualCamera followCamera = Make<CinemachineVirtualCamera>("FollowCamera", null);
        scene.follow = followCamera.AddCinemachineComponent<Cinemachine3rdPersonFollow>();
        followCamera.gameObject.AddComponent<CineMachineCameraScript>();
        scene.nearCamera = Make<CinemachineVirtualCamera>("NearCamera", null);
        scene.nearCamera.gameObject.SetActive(false);
        Make<Director>("Director", null).nearCamera = scene.nearCamera;

        AdsManager ads = Make<AdsManager>("AdsManager", null);
        Make<UmengManager>("UmengManager", null);

        // The buttons, wired as the scene wires them.
        scene.startButton = MakeButton("StartButton", canvas.transform, game.StartGame);
        scene.shopOpenButton = MakeButton("ShopButton", canvas.transform, panel.Show);
        scene.shopCloseButton = MakeButton("ShopCloseButton", canvas.transform, panel.Hide);
        scene.goldText = Make<Text>("GoldText", canvas.transform);
        scene.goldText.text = "10";
        scene.trippleHpButton = MakeButton("TrippleHpButton", canvas.transform, ads.OpenAdsForTrippleHp);
        scene.trippleGoldButton = MakeButton("TrippleGoldButton", canvas.transform, () => ads.OpenAdsForTrippleGold(scene.goldText));
        scene.goldButton = MakeButton("GoldButton", canvas.transform, ads.OpneAdsOnlyForGold);
    }
}
