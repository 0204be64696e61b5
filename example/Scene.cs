// Builds what the game's Unity scene holds, as Unity would load it; scenes are not written here.
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Splines;

/// <summary>
/// Builds the game's objects from nothing on each load: the Script object with its managers wired
/// by events, an inactive holder of prefab tiles and the item icon, the start tile and the train
/// cars. The static fields hold the objects from the latest Load.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Stops after the start tile; END must stay last. At the JUNCTION (index 6), SpawnNext reads
    /// route[7] and route[7 + 2] for the signs, REDWOOD and REGULAR, so enough entries must follow
    /// it.
    /// </summary>
    public static TileType[] route = {TileType.TIMBER, TileType.COAL, TileType.REDWOOD, TileType.CRANE, TileType.NONE,
        TileType.COAL, TileType.JUNCTION, TileType.REDWOOD, TileType.CRANE, TileType.REGULAR, TileType.END};
    /// <summary>
    /// Its length sets how many cars are built (four), and gaps[0] also places the redwood tile's
    /// rock.
    /// </summary>
    static readonly float[] gaps = {2, 5, 5, 5};

    /// <summary>
    /// Parent of every prefab tile; MakeTile needs it set first.
    /// </summary>
    static Transform prefabs;
    /// <summary>
    /// Given to every item and car, so it is made before any MakeItem or MakeCar call.
    /// </summary>
    static Transform iconPrefab;
    /// <summary>
    /// Set first in Load so MakeTile can hand it to each tile.
    /// </summary>
    static GameManager gameManager;

    /// <summary>
    /// Order matters: the managers and their wiring come first, then the prefab holder and icon
    /// that the Make helpers read, then the tiles, the start tile and the cars.
    /// </summary>
    public static GameManager Load()
    {
        // Program finds the GameManager through this name.
        GameObject script = new GameObject("Script");
        gameManager = script.AddComponent<GameManager>();
        Select select = script.AddComponent<Select>();
        TileSpawner tileSpawner = script.AddComponent<TileSpawner>();
        TrainManager trainManager = script.AddComponent<TrainManager>();
        SoundManager soundManager = script.AddComponent<SoundManager>();
        soundManager.soundHolder = Make("Sounds", script.transform, Vector3.zero).gameObject;
        // These names match the ones GameManager plays and stops.
        foreach (string sound in new[] {"Train", "Coin", "Pickup", "Crash"})
            Make(sound, soundManager.soundHolder.transform, Vector3.zero).gameObject.AddComponent<AudioSource>();
        // Tagged so Camera.main finds it when Program projects the mouse.
        Make("Main Camera", null, new Vector3(0, 50, 0)).gameObject.AddComponent<Camera>().tag = "MainCamera";

        gameManager.trainManager = trainManager;
        gameManager.tileSpawner = tileSpawner;
        gameManager.soundManager = soundManager;
        gameManager.route = route;
        gameManager.moneyText = Text(Make("Money", null, Vector3.zero), "");
        gameManager.endText = Text(Make("End", null, Vector3.zero), "");
        // Hidden until EndGame writes and shows it.
        gameManager.endText.gameObject.SetActive(false);
        select.gameManagerScript = gameManager;
        select.itemClickEvent.AddListener(gameManager.ItemClicked);
        select.itemHoverEvent.AddListener(gameManager.ItemHovered);
        select.itemUnhoverEvent.AddListener(gameManager.ItemUnhovered);
        tileSpawner.gameManager = gameManager;
        // Each tile spawned sets the trains moving through TrainManager's listener.
        tileSpawner.tileSpawnedEvent.AddListener(trainManager.MoveTrainsListener);

        // Prefabs sit under an inactive holder, so only their copies run.
        prefabs = Make("Prefabs", null, Vector3.zero);
        prefabs.gameObject.SetActive(false);
        iconPrefab = Make("Icon", prefabs, Vector3.zero);
        ItemIcon icon = iconPrefab.gameObject.AddComponent<ItemIcon>();
        icon.animator = iconPrefab.gameObject.AddComponent<Animator>();
        icon.itemIconText = Text(iconPrefab, "");
        icon.redColor = new Color(1, 0, 0, 1);
        trainManager.splineGuidePrefab = Make("Spline Guide", prefabs, Vector3.zero).gameObject.AddComponent<SplineAnimate>();
        trainManager.splineGuidePrefab.MaxSpeed = 8;
        // tiles[0] is the NONE tile used as the start; the junction is appended last, at index 7,
        // and every other tile is 20 long.
        tileSpawner.tiles = new[] {TileType.NONE, TileType.REGULAR, TileType.TIMBER, TileType.REDWOOD, TileType.COAL, TileType.CRANE, TileType.END}
            .Select(type => MakeTile(type, 20)).Append(MakeJunction()).ToArray();

        // A copy made at the root, so unlike the prefab it is active.
        Tile start = Object.Instantiate(tileSpawner.tiles[0]);
        // Only the start tile is given a tutorial text here; GameManager shows it while the train
        // stands and hides it on departure.
        Serialize(start, "tutorialText", Text(Make("Tutorial", start.transform, new Vector3(-8, 0, 0)),
            "Click logs and coal to load them,\nthen go to the next stop").gameObject);
        // The spawner begins at the start tile, which ShowTutorial reads during SetupGame.
        Serialize(tileSpawner, "currTile", start);

        trainManager.gaps = gaps;
        // Cars are named by their index, Car 1 to Car 4.
        trainManager.trains = Enumerable.Range(0, gaps.Length).Select(MakeCar).ToArray();
        // The smoke rides on the front car, 3 above it.
        trainManager.particles = Make("Smoke", trainManager.trains[0].transform, Vector3.up * 3).gameObject.AddComponent<ParticleSystem>();
        return gameManager;
    }

    /// <summary>
    /// Builds a prefab tile: a ground box 30 wide and length deep, a Next Stop marker 6 ahead, and
    /// for every type but junction an info sign plus that type's items.
    /// </summary>
    static Tile MakeTile(TileType type, float length)
    {
        Tile tile = Make(type + " Tile", prefabs, Vector3.zero).gameObject.AddComponent<Tile>();
        tile.tileType = type;
        tile.length = length;
        tile.gameManager = gameManager;
        tile.nextStop = Make("Next Stop", tile.transform, Vector3.forward * 6);
        Transform ground = Make("Ground", tile.transform, Vector3.zero);
        ground.gameObject.AddComponent<MeshRenderer>();
        ground.gameObject.AddComponent<RenderFirst>();
        // Size 0.2 centred at -0.1 puts the ground's top at y 0, where items stand.
        Box(ground, new Vector3(30, 0.2f, length), Vector3.down * 0.1f);
        // The junction's items and branches are added by MakeJunction.
        if(type == TileType.JUNCTION)
            return tile;

        Item info = MakeItem(tile.transform, "Info Sign", ItemType.InfoSign, new Vector3(-5, 0, 8));
        // REGULAR and END tiles get only the info sign; the timber tile has two logs, at z 6 and z
        // 2.
        tile.itemList = type == TileType.TIMBER ? new[] {info, MakeItem(tile.transform, "Timber", ItemType.TimberItem, new Vector3(5, 0, 6)),
                MakeItem(tile.transform, "Timber", ItemType.TimberItem, new Vector3(5, 0, 2))}
            : type == TileType.REDWOOD ? new[] {info, MakeItem(tile.transform, "Redwood", ItemType.RedWoodItem, new Vector3(5, 0, 4))}
            : type == TileType.COAL ? new[] {info, MakeItem(tile.transform, "Coal", ItemType.CoalItem, new Vector3(5, 0, 4))}
            : type == TileType.CRANE ? new[] {info, MakeItem(tile.transform, "Timber Price", ItemType.TimberCostSign, new Vector3(-5, 0, 2)),
                MakeItem(tile.transform, "Redwood Price", ItemType.RedwoodCostSign, new Vector3(-5, 0, -2))}
            : type == TileType.NONE ? new[] {info, MakeItem(tile.transform, "Car Price", ItemType.CarCostSign, new Vector3(-5, 0, 2)),
                MakeItem(tile.transform, "Log Car", ItemType.LogCarItem, new Vector3(5, 0, 6)),
                MakeItem(tile.transform, "Coal Car", ItemType.CoalCarItem, new Vector3(5, 0, 0))}
            : new[] {info};

        if(type == TileType.REDWOOD)
        {
            // The rock hangs above where the front car, the log car, stops.
            Transform rock = Make("Rock", tile.transform, tile.nextStop.localPosition + new Vector3(1.5f, 8, -gaps[0]));
            // With the stop at (0, 0, 6) and gaps[0] of 2, the rock sits at (1.5, 8, 4).
            Box(rock, Vector3.one, Vector3.zero);
            Rockslide rockslide = rock.gameObject.AddComponent<Rockslide>();
            rockslide.tile = tile;
            rockslide.rock = rock.gameObject.AddComponent<Rigidbody>();
            rockslide.animator = rock.gameObject.AddComponent<Animator>();
            rockslide.force = 1;
            // The trigger fires once, as the first car body reaches the stop.
            MakeTrigger(tile).trainEvent.AddListener(rockslide.TriggerListener);
        }
        else if(type == TileType.COAL)
            MakeTrigger(tile).trainEvent.AddListener(tile.SnowTriggered);
        return tile;
    }

    static Tile MakeJunction()
    {
        // MakeTile returns early for a junction, giving it just the ground and the stop marker.
        Tile tile = MakeTile(TileType.JUNCTION, 30);
        tile.isJunction = true;
        tile.itemList = new[] {MakeItem(tile.transform, "Left Sign", ItemType.LeftSign, new Vector3(-5, 0, 8)),
            MakeItem(tile.transform, "Right Sign", ItemType.RightSign, new Vector3(5, 0, 8))};
        tile.LeftSpline = MakeBranch(tile, -16);
        tile.RightSpline = MakeBranch(tile, 16);
        return tile;
    }

    /// <summary>
    /// From the junction's stop onto the tile placed 16 to that side, ending before its rear car's stop.
    /// </summary>
    static SplineContainer MakeBranch(Tile tile, float side)
    {
        SplineContainer branch = Make(side < 0 ? "Left Spline" : "Right Spline", tile.transform, Vector3.zero).gameObject.AddComponent<SplineContainer>();
        // Knots are in tile space: from the stop at z 6, straight to z 10, then across to x of
        // plus or minus 16 at z 13; the guide turns them into world points through the container.
        branch.Spline = new Spline {new BezierKnot(tile.nextStop.localPosition), new BezierKnot(Vector3.forward * 10), new BezierKnot(new Vector3(side, 0, 13))};
        return branch;
    }

    static TrainTrigger MakeTrigger(Tile tile)
    {
        Transform trigger = Make("Trigger", tile.transform, tile.nextStop.localPosition);
        // A 2 by 2 by 2 box centred 1 up at the stop, marked as a trigger so entering car bodies
        // fire it.
        Box(trigger, new Vector3(2, 2, 2), Vector3.up).isTrigger = true;
        return trigger.gameObject.AddComponent<TrainTrigger>();
    }

    static Item MakeItem(Transform parent, string name, ItemType type, Vector3 position)
    {
        Item item = Make(name, parent, position).gameObject.AddComponent<Item>();
        item.itemType = type;
        item.iconPrefab = iconPrefab;
        // Cars use height 4, so their icons float above the taller car bodies.
        item.iconHeight = 2;
        item.itemMesh = Make(name + " Mesh", item.transform, Vector3.zero);
        // A unit box lifted by half its height so it sits on the ground.
        Box(item.itemMesh, Vector3.one, Vector3.up * 0.5f);
        // Compares by ItemType's order, so the signs must stay at its front.
        if(type <= ItemType.RightSign)
            item.signText = Text(item.transform, "");
        return item;
    }

    static TrainMovement MakeCar(int index)
    {
        TrainMovement car = Make("Car " + (index + 1), null, Vector3.zero).gameObject.AddComponent<TrainMovement>();
        TrainCar trainCar = car.gameObject.AddComponent<TrainCar>();
        trainCar.iconPrefab = iconPrefab;
        trainCar.iconHeight = 4;
        trainCar.LogCar = MakeBody(car, "Log Car Body");
        trainCar.CoalCar = MakeBody(car, "Coal Car Body");
        trainCar.timberModel = MakeItem(trainCar.LogCar, "Timber On Car", ItemType.TimberOnCarItem, Vector3.up * 2).transform;
        trainCar.redWoodModel = MakeItem(trainCar.LogCar, "Redwood On Car", ItemType.RedwoodOnCarItem, Vector3.up * 2).transform;
        // Four coal spots along the car, at z -1.5, -0.5, 0.5 and 1.5.
        trainCar.coalModels = Enumerable.Range(0, 4).Select(i => Make("Coal " + (i + 1), trainCar.CoalCar, new Vector3(0, 2, i - 1.5f))).ToArray();
        // All cargo starts hidden; Program's screen lists only the active models.
        foreach (Transform model in trainCar.coalModels.Append(trainCar.timberModel).Append(trainCar.redWoodModel))
            model.gameObject.SetActive(false);

        // A log car in front and a coal car behind it are bought, and the two slots after are not.
        trainCar.exists = index < 2;
        // Car 1 keeps only its log body and every other car keeps only its coal body, including
        // the unbought slots.
        trainCar.carType = index == 0 ? CarType.LogCar : index == 1 ? CarType.CoalCar : CarType.NullType;
        (index == 0 ? trainCar.CoalCar : trainCar.LogCar).gameObject.SetActive(false);
        return car;
    }

    static Transform MakeBody(TrainMovement car, string name)
    {
        Transform body = Make(name, car.transform, Vector3.zero);
        // TrainTrigger reacts only to this tag.
        body.tag = "Train Car Body";
        Box(body, new Vector3(2, 2, 4), Vector3.up);
        return body;
    }

    static Transform Make(string name, Transform parent, Vector3 localPosition)
    {
        Transform transform = new GameObject(name).transform;
        // With false the local position is kept relative to the parent; a null parent leaves the
        // object at the root.
        transform.SetParent(parent, false);
        transform.localPosition = localPosition;
        return transform;
    }

    static BoxCollider Box(Transform transform, Vector3 size, Vector3 center)
    {
        BoxCollider box = transform.gameObject.AddComponent<BoxCollider>();
        box.size = size;
        box.center = center;
        return box;
    }

    static TMP_Text Text(Transform transform, string text)
    {
        TMP_Text textComponent = transform.gameObject.AddComponent<TMP_Text>();
        textComponent.text = text;
        return textComponent;
    }

    /// <summary>
    /// Sets a serialized property that only the script itself may set, as Unity's serializer does.
    /// </summary>
    static void Serialize(object target, string property, object value)
    {
        // Finds a public property by name; a wrong name leaves GetProperty with null and SetValue
        // throws.
        target.GetType().GetProperty(property).SetValue(target, value);
    }
}
