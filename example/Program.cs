// The engine's part for this game: loads the scene, built in code from the game's classes with the
// values an inspector would hold, and plays it from typed lines (see README.md).
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program
{
    public const float FrameLength = 0.05f;

    public static void Main()
    {
        // Numbers printed by interpolation, such as Time.time:F2 and Format, then use a dot
        // whatever the machine's locale is.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        LoadScene();
        foreach (SeedBox box in Object.FindObjectsOfType<SeedBox>())
            Console.WriteLine($"seed box {box.name} at {Format(box.transform.position)}: costs {box.plantPrefab.purchaseCost}, sells for {box.plantPrefab.sellBenefit}");
        Console.WriteLine($"truck at {Format(Object.FindObjectOfType<Truck>().transform.position)}");
        MapManager map = MapManager.instance;
        Console.WriteLine($"field: cells from {Format(map.transform.position)}, {map.width} wide and {map.height} high");
        Console.WriteLine($"each line: <frames> <h> <v> [Space|E|Z|J|Escape...] ({FrameLength} s a frame), or revive, or resume");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Enter reads words[0], so a blank line would throw there.
            if (line.Trim().Length == 0)
                continue;
            Enter(line);
            Console.WriteLine(State());
        }
    }

    /// <summary>Builds the game's scene in a new engine scene and returns its player.</summary>
    public static PlayerController LoadScene()
    {
        Engine.NewScene();

        // Both ranges start full: Range sets value to maxValue.
        ScriptableFloatRange life = Range(100f), time = Range(180f);
        var money = ScriptableObject.CreateInstance<ScriptableFloat>();
        money.value = 30f;
        var inventory = ScriptableObject.CreateInstance<ScriptableInventory>();
        inventory.seedsCapacity = 3;

        var player = New<PlayerController>("Player", 0f, -3f);
        player.speed = 4f;
        player.dashMultiplier = 3f;
        player.interactRadius = 1.2f;
        player.inventory = inventory;
        player.life = life;
        player.money = money;
        player.gameObject.AddComponent<Animator>();
        player.gameObject.AddComponent<Rigidbody2D>();
        // The art is a child so that facing can flip its scale alone. The tests find it by the
        // name Art.
        player.spriteRenderer = New<SpriteRenderer>("Art", 0f, -3f);
        player.spriteRenderer.transform.parent = player.transform;
        player.dust = player.gameObject.AddComponent<ParticleSystem>();
        player.buySound = player.gameObject.AddComponent<AudioSource>();
        player.plantSound = player.gameObject.AddComponent<AudioSource>();
        player.sellSound = player.gameObject.AddComponent<AudioSource>();
        player.rollSound = player.gameObject.AddComponent<AudioSource>();

        // Cells start at this object's position and run 5 across and 3 up. The tests rely on (2,
        // 1) being a field cell and (-1, 1) not being one.
        var map = New<MapManager>("Field", 0f, 0f);
        map.width = 5;
        map.height = 3;
        map.player = player;

        var gameManager = New<GameManager>("GameManager", 0f, 0f);
        gameManager.time = time;
        gameManager.endGamePanel = Panel("EndGamePanel");
        New<PausePanel>("PauseMenu", 0f, 0f).panel = Panel("PausePanel");

        // The truck's art is a child object, so State and the tests reach it with
        // GetComponentInChildren.
        var truck = New<Truck>("Truck", 8f, 1f);
        truck.spriteNormal = new Sprite { name = "Truck" };
        truck.spriteOutlined = new Sprite { name = "TruckOutlined" };
        New<SpriteRenderer>("TruckArt", 8f, 1f).transform.parent = truck.transform;

        // Boxes stand 2 apart at x -3, -1, 1 and 3. Standing at x -2.1 puts the turnip 0.9 away
        // and the tomato 1.1 away, both inside the interact radius of 1.2.
        SeedBox<TurnipPlant>("Turnip", -3f, 5, 10, 2f, 5f);
        SeedBox<TomatoPlant>("Tomato", -1f, 10, 20, 3f, 8f);
        SeedBox<WatermelonPlant>("Watermelon", 1f, 15, 30, 3f, 10f);
        SeedBox<PumpkinPlant>("Pumpkin", 3f, 20, 45, 4f, 12f);

        // The field name must match the script's private field; otherwise GetField gives null and
        // Inspect throws.
        New<Text>("TimeText", 0f, 0f).gameObject.AddComponent<ScriptableFloatRangeAsTimeText>().Inspect("scriptableFloatRange", time);
        New<Slider>("LifeSlider", 0f, 0f).gameObject.AddComponent<ScriptableFloatRangeSlider>().Inspect("scriptableFloatRange", life);
        New<PostProcess>("Camera", 0f, 0f).mat = new Material("PostEffect");
        return player;
    }

    /// <summary>Plays one typed line: frames with the axes held and keys pressed on the first, or a panel's button.</summary>
    public static void Enter(string line)
    {
        // Empty entries are dropped, so repeated spaces are allowed. Callers must not pass a blank
        // line.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words[0] == "revive")
        {
            // The end panel's button.
            MapManager.instance.player.Revive();
            GameManager.Instance.endGamePanel.SetActive(false);
            return;
        }
        if (words[0] == "resume")
        {
            Object.FindObjectOfType<PausePanel>().Hide();
            return;
        }
        // A missing or non-numeric axis throws before any frame runs, but an unknown key name in
        // Enum.Parse can throw after the axes are already set.
        Input.horizontal = float.Parse(words[1], CultureInfo.InvariantCulture);
        Input.vertical = float.Parse(words[2], CultureInfo.InvariantCulture);
        Input.keysDown.AddRange(words.Skip(3).Select(Enum.Parse<KeyCode>));
        // A count of 0 or less runs no frame, yet the axes and keys above stay set.
        for (int frame = int.Parse(words[0]); frame > 0; frame--)
            Engine.Frame(FrameLength);
    }

    public static string State()
    {
        PlayerController player = MapManager.instance.player;
        Truck truck = Object.FindObjectOfType<Truck>();
        // The outline is detected by sprite reference, which works because each box is given its
        // own two Sprite objects.
        var outlined = Object.FindObjectsOfType<SeedBox>().Where(b => b.spriteRenderer.sprite == b.spriteOutlined).Select(b => b.name).ToList();
        if (truck.GetComponentInChildren<SpriteRenderer>().sprite == truck.spriteOutlined)
            outlined.Add(truck.name);
        GameObject endPanel = GameManager.Instance.endGamePanel;
        // The screen has no material until a frame has drawn, so post prints empty at first.
        return $"t={Time.time:F2} pos={Format(player.transform.position)} life={player.life.value}/{player.life.maxValue} money={player.money.value}"
            + $" seeds={player.inventory.seeds.Count} carried={player.inventory.plants.Count} truck={truck.load.Count}"
            + $" planted={Object.FindObjectsOfType<Plant>().Count(p => p.spriteRenderer.enabled)} bullets={Object.FindObjectsOfType<Bullet>().Length}"
            + $" outlined={(outlined.Count > 0 ? string.Join(",", outlined) : "none")} time={Object.FindObjectOfType<Text>().text}"
            + $" slider={Object.FindObjectOfType<Slider>().value:F1} paused={(Object.FindObjectOfType<PausePanel>().panel.activeSelf ? "yes" : "no")}"
            + $" end={(endPanel.activeSelf ? GameManager.Instance.endGameType.ToString() : "none")} post={Engine.screen.material?.name}";
    }

    private static string Format(Vector3 position) => $"({position.x:F2},{position.y:F2})";

    private static T New<T>(string name, float x, float y) where T : Component
    {
        var gameObject = new GameObject(name);
        gameObject.transform.position = new Vector3(x, y, 0f);
        return gameObject.AddComponent<T>();
    }

    private static ScriptableFloatRange Range(float maxValue)
    {
        var range = ScriptableObject.CreateInstance<ScriptableFloatRange>();
        range.value = range.maxValue = maxValue;
        return range;
    }

    private static GameObject Panel(string name)
    {
        var panel = new GameObject(name);
        panel.SetActive(false);
        return panel;
    }

    // A seed box at y -6, with the prefab of the plant that it sells.
    private static void SeedBox<T>(string name, float x, int cost, int sellBenefit, float timeToShoot, float growTime) where T : Plant
    {
        // The renderer sits on the plant's own object. The buy test checks that a bought seed's
        // renderer is on the seed itself.
        var plant = new GameObject(name + "Plant") { isPrefab = true }.AddComponent<T>();
        plant.spriteRenderer = plant.gameObject.AddComponent<SpriteRenderer>();
        plant.shootSound = plant.gameObject.AddComponent<AudioSource>();
        plant.purchaseCost = cost;
        plant.sellBenefit = sellBenefit;
        plant.timeToShoot = timeToShoot;
        plant.growTime = growTime;

        var box = New<SeedBox>(name, x, -6f);
        box.spriteRenderer = box.gameObject.AddComponent<SpriteRenderer>();
        // A box starts with the normal sprite, so nothing is outlined before the first frame.
        box.spriteNormal = box.spriteRenderer.sprite = new Sprite { name = name + "Box" };
        box.spriteOutlined = new Sprite { name = name + "BoxOutlined" };
        box.plantPrefab = plant;
    }

    // Sets a private [SerializeField] field, as the inspector does.
    private static void Inspect(this MonoBehaviour script, string field, object value)
    {
        // NonPublic with Instance finds only fields declared on the script's own type, not private
        // ones of a base class.
        script.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(script, value);
    }
}
