/*
 * Checks the in-match display: the live rank board, edge markers for AIs off screen, litter names
 * over items, camera follow and zoom, the countdown with its ten-second tip, see-through buildings
 * and the guide hints. Each test starts a match, sets positions, scores or scales directly on the
 * game objects, advances time with wait commands and then reads widget text, sprites, colours and
 * transforms by path.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HudTests : GameTest
{
    static readonly Vector3 Away = new Vector3(-30, -30, 0);

    /// <summary>
    /// The child index equals the rank, so child 0 is not a ranked row and children 1 to 8 are the
    /// eight players.
    /// </summary>
    static Transform Row(int rank) => Obj("Canvas/RankList").transform.GetChild(rank);

    [Fact]
    public void RankBoard_SortsByScore_MarksThePlayersRow()
    {
        StartMatch();
        PlayerAI leader = Players.list_playerAI[3];
        // 900 and 800 are set above what any player has this early, so the leader is first and the
        // player second after the board refreshes.
        leader.I_score = 900;
        Self.I_score = 800;
        Run("wait 0.2");
        Assert.Equal(leader.Str_name, Row(1).Find("name").GetComponent<Text>().text);
        Assert.Equal("900", Row(1).Find("score").GetComponent<Text>().text);
        Assert.Equal(Self.Str_name, Row(2).Find("name").GetComponent<Text>().text);
        Assert.Equal(2, Self.I_rankNum);
        // Only the player's own row has its background image enabled; every other row has it off.
        for (int rank = 1; rank <= 8; rank++)
            Assert.Equal(rank == 2, Row(rank).GetComponent<Image>().enabled);
        var scores = Players.list_playerAll.Select(p => p.I_score).ToList();
        // The all-player list itself ends up sorted by descending score, not just the board.
        Assert.Equal(scores.OrderByDescending(s => s), scores);
    }

    [Fact]
    public void Markers_AtTheScreenEdgeForAIsOffScreen_WithRankAndCategoryColour()
    {
        // The red component that each category's marker icon must carry, compared exactly against
        // the icon colour below.
        var colours = new Dictionary<TrashEnum, float> { { TrashEnum.Recyclable, 0.22352941f }, { TrashEnum.Dry, 0.28235295f }, { TrashEnum.Wet, 0.19215687f }, { TrashEnum.Harmful, 0.84705883f } };
        StartMatch();
        Self.B_invulnerability = true;
        Self.transform.position = Away;
        PlayerAI near = Players.list_playerAI[0];
        Run("wait 0.2");
        // Two units from the player keeps this AI on screen, so its marker must be off.
        near.transform.position = Away + new Vector3(2, 0, 0);
        Run("wait 0.2");

        // The first child is skipped, leaving one marker per AI in list order, seven in all.
        Transform[] markers = Obj("Canvas/PlayerAISign").transform.Cast<Transform>().Skip(1).ToArray();
        Assert.Equal(7, markers.Length);
        for (int i = 0; i < 7; i++)
        {
            PlayerAI ai = Players.list_playerAI[i];
            bool offScreen = !Game.IsInView(ai.transform.position);
            Assert.Equal(offScreen && !ai.B_Resurgence, markers[i].gameObject.activeSelf);
            if (!markers[i].gameObject.activeSelf)
                continue;
            Assert.Equal(ai.I_rankNum.ToString(), markers[i].Find("Text").GetComponent<Text>().text);
            Assert.Equal(colours[ai.E_trashType], markers[i].Find("imgTrash").GetComponent<Image>().color.r);
            Vector3 p = markers[i].localPosition;
            // An active marker is pinned to the screen edge: its x is ±570 or its y is ±290,
            // within half a unit.
            Assert.True(System.Math.Abs(System.Math.Abs(p.x) - 570) < 0.5f || System.Math.Abs(System.Math.Abs(p.y) - 290) < 0.5f);
        }
        Assert.False(markers[Players.list_playerAI.IndexOf(near)].gameObject.activeSelf);

        // A marker that moves from the left edge to the right edge turns to face right.
        foreach (PlayerAI ai in Players.list_playerAI)
            ai.F_speed = 0;
        // First far to the left, then far to the right in the next short wait, so the same marker
        // crosses from the left edge to the right edge.
        near.transform.position = Away + new Vector3(-40, 1, 0);
        Run("wait 0.02");
        near.transform.position = Away + new Vector3(54.43949f, -1.5485086f, 0);
        Run("wait 0.02");
        Transform marker = markers[Players.list_playerAI.IndexOf(near)];
        Assert.Equal(570, marker.localPosition.x);
        // On the right edge the marker's local z rotation is 180 degrees.
        Assert.Equal(180, marker.localRotation.eulerAngles.z, 0.01);
    }

    [Fact]
    public void LitterNames_ShownOverItemsOnScreenOnly()
    {
        StartMatch();
        Run("wait 0.1");
        var items = GarbageManager.Instance.list_garbage;
        Transform[] labels = Obj("Canvas/GarbageName").transform.Cast<Transform>().ToArray();
        // One label per item, matched by index; a label holds the item's name only while the item
        // is in view and not changing, otherwise it is empty.
        Assert.Equal(160, labels.Length);
        // Guards against a vacuous pass: at least one item must be in view.
        Assert.Contains(items, g => Game.IsInView(g.transform.position));
        for (int i = 0; i < items.Count; i++)
        {
            bool shown = Game.IsInView(items[i].transform.position) && !items[i].B_changeTime;
            Assert.Equal(shown ? items[i].Str_garbageName : "", labels[i].GetComponent<Text>().text);
        }
    }

    [Fact]
    public void Camera_FollowsThePlayer_ZoomsOutEvery60Points_NotPast12()
    {
        StartMatch();
        Camera camera = Camera.main;
        Self.B_invulnerability = true;
        Self.transform.position = Away;
        Run("wait 0.02");
        // The camera sits on the player's x and y at z −10, with size 7.2 at the start.
        Assert.Equal(new Vector3(Away.x, Away.y, -10), camera.transform.position);
        Assert.Equal(7.2f, camera.orthographicSize, 3);

        // The expected sizes fit 0.9 per whole 60 points once the eaten item adds its points: 136
        // gives two steps and 9.0, 300 gives five and 11.7, and 360 would give 12.6, past 12, so
        // the size stays at 11.7.
        foreach (var (score, size) in new[] { (130, 9.0f), (294, 11.7f), (354, 11.7f) })
        {
            Self.I_score = score;
            // Moving an own-category item onto the player makes it get eaten, which is what
            // triggers the zoom check.
            GarbageManager.Instance.list_garbage.First(g => g.E_garbageType.ToString() == Self.E_trashType.ToString() && !g.B_changeTime)
                .transform.position = Self.transform.position;
            Run("wait 0.6");
            Assert.Equal(size, camera.orthographicSize, 3);
        }
    }

    [Fact]
    public void Timer_CountsDownFromOneThirty_WarnsAt10Seconds_EndsTheMatch()
    {
        StartMatch();
        Assert.Equal("1:30", TextOf("Canvas/TextGameTime"));
        Run("wait 1");
        Assert.Equal("1:29", TextOf("Canvas/TextGameTime"));
        // About 0.2 + 1 + 77 = 78.2 s played leaves 11.8 s, shown as "12" without minutes.
        Run("wait 77");
        Assert.Equal("12", TextOf("Canvas/TextGameTime"));
        Assert.False(Shown("Canvas/GuidePanel/TenScondTip"));
        // At about 10.8 s left the ten-second tip is up; 2 s later it is gone, and the match ends
        // during the next 9 s, hiding the timer.
        Run("wait 1");
        Assert.True(Shown("Canvas/GuidePanel/TenScondTip"));
        Run("wait 2");
        Assert.False(Shown("Canvas/GuidePanel/TenScondTip"));
        Assert.False(Game.B_gameOver);
        Run("wait 9");
        Assert.True(Game.B_gameOver);
        Assert.False(Shown("Canvas/TextGameTime"));
        Assert.True(Shown("Canvas/PanelSettle"));
    }

    [Fact]
    public void Buildings_SeeThroughWhileSomeoneIsBehind()
    {
        StartMatch();
        Self.B_invulnerability = true;
        // Parking the AIs keeps them from standing behind the building and holding it see-through.
        ParkAIs();
        SpriteRenderer building = Obj("Buildings/Building8").GetComponent<SpriteRenderer>();
        Self.transform.position = building.transform.position;
        Run("wait 0.6");
        // While the player is on the building its alpha is 0.3; once the player leaves it returns
        // to 1.
        Assert.Equal(0.3f, building.color.a, 3);
        Self.transform.position = Away;
        Run("wait 0.6");
        Assert.Equal(1f, building.color.a, 3);
    }

    [Fact]
    public void Guide_FingerGoesOnFirstTap_PlayHintsSlideInAndOut()
    {
        StartMatch();
        Assert.True(Shown("Canvas/GuidePanel/FingerTip"));
        Run("wait 1");
        Assert.True(Shown("Canvas/GuidePanel/FingerTip"));
        // The finger hint survives waiting and goes only after a tap.
        Run("tap", "wait 1");
        Assert.False(Shown("Canvas/GuidePanel/FingerTip"));

        Transform hint = Obj("Canvas/GuidePanel/PlayerParent/PlayerTip").transform;
        Run("wait 0.6");
        // The play hint slides in to x 108, moves out to −120 after 4 s, then comes back in with
        // the next picture, guide1.
        Assert.Equal(108, hint.localPosition.x, 3);
        Assert.Equal("guide0", SpriteOf("Canvas/GuidePanel/PlayerParent/PlayerTip/Image"));
        Run("wait 4");
        Assert.Equal(-120, hint.localPosition.x, 3);
        Run("wait 4");
        Assert.Equal(108, hint.localPosition.x, 3);
        Assert.Equal("guide1", SpriteOf("Canvas/GuidePanel/PlayerParent/PlayerTip/Image"));
    }
}
