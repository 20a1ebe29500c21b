// Plays Unity's part in putting the gameplay scene together: the game's behaviours joined as the scene joins them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DarkTonic.CoreGameKit;
using SausageRun.Runtime;
using SausageRun.Runtime.DebugUI;
using SausageRun.ShopComponents;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Builds the gameplay scene in memory. It records the components it adds so that placeholder
/// filling and the closing pass can find them.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Every component added through Add. Fill starts from these, and FillFields links a reference
    /// to a match found here. Build clears the list first.
    /// </summary>
    static readonly List<Component> built = new List<Component>();
    /// <summary>
    /// Roots made as prefabs. Build's final loading pass skips them, and FillFields never links a
    /// reference to a component under one of them.
    /// </summary>
    static readonly HashSet<GameObject> prefabs = new HashSet<GameObject>();

    /// <summary>
    /// Creates an object under the given parent, or as a root when the parent is null. The object
    /// is deactivated only when asked.
    /// </summary>
    static GameObject Obj(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        if (!active) go.SetActive(false);
        return go;
    }

    /// <summary>
    /// Adds the component and records it in built. Components added straight through AddComponent,
    /// such as colliders and bodies, are not recorded.
    /// </summary>
    static T Add<T>(GameObject go) where T : Component
    {
        T c = go.AddComponent<T>();
        built.Add(c);
        return c;
    }

    static T Make<T>(string name, Transform parent = null) where T : Component { return Add<T>(Obj(name, parent)); }

    /// <summary>A prefab: kept out of play (inactive, no parent) until the game instantiates it.</summary>
    static GameObject Prefab(string name)
    {
        var go = Engine.MakePrefab(Obj(name));
        prefabs.Add(go);
        return go;
    }

    static T Prefab<T>(string name) where T : Component { return Add<T>(Prefab(name)); }

    /// <summary>
    /// Adds a box trigger of the given size and sets the tag, which defaults to "Untagged".
    /// </summary>
    static void Trigger(GameObject go, float width, float height, string tag = "Untagged")
    {
        var collider = go.AddComponent<Collider2D>();
        collider.isTrigger = true;
        collider.size = new Vector2(width, height);
        go.tag = tag;
    }

    /// <summary>Builds the gameplay scene and sends Awake and OnEnable as a scene load does.</summary>
    public static void Build()
    {
        built.Clear();
        // The engine stays suspended while objects are assembled; the flag comes down only at the
        // end, just before the non-prefab roots are loaded.
        Engine.Suspended = true;
        // Paths the game loads from Resources at run time are answered by LoadPrefab.
        Resources.Prefabs = LoadPrefab;

        var cameraRoot = Obj("CameraManager");
        var pivot = Obj("CameraPivot", cameraRoot.transform);
        var camera = Make<Camera>("Main Camera", pivot.transform);
        camera.tag = "MainCamera";
        var cameraManager = Add<CameraManager>(cameraRoot);
        cameraManager.cameraPivot = pivot;
        cameraManager.mainCamera = Add<AspectRatio>(camera.gameObject);
        cameraManager.dampTime = 0.15f;
        cameraManager.maxSpeed = 100f;
        cameraManager.freezeParticles = ParticlePrefab("FreezeParticles").gameObject;

        var canvas = Obj("Canvas");
        var gameplay = Add<GameplayUI>(canvas);
        Add<LanguageManager>(canvas);
        Add<Canvas>(canvas);
        gameplay.canvas = (RectTransform)canvas.transform;
        gameplay.ui = Make<ForegroundUI>("ForegroundUI", canvas.transform);
        gameplay.ui.Canvas = canvas.GetComponent<Canvas>();
        // Shown by its manager and by the game-over screen alike; it sets its texts before it activates itself, so
        // it stays active, hidden by its Visible flag.
        gameplay.ui.TimedOfferPopup = Make<SausageRun.UI.TimedOfferPopup>("TimedOfferPopup", gameplay.ui.transform);
        // The manager prefab carries the SDK and purchase managers. The audio manager is a
        // separate prefab with its music event set.
        gameplay.managerPrefab = Prefab("Managers");
        Add<PSDKManager>(gameplay.managerPrefab);
        Add<IAPManager>(gameplay.managerPrefab);
        gameplay.audioManager = Prefab("AudioManager");
        var audio = Add<AudioManager>(gameplay.audioManager);
        audio.bgmEvent = "event:/BGM";

        var skinShop = Make<SkinShop>("SkinShop", canvas.transform);
        skinShop.SkinFramePrefab = Make<SkinFrame>("SkinFrame", Obj("Content", skinShop.transform).transform);
        var sausageShop = Make<SausageShop>("SausageShop", canvas.transform);
        sausageShop.SausageFramePrefab = Make<SausageFrame>("SausageFrame", Obj("Content", sausageShop.transform).transform);

        var managers = Obj("Managers-Scene", canvas.transform);
        Add<SausageRun.Managers.CoinGiftManager>(managers);
        Add<SausageRun.Managers.PiggyBankManager>(managers);
        Add<SausageRun.Managers.TimedOfferManager>(managers);
        Make<FreeCoinsDisplay>("FreeCoinsDisplay", canvas.transform);
        Make<SausageRun.UI.UrlHandler>("UrlHandler", canvas.transform);
        Make<SkinAchievementReporter>("SkinAchievementReporter", canvas.transform);
        Make<DebugMenu>("DebugMenu", canvas.transform);

        BuildPlayer();
        BuildGame();

        // Fill runs before the particle fields are set, so Fill first gives each null Transform
        // field a blank child and each Transform[] an empty array, and the loop below then
        // replaces both with particle prefabs.
        var particles = Prefab<ParticleManager>("ParticleManager");
        Fill();
        foreach (var field in typeof(ParticleManager).GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if (field.FieldType == typeof(Transform)) field.SetValue(particles, ParticlePrefab(field.Name));
            else if (field.FieldType == typeof(Transform[]))
                field.SetValue(particles, Enum.GetNames(typeof(DeathType)).Select(death => ParticlePrefab(field.Name + death)).ToArray());
        }
        // Inactive objects are included in the search, and the first GameManager found takes the
        // ParticleManager prefab as its managerPrefab.
        Engine.FindAll<GameManager>(true).First().managerPrefab = particles.gameObject;

        // Dialogs and popups start closed, as the scene keeps them.
        foreach (var c in built.ToList().Concat(Engine.FindAll<Component>(true)))
            if (c is BaseWindow || c is SausageRun.Popups.PiggyBankPopup || c is SausageRun.Popups.AchievementsPopup
                || c is SausageRun.Components.Popups.GoldenSkinsPurchasePopup || c is Assets.Project.Scripts.Utils.UI.AchievementLockedPopup
                || c is Assets.Project.Scripts.Utils.UI.AchievementUnlockedPopup)
                c.gameObject.SetActive(false);
        // A Button component on the pause button lets it be found and clicked as a Button.
        gameplay.hud.pauseButton.gameObject.AddComponent<UnityEngine.UI.Button>();
        // The pause panel's debug rows, shown in development builds.
        Obj("Debug", gameplay.ui.pausePanel.transform);
        Obj("Debug02", gameplay.ui.pausePanel.transform);
        // InterstitialTap gets a child Text, so it has a text to show.
        Make<UnityEngine.UI.Text>("Text", gameplay.hud.InterstitialTap.transform);
        var menu = gameplay.mainMenu;
        // These objects start hidden. The trial entries are the main menu's own references, which
        // must already be filled by this point.
        foreach (var hidden in new[] { gameplay.hud.MainMenuDisplay, gameplay.ui.loadingIndicator, gameplay.ui.tutorial.parent, managers.GetComponent<SausageRun.Managers.CoinGiftManager>().Animator.gameObject,
                     menu.trialButton, menu.closeTrialButton, menu.trialName, menu.trialParticles, gameplay.hud.InterstitialTap })
            hidden.SetActive(false);
        // The frame templates stay inactive under their Content objects.
        skinShop.SkinFramePrefab.gameObject.SetActive(false);
        sausageShop.SausageFramePrefab.gameObject.SetActive(false);

        Engine.Suspended = false;
        // Only non-prefab roots are loaded. Prefabs wait until the game instantiates them.
        foreach (var root in Engine.Roots.Where(r => !prefabs.Contains(r))) Engine.Load(root);
    }

    /// <summary>
    /// A particle prefab carries a ParticleSystem and is registered with the pool under the
    /// particles category.
    /// </summary>
    static Transform ParticlePrefab(string name)
    {
        var prefab = Prefab(name);
        prefab.AddComponent<ParticleSystem>();
        PoolBoss.SetCategory(prefab.transform, StringHelper.particles);
        return prefab.transform;
    }

    static void BuildPlayer()
    {
        var player = Make<Player>("Player");
        player.gameObject.AddComponent<Rigidbody2D>().isKinematic = true;
        // Layer 8 as a bit mask: 1 << 8 is 256.
        player.blockLayer = 1 << 8;
        player.walkDustPrefab = ParticlePrefab("WalkDust").gameObject;
        // Every SausageType except None gets a body, stored in bodyList at the index of its enum
        // value.
        var sausages = Enum.GetValues(typeof(SausageType)).Cast<SausageType>().Where(t => t != SausageType.None).ToArray();
        player.bodyList = new BodyType[sausages.Length];
        foreach (var type in sausages)
        {
            var body = new BodyType { type = type, model = Obj(type + "Model", player.transform) };
            var bones = new List<Transform>();
            Transform parent = body.model.transform;
            // Nine bones form a chain, each parented to the one before. Bone 0 sits 1 above the
            // model and each later bone 0.3 above its parent, so bone 8 is 1 + 8 × 0.3 = 3.4 up.
            for (int i = 0; i < 9; i++)
            {
                var bone = Obj("Bone" + i, parent);
                bone.transform.localPosition = new Vector3(0, i == 0 ? 1f : 0.3f, 0);
                bone.AddComponent<Joint>();
                bone.AddComponent<Rigidbody2D>();
                bone.AddComponent<HingeJoint2D>();
                bone.AddComponent<Collider2D>().size = new Vector2(0.6f, 0.35f);
                bone.AddComponent<DrownTag>();
                bones.Add(bone.transform);
                parent = bone.transform;
            }
            body.boneTransform = bones.ToArray();
            // The cut uses bone 4, and the three-slice uses bones 3 and 6.
            body.cutTransform = bones[4];
            body.threeSliceTransforms = new List<Transform> { bones[3], bones[6] };
            body.renderer = body.model.AddComponent<SkinnedMeshRenderer>();
            // The body's mesh: 600 triangles along the sausage, which the slicing deaths cut by index.
            body.renderer.sharedMesh = new Mesh { triangles = Enumerable.Range(0, 1800).Select(i => i / 3 + i % 3).ToArray() };
            body.choppedPart = new List<GameObject>();
            foreach (var pivotName in new[] { "Hat", "Head", "Arms", "Belt", "Legs" })
            {
                // Legs hang on bone 0, Belt on bone 3, and Hat, Head and Arms on bone 7.
                var pivot = Add<BodyPivot>(Obj(pivotName, bones[pivotName == "Legs" ? 0 : pivotName == "Belt" ? 3 : 7]));
                // The pivot goes into the field named after it with a lowercase first letter, so
                // "Hat" fills hatPivot.
                typeof(BodyType).GetField(char.ToLower(pivotName[0]) + pivotName.Substring(1) + "Pivot").SetValue(body, pivot);
            }
            player.bodyList[(int)type] = body;
        }
    }

    static void BuildGame()
    {
        var game = Make<GameManager>("GameManager");
        // Play uses the kitchen theme, with no forced test obstacle.
        game.themeType = ThemeType.Kitchen;
        game.obstacleTest = ObstacleType.None;
        // Props platforms are 80 long and the coloured ones 20; each theme slot gets two
        // separately built prefabs.
        game.propsPrefab = Themed(() => PlatformPrefab("Props", 80f));
        game.bluePlatformPrefab = Themed(() => PlatformPrefab("Blue", 20f));
        game.brownPlatformPrefab = Themed(() => PlatformPrefab("Brown", 20f));
        game.pinkPlatformPrefab = Themed(() => PlatformPrefab("Pink", 20f));
        game.purplePlatformPrefab = Themed(() => PlatformPrefab("Purple", 20f));
        game.div = Prefab("Divider");
        // Each obstacle gives a two-element array: the prefab with the kitchen behaviour first,
        // then the garden one.
        game.guillotinePrefab = Obstacle(ObstacleType.Guillotine, DeathType.Sliced, typeof(Cutter), typeof(Pelican));
        game.doubleGuillotinePrefab = Obstacle(ObstacleType.DoubleGuillotine, DeathType.Sliced, typeof(DoubleCutter), typeof(DoublePelican));
        game.tripleGuillotinePrefab = Obstacle(ObstacleType.TripleGuillotine, DeathType.Sliced, typeof(TrippleCutter), typeof(TriplePelican));
        game.slicerPrefab = Obstacle(ObstacleType.Slicer, DeathType.Sliced3, typeof(Saw), typeof(Scythe));
        game.verticalSawPrefab = Obstacle(ObstacleType.VerticalSaw, DeathType.Sawed, typeof(Saw), typeof(Saw));
        game.invertedVerticalSawPrefab = Obstacle(ObstacleType.InvertedVerticalSaw, DeathType.Sawed, typeof(Saw), typeof(Saw));
        game.dicerPrefab = Obstacle(ObstacleType.Dicer, DeathType.Diced, typeof(Cutter), typeof(Shoe));
        game.doubleVerticalSawPrefab = Obstacle(ObstacleType.DoubleVerticalSaw, DeathType.Sawed, typeof(DoubleSaw), typeof(DoubleSaw));
        game.invertedDoubleVerticalSawPrefab = Obstacle(ObstacleType.InvertedDoubleVerticalSaw, DeathType.Sawed, typeof(DoubleSaw), typeof(DoubleSaw));
        game.burnerPrefab = Obstacle(ObstacleType.Burner, DeathType.Burned, typeof(Burner), typeof(Burner));
        game.doubleBurnerPrefab = Obstacle(ObstacleType.DoubleBurner, DeathType.Burned, typeof(DoubleBurner), typeof(DoubleBurner));
        game.tripleBurnerPrefab = Obstacle(ObstacleType.TripleBurner, DeathType.Burned, typeof(TripleBurner), typeof(TripleBurner));
        game.hammerPrefab = Obstacle(ObstacleType.Hammer, DeathType.Squashed, typeof(Hammer), typeof(Hammer));
        game.rotatingKnivesPrefab = Obstacle(ObstacleType.RotatingKnives, DeathType.Sliced3, typeof(Spinner), typeof(Spinner));
        game.hookPrefab = Obstacle(ObstacleType.Hook, DeathType.Hooked, typeof(SausageRun.Obstacles.Hook), typeof(SausageRun.Obstacles.Hook));
        game.catPrefab = Obstacle(ObstacleType.Cat, DeathType.Sliced, typeof(SausageRun.Obstacles.Cat), typeof(SausageRun.Obstacles.Cat));
        game.sink3Prefab = Obstacle(ObstacleType.Sink3, DeathType.Drown, typeof(SausageRun.Obstacles.Sink), typeof(SausageRun.Obstacles.Sink));
        game.sink4Prefab = Obstacle(ObstacleType.Sink4, DeathType.Drown, typeof(SausageRun.Obstacles.Sink), typeof(SausageRun.Obstacles.Sink));
        game.sink5Prefab = Obstacle(ObstacleType.Sink5, DeathType.Drown, typeof(SausageRun.Obstacles.Sink), typeof(SausageRun.Obstacles.Sink));
        game.sink6Prefab = Obstacle(ObstacleType.Sink6, DeathType.Drown, typeof(SausageRun.Obstacles.Sink), typeof(SausageRun.Obstacles.Sink));
        // There is one pooled item prefab per ItemType except None, in enum order, each with a 0.8
        // × 0.8 trigger tagged as an item.
        var items = Enum.GetValues(typeof(ItemType)).Cast<ItemType>().Where(t => t != ItemType.None).ToArray();
        game.itemPrefabs = items.Select(type =>
        {
            var item = Prefab<Item>(type.ToString());
            item.type = type;
            Trigger(item.gameObject, 0.8f, 0.8f, StringHelper.item);
            PoolBoss.SetCategory(item.transform, StringHelper.items);
            return item.transform;
        }).ToArray();
    }

    /// <summary>
    /// Calls make twice, so the two entries are distinct prefabs with the same name.
    /// </summary>
    static GameObject[] Themed(Func<GameObject> make) { return new[] { make(), make() }; }

    static GameObject PlatformPrefab(string name, float length)
    {
        var platform = Prefab<Platform>(name);
        platform.length = length;
        return platform.gameObject;
    }

    /// <summary>A pooled obstacle: its parent with coin and power-up slots, the behaviour, and its striking parts.</summary>
    static GameObject[] Obstacle(ObstacleType type, DeathType death, Type kitchen, Type garden)
    {
        // Each parent is named type-behaviour, for example "Hammer-Hammer", and is 6 long. Its
        // three coin slots sit at x = -1, 0 and 1, 1.5 up.
        return new[] { kitchen, garden }.Select(behaviour =>
        {
            var parent = Prefab<ObstacleParent>(type + "-" + behaviour.Name);
            parent.type = type;
            parent.length = 6f;
            parent.coinsSlots = Enumerable.Range(0, 3).Select(i => { var slot = Obj("Coin" + i, parent.transform); slot.transform.localPosition = new Vector3(i - 1, 1.5f, 0); return slot.transform; }).ToArray();
            parent.powerUpSlots = new[] { Obj("PowerUp", parent.transform).transform };
            var obstacle = (ObstacleBase)Obj(behaviour.Name, parent.transform).AddComponentOfType(behaviour);
            // AddComponentOfType bypasses Add, so the behaviour is recorded in built by hand.
            built.Add(obstacle);
            Parts(obstacle, type, death, parent.transform);
            return parent.gameObject;
        }).ToArray();
    }

    /// <summary>
    /// Matches names such as "saw", "cutter2" or "fire02". Group 2 holds the trailing digit, or
    /// nothing, and picks the matching attackCollider field.
    /// </summary>
    static readonly System.Text.RegularExpressions.Regex striking = new System.Text.RegularExpressions.Regex(@"^(saw|cutter|fire|spinner|attack)0?(\d?)$");

    /// <summary>
    /// The parts that strike - saws, blades, fires, spinners, pelican and shoe attacks - each with a kinematic body and
    /// an attack collider below it; a pelican pair or trio has a root of its own for each bird.
    /// </summary>
    static void Parts(ObstacleBase obstacle, ObstacleType type, DeathType death, Transform parent)
    {
        obstacle.type = type;
        var fields = obstacle.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance);
        // Each PelicanRoot field gets its own root object under the obstacle, which gets the same
        // treatment recursively.
        foreach (var field in fields.Where(f => f.FieldType == typeof(PelicanRoot)))
        {
            var root = Add<PelicanRoot>(Obj(field.Name, obstacle.transform));
            field.SetValue(obstacle, root);
            Parts(root, type, death, parent);
        }
        foreach (var field in fields.Where(f => f.FieldType == typeof(GameObject) && striking.IsMatch(f.Name)))
        {
            var part = Obj(field.Name, obstacle.transform);
            part.AddComponent<Rigidbody2D>().isKinematic = true;
            field.SetValue(obstacle, part);
            var attack = Attack(part.transform, obstacle, type, death, parent, field.Name.StartsWith("saw") ? 8f : 3f);
            // For a part "cutter2" the attack goes into attackCollider2; for "saw" it goes into
            // attackCollider, when such a field exists. Saw attacks are 8 tall and all others 3.
            fields.FirstOrDefault(f => f.FieldType == typeof(Collider2D) && f.Name == "attackCollider" + striking.Match(field.Name).Groups[2].Value)?.SetValue(obstacle, attack);
        }
        var animator = fields.FirstOrDefault(f => f.FieldType == typeof(Animator));
        // Only the first Animator field is filled, on a child named after the field.
        if (animator != null) animator.SetValue(obstacle, Obj(animator.Name, obstacle.transform).AddComponent<Animator>());
        // A hammer strikes with its head, which the 90 degree swing lays on the ground in front of it;
        // a cat or a hook with whatever its animation moves.
        var hit = fields.FirstOrDefault(f => f.Name == "hitTransform");
        hit?.SetValue(obstacle, Obj(hit.Name, obstacle.transform).transform);
        if (hit != null) ((Transform)hit.GetValue(obstacle)).localPosition = new Vector3(0, 1.5f, 0);
        // Attacks are hung on the hit transform when there is one, else on the animator's object,
        // else on the obstacle itself.
        Transform holder = (hit?.GetValue(obstacle) as Transform) ?? (animator?.GetValue(obstacle) as Animator)?.transform ?? obstacle.transform;
        // Any Collider2D field still empty after the striking parts gets an attack of its own.
        foreach (var field in fields.Where(f => f.FieldType == typeof(Collider2D) && f.GetValue(obstacle) == null))
            field.SetValue(obstacle, Attack(holder, obstacle, type, death, parent, 3f));
        // Otherwise, an obstacle with no collider fields, no striking parts and not a pelican pair
        // or trio still gets one attack on its holder.
        if (obstacle is SausageRun.Obstacles.Sink)
        {
            // The basin's water surface, the drowning below it and the tap's stream.
            Trigger(obstacle.gameObject, 3f, 1f);
            Attack(obstacle.transform, obstacle, type, death, parent, 1f);
            var stream = Attack(obstacle.transform, obstacle, type, DeathType.WaterStream, parent, 3f);
            stream.name = "WaterStream";
            stream.transform.localPosition = new Vector3(-1f, 2f, 0);
            Add<SausageRun.Obstacles.SinkWaterStream>(stream.gameObject);
        }
        else if (!fields.Any(f => f.FieldType == typeof(Collider2D)) && !fields.Any(f => f.FieldType == typeof(GameObject) && striking.IsMatch(f.Name)) && !(obstacle is DoublePelican || obstacle is TriplePelican))
            Attack(holder, obstacle, type, death, parent, 3f);
    }

    /// <summary>
    /// Adds a child named "Attack" under the holder, carrying the obstacle's type and death, with a
    /// trigger 1 wide and the given height, tagged as an obstacle. It returns that trigger.
    /// </summary>
    static Collider2D Attack(Transform holder, ObstacleBase obstacle, ObstacleType type, DeathType death, Transform parent, float height)
    {
        var attack = Add<ObstacleAttack>(Obj("Attack", holder));
        attack.type = type;
        attack.deathType = death;
        attack.obstacle = obstacle;
        attack.parent = parent;
        Trigger(attack.gameObject, 1f, height, StringHelper.obstacle);
        return attack.GetComponent<Collider2D>();
    }

    /// <summary>Skin pieces and the debug panel, which the game loads by path.</summary>
    static GameObject LoadPrefab(string path)
    {
        // The suspension state is saved and restored, since this runs both at run time and while
        // the engine is already suspended.
        bool was = Engine.Suspended;
        Engine.Suspended = true;
        GameObject prefab = null;
        if (path == "Debug-Panel")
        {
            var panel = Prefab<DebugPanel>(path);
            panel.LanguageButton = Add<DebugLanguageButton>(Obj("LanguageButton", panel.transform));
            panel.LanguageButton.gameObject.AddComponent<UnityEngine.UI.Button>();
            Make<UnityEngine.UI.Text>("Text", panel.LanguageButton.transform);
            // The test buttons: one a power-up and one an obstacle, and the theme button that cycles.
            foreach (ItemType item in Enum.GetValues(typeof(ItemType)))
                TestButton<ItemTestButton>("Item-" + item, panel.transform, "Items").Type = item;
            foreach (ObstacleType obstacle in Enum.GetValues(typeof(ObstacleType)))
                TestButton<ObstacleTestButton>("Obstacle-" + obstacle, panel.transform, "Obstacles").Type = obstacle;
            TestButton<ThemeTestButton>("Theme", panel.transform, "Themes");
            // Fill gives the panel's new components their placeholders. Components filled earlier
            // keep their non-empty references.
            Fill();
            prefab = panel.gameObject;
        }
        else if (path.Contains("/"))
        {
            // A path with a slash yields a prefab named after its last segment. Any other path
            // besides the debug panel returns null.
            prefab = Prefab(path.Substring(path.LastIndexOf('/') + 1));
            prefab.AddComponent<Animator>();
            // A legs piece gets a Legs component with a single Boots child.
            if (path.EndsWith(StringHelper.legs)) prefab.AddComponent<Legs>().BootParts = new List<GameObject> { Obj("Boots", prefab.transform) };
        }
        Engine.Suspended = was;
        return prefab;
    }

    static T TestButton<T>(string name, Transform panel, string group) where T : Component
    {
        // Groups are found by name among all descendants, inactive ones included, so buttons of
        // one group share one parent.
        Transform parent = panel.GetComponentsInChildren<Transform>(true).FirstOrDefault(t => t.name == group) ?? Obj(group, panel).transform;
        var button = Obj(name, parent);
        button.AddComponent<UnityEngine.UI.Button>();
        button.AddComponent<UnityEngine.UI.Image>();
        Make<UnityEngine.UI.Text>("Text", button.transform);
        return Add<T>(button);
    }

    /// <summary>Gives every empty serialized reference a blank placeholder of its type, pointing at the scene's own behaviour where there is one.</summary>
    static void Fill()
    {
        // Filling starts from every component under each built object, inactive ones included.
        // Components created along the way join the queue, and the done set stops any component
        // from being filled twice.
        var queue = new Queue<Component>(built.SelectMany(c => c.gameObject.GetComponentsInChildren<Component>(true)).Distinct());
        var done = new HashSet<Component>();
        while (queue.Count > 0)
        {
            var c = queue.Dequeue();
            if (done.Add(c)) FillFields(c, c.GetType(), c.gameObject, queue);
        }
    }

    /// <summary>
    /// Fields declared in this assembly are left alone, and component types from it are never
    /// linked to an existing instance.
    /// </summary>
    static readonly Assembly stubs = typeof(Engine).Assembly;

    static void FillFields(object target, Type type, GameObject owner, Queue<Component> queue)
    {
        foreach (var field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            Type t = field.FieldType;
            // Read-only fields, fields declared in the engine's own assembly and fields marked
            // NonSerialized are skipped.
            if (field.IsInitOnly || field.DeclaringType.Assembly == stubs || field.IsDefined(typeof(NonSerializedAttribute))) continue;
            object value = field.GetValue(target);
            // A Unity object counts as present through its own truth test, anything else by being
            // non-null. Present serializable data classes are filled recursively.
            if (value is Object o ? o : value != null)
            {
                if (!(value is Object) && IsData(t)) FillFields(value, t, owner, queue);
                continue;
            }
            if (t == typeof(string)) field.SetValue(target, "");
            else if (t == typeof(GameObject)) field.SetValue(target, Obj(field.Name, owner.transform));
            else if (t == typeof(Transform) || t == typeof(RectTransform)) field.SetValue(target, Obj(field.Name, owner.transform).transform);
            else if (t == typeof(SkinFrame) || t == typeof(SausageFrame)) continue;
            else if (typeof(Component).IsAssignableFrom(t))
            {
                // A reference links to the scene's instance only when exactly one built component
                // outside the prefabs matches. With none or several, a new child of the type is
                // created.
                var existing = built.Where(c => t.IsInstanceOfType(c) && !prefabs.Contains(Root(c.gameObject))).ToList();
                if (existing.Count == 1 && t.Assembly != stubs)
                {
                    field.SetValue(target, existing[0]);
                    continue;
                }
                var child = Obj(field.Name, owner.transform).AddComponentOfType(t);
                field.SetValue(target, child);
                if (t == typeof(UnityEngine.UI.Text) || t == typeof(TextDisplayPack)) Languages(child.gameObject);
                // The new child is queued so that its own fields get filled as well.
                queue.Enqueue(child);
            }
            else if (typeof(Object).IsAssignableFrom(t) && !t.IsAbstract) field.SetValue(target, Activator.CreateInstance(t));
            else if (t.IsArray && IsArt(t.GetElementType()))
            {
                // Art arrays (light sprites, colours, one sprite a skin) hold a blank entry for each skin.
                var art = Array.CreateInstance(t.GetElementType(), Enum.GetValues(typeof(SkinType)).Length);
                // The array gets one blank entry for each SkinType value.
                for (int i = 0; i < art.Length; i++) art.SetValue(Activator.CreateInstance(t.GetElementType()), i);
                field.SetValue(target, art);
            }
            else if (t.IsArray) field.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
            else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) field.SetValue(target, Activator.CreateInstance(t));
            else if (IsData(t))
            {
                // A serializable data class is created and its own fields are filled, with new
                // objects placed under the same owner.
                object data = Activator.CreateInstance(t);
                field.SetValue(target, data);
                FillFields(data, t, owner, queue);
            }
        }
    }

    /// <summary>A text shown in each language: the pack and one display per language below it.</summary>
    static void Languages(GameObject go)
    {
        // The pack is added only when missing. Each LanguageType then gets a child with its own
        // TextDisplay, Text and outlines.
        if (go.GetComponent<TextDisplayPack>() == null) go.AddComponent<TextDisplayPack>();
        go.AddComponent<UnityEngine.UI.Outline>();
        foreach (SausageRun.Data.LanguageType language in Enum.GetValues(typeof(SausageRun.Data.LanguageType)))
        {
            var display = Obj(language.ToString(), go.transform).AddComponent<TextDisplay>();
            display.Language = language;
            display.Text = display.gameObject.AddComponent<UnityEngine.UI.Text>();
            display.gameObject.AddComponent<UnityEngine.UI.Outline>();
            display.gameObject.AddComponent<UnityEngine.UI.Extensions.NicerOutline>();
        }
    }

    static bool IsArt(Type t) { return t == typeof(Sprite) || t == typeof(AudioClip) || t == typeof(Color); }

    /// <summary>
    /// Counts as data only for classes marked Serializable that are not delegates, strings, arrays
    /// or collections.
    /// </summary>
    static bool IsData(Type t) { return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && t != typeof(string) && !t.IsArray && !typeof(IEnumerable).IsAssignableFrom(t); }

    /// <summary>
    /// Climbs parents until it reaches the root object.
    /// </summary>
    static GameObject Root(GameObject go)
    {
        while (go.transform.parent != null) go = go.transform.parent.gameObject;
        return go;
    }
}
