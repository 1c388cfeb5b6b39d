/*
 * Plays runs in MainScene and checks lane changes, items, gates, enemies and death through the
 * PlayerControl and PlayerStats singletons. StartRun takes the game to the point where the runner
 * has control and cancels random combos, so only the platforms' own pieces and pieces placed by a
 * test appear. Its config callback changes ConfigGameplay, for example rateItem, before Play is
 * clicked. PickUp places an item in the next slot in the runner's lane and waits for the item
 * count to rise. ShowsCooldown reads the cooldown icons on MainMenu.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class RunTests
{
    /// <summary>
    /// The instance is read again on every access, because a scene reload replaces the singletons.
    /// </summary>
    static PlayerControl Player { get { return PlayerControl.instance; } }
    static PlayerStats Stats { get { return PlayerStats.instance; } }

    /// <summary>A start past the first-run tutorial, then Play; the combos' random pieces are held back.</summary>
    internal static void StartRun(System.Action<ConfigGameplay> config = null)
    {
        // A wait of 0 lets the config run before the one-second menu wait and the Play click.
        Play.StartAtMenu(wait: 0);
        if (config != null) config(ConfigGameplay.instance);
        Play.Do("wait 1", "click Play");
        // The result is not asserted. If the runner never gains control, the test's own later
        // checks fail.
        Play.Until(() => Player.canControl, 2);
        // This stops the generator's scheduled RandomGenerateCombo calls by method name.
        RandomGeneratePlatform.instance.CancelInvoke("RandomGenerateCombo");
    }

    /// <summary>
    /// Makes the next item slot ahead in the runner's lane hold the type and runs until the runner picks it up;
    /// with an obstacle, the generator puts one 60 past the slot (350 ahead of the runner, as it places them);
    /// near is typed when the runner is 30 short of the slot.
    /// </summary>
    internal static void PickUp(ItemType type, bool obstacle = false, string near = null)
    {
        // Slots within 1 unit of this lane's x and more than 30 ahead of the runner qualify, and
        // the nearest one is chosen. First throws if there is none.
        float x = Player.directionPos[Player.curDirectPos].x;
        ItemComp slot = Object.FindObjectsOfType<ItemComp>()
            .Where(i => Mathf.Abs(i.transform.position.x - x) < 1 && i.transform.position.z > Player.transform.position.z + 30)
            .OrderBy(i => i.transform.position.z).First();
        slot.InitItem(type);
        if (obstacle)
        {
            // Waiting until the runner is 290 short of the slot means an obstacle placed 350 ahead
            // lands 350 − 290 = 60 past the slot.
            Play.Until(() => Player.transform.position.z >= slot.transform.position.z - 290, 8);
            RandomGeneratePlatform.instance.GenerateObstruction(ObstructionType.ChocoFence, Vector3.zero);
        }
        if (near != null)
        {
            Play.Until(() => Player.transform.position.z >= slot.transform.position.z - 30, 8);
            Play.Do(near);
        }
        // The count is taken before the wait, so any item picked up satisfies the check, not only
        // this one.
        int before = Stats.totalItem;
        Assert.True(Play.Until(() => Stats.totalItem > before, 8));
    }

    static bool ShowsCooldown(string icon)
    {
        // Icons are matched by sprite name, and only active cooldown slots count.
        return MainMenu.instance.CdArr.Any(c => c.activeSelf && c.GetComponent<SkillCooldownComp>().skillIcon.sprite.name == icon);
    }

    [Fact]
    public void TheRunStartsAfterTheAnimationAndSpeedsUp()
    {
        StartRun();
        Assert.True(GameController.instance.isGameStart);
        string early = Play.Do("screen");
        float speed = Stats.oriSpeed;
        string later = Play.Do("wait 4", "screen");
        Assert.True(Stats.distance > 20);
        Assert.True(Stats.oriSpeed > speed);
        Assert.Contains("[Pause]", later);
        // The Distance line must change between the two screens, which shows the HUD is updating.
        Assert.NotEqual(early.Split('\n').First(l => l.StartsWith("Distance:")), later.Split('\n').First(l => l.StartsWith("Distance:")));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void CombosFromTheTablesComeAfterAFewSeconds()
    {
        Play.StartAtMenu(wait: 1);
        Play.Do("click Play");
        // Right after Play the platform holder holds only PlatformComp children. Within 12 seconds
        // a combo piece without one must appear.
        Assert.True(RandomGeneratePlatform.instance.numOfCombo > 0);
        Transform holder = RandomGeneratePlatform.instance.plfHolder.transform;
        Assert.DoesNotContain(holder.Cast<Transform>(), t => !t.GetComponent<PlatformComp>());
        Assert.True(Play.Until(() => holder.Cast<Transform>().Any(t => !t.GetComponent<PlatformComp>()), 12));
    }

    [Fact]
    public void SwipesChangeLanesWithinTheOuterOnesJumpAndSlide()
    {
        StartRun();
        Play.Do("swipe left", "wait 1");
        Assert.Equal(1, Player.curDirectPos);
        // One left swipe from the start lane gives lane 1. A further left swipe stays at 1, and
        // three rights go 1→3→5→5, so lanes step by two and 1 and 5 are the outer lanes.
        Assert.InRange(Player.playerMover.transform.localPosition.x, -21, -17);
        Play.Do("swipe left", "wait 0.2");
        Assert.Equal(1, Player.curDirectPos);
        Play.Do("swipe right", "wait 0.2", "swipe right", "wait 0.2", "swipe right", "wait 0.2");
        Assert.Equal(5, Player.curDirectPos);
        Play.Do("swipe left", "wait 0.2");

        Play.Do("swipe up");
        Assert.True(Player.flyUp);
        Assert.True(Player.modelAnim.IsPlaying("TurnUp"));
        Play.Do("wait 0.8");
        Assert.False(Player.flyUp);
        Play.Do("swipe down");
        Assert.True(Player.slideDown);
        Play.Do("wait 0.8");
        Assert.False(Player.slideDown);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void StarsAndItemsCountAndTheirEffectsEnd()
    {
        // rateItem is raised for this run, and star pickups must raise Stats.stars within 8
        // seconds.
        StartRun(config: c => c.rateItem = 100);
        Assert.True(Play.Until(() => Stats.stars > 0, 8));
        Assert.Contains("Stars: " + (int)Stats.stars, Play.Do("screen"));

        PickUp(ItemType.DoubleStar);
        Assert.True(ShowsCooldown("DoubleStar"));
        int stars = Stats.stars;
        Play.Until(() => Stats.stars > stars, 5);
        // While DoubleStar is active the next star adds 2. Under BigStar below it adds 3.
        Assert.Equal(stars + 2, (int)Stats.stars);

        PickUp(ItemType.BigStar);
        Assert.True(ShowsCooldown("BigStar"));
        stars = Stats.stars;
        Play.Until(() => Stats.stars > stars, 5);
        Assert.Equal(stars + 3, (int)Stats.stars);

        PickUp(ItemType.Magnet);
        Assert.True(Player.magnetEnable);
        Assert.True(ShowsCooldown("Magnet"));
        // This star group is placed at x 20 and 40 ahead of the runner. The magnet must bring in
        // at least five stars within two seconds.
        GameObject aside = Object.Instantiate(Resources.Load<GameObject>("Prefaps/Stars"));
        aside.transform.position = new Vector3(20, 0, Player.transform.position.z + 40);
        stars = Stats.stars;
        Assert.True(Play.Until(() => Stats.stars >= stars + 5, 2));
        int[] candies = (int[])SGStorage.Candies.Clone();
        // With these four characters set as owned, the candy goes to slot 5. The total must rise
        // by exactly one.
        foreach (string owned in new[] { "Merry", "Teemo", "Daisy", "Kkosom" })
            SGStorage.charactersLevel[owned] = 1;
        PickUp(ItemType.Candy);
        Assert.Equal(candies.Sum() + 1, SGStorage.Candies.Sum());
        Assert.Equal(candies[5] + 1, SGStorage.Candies[5]);
        // The wait is the magnet's duration taken from itemData.
        Assert.True(Play.Until(() => !Player.magnetEnable, Player.itemData["Magnet"]));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void ShieldTakesOneHitGodAllAndBoomClearsThePlatforms()
    {
        StartRun(config: c => c.rateItem = 100);
        PickUp(ItemType.Shield, true);
        // The shield gives one armor point. The obstacle placed with it takes that point away, and
        // the runner survives with every shield object hidden.
        Assert.Equal(1, Stats.armor);
        Assert.True(Play.Until(() => Stats.armor == 0, 2));
        Assert.True(Stats.isAlive);
        Assert.All(Player.shieldArr, s => Assert.False(s.activeSelf));

        PickUp(ItemType.God, true);
        Assert.True(Player.bonusStarDuringGame > 0);
        Play.Do("wait 1.5");
        Assert.True(Stats.isAlive);

        PickUp(ItemType.Boom);
        // The holders are captured right after Boom. Every child tagged Obstruction or Enemy must
        // be counted as a kill and be gone 1.2 seconds later.
        var holders = RandomGeneratePlatform.instance.platformsVillage.Where(p => p.activeSelf).Select(p => p.GetComponent<PlatformComp>().objectHolder).ToList();
        var cleared = holders.SelectMany(h => h.Cast<Transform>()).Where(t => t.tag == "Obstruction" || t.tag == "Enemy").ToList();
        Assert.NotEmpty(cleared);
        Assert.Equal(cleared.Count, (int)Stats.totalEnemyKill);
        Play.Do("wait 1.2");
        Assert.Empty(holders.SelectMany(h => h.GetComponentsInChildren<EnemyControl>().Cast<Component>().Concat(h.GetComponentsInChildren<ObstructionComp>())));

        PickUp(ItemType.Mask);
        Play.Do("wait 0.5");
        Assert.True(Stats.isOnMask);
        Assert.NotEqual("Laku", Stats.curModel.name);
        Assert.True(Stats.curModel.activeInHierarchy);

        PickUp(ItemType.SuperSpeed);
        Play.Do("wait 1");
        Assert.True(Player.isOnSuperSpeed);
        // SuperSpeed lifts the runner above y 5 within a second.
        Assert.True(Player.transform.position.y > 5);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void ANewRoadGetsAPlatformWhenTheRatesSumToZero()
    {
        StartRun();
        // All village platform rates are set to 0. A new road must still get a platform.
        foreach (GameObject p in RandomGeneratePlatform.instance.platformsVillage) p.GetComponent<PlatformComp>().rate = 0;
        GameObject road = GameController.instance.preInstanceRoad;
        Assert.True(Play.Until(() => GameController.instance.preInstanceRoad != road, 10));
        Assert.NotNull(GameController.instance.preInstanceRoad.GetComponent<RoadController>().curPlf);
    }

    [Fact]
    public void TheSkillChargesWithStarsAndADoubleTapUsesIt()
    {
        // With skillCharging at 20 the bar fills from stars. A double tap before it is full must
        // not start the skill.
        StartRun(config: c => { c.skillCharging = 20; c.rateItem = 100; });
        Play.Do("doubletap");
        Assert.False(Player.skillInUse);
        Assert.True(Play.Until(() => Stats.skillCharge >= 100, 8));
        // A shield item that runs out keeps the charge.
        PickUp(ItemType.Shield);
        // The wait is the shield's duration plus one second. When the item's shield ends, the
        // charge must still be full.
        Assert.True(Play.Until(() => !Player.shieldEffect.activeSelf, Player.itemData["Shield"] + 1));
        Assert.True(Stats.skillCharge >= 100);
        Play.Do("doubletap", "wait 0.1");
        Assert.True(Player.skillInUse);
        // The default character's skill shows as one armor point and an active shield effect.
        Assert.Equal(1, Stats.armor);
        Assert.True(Player.shieldEffect.activeSelf);
    }

    /// <summary>A run as Teemo, whose skill is super speed (owned and chosen as the character screen does), with a full charge.</summary>
    static void StartChargedAsTeemo()
    {
        // CharType 2 and ChangeCharacter run inside the config, so the character is switched
        // before Play is clicked.
        StartRun(c => { c.skillCharging = 20; c.rateItem = 100; SGStorage.charactersLevel["Teemo"] = 1; PlayerPrefs.SetInt("CharType", 2); GameController.instance.ChangeCharacter(); });
        Assert.True(Play.Until(() => Stats.skillCharge >= 100, 8));
    }

    [Fact]
    public void TheSuperSpeedSkillKeepsAnEndingMagnetsMagnetAndGod()
    {
        StartChargedAsTeemo();
        PickUp(ItemType.Magnet);
        Play.Do("wait 2", "doubletap", "wait 0.1");
        // After the item's magnet effect ends, the skill still keeps the magnet and god mode on.
        Assert.True(Play.Until(() => !Player.magnetEffect.activeSelf, Player.itemData["Magnet"]));
        Assert.True(Player.skillInUse);
        Assert.True(Player.magnetEnable && Player.godModeEnable);
    }

    [Fact]
    public void ASuperSpeedItemDuringTheSkillEndsTheSkillsDrain()
    {
        StartChargedAsTeemo();
        // The double tap is typed 30 short of the item, so the skill is running when the
        // SuperSpeed item is picked up. The charge is then below full and the skill is off.
        PickUp(ItemType.SuperSpeed, near: "doubletap");
        Assert.True(Stats.skillCharge < 100);
        Assert.False(Player.skillInUse);
        Play.Do("wait 6");
        // Six seconds later some charge is left, so the drain has stopped.
        Assert.True(Stats.skillCharge > 0);
    }

    [Fact]
    public void TheGatesSpeedUpThrowUpAndGas()
    {
        StartRun(config: c => c.rateItem = 0);
        // The second village and jungle platforms hold a jump gate in the runner's lane; it is shut until the last part.
        RandomGeneratePlatform generator = RandomGeneratePlatform.instance;
        GameObject[] platforms = generator.platformsVillage.Concat(generator.platformsJungle).ToArray();
        // Platforms whose names end in Platform2 must hold exactly two jump gates. They are
        // disabled so the runner passes through them until the last part of the test.
        GameObject[] gated = platforms.Where(p => p.name.EndsWith("Platform2")).ToArray();
        Collider[] gates = gated.SelectMany(p => p.GetComponentsInChildren<MiscPlatformComp>(true)).Where(m => m.type == MiscType.JumpGate).Select(m => m.GetComponent<Collider>()).ToArray();
        Assert.Equal(2, gates.Length);
        foreach (Collider gate in gates) gate.enabled = false;
        GameObject poison = MainCameraController.instance.transform.Find("PoisonGas").gameObject;
        generator.GenerateMics(MiscType.PoisonGas, Vector3.zero);
        Assert.True(Play.Until(() => poison.activeSelf, 6));
        // The gas must show within 6 seconds and hide again within 3.5.
        Assert.True(Play.Until(() => !poison.activeSelf, 3.5f));

        generator.GenerateMics(MiscType.SpeedGate, Vector3.zero);
        float speed = Stats.oriSpeed;
        Assert.True(Play.Until(() => Player.ssSpeedEnable, 6));
        // Inside the speed gate the speed exceeds 1.4 times the speed read before it.
        Assert.True(Stats.speed > speed * 1.4f);
        Assert.True(Play.Until(() => !Player.ssSpeedEnable, 1.5f));

        // Either gated platform wins the pick whenever it is free; the runner meets the next gate laid ahead.
        foreach (GameObject p in platforms)
            p.GetComponent<PlatformComp>().rate = gated.Contains(p) ? 100 : 0;
        foreach (Collider gate in gates) gate.enabled = true;
        // This waits up to 30 seconds for an active gate more than 30 ahead of the runner.
        Assert.True(Play.Until(() => gates.Any(g => g.gameObject.activeInHierarchy && g.transform.position.z > Player.transform.position.z + 30), 30));
        Transform[] skyStars = Player.skyStar.transform.Cast<Transform>().ToArray();
        Assert.NotEmpty(skyStars);
        int stars = Stats.stars;
        // The runner must climb above y 40, land at exactly 0 and collect every sky star.
        Assert.True(Play.Until(() => Player.isOnSky && Player.transform.position.y > 40, 15));
        Assert.True(Play.Until(() => !Player.isOnSky, 5));
        Assert.Equal(0, Player.transform.position.y);
        Assert.All(skyStars, s => Assert.False(s.gameObject.activeSelf));
        Assert.True(Stats.stars >= stars + skyStars.Length);
        Assert.True(Stats.isAlive);
    }

    [Fact]
    public void AChaserWarnsComesFromBehindAndRaisesTheMultiplier()
    {
        StartRun();
        // A chaser spawned from upGeneratePos[0] must double the multiplier at once and show the
        // first warning. It starts behind the runner and is later returned to enemyCache while the
        // runner lives.
        RandomGeneratePlatform.instance.GenerateEnemy(EnemyType.ComeFromBehind, RandomGeneratePlatform.instance.upGeneratePos[0]);
        Assert.Equal(2, Player.multiplier);
        Assert.Contains("Multiplier: x2", Play.Do("wait 0.1", "screen"));
        Assert.True(MainMenu.instance.warnings[0].activeSelf);
        EnemyControl chaser = Object.FindObjectsOfType<EnemyControl>().Single(e => e.type == EnemyType.ComeFromBehind);
        Assert.True(chaser.transform.position.z < Player.transform.position.z);
        Assert.True(Play.Until(() => !chaser.gameObject.activeSelf, 15));
        Assert.Contains(chaser.gameObject, RandomGeneratePlatform.instance.enemyCache);
        Assert.True(Stats.isAlive);

        // The same enemy from upGeneratePos[1] must kill the runner within 10 seconds.
        RandomGeneratePlatform.instance.GenerateEnemy(EnemyType.ComeFromBehind, RandomGeneratePlatform.instance.upGeneratePos[1]);
        Assert.True(Play.Until(() => !Stats.isAlive, 10));
    }

    [Fact]
    public void HittingAnObstacleKillsTheRunner()
    {
        StartRun();
        // A single left swipe from the start lane must run into an obstacle within 10 seconds.
        Play.Do("swipe left");
        Assert.True(Play.Until(() => !Stats.isAlive, 10));
        Assert.False(Player.canControl);
        Assert.True(Stats.GetComponent<Animation>().IsPlaying("Crash"));
        float z = Player.transform.position.z;
        Assert.Contains("[Skip]", Play.Do("wait 1", "screen"));
        // After death the runner's z stays fixed, and the save-me dialog is the current one.
        Assert.Equal(z, Player.transform.position.z);
        Assert.Equal("UISaveMe", UIController.instance.curDlg.name);
    }
}
