/*
 * Checks the rules of play: how the 160 litter items and eight players are set up, joystick
 * movement, eating items of one's own or another category, fights settled by scale with the revive
 * panel and paid revival, and AI wandering, chasing and off-screen fights. Tests arrange a
 * situation by moving players and items onto one spot or changing their scale, score or
 * invulnerability, advance time in short waits, and then check scores, counters, panels and
 * positions.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MatchTests : GameTest
{
    static readonly Vector3 Away = new Vector3(-30, -30, 0);

    /// <summary>
    /// Picks the first item whose category matches the player's (own true) or differs from it (own
    /// false), skipping items that are changing; the two category types are compared by their
    /// names.
    /// </summary>
    static Garbage Item(bool own) => GarbageManager.Instance.list_garbage.First(g =>
        (g.E_garbageType.ToString() == Self.E_trashType.ToString()) == own && !g.B_changeTime);

    [Fact]
    public void SetUp_160ItemsAwayFromBuildings_OwnCategoryShines_PlayersSpawnWithNames()
    {
        StartMatch();
        var items = GarbageManager.Instance.list_garbage;
        Assert.Equal(160, items.Count);
        Transform[] buildings = Game.array_tfBuilding;
        // Distances are taken in 2D through the implicit Vector2 conversion: every item is at
        // least 2.5 units from every building.
        Assert.All(items, g => Assert.All(buildings, b => Assert.True(Vector2.Distance(g.transform.position, b.position) >= 2.5f)));
        // Exactly the items of the player's own category carry the shine child.
        Assert.All(items, g => Assert.Equal(g.E_garbageType.ToString() == Self.E_trashType.ToString(), g.transform.Find("shine(Clone)(Clone)") != null));
        // 64 of the 160 items belong to the player's category.
        Assert.Equal(32 + 32, items.Count(g => g.E_garbageType.ToString() == Self.E_trashType.ToString()));

        Assert.Equal(7, Players.list_playerAI.Count);
        Assert.Equal(8, Players.list_playerAll.Count);
        // The first child of the name canvas is skipped; the rest are the players' name labels.
        var labels = Obj("Canvas/PlayerName").transform.Cast<Transform>().Skip(1).Select(t => t.GetComponent<Text>().text).ToList();
        Assert.Contains(UnitySingleton<MachManager>.Instance.Str_nameTrashSelf, labels);
        Assert.All(Players.list_playerAI, ai => Assert.Contains(ai.Str_name, labels));
    }

    [Fact]
    public void Joystick_MovesThePlayerAndTurnsItsSprite_NoInputNoMove_BorderStopsIt()
    {
        StartMatch();
        Self.B_invulnerability = true;
        Vector3 start = Self.transform.position;
        Run("stick 1 0", "wait 1");
        // One second at full stick moves the player 2.5 to 2.6 units right without drift in y.
        Assert.InRange(Self.transform.position.x - start.x, 2.5f, 2.6f);
        Assert.Equal(start.y, Self.transform.position.y, 3);
        // Facing right flips the sprite to a negative x scale; pushing left turns it back to
        // positive.
        Assert.True(Self.transform.localScale.x < 0);

        Run("stick -1 0");
        Assert.True(Self.transform.localScale.x > 0);

        Run("stick 0 0");
        Vector3 still = Self.transform.position;
        Run("wait 1");
        Assert.Equal(still, Self.transform.position);

        Run("stick 1 0", "wait 20");
        // After 20 s the player stops between x 15 and 20 instead of going on, so the border holds
        // it.
        Assert.InRange(Self.transform.position.x, 15f, 20f);
    }

    [Fact]
    public void Eating_OwnCategoryScoresAndGrows_OtherCategoryHurts_ItemMovesElsewhere()
    {
        StartMatch();
        Self.transform.position = Away;
        // The short wait lets the player settle at the new spot before the score is reset and the
        // scale recorded.
        Run("wait 0.1");
        Self.I_score = 0;
        float scale = Self.F_originalScale;

        Garbage wrong = Item(false);
        wrong.transform.position = Away;
        Run("wait 0.02");
        Assert.Equal(0, Self.I_score);
        // A wrong-category item takes 0.02 off the scale, adds no points and shows the hit flash;
        // 0.4 s later the item has been moved more than 10 units away.
        Assert.Equal(scale - 0.02f, Self.F_originalScale, 4);
        Assert.True(Shown("Canvas/ImgBeAttack"));
        Run("wait 0.4");
        Assert.True(Vector3.Distance(wrong.transform.position, Away) > 10);

        Garbage own = Item(true);
        own.transform.position = Away;
        Run("wait 0.02");
        // An own-category item adds 6 points and gives back the 0.02, so the scale returns to its
        // recorded value and the tip shows 6 points.
        Assert.Equal(6, Self.I_score);
        Assert.Equal(scale, Self.F_originalScale, 4);
        Assert.Equal(new Vector3(scale, scale, 0), new Vector3(System.Math.Abs(Self.transform.localScale.x), Self.transform.localScale.y, 0));
        Assert.True(Shown("Canvas/TipScore"));
        Assert.Equal("答对了6分", TextOf("Canvas/TipScore/textTip"));
        Run("wait 0.6");
        Assert.True(Vector3.Distance(own.transform.position, Away) > 10);
        // The eaten item is moved away and its scale set back to one.
        Assert.Equal(Vector3.one, own.transform.localScale);
    }

    [Fact]
    public void Fights_BiggerEatsSmaller_PlayersDeathOpensRevivePanel_ThenReturnsInvulnerable()
    {
        StartMatch();
        Self.transform.position = Away;
        PlayerAI small = Players.list_playerAI[0], big = Players.list_playerAI[1];
        // 0.5 against 0.2 makes the player the bigger one; the small AI's score of 50 is what the
        // kill is scored from here.
        Self.F_originalScale = 0.5f;
        small.F_originalScale = 0.2f;
        small.I_score = 50;
        int score = Self.I_score;
        small.transform.position = Away;
        Run("wait 0.02");
        // The kill adds 10 points, one kill to the player, one death to the AI, and shows the kill
        // tip with both names and the victim's category picture.
        Assert.Equal(score + 10, Self.I_score);
        Assert.Equal(1, Self.I_killEnemyNum);
        Assert.Equal(1, small.I_deadNum);
        Assert.True(Shown("Canvas/TipKill"));
        Assert.Equal(Self.Str_name, TextOf("Canvas/TipKill/textKiller"));
        Assert.Equal(small.Str_name, TextOf("Canvas/TipKill/textKilled"));
        Assert.Equal(small.E_trashType.ToString(), SpriteOf("Canvas/TipKill/imgKilled"));
        Run("wait 0.4");
        Assert.False(small.gameObject.activeSelf);

        // The roles turn: at 0.2 the player is now smaller than the 0.6 AI placed on it, so the
        // player dies.
        Self.F_originalScale = 0.2f;
        big.F_originalScale = 0.6f;
        big.transform.position = Self.transform.position;
        Run("wait 0.02");
        Assert.Equal(1, Self.I_deadNum);
        // Dying clears the score, stops the game behind a blur, opens the revive panel counting
        // from 5 and logs one interstitial ad.
        Assert.Equal(0, Self.I_score);
        Assert.Equal(1, big.I_killEnemyNum);
        Assert.True(Shown("Canvas/PanelResurgence"));
        Assert.True(Game.B_gameStop && Game.rapidBlurEffect.enabled);
        Assert.Equal("5", TextOf("Canvas/PanelResurgence/TextTime"));
        Assert.Equal(1, Count("[ad] interstitial ad would show"));
        Run("wait 2");
        Assert.Equal("3", TextOf("Canvas/PanelResurgence/TextTime"));
        Assert.False(Self.gameObject.activeSelf);

        // 2 + 3.1 s after death the countdown is over: the panel closes, the game runs again and
        // the player returns invulnerable at half alpha; the AI killed earlier is back by now too.
        Run("wait 3.1");
        Assert.False(Shown("Canvas/PanelResurgence"));
        Assert.False(Game.B_gameStop);
        Assert.True(Self.gameObject.activeSelf && Self.B_invulnerability);
        Assert.Equal(0.5f, Self._SpriteRenderer.color.a);
        Assert.True(small.gameObject.activeSelf);
        // Invulnerability lasts under 2.8 s more, after which full alpha returns.
        Run("wait 2.8");
        Assert.False(Self.B_invulnerability);
        Assert.Equal(1f, Self._SpriteRenderer.color.a);
    }

    [Fact]
    public void ReviveNow_CostsTwoHundredCoinsAndRestores_OrShowsItsTip()
    {
        StartMatch();
        Self.transform.position = Away;
        Self.I_score = 40;
        Self.F_originalScale = 0.3f;
        // 0.3 against 0.6 makes the player lose this overlap within the half-second wait.
        Players.list_playerAI[0].F_originalScale = 0.6f;
        Players.list_playerAI[0].transform.position = Away;
        Run("wait 0.5");
        Assert.True(Shown("Canvas/PanelResurgence"));

        // With 0 coins the instant revive only shows its tip and hides the cost text; the panel
        // stays and no coins are taken.
        Run("click Canvas/PanelResurgence/btnImmediatelyResurgence");
        Assert.True(Shown("Canvas/PanelResurgence/btnImmediatelyResurgence/tip"));
        Assert.False(Shown("Canvas/PanelResurgence/btnImmediatelyResurgence/TextScore"));
        Assert.True(Shown("Canvas/PanelResurgence"));
        Assert.Equal(0, PlayerPrefs.GetInt("PlayerSelfCoin"));

        PlayerPrefs.SetInt("PlayerSelfCoin", 250);
        // The click is raised on the button's event directly, without the host's click command.
        Obj("Canvas/PanelResurgence/btnImmediatelyResurgence").GetComponent<Button>().onClick.Invoke();
        // 250 − 200 = 50 coins are left and shown; the player returns at once, invulnerable and no
        // longer reviving, with score 40 and scale 0.3 kept.
        Assert.Equal(50, PlayerPrefs.GetInt("PlayerSelfCoin"));
        Assert.Equal("50", TextOf("Canvas/CoinBG/TextCoin"));
        Assert.False(Shown("Canvas/PanelResurgence"));
        Assert.False(Game.B_gameStop);
        Assert.True(Self.gameObject.activeSelf && Self.B_invulnerability && !Self.B_Resurgence);
        Assert.Equal(40, Self.I_score);
        Assert.Equal(0.3f, Self.F_originalScale);
    }

    [Fact]
    public void Fights_AIsSettleByScale_BothSidesTold_EqualOrInvulnerableSpared()
    {
        StartMatch();
        Self.transform.position = Away;
        ParkAIs();
        PlayerAI a = Players.list_playerAI[0], b = Players.list_playerAI[1], c = Players.list_playerAI[2];
        Vector3 spot = new Vector3(40, 40, 0);
        // Two AIs of the same default scale on one spot do not fight: no kills and no deaths.
        a.transform.position = b.transform.position = spot;
        Run("wait 0.02");
        Assert.Equal(0, a.I_killEnemyNum + b.I_killEnemyNum + a.I_deadNum + b.I_deadNum);

        c.F_originalScale = 0.5f;
        a.B_invulnerability = true;
        // c at 0.5 is bigger than both, a is invulnerable and b is not, so only b can be eaten;
        // b's score of 50 sets c's gain.
        b.I_score = 50;
        int scoreBefore = c.I_score, killsShown = 0;
        System.Action<IPlayer, IPlayer> countKill = (killer, killed) => killsShown++;
        // Counts kill-tip events while c arrives; the listener is removed again so it does not
        // stay in EventCenter after the test.
        EventCenter.AddListener(EGameEvent.eGameEvent_UIKillShow, countKill);
        c.transform.position = spot;
        Run("wait 0.02");
        EventCenter.RemoveListener(EGameEvent.eGameEvent_UIKillShow, countKill);
        // One kill is shown: c gains 10 points and a kill, b dies, a is spared.
        Assert.Equal(1, killsShown);
        Assert.Equal(scoreBefore + 10, c.I_score);
        Assert.Equal(0, a.I_deadNum);
        Assert.Equal(1, b.I_deadNum);
        Assert.Equal(1, c.I_killEnemyNum);
        Assert.False(b.gameObject.activeSelf);
        // Within 5.1 s the dead AI returns somewhere inside the ±20 square.
        Run("wait 5.1");
        Assert.True(b.gameObject.activeSelf);
        Assert.InRange(b.transform.position.x, -20, 20);
    }

    [Fact]
    public void Fights_StillOverlappingWhenInvulnerabilityEnds_TheBiggerWins()
    {
        StartMatch();
        Self.transform.position = Away;
        Self.B_invulnerability = true;
        PlayerAI big = Players.list_playerAI[0];
        big.F_originalScale = 0.6f;
        big.transform.position = Away;
        // While the player is invulnerable the overlap kills no one; one short wait after it ends,
        // the bigger AI wins.
        Run("wait 0.1");
        Assert.Equal(0, Self.I_deadNum);
        Self.B_invulnerability = false;
        Run("wait 0.02");
        Assert.Equal(1, Self.I_deadNum);
    }

    [Fact]
    public void AIs_Wander_TurnRoundAtBorders_AreBroughtBackOntoTheMap()
    {
        StartMatch();
        Self.transform.position = Away;
        Run("wait 1.5");
        PlayerAI walker = Players.list_playerAI[0], lost = Players.list_playerAI[1];
        Vector3 before = walker.transform.position;
        Run("wait 1");
        // An AI left alone moves more than 1.5 units in a second.
        Assert.True(Vector3.Distance(before, walker.transform.position) > 1.5f);

        walker.transform.position = new Vector3(18.8f, 0, 0);
        // Rotating the up direction by −90 degrees about z points it towards +x, straight at the
        // border 1.2 units away.
        walker.Q_quaternion = Quaternion.Euler(0, 0, -90);
        // Far outside the map; within 3 s this AI is back inside ±20 on both axes.
        lost.transform.position = new Vector3(30, 30, 0);
        Run("wait 0.4");
        // Turned round at the border; the wander turn may have moved it up to 90 degrees since.
        Assert.True((walker.Q_quaternion * Vector3.up).x < 0);
        Run("wait 3");
        Assert.InRange(lost.transform.position.x, -20, 20);
        Assert.InRange(lost.transform.position.y, -20, 20);
    }

    [Fact]
    public void AIs_ChaseASmallerPlayerOnScreen_GrowAndFightOffScreen()
    {
        StartMatch();
        Self.transform.position = Away;
        Self.B_invulnerability = true;
        ParkAIs();
        // Parked far off the map and away from the invulnerable player, each AI's score still
        // rises by exactly 6 within 1.85 s.
        int[] scores = Players.list_playerAI.Select(ai => ai.I_score).ToArray();
        Run("wait 1.85");
        Assert.Equal(scores.Select(s => s + 6), Players.list_playerAI.Select(ai => ai.I_score));

        PlayerAI chaser = Players.list_playerAI[3];
        // At 0.6 and 6 units to the player's right, this AI is bigger and close, so it starts
        // chasing towards −x and gets within 5 units in a second.
        chaser.F_originalScale = 0.6f;
        chaser.transform.position = Away + new Vector3(6, 0, 0);
        Run("wait 0.1");
        Assert.True(chaser.B_chase);
        Assert.True(chaser.V_dir.x < 0);
        Run("wait 1");
        Assert.True(chaser.transform.position.x - Away.x < 5);

        Run("wait 2");
        // Within 2 more s at least one parked AI has died, so AIs fight while off screen.
        Assert.True(Players.list_playerAI.Sum(ai => ai.I_deadNum) >= 1);
    }
}
