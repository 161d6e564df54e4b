// The host's part: the scenes Title, Worlds, Levels and Play, the prefabs and blank sounds under the Resources
// paths that the scripts name, and the project settings (layers). Built in code as Unity loads them from files.
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Build;

public static class Scenes {
    /// <summary>
    /// Worlds and LevelsPerWorld drive both the menu buttons and the resources Prefabs registers,
    /// so with 3 and 10 the paths run from Mundo1/Level1 to Mundo3/Level10. Capacity reaches
    /// InventoryNew's non-public capacity field by reflection in Inventory.
    /// </summary>
    public const int Worlds = 3, LevelsPerWorld = 10, Capacity = 3;

    /// <summary>
    /// Only sets up layers, scene builders and prefabs, and no scene is built until the host loads
    /// one by name. The layer names must be filled in before Engine.Build(Prefabs), because the
    /// ground prefab looks up the Ground layer with LayerMask.NameToLayer while it is being built.
    /// </summary>
    public static void Register() {
        Engine.layers["Ground"] = 8;
        Engine.layers["Mandragora"] = 9;
        Engine.RegisterScene("Title", Title);
        Engine.RegisterScene("Worlds", WorldsScene);
        Engine.RegisterScene("Levels", Levels);
        Engine.RegisterScene("Play", Play);
        // Prefabs runs once inside a single Build, so a prefab such as Inventory/Slot already
        // exists before any scene builder loads it. RegisterResource marks each one as an asset,
        // so the build wakes none of its scripts.
        Engine.Build(Prefabs);
    }

    /// <summary>
    /// Each scene that calls this builds its own PlayerPrefsManager object: Title, Worlds and
    /// Levels create it first, and Play creates it last.
    /// </summary>
    static void Prefs() {
        Add<PlayerPrefsManager>(Obj("PlayerPrefsManager"));
    }

    static void Title() {
        Prefs();
        GameObject canvas = Obj("Canvas");
        Btn("Play", canvas.transform, () => SceneManager.LoadScene("Worlds"));
        var privacy = Add<PrivacyPolicy>(Obj("PrivacyPolicy"));
        Btn("Privacy", canvas.transform, privacy.OpenPrivacyPolicy);
    }

    static void WorldsScene() {
        Prefs();
        GameObject canvas = Obj("Canvas");
        for (int w = 1; w <= Worlds; w++) {
            // This is a copy made per iteration. Without it the lambda below would capture the
            // shared loop variable w, and once the loop ends every world button would pass 4 to
            // SetWorldID.
            int world = w;
            Btn("World" + w, canvas.transform, () => {
                PlayerPrefsManager.Instance.SetWorldID(world);
                SceneManager.LoadScene("Levels");
            });
        }
        Btn("Back", canvas.transform, () => SceneManager.LoadScene("Title"));
    }

    static void Levels() {
        Prefs();
        GameObject canvas = Obj("Canvas");
        var manager = Add<LevelsManager>(Obj("LevelsManager"));
        manager.BGWorlds = new GameObject[Worlds];
        // BGWorlds is filled in world order, with index w holding BackgroundWorld(w+1), so world 1
        // sits at index 0 and world 3 at index 2.
        for (int w = 0; w < Worlds; w++)
            manager.BGWorlds[w] = Obj("BackgroundWorld" + (w + 1), canvas.transform);
        Btn("Back", canvas.transform, manager.BackScene);
        GameObject levels = Obj("Levels", canvas.transform);
        // Builds ten level buttons, Level1 to Level10, under one Levels container. Each gets a
        // ButtonsLevels with its number, a Number text and three star frames, and each frame holds
        // the Star object stored at the matching index of starsOn.
        for (int l = 1; l <= LevelsPerWorld; l++) {
            Button button = Btn("Level" + l, levels.transform);
            Add<ButtonsLevels>(button.gameObject, b => {
                b.buttonId = l;
                b.textNum = Txt("Number", button.transform);
                b.starsOn = new GameObject[3];
                for (int s = 0; s < 3; s++) {
                    GameObject frame = Obj("StarFrame" + (s + 1), button.transform);
                    Add<Image>(frame);
                    b.starsOn[s] = Obj("Star" + (s + 1), frame.transform);
                }
            });
        }
        // LevelsCounter goes on the container after the loop, so by the time the build ends and
        // scripts awake, all ten buttons are already its children.
        Add<LevelsCounter>(levels);
    }

    static void Play() {
        GameObject construct = Obj("LevelConstruct");
        GameObject gmObject = Obj("GameManager");
        GameObject camera = Obj("Main Camera", null, -11f, 0f, "MainCamera");
        // The helper set only x and y; this keeps them and adds a z of -10.
        camera.transform.localPosition = new Vector3(-11f, 0f, -10f);
        // An orthographic size of 10 starts the view at CameraLimits' minZoom, the low end of the
        // 10 to 16 range.
        Add<Camera>(camera, c => c.orthographicSize = 10f);
        Add<CameraLimits>(camera, c => {
            c.minZoom = 10f;
            c.maxZoom = 16f;
        });
        Add<AudioListener>(camera);
        // These three camera scripts are created disabled. They still get Awake when the build
        // ends, but no OnEnable, Start or Update until something enables them.
        Add<CameraFollow>(camera, c => c.enabled = false);
        Add<CameraZoomMove>(camera, c => {
            c.orthoZoonSpeed = 0.02f;
            c.impulseMoveForce = 0.01f;
            c.enabled = false;
        });
        Add<CamAnimPosition>(camera, c => {
            c.lerpSpeed = 6f;
            c.enabled = false;
        });
        GameObject groundAncor = Obj("GroundAncor");
        Add<LevelConstruct>(construct, l => {
            // LevelConstruct gets the GameManager object before GameManager and the other managers
            // are added to it. This works because it holds the object itself, and no Awake runs
            // until the whole scene build ends.
            l.GM = gmObject;
            l.groundAncor = groundAncor.transform;
        });
        // Three edges around the play area: side walls 80 high at x -45 and 45, and a floor at y
        // -25 that is 92 wide, set against walls 90 apart.
        foreach (var (name, x, y, w, h) in new[] { ("ResetterLeft", -45f, 0f, 2f, 80f), ("ResetterRight", 45f, 0f, 2f, 80f), ("ResetterBottom", 0f, -25f, 92f, 2f) }) {
            GameObject resetter = Obj(name, null, x, y, "Resetter");
            Box(resetter, w, h, true);
            Add<Resetter>(resetter);
        }

        GameObject canvas = Obj("Canvas");
        GameObject pause = Obj("PausePanel", canvas.transform);
        Add<Animator>(pause);
        var ads = Add<AdsPlay>(pause);
        // PauseScript is handed the AdsPlay on the same PausePanel object, along with its two
        // texts.
        var pauseScript = Add<PauseScript>(pause, p => {
            p.adsPlay = ads;
            p.worldText = Txt("World", pause.transform);
            p.levelText = Txt("Level", pause.transform);
        });
        Btn("Pause", canvas.transform, pauseScript.PauseGame);
        GameObject lockPanel = Obj("FinalLevelLocked", canvas.transform);
        Txt("LockMessage", lockPanel.transform, "Complete worlds 1 and 2 to open this level");
        Add<BlockQuirrelLevel>(Obj("BlockQuirrelLevel"), b => b.panelBlockFinal = lockPanel);

        GameObject final = Obj("FinalPanel", canvas.transform);
        Add<AudioSource>(final, a => a.clip = Sound("Beep", 0.05f));
        var finalPanel = Add<FinalPanel>(final, f => {
            f.labelFinal = Txt("Result", final.transform);
            f.scorePanel = Txt("Score", final.transform);
            f.labelRecord = Txt("RecordLabel", final.transform, "Record");
            f.recordPanel = Txt("Record", final.transform);
            f.stars = new GameObject[3];
            for (int s = 0; s < 3; s++)
                f.stars[s] = Obj("Star" + (s + 1), final.transform);
            f.voldemort = Obj("Voldemort", final.transform);
            f.audioFinal = Add<AudioSource>(Obj("Music", final.transform));
        });
        var gm = Add<GameManager>(gmObject);
        Add<ScoreManager>(gmObject);
        Add<UIManager>(gmObject, u => u.finalPanel = finalPanel);
        Add<LevelTotalScore>(gmObject);
        // the play timer: a body that falls while it is on, so that GameManager's idle check holds the level
        gm.timerDaJogada = Body(Obj("TimerDaJogada", gmObject.transform, 0, 0, "Structure"));
        // Of the five end buttons only Next is kept, in FinalPanel.nextButton; the others can be
        // reached only through their click handlers.
        finalPanel.nextButton = Btn("Next", final.transform, gm.NextLevel);
        Btn("Restart", final.transform, gm.Restart);
        Btn("Home", final.transform, gm.HomeScene);
        Btn("Levels", final.transform, gm.SceneLevels);
        Btn("Worlds", final.transform, gm.SceneWorlds);
        // The panel is deactivated after all its parts exist. Activation changes are ignored while
        // a build is loading, and inactive objects are skipped when the build wakes scripts, so
        // FinalPanel and its children get no Awake until the panel is shown.
        final.SetActive(false);

        // The inventory is built last and its InventoryNew handed to GameManager. Its slot prefab
        // comes from the resource that InventoryPrefabs registered.
        gm.inventory = Inventory(canvas.transform);
        Prefs();
    }

    static InventoryNew Inventory(Transform canvas) {
        GameObject inventoryObject = Obj("Inventory", canvas);
        var database = Add<Database>(inventoryObject, d => {
            // Item ids 1, 5 and 6 match the prefabs registered as Inventory/Itens/Potion1, Spell5
            // and Spell6, whose ItemObj components carry ids 5 and 6.
            d.items.Add(NewItem("Blue potion", "Opens at the bird: pixies that it touches die", 1, Item.ItemType.Potion, true, new Color(0, 0, 1)));
            d.items.Add(NewItem("Bombarda", "Blows away what is near", 5, Item.ItemType.Spell, true, new Color(1, 0.5f, 0)));
            d.items.Add(NewItem("Leviosa", "Makes structures float", 6, Item.ItemType.Spell, false, new Color(0.6f, 1, 0.6f)));
        });

        GameObject getPanel = Obj("PanelGetItem", canvas);
        Add<Animator>(getPanel);
        GameObject getParent = Obj("GetItem", getPanel.transform);
        var panelGetItem = Add<PanelGetItem>(getPanel, p => {
            p.panelParent = getParent;
            p.image = Add<Image>(Obj("Image", getParent.transform));
            p.txtName = Txt("Name", getParent.transform);
            p.txtDescription = Txt("Description", getParent.transform);
            p.txtQtd = Txt("Amount", getParent.transform);
        });

        GameObject usePanel = Obj("PanelUseItem", canvas);
        Add<Animator>(usePanel);
        GameObject useParent = Obj("UseItem", usePanel.transform);
        // InventoryNew is created before PanelUseItem because that panel's setup stores the
        // instance.
        var inventory = inventoryObject.AddComponent<InventoryNew>();
        var panelUseItem = Add<PanelUseItem>(usePanel, p => {
            p.panelParent = useParent;
            p.useItemBtn = Btn("Use", useParent.transform);
            p.image = Add<Image>(Obj("Image", useParent.transform));
            p.nameTxt = Txt("Name", useParent.transform);
            p.description = Txt("Description", useParent.transform);
            p.inventory = inventory;
            p.database = database;
        });

        Add<InventorySetBird>(inventoryObject, s => s.database = database);
        GameObject horizontal = Obj("HorizontalPanel", inventoryObject.transform);
        var panelUI = Add<HorizontalPanelUI>(horizontal);
        // Types are matched by position: tab i and category i both get id i, so HorizontalButtons'
        // OpenPanel(id) lines up with CategoryParentPanel.id. For example, index 2 is MagicObj,
        // for which this database holds no item.
        var types = new[] { Item.ItemType.Potion, Item.ItemType.Spell, Item.ItemType.MagicObj };
        for (int i = 0; i < types.Length; i++) {
            int id = i;
            GameObject category = Obj("Category" + types[i], horizontal.transform);
            Add<CategoryParentPanel>(category, c => {
                c.id = id;
                c.itemType = types[id];
            });
            Add<Mask>(Obj("Slots", category.transform));
            Add<HorizontalButtons>(Btn("Tab" + types[i], horizontal.transform).gameObject, h => h.id = id);
        }
        // These three fields are non-public, so they are set by name through Set, and a misspelled
        // name fails at build time.
        Set(inventory, "database", database);
        Set(inventory, "slotPrefab", LoadPrefab("Inventory/Slot"));
        Set(inventory, "capacity", Capacity);
        inventory.panelUseItem = panelUseItem;
        inventory.panelGetItem = panelGetItem;
        return inventory;
    }

    // the inspector's part: serialized private fields
    static void Set(object target, string field, object value) {
        // GetField with Instance and NonPublic does not find private fields declared on base
        // classes. When it finds no field it returns null, and the SetValue call then throws a
        // NullReferenceException.
        target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);
    }

    static GameObject LoadPrefab(string path) {
        // Returns null when nothing is registered under the path. The cast of null succeeds, so
        // the failure shows up only where the prefab is used.
        return (GameObject)Resources.Load(path, typeof(GameObject));
    }

    static Item NewItem(string name, string description, int id, Item.ItemType type, bool stackable, Color color) {
        // Both sprites are looked up by the item's name, and the thumbnail by the name plus Thumb,
        // for example LeviosaThumb.
        return new Item { name = name, description = description, itemId = id, itemType = type, isStackable = stackable, thumbColor = color, itemImage = Art(name), thumbImage = Art(name + "Thumb") };
    }

    // ---- prefabs and sounds under Resources ----

    static void Prefabs() {
        // Each sound is registered under Sounds/ plus its name, for example Sounds/Fofo/Latido,
        // and all of them use the same 2f second argument.
        foreach (string sound in new[] { "LaunchElastico", "MoveElastico", "BGM/CallToAdventureFinalWinner", "BGM/InvestigationsFinalLooser",
            "Fofo/Latido", "Fofo/Rosnado", "Gaiola/GaiolaExplode", "Gaiola/GaiolaCollide", "Diabrete/DiabreteRisada",
            "Diabrete/DiabreteGaiola", "Diabrete/DiabretePopDie", "FinalStoneHold", "VaptEffect", "ExplodeEnd" })
            Engine.RegisterResource("Sounds/" + sound, Sound(sound, 2f));

        GameObject dot = Obj("Dot");
        Sprite(dot);
        Engine.RegisterResource("BallTrailPoints/Dot", dot);

        // For each world this registers a backgrounds prefab, a grounds prefab with one Ground
        // child, and ten level prefabs, for example Mundo2/BacksWorld2, Mundo2/GroundsWorld2 and
        // Mundo2/Level7.
        for (int w = 1; w <= Worlds; w++) {
            Engine.RegisterResource("Mundo" + w + "/BacksWorld" + w, Backs(w));
            GameObject grounds = Obj("GroundsWorld" + w);
            GameObject ground = Obj("Ground", grounds.transform, 0, -9f, "Ground");
            // Needs the Ground entry that Register sets before this runs.
            ground.layer = LayerMask.NameToLayer("Ground");
            Box(ground, 120f, 2f);
            Sprite(ground);
            Engine.RegisterResource("Mundo" + w + "/GroundsWorld" + w, grounds);
            for (int l = 1; l <= LevelsPerWorld; l++)
                Engine.RegisterResource("Mundo" + w + "/Level" + l, Level(w, l));
        }
        InventoryPrefabs();

        GameObject killer = Obj("MandragoraKiller", null, 0, 0, "Mandragora");
        Circle(killer, 40f, true);
        Body(killer, RigidbodyType2D.Kinematic);
        Engine.RegisterResource("ItensDeCena/Mandragora/MandragoraKiller", killer);
        // Builds three owl prefabs, OwlFly01 to OwlFly03; the 0 is part of the name, so the
        // pattern holds only for i below 10.
        for (int i = 1; i <= 3; i++) {
            GameObject owl = Obj("OwlFly0" + i);
            Sprite(owl);
            Add<Animator>(owl);
            Add<OwlFlying>(owl);
            Engine.RegisterResource("ItensDeCena/OwlFly0" + i, owl);
        }
    }

    static GameObject Backs(int world) {
        GameObject root = Obj("BacksWorld" + world);
        var parallax = Add<Parallax>(root, p => p.smooth = 10f);
        parallax.backgrounds = new Transform[3];
        // Three layers, Back1 to Back3, are pushed back in z to 12, 16 and 20 with parallax 2, 3
        // and 4. Each is listed in the same order in Parallax.backgrounds.
        for (int i = 0; i < 3; i++) {
            GameObject layer = Obj("Back" + (i + 1), root.transform);
            layer.transform.localPosition = new Vector3(0, 0, 12 + 4 * i);
            Add<MeshRenderer>(layer);
            Add<ParallaxBG>(layer, p => {
                p.parallax = 2f + i;
                p.foreForce = 1f;
            });
            parallax.backgrounds[i] = layer.transform;
        }
        return root;
    }

    // A level: the catapult and its bands, the birds (the first on the catapult), structures and targets.
    static GameObject Level(int world, int level) {
        GameObject root = Obj("Level" + level);
        GameObject catapult = Obj("Catapult", root.transform, -20f, -4f, "Catapult");
        Circle(catapult, 1.2f, true);
        Body(catapult, RigidbodyType2D.Static);
        Add<AudioSource>(catapult);
        // BallCatapPos sits at the catapult's own point, -20, -4, as a sibling under the level
        // root rather than as a child of the catapult.
        GameObject ballPos = Obj("BallCatapPos", root.transform, -20f, -4f, "BallCatapPos");
        var manager = Add<CatapultManager>(catapult, c => {
            c.frontCatapult = Add<LineRenderer>(Obj("FrontBand", catapult.transform, 0.3f, 0.5f));
            c.backCatapult = Add<LineRenderer>(Obj("BackBand", catapult.transform, -0.3f, 0.5f));
            c.ballStartPos = ballPos.transform;
        });
        Add<CatapultSound>(catapult);
        // SetOrderCatapultBand gets the front band read back from the manager configured just
        // above.
        Add<SetOrderCatapultBand>(catapult, s => s.lineRender = manager.frontCatapult);

        // Levels alternate between three and four birds with world plus level: world 1 level 1
        // gives 3 + 0 = 3, and world 1 level 2 gives 3 + 1 = 4.
        int birds = 3 + (level + world) % 2;
        // Bird 0 starts on the catapult at -20, -4. The rest wait at y -7.5, 1.5 apart: bird 1 at
        // x -23.5, bird 2 at -25 and bird 3 at -26.5.
        for (int i = 0; i < birds; i++)
            Bird(root.transform, i, i == 0 ? -20f : -22f - 1.5f * i, i == 0 ? -4f : -7.5f);

        // The structure shifts right with level % 3: level 1 gives x 11, level 2 gives 12 and
        // level 3 gives 10. The pillars stand at x and x + 4, with the plank and the first target
        // at x + 2 between them.
        float x = 10f + (level % 3);
        Structure(root.transform, "Pillar1", x, -6.5f, 1f, 3f);
        Structure(root.transform, "Pillar2", x + 4f, -6.5f, 1f, 3f);
        Structure(root.transform, "Plank", x + 2f, -4.5f, 6f, 1f, 1000);
        Target(root.transform, "Target1", x + 2f, -3.5f);
        // Even levels add a second target lower down, at y -7.5, between the pillars.
        if (level % 2 == 0)
            Target(root.transform, "Target2", x + 2f, -7.5f);
        return root;
    }

    static void Bird(Transform level, int index, float x, float y) {
        GameObject bird = Obj("Bird" + index, level, x, y, "Projectile");
        Sprite(bird);
        Circle(bird, 0.5f);
        Body(bird);
        Add<SpringJoint2D>(bird, s => {
            s.distance = 0.005f;
            s.frequency = 1.1f;
        });
        Add<AudioSource>(bird);
        Add<Animator>(bird);
        Add<BirdStateManager>(bird, b => b.startIndex = index);
        Add<BallControll>(bird, b => {
            b.maxStretch = 3f;
            b.launchFX = Sound("Launch");
        });
        Add<BallDamage>(bird, b => {
            b.damageSprite = Art("BirdDamaged");
            b.particles = Particles(bird.transform);
            b.dieVelocity = 0.3f;
            b.rateVelParticle = 20f;
            b.rateVelFX = 4f;
            b.damage1FX = Sound("Damage1");
            b.damage2FX = Sound("Damage2");
        });
        Add<BallTrailPoints>(bird);
        Add<AnimeBirdsWaiting>(bird, a => {
            a.scoreParticle = Particles(bird.transform, "ScoreParticles");
            a.winAudio = Sound("Win");
        });
    }

    static void InventoryPrefabs() {
        GameObject slot = Obj("Slot");
        Add<Slot>(slot, s => {
            s.slotInfo = new SlotInfo();
            s.itemImage = Add<Image>(Obj("ItemImage", slot.transform));
            s.textAmount = Txt("Amount", slot.transform);
            s.button = Add<Button>(slot);
        });
        Engine.RegisterResource("Inventory/Slot", slot);

        // Item controls exist only for Potion and Spell, registered as
        // Inventory/ItemControll/PotionItemCtrl and SpellItemCtrl.
        foreach (string type in new[] { "Potion", "Spell" }) {
            GameObject control = Obj(type + "ItemCtrl");
            Add<ItemControll>(control, c => {
                c.thumbRender = Add<SpriteRenderer>(Obj("Thumb", control.transform));
                c.colorInSprite = true;
                c.spriteInSprite = true;
            });
            Engine.RegisterResource("Inventory/ItemControll/" + type + "ItemCtrl", control);
        }

        GameObject potion = Obj("Potion1");
        GameObject xplode = Obj("Xplode", potion.transform);
        Circle(xplode, 3f, true);
        // The kinematic body is on the Potion1 root, while the radius 3 circle sits on its Xplode
        // child; full kinematic contacts are turned on for the body that Body returns.
        Body(potion, RigidbodyType2D.Kinematic).useFullKinematicContacts = true;
        Add<Potion1>(potion);
        Engine.RegisterResource("Inventory/Itens/Potion1", potion);

        GameObject trail = Obj("SpellTrail");
        Add<TrailRenderer>(Obj("Trail", trail.transform));
        Particles(trail.transform);
        Add<SpellTrail>(trail);
        Engine.RegisterResource("Inventory/Itens/SpellTrail", trail);

        GameObject bombarda = Obj("Spell5");
        // The itemId on each spell prefab matches its database entry: 5 for Bombarda here and 6
        // for Leviosa below.
        Add<ItemObj>(bombarda, i => i.itemId = 5);
        Add<PointEffector2D>(bombarda, p => p.forceMagnitude = 30f);
        Add<AudioSource>(bombarda, a => a.clip = Sound("Bombarda"));
        Particles(bombarda.transform);
        Add<Bombarda>(bombarda);
        Circle(bombarda, 3f, true);
        Engine.RegisterResource("Inventory/Itens/Spell5", bombarda);

        GameObject leviosa = Obj("Spell6");
        Add<ItemObj>(leviosa, i => i.itemId = 6);
        Circle(leviosa, 4f, true);
        Body(leviosa, RigidbodyType2D.Kinematic);
        Add<Leviosa>(leviosa);
        Engine.RegisterResource("Inventory/Itens/Spell6", leviosa);
    }
}
