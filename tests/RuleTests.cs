/*
 * Judges throws and checks the land-border helpers directly on two bare players, without building
 * a scene. No frame is run, so each component's Awake runs inside AddComponent, but Start and
 * Update never do. Each test gets fresh players, because xUnit makes a new instance per test and
 * the constructor resets the engine first.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules the match rests on: judging a throw, and the land's border.</summary>
public class RuleTests
{
    private readonly List<Player> _players = new List<Player>();

    public RuleTests()
    {
        PlayerLoop.Reset();
        for (int i = 0; i < 2; i++)
        {
            Player player = new GameObject().AddComponent<Player>();
            player.land = player.gameObject.AddComponent<PlayerLand>();
            player.knifeThrow = player.gameObject.AddComponent<PlayerKnifeThrow>();
            _players.Add(player);
        }
        PlayersSpawner.SpawnLands(_players);
        // Player 0 stands at z = -1.25, the point that Throw measures its landing from.
        _players[0].transform.position = new Vector3(0f, 0f, -1.25f);
    }

    /// <summary>An unthrown knife lands at the feet, so the wind alone carries it to landingZ.</summary>
    private PlayerKnifeThrow.Result Throw(float landingZ, out int harmedIndex, out Vector3[] line)
    {
        // For example, a landingZ of 1 gives a wind of (0, 0, 2.25), which carries the knife from
        // -1.25 to 1.
        _players[0].knifeThrow.windDir = new Vector3(0f, 0f, landingZ + 1.25f);
        return _players[0].knifeThrow.GetResult(_players, 0, 0.2f, out harmedIndex, out line);
    }

    private float Area(int player)
    {
        return _players[player].land.GetVertexes().Sum(Utils.GetArea);
    }

    [Fact]
    public void ThrowIntoTheOpponentsLandMovesThePieceOnTheThrowersSide()
    {
        float before = Area(1);
        Assert.Equal(PlayerKnifeThrow.Result.success, Throw(1f, out int harmed, out Vector3[] line));
        Assert.Equal(1, harmed);
        Assert.All(line, p => Assert.Equal(1f, p.z, 3));
        Assert.Equal(2, _players[0].land.GetVertexes().Count);
        Assert.True(_players[1].land.GetVertexes()[0].All(p => p.z >= 1f - 1e-4f));
        // The cut keeps area: what player 1 lost equals player 0's new second piece.
        Assert.Equal(before, Area(1) + Utils.GetArea(_players[0].land.GetVertexes()[1]), 3);
    }

    [Fact]
    public void MissSmallPieceAndWholeRingTaken()
    {
        float before = Area(1);
        // A landing at z = -0.5 is judged a miss: harmed is -1 and no line comes back.
        Assert.Equal(PlayerKnifeThrow.Result.miss, Throw(-0.5f, out int harmed, out Vector3[] line));
        Assert.Equal(-1, harmed);
        Assert.Null(line);

        // A landing at 0.02 is judged small: the line has two points, yet no land moves.
        Assert.Equal(PlayerKnifeThrow.Result.small, Throw(0.02f, out harmed, out line));
        Assert.Equal(2, line.Length);
        Assert.Equal(before, Area(1));
        Assert.Single(_players[0].land.GetVertexes());

        // A landing at 2.45 takes all that is left of player 1's land, and the whole of it becomes
        // player 0's second piece.
        Assert.Equal(PlayerKnifeThrow.Result.success, Throw(2.45f, out harmed, out line));
        Assert.Empty(_players[1].land.GetVertexes());
        Assert.Equal(before, Utils.GetArea(_players[0].land.GetVertexes()[1]), 3);
    }

    [Fact]
    public void OuterBorderIsAnEdgeASeamIsNotAndTheCentreIsFarthestFromBoth()
    {
        List<List<Vector3>> land = new List<List<Vector3>>
        {
            new List<Vector3> { new Vector3(0f, 0f, 0f), new Vector3(1f, 0f, 0f), new Vector3(1f, 0f, 1f), new Vector3(0f, 0f, 1f) },
            new List<Vector3> { new Vector3(1f, 0f, 0f), new Vector3(2f, 0f, 0f), new Vector3(2f, 0f, 1f), new Vector3(1f, 0f, 1f) },
        };
        // The outer side of the left square is an edge; x = 1 is shared by both squares, so it is
        // a seam and no edge; the middle point lies on no side.
        Assert.True(Utils.IsOnEdge(new Vector3(0.5f, 0f, 0f), land));
        Assert.False(Utils.IsOnEdge(new Vector3(1f, 0f, 0.5f), land));
        Assert.False(Utils.IsOnEdge(new Vector3(0.5f, 0f, 0.5f), land));
        // The centre of the left square alone must land within 0.05 of (0.5, 0, 0.5).
        Vector3 center = Utils.FindCenterInside(land.Take(1).ToList());
        Assert.True((center - new Vector3(0.5f, 0f, 0.5f)).magnitude < 0.05f);
    }
}
