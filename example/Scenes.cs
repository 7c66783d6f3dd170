using System;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.InputSystem;
using UnityEngine.UI;

/// <summary>
/// MenuScene and GameScene, built in code as Unity would load them from their scene files: the objects
/// the scripts find by name or tag, and the fields a scene file would set. Art and sound are blank placeholders.
/// </summary>
public static class Scenes
{
    public const int GroundLayer = 6, PushLayer = 7;

    public static void Register()
    {
        Engine.RegisterScene("MenuScene", BuildMenu);
        Engine.RegisterScene("GameScene", BuildGame);
    }

    static GameObject Make(string name, Transform parent = null, Vector3 position = default, string tag = null)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = position;
        if (tag != null) go.tag = tag;
        return go;
    }

    static T Add<T>(GameObject go, params (string field, object value)[] fields) where T : Component
    {
        var component = go.AddComponent<T>();
        foreach (var (field, value) in fields) Engine.Set(component, field, value);
        return component;
    }

    static GameObject Text(string name, Transform parent, string text = "")
    {
        var go = Make(name, parent);
        go.AddComponent<TextMeshProUGUI>().text = text;
        return go;
    }

    static AudioSource Sound(GameObject owner, string clip, float length = 1)
    {
        var source = Make(owner.name + " " + clip, owner.transform).AddComponent<AudioSource>();
        source.clip = new AudioClip(clip, length);
        return source;
    }

    static T Box<T>(GameObject go, Vector3 size, bool trigger = false, float y = 0) where T : Component
    {
        var box = go.AddComponent<BoxCollider>();
        (box.size, box.isTrigger, box.center) = (size, trigger, new Vector3(0, y, 0));
        return box as T;
    }

    static Animator Animated(GameObject go, params (string name, float length)[] clips)
    {
        var animator = go.AddComponent<Animator>();
        animator.clips = Array.ConvertAll(clips.Length > 0 ? clips : new (string name, float length)[] { ("Idle", 2f) }, c => new AnimationClip(c.name, c.length));
        return animator;
    }

    static PlayerInput Input(GameObject go, string map)
    {
        var input = go.AddComponent<PlayerInput>();
        input.actions = InputActionAsset.FromJson(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "GameControls.inputactions")));
        input.defaultActionMap = map;
        return input;
    }

    static void BuildMenu()
    {
        var manager = Make("MenuManager");
        var keyGuide = Text("KeyGuide", null);
        keyGuide.AddComponent<MenuKeyGuide>();
        var loading = Text("LoadingText", null, "NOW LOADING");
        var slider = Make("LoadSlider");
        slider.AddComponent<Slider>();
        var bgm = Make("BGM");
        var music = bgm.AddComponent<AudioSource>();
        (music.clip, music.loop) = (new AudioClip("title bgm", 60), true);
        bgm.AddComponent<BGMController>();
        music.Play();
        var panel = Make("RulePanel");
        Text("RuleText", panel.transform).AddComponent<RuleText>();
        Add<MenuManager>(manager, ("KeyGuide", keyGuide), ("LoadingText", loading), ("LoadSlider", slider), ("BGM", bgm), ("RulePanel", panel));
        manager.AddComponent<MenuGetInputEvents>();
        Input(manager, "Menu");
    }

    static void BuildGame()
    {
        var ground = Make("Ground");
        ground.layer = GroundLayer;
        Box<BoxCollider>(ground, new Vector3(60, 1, 60), y: -0.5f);

        var gameManager = Make("GameManager");
        var timer = Make("GameTimer");
        var inputs = Make("PlayerInput", tag: "PlayerInputobj");
        Input(inputs, "Player");
        inputs.AddComponent<PlayerGetInputEvents>();
        inputs.AddComponent<GMGetInputEvents>();
        Make("InputMapManager").AddComponent<InputMapManager>();

        // The player: a fighter with its attack range, score and camera rig.
        var player = Make("Player", position: new Vector3(0, 0, -8), tag: "Player");
        var controller = player.AddComponent<CharacterController>();
        (controller.center, controller.radius, controller.height) = (new Vector3(0, 0.9f, 0), 0.3f, 1.8f);
        Animated(player);
        var score = Make("PlayerScore", player.transform);
        score.AddComponent<PlayerScoreCalculator>();
        Add<PlayerControl>(player, ("DefaultHitPoint", 10), ("HitSE", Sound(player, "hit")), ("scorecalc_obj", score));
        Add<PlayerActions>(player, ("GroundLayer", (LayerMask)(1 << GroundLayer)), ("GroundCheckPositionOffset", new Vector3(0, -0.14f, 0)),
            ("KnockoutSE", Sound(player, "knockout")));
        Add<PlayerGiveUp>(player, ("gametimerobj", timer));
        Add<BasicRigidBodyPush>(player, ("pushLayers", (LayerMask)(1 << PushLayer)), ("canPush", true));
        AttackRange(player).AddComponent<PlayerColToEquip>();
        Engine.Set(player.GetComponentInChildren<PlayerColToEquip>(), "Player", player);
        var cameraTarget = Make("CameraTarget", player.transform, new Vector3(0, 1.4f, 0), "CinemachineTarget");
        Make("MainCamera", cameraTarget.transform, new Vector3(0, 0, -4), "MainCamera");

        // The heroes go for KAIJIN; the fighters go for the heroes.
        var heros = Make("Heros");
        for (int i = 0; i < 2; i++)
        {
            var hero = Make("Hero_" + i, heros.transform, new Vector3(i == 0 ? -4 : 4, 0, -3));
            hero.AddComponent<NavMeshAgent>();
            Animated(hero);
            Box<BoxCollider>(hero, new Vector3(0.8f, 2, 0.8f), true, 1);
            var weapon = Make(hero.name + " Weapon", hero.transform, new Vector3(0, 1, 1.1f), "HeroWeapon");
            Box<BoxCollider>(weapon, new Vector3(0.6f, 0.6f, 1.6f), true);
            weapon.AddComponent<HeroWeapon>();
            var notice = Make(hero.name + " Notice", hero.transform, new Vector3(0, 2.5f, 0));
            Add<HeroControl>(hero, ("Weapon", weapon), ("HitSE", Sound(hero, "hit")), ("NoticeMark", notice), ("NoticeSE", Sound(hero, "notice")));
        }
        var fighters = Make("OtherSentouins");
        for (int i = 0; i < 2; i++)
        {
            var fighter = Make("Sentouin_" + i, fighters.transform, new Vector3(i == 0 ? -9 : 9, 0, 0), "OtherSENTOUIN");
            Animated(fighter);
            Box<BoxCollider>(fighter, new Vector3(0.6f, 1.8f, 0.6f), y: 0.9f);
            AttackRange(fighter);
            Add<NPCActions>(fighter, ("GroundLayer", (LayerMask)(1 << GroundLayer)), ("KnockoutSE", Sound(fighter, "knockout")));
            Add<NPCControl>(fighter, ("HitSE", Sound(fighter, "hit")));
        }

        var markers = Make("Markers");
        var spots = new[] { new Vector3(8, 0, 8), new Vector3(-8, 0, 8), new Vector3(0, 0, 4) };
        for (int i = 0; i < spots.Length; i++) Make("Marker_" + i, markers.transform, spots[i]);
        var kaijin = Make("KAIJIN", position: new Vector3(0, 0, 6));
        kaijin.AddComponent<NavMeshAgent>();
        Animated(kaijin);
        Box<BoxCollider>(kaijin, new Vector3(2, 3, 2), y: 1.5f);
        Add<KaijinControl>(kaijin, ("Markers", markers), ("Heros", heros), ("AttackSE", Sound(kaijin, "shot")), ("HitSE", Sound(kaijin, "hit")));

        // The film crew and equipment, a box to push and a screen with a moving picture.
        var crew = Make("Crew_0", position: new Vector3(10, 0, -6), tag: "CrewandEquip");
        Animated(crew, ("Idle_Stance_01", 2), ("Greeting_Stance", 3));
        Box<BoxCollider>(crew, new Vector3(0.6f, 1.8f, 0.6f), y: 0.9f);
        Add<CrewAnimation>(crew, ("HashName", "Greeting_Stance"));
        Box<BoxCollider>(Make("FilmCamera", position: new Vector3(-10, 0, -6), tag: "CrewandEquip"), new Vector3(1, 1.5f, 1), y: 0.75f);
        var box = Make("Box", position: new Vector3(3, 0, -8));
        box.layer = PushLayer;
        Box<BoxCollider>(box, new Vector3(1, 1, 1), y: 0.5f);
        box.AddComponent<Rigidbody>();
        var screen = Make("Screen", position: new Vector3(0, 4, 20));
        screen.AddComponent<MeshRenderer>().sharedMaterial = new Material();
        Add<AnimatedTexture>(screen, ("frames", new[] { new Texture2D(4, 4), new Texture2D(4, 4), new Texture2D(4, 4) }));

        // The interface: life gauge and texts. The texts come before TextManager, so HighScoreText has
        // started (and hidden itself once) before TextManager hides it.
        var gauge = Make("LifeGuage", gameManager.transform);
        gauge.AddComponent<Slider>();
        Add<LifeGuageControl>(gauge, ("player", player));
        var texts = Make("Texts", gameManager.transform);
        Add<ScoreText>(Make("ScoreText", texts.transform), ("Player", player));
        Add<TimerText>(Make("TimerText", texts.transform), ("gameTimerobj", timer));
        Add<StartCountDownText>(Make("StartCountDownText", texts.transform), ("Timerobj", timer));
        Text("KeyGuideText", texts.transform).AddComponent<KeyGuideText>();
        Text("HighScoreText", texts.transform).AddComponent<HighScoreText>();
        texts.AddComponent<TextManager>();

        Add<GameTimer>(timer, ("StageTimeLimit", 60f));
        var game = Add<GameManager>(gameManager, ("gameTimerobj", timer), ("player", player), ("otherenemies", fighters), ("mainenemy", kaijin), ("heros", heros));
        (game.GameStartCoolTime, game.GameEndCoolTime) = (3, 3);
    }

    /// <summary>A fighter's punch range in front of it: a trigger that its controls switch on while it attacks.</summary>
    static GameObject AttackRange(GameObject fighter)
    {
        var range = Make(fighter.name + " AttackRange", fighter.transform, new Vector3(0, 1, 0.7f), "SENTOUINAttackRange");
        Box<BoxCollider>(range, new Vector3(0.8f, 1, 0.8f), true);
        Add<SENTOUINAttackCollider>(range, ("RootObject", fighter));
        return range;
    }
}
