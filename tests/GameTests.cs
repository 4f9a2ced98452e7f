/*
 * Loads the example's scene and drives it frame by frame through Program.Enter, checking walking,
 * rolling, the buy, plant, gather and sell loop, each plant's volley, damage, death, pause, the
 * HUD, the round timer and the post effect. A line starts with a frame count, then the x and y
 * input, then an optional key; words such as revive and resume are entered as whole lines. The
 * helpers chain: Buy stands on a box and presses E, BuyAndPlant then presses E on a cell, Gather
 * waits out the growth and presses E again.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// Each test loads the example's scene and plays it through Program.Enter. The engine holds one
// scene, so the tests stay in this one class, which xunit runs one test at a time.
public class GameTests
{
    /// <summary>
    /// xunit builds a new instance for each test, so this initializer loads a fresh scene and
    /// player before every test.
    /// </summary>
    private readonly PlayerController player = Program.LoadScene();

    private static void Enter(string line) => Program.Enter(line);

    /// <summary>
    /// Turns seconds into frames with zero input: ceil(seconds / FrameLength) plus one spare frame.
    /// With a frame length of 0.25 s, waiting 0.5 s enters "3 0 0".
    /// </summary>
    private static void Wait(float seconds) => Enter($"{(int)Math.Ceiling(seconds / Program.FrameLength) + 1} 0 0");

    private void Stand(float x, float y) => player.transform.position = new Vector3(x, y, 0f);

    /// <summary>
    /// First throws if no box has that name.
    /// </summary>
    private static SeedBox Box(string name) => Object.FindObjectsOfType<SeedBox>().First(b => b.name == name);

    private static Bullet[] Bullets() => Object.FindObjectsOfType<Bullet>();

    private Plant Buy(string box)
    {
        Stand(Box(box).transform.position.x, Box(box).transform.position.y);
        Enter("1 0 0 E");
        // LastOrDefault gives null when the purchase was refused, which the buying-rules test
        // relies on.
        return player.inventory.seeds.LastOrDefault();
    }

    private Plant BuyAndPlant(string box, float x, float y)
    {
        // With an empty seed bag the bought seed is the one planted, because planting takes the
        // oldest seed; the same object is returned as the planted plant.
        Plant seed = Buy(box);
        Stand(x, y);
        Enter("1 0 0 E");
        return seed;
    }

    private Plant Gather()
    {
        Plant plant = BuyAndPlant("Turnip", 2f, 1f);
        // The player still stands on (2, 1), so the next E gathers this plant.
        Wait(plant.growTime);
        Enter("1 0 0 E");
        return plant;
    }

    // Plants a seed at (2, 1), stands the player at (x, y) and returns the plant's next volley.
    private Bullet[] NextVolley(string box, float x, float y)
    {
        Plant plant = BuyAndPlant(box, 2f, 1f);
        Stand(x, y);
        // The snapshot is taken after planting, so a bullet fired as the plant goes in is left out
        // and only the volley after timeToShoot remains.
        Bullet[] before = Bullets();
        Wait(plant.timeToShoot);
        return Bullets().Except(before).ToArray();
    }

    [Fact]
    public void Walk_MovesAtSpeedAndFacesTheWayItGoes()
    {
        Enter("20 1 0");
        // Twenty frames of full right input cover player.speed units, checked to three decimals.
        Assert.Equal(player.speed, player.transform.position.x, 3);
        // The sign of the art's x scale shows the facing: 1 to the right, -1 after one frame of
        // left input.
        Assert.Equal(1f, player.spriteRenderer.transform.localScale.x);
        Enter("1 -1 0");
        Assert.Equal(-1f, player.spriteRenderer.transform.localScale.x);
    }

    [Fact]
    public void Roll_IsFasterAndInvulnerableUntilDashDurationEnds()
    {
        Enter("1 1 0 Space");
        Assert.Equal(player.speed * player.dashMultiplier, player.GetComponent<Rigidbody2D>().velocity.x, 3);
        // Ten frames in, the roll is still running, so the player must still be invulnerable.
        Enter("10 1 0");
        Assert.True(player.isInvulnerable);
        Wait(player.dashDuration);
        Assert.False(player.isInvulnerable);
        Assert.False(player.isRolling);
        Assert.Equal(1, player.dust.plays);
    }

    [Fact]
    public void Buy_TakesTheCostAndCarriesAHiddenSeedOfItsOwn()
    {
        float money = player.money.value;
        Plant seed = Buy("Tomato");
        Assert.Equal(money - Box("Tomato").plantPrefab.purchaseCost, player.money.value);
        Assert.IsType<TomatoPlant>(Assert.Single(player.inventory.seeds));
        Assert.False(seed.spriteRenderer.enabled);
        // The seed's renderer sits on its own game object, so hiding it hides no other object.
        Assert.Same(seed.gameObject, seed.spriteRenderer.gameObject);
    }

    [Fact]
    public void Plant_PutsTheSeedShownOnTheCellUnderThePlayer()
    {
        // (2.2, 0.8) is snapped to the cell (2, 1).
        Plant plant = BuyAndPlant("Turnip", 2.2f, 0.8f);
        Assert.Empty(player.inventory.seeds);
        Assert.True(plant.spriteRenderer.enabled);
        Assert.Equal(new Vector3(2f, 1f, 0f), plant.transform.position);
    }

    [Fact]
    public void Gather_CarriesTheGrownPlantHiddenAndStopsItShooting()
    {
        Plant plant = Gather();
        Assert.Same(plant, Assert.Single(player.inventory.plants));
        Assert.False(plant.spriteRenderer.enabled);
        // Two full shooting intervals with no new sound show the gathered plant no longer fires.
        int shots = plant.shootSound.plays;
        Wait(2 * plant.timeToShoot);
        Assert.Equal(shots, plant.shootSound.plays);
    }

    [Fact]
    public void Sell_PaysTheSellBenefitAndLoadsThePlantOnTheTruck()
    {
        Plant plant = Gather();
        Truck truck = Object.FindObjectOfType<Truck>();
        float money = player.money.value;
        Stand(truck.transform.position.x, truck.transform.position.y);
        Enter("1 0 0 E");
        Assert.Equal(money + plant.sellBenefit, player.money.value);
        Assert.Empty(player.inventory.plants);
        Assert.Same(plant, Assert.Single(truck.load));
        // Selling parents the plant under the truck's transform.
        Assert.Same(truck.transform, plant.transform.parent);
    }

    [Fact]
    public void Turnip_FiresOneBulletAtThePlayer()
    {
        // Plant at (2, 1), player at (2, -2): the direction (0, -3) normalizes to exactly (0, -1).
        Assert.Equal(new Vector2(0f, -1f), Assert.Single(NextVolley("Turnip", 2f, -2f)).velDir);
    }

    [Fact]
    public void Tomato_FiresFiveBulletsAtThePlayer()
    {
        // Player straight to the right of (2, 1), so all five bullets travel along (1, 0).
        Bullet[] volley = NextVolley("Tomato", 5f, 1f);
        Assert.Equal(5, volley.Length);
        Assert.All(volley, b => Assert.Equal(new Vector2(1f, 0f), b.velDir));
    }

    [Fact]
    public void Watermelon_FiresEightBulletsAroundItself()
    {
        Bullet[] volley = NextVolley("Watermelon", -5f, -5f);
        // Eight distinct directions with the player far off show the ring ignores where the player
        // is.
        Assert.Equal(8, volley.Select(b => b.velDir).Distinct().Count());
    }

    [Fact]
    public void Pumpkin_SpreadsSixteenBulletsOverTimeToShoot()
    {
        Plant plant = BuyAndPlant("Pumpkin", 2f, 1f);
        Stand(-5f, -5f);
        // Right after planting a single bullet exists; halfway through the interval some but not
        // all sixteen are out.
        Assert.Single(Bullets());
        Wait(plant.timeToShoot / 2f);
        Assert.InRange(Bullets().Length, 2, 15);
        // The two waits add up to one second short of timeToShoot plus the spare frames, and all
        // sixteen bullets must be out by then.
        Wait(plant.timeToShoot / 2f - 1f);
        Assert.Equal(16, Bullets().Length);
    }

    [Fact]
    public void BulletHit_TakesLifeAndBlinksThePlayerInvulnerableForASecond()
    {
        // The player stands on the plant's cell, so the bullet fired on planting hits on the next
        // frame.
        BuyAndPlant("Turnip", 2f, 1f);
        float damage = Assert.Single(Bullets()).damage;
        SpriteRenderer art = player.transform.Find("Art").GetComponent<SpriteRenderer>();
        Enter("1 0 0");
        Assert.Equal(player.life.maxValue - damage, player.life.value);
        Assert.True(player.isInvulnerable);
        // Over five more frames the art's alpha must drop to 0 at least once, showing the blink.
        Assert.Contains(0f, Enumerable.Range(0, 5).Select(_ => { Enter("1 0 0"); return art.color.a; }).ToList());
        Wait(1f);
        Assert.False(player.isInvulnerable);
        // Once invulnerability ends the alpha is back to fully opaque.
        Assert.Equal(1f, art.color.a);
    }

    [Fact]
    public void Death_EndsTheGameAndStopsThePlayer_ReviveBringsItBack()
    {
        // One point of life means the first bullet kills.
        player.life.value = 1f;
        BuyAndPlant("Turnip", 2f, 1f);
        Enter("1 1 0");
        GameManager game = GameManager.Instance;
        Assert.Equal(GameManager.EndGameType.PlayerDeath, game.endGameType);
        Assert.True(game.endGamePanel.activeSelf);
        Assert.False(player.enabled);
        Enter("5 1 0");
        // Five frames of right input leave the dead player on (2, 1), since the player component
        // is disabled.
        Assert.Equal(new Vector3(2f, 1f, 0f), player.transform.position);

        Enter("revive");
        Assert.False(game.endGamePanel.activeSelf);
        Assert.Equal(player.life.maxValue, player.life.value);
        // Reviving refills life but leaves money at zero.
        Assert.Equal(0f, player.money.value);
        Enter("5 1 0");
        Assert.True(player.transform.position.x > 2f);
    }

    [Fact]
    public void Pause_EscapeShowsThePanelAndStopsTime_ResumeGoesOn()
    {
        PausePanel pause = Object.FindObjectOfType<PausePanel>();
        Enter("1 0 0 Escape");
        Assert.True(pause.panel.activeSelf);
        float time = Time.time;
        Enter("10 1 0");
        // While paused, time does not advance and ten frames of input move the player nowhere.
        Assert.Equal(time, Time.time);
        Assert.Equal(0f, player.transform.position.x);

        Enter("resume");
        Assert.False(pause.panel.activeSelf);
        Enter("10 1 0");
        Assert.True(Time.time > time);
        Assert.True(player.transform.position.x > 0f);
    }

    [Fact]
    public void Hud_ShowsTheRoundTimeAndTheSliderReachesTheLife()
    {
        // 125.7 seconds counting down through the wait still shows 125 whole seconds, that is 2 ×
        // 60 + 5, as "02:05"; the wait also gives the life slider time to reach 40.
        GameManager.Instance.time.value = 125.7f;
        player.life.value = 40f;
        Wait(0.6f);
        Assert.Equal("02:05", Object.FindObjectOfType<Text>().text);
        Assert.Equal(40f, Object.FindObjectOfType<Slider>().value);
    }

    [Fact]
    public void RoundTimer_EndsTheRoundOnceWithTimeUp()
    {
        GameManager game = GameManager.Instance;
        game.time.value = 0.5f;
        Wait(0.5f);
        // The timer stops at zero instead of going negative.
        Assert.Equal(0f, game.time.value);
        Assert.Equal(GameManager.EndGameType.TimeUp, game.endGameType);
        Assert.True(game.endGamePanel.activeSelf);
        game.endGamePanel.SetActive(false);
        // After the panel is hidden, another second must not reopen it, so time up fires only
        // once.
        Wait(1f);
        Assert.False(game.endGamePanel.activeSelf);
    }

    [Fact]
    public void PostEffect_DrawsTheCameraImageThroughItsMaterial()
    {
        Enter("1 0 0");
        // Engine.screen records its last Blit, so the post effect must have drawn the camera image
        // through its own material.
        Assert.Same(Object.FindObjectOfType<PostProcess>().mat, Engine.screen.material);
        Assert.Same(Engine.cameraImage, Engine.screen.source);
    }

    // The rules that the jobs rest on.

    [Fact]
    public void Buying_NeedsTheCostInMoneyAndRoomInTheSeedBag()
    {
        // One short of the price: the purchase is refused and nothing is taken.
        player.money.value = Box("Pumpkin").plantPrefab.purchaseCost - 1;
        Buy("Pumpkin");
        Assert.Empty(player.inventory.seeds);

        player.money.value = 1000f;
        // Tries one more purchase than the bag holds; with a capacity of 3, four tries keep 3
        // seeds and charge 3 × cost.
        for (int i = 0; i <= player.inventory.seedsCapacity; i++)
            Buy("Pumpkin");
        Assert.Equal(player.inventory.seedsCapacity, player.inventory.seeds.Count);
        Assert.Equal(1000f - player.inventory.seedsCapacity * Box("Pumpkin").plantPrefab.purchaseCost, player.money.value);
    }

    [Fact]
    public void Planting_TakesTheOldestSeedAndOnlyAFreeFieldCell()
    {
        Plant turnip = Buy("Turnip");
        Plant tomato = Buy("Tomato");
        // (-1, 1) is not a free field cell, so E plants nothing and both seeds stay.
        Stand(-1f, 1f);
        Enter("1 0 0 E");
        Assert.Equal(2, player.inventory.seeds.Count);

        Stand(2f, 1f);
        Enter("1 0 0 E");
        Assert.True(turnip.spriteRenderer.enabled);
        Assert.Same(tomato, Assert.Single(player.inventory.seeds));
        // The cell is now taken, so a second E leaves the tomato in the bag.
        Enter("1 0 0 E");
        Assert.Same(tomato, Assert.Single(player.inventory.seeds));
    }

    [Fact]
    public void Gathering_WaitsUntilThePlantHasGrown()
    {
        Plant plant = BuyAndPlant("Turnip", 2f, 1f);
        // One second before growTime the plant stays in the field and visible.
        Wait(plant.growTime - 1f);
        Enter("1 0 0 E");
        Assert.Empty(player.inventory.plants);
        Assert.True(plant.spriteRenderer.enabled);
    }

    [Fact]
    public void SeedBoxes_OnlyTheNearestInReachIsOutlined()
    {
        SeedBox turnip = Box("Turnip"), tomato = Box("Tomato");
        // Moving 0.2 to the right from here hands the outline from the turnip box to the tomato
        // box, so only the nearer one is outlined.
        Stand(-2.1f, -6f);
        Enter("1 0 0");
        Assert.Same(turnip.spriteOutlined, turnip.spriteRenderer.sprite);
        Assert.Same(tomato.spriteNormal, tomato.spriteRenderer.sprite);
        Stand(-1.9f, -6f);
        Enter("1 0 0");
        Assert.Same(turnip.spriteNormal, turnip.spriteRenderer.sprite);
        Assert.Same(tomato.spriteOutlined, tomato.spriteRenderer.sprite);
        // At (-1, -3) no box is within reach, so none is outlined.
        Stand(-1f, -3f);
        Enter("1 0 0");
        Assert.Same(tomato.spriteNormal, tomato.spriteRenderer.sprite);
    }

    [Fact]
    public void Truck_IsOutlinedOnlyInReachWithPlantsToSell()
    {
        Truck truck = Object.FindObjectOfType<Truck>();
        SpriteRenderer truckRenderer = truck.GetComponentInChildren<SpriteRenderer>();
        Stand(truck.transform.position.x, truck.transform.position.y);
        Enter("1 0 0");
        Assert.Same(truck.spriteNormal, truckRenderer.sprite);
        // Puts the prefab straight into the carried plants to give the truck something to buy.
        player.inventory.plants.Add(Box("Turnip").plantPrefab);
        Enter("1 0 0");
        Assert.Same(truck.spriteOutlined, truckRenderer.sprite);
        // Two units above the truck is out of reach, so the outline goes again.
        Stand(truck.transform.position.x, truck.transform.position.y + 2f);
        Enter("1 0 0");
        Assert.Same(truck.spriteNormal, truckRenderer.sprite);
    }
}
