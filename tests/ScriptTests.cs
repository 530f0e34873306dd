/*
 * Calls single scripts' methods by hand and checks the children, colours, texts and meshes they
 * leave; Stone and SkinnedCollisionHelper are built on bare objects. Frames pass only through
 * Program.Act waits and direct PlayerLoop.RunFrame calls, so fades, blinks and deferred Destroy
 * show only after one of those.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The scene's scripts on their own. A net scene on a client that is not the master runs no match,
/// so its SandDrawing, ScoresControll and SwipeControll are driven by the test alone.
/// </summary>
public class ScriptTests
{
    public ScriptTests()
    {
        PlayerLoop.Reset();
        PhotonNetwork.isMasterClient = false;
        Program.BuildScene("net");
        // One frame gives the scene's scripts their Start before any test calls them.
        PlayerLoop.RunFrame();
    }

    private static void Wait(float seconds)
    {
        // InvariantCulture keeps the decimal point, so 1.1 stays "1.1" even under a culture that
        // writes a comma.
        Program.Act("wait " + seconds.ToString(System.Globalization.CultureInfo.InvariantCulture));
    }

    private static List<Transform> Children(Component parent, string name)
    {
        return Enumerable.Range(0, parent.transform.childCount).Select(parent.transform.GetChild).Where(t => t.name == name).ToList();
    }

    [Fact]
    public void SandDrawingDrawsSeamsFaintBordersInLineColourAndMarksThatGo()
    {
        SandDrawing sand = Object.FindObjectOfType<SandDrawing>();
        List<List<Vector3>> land = new List<List<Vector3>>
        {
            new List<Vector3> { new Vector3(0f, 0f, 0f), new Vector3(1f, 0f, 0f), new Vector3(1f, 0f, 1f), new Vector3(0f, 0f, 1f) },
            new List<Vector3> { new Vector3(1f, 0f, 0f), new Vector3(2f, 0f, 0f), new Vector3(2f, 0f, 1f), new Vector3(1f, 0f, 1f) },
        };
        sand.DrawPoly(land, 3, Color.clear);
        List<Transform> points = Children(sand, "Point3");
        Color Colour(float x, float z) => points.OrderBy(p => (p.position - new Vector3(x, 0f, z)).magnitude).First().GetComponent<SpriteRenderer>().color;
        // The seam at x = 1, shared by both squares, gets another colour; the outer border at z =
        // 0 gets lineColor.
        Assert.True(Colour(1f, 0.5f) != sand.lineColor);
        Assert.True(Colour(0.5f, 0f) == sand.lineColor);

        sand.DrawOutline(land, 0.5f, true);
        Assert.NotEmpty(Children(sand, "Outline"));
        int dots = Children(sand, "Outline").Count;
        sand.AddCutLine(new[] { new Vector3(-0.5f, 0f, 0f), new Vector3(2.5f, 0f, 0f) }, true);
        // A cut line from x = -0.5 to 2.5 across the land gives three CutLine children, all green
        // when the flag is true.
        Assert.Equal(3, Children(sand, "CutLine").Count);
        Assert.True(Children(sand, "CutLine").All(p => p.GetComponent<SpriteRenderer>().color == Color.green));
        sand.AddCutLine(new[] { Vector3.zero, new Vector3(0.01f, 0f, 0f) }, false);
        sand.AddRangeFlare(Vector3.one, Vector3.one);
        sand.AddWindFlare(Vector3.one, 0f, Vector3.zero);
        // Only the range flare leaves a child; the wind flare called with zero arguments adds
        // none.
        Assert.Single(Children(sand, "RangeFlare"));
        Assert.Empty(Children(sand, "WindFlare"));

        sand.RemoveRangeFlare();
        // After 1.1 s the cut lines and the range flare are gone, and the outline dots are hidden
        // but not destroyed.
        Wait(1.1f);
        Assert.Empty(Children(sand, "CutLine"));
        Assert.Empty(Children(sand, "RangeFlare"));
        Assert.True(Children(sand, "Outline").All(p => !p.gameObject.activeSelf));

        // Hidden twice, the dots are pooled once: two redraws show two full rings of dots.
        sand.HideOutline();
        sand.DrawOutline(land, 0.5f, false);
        sand.DrawOutline(land, 0.5f, false);
        Assert.Equal(2 * dots, Children(sand, "Outline").Count(p => p.gameObject.activeSelf));
    }

    [Fact]
    public void ScoresFlyIntoTheMainTextCountdownShowsAndTurboBlinks()
    {
        ScoresControll scores = Object.FindObjectOfType<ScoresControll>();
        scores.main.text = "50:50";
        // The coroutine runs to its first yield at once, so the flyer already shows 12; after 1.1
        // s the main text's second number is 62.
        scores.StartCoroutine(scores.ScoresFly(1, 12, 62, new Vector2(0.5f, 0.5f)));
        Assert.Equal("12", scores.flyers[1].text);
        Wait(1.1f);
        Assert.Equal("50:62", scores.main.text);

        scores.SetCountDown(3);
        Assert.Equal("3", scores.countdown.text);
        Assert.True(scores.countdown.gameObject.activeSelf);
        scores.SetCountDown(-1);
        Assert.False(scores.countdown.gameObject.activeSelf);

        // The main text's own RectTransform stands in as the turbo icon, so its active flag shows
        // the blink.
        scores.turboIcons = new[] { scores.main.GetComponent<RectTransform>() };
        scores.getTurboPart = () => 0.4f;
        scores.isTurboMode = () => true;
        HashSet<bool> shown = new HashSet<bool>();
        // Ten frames of 0.05 s span 0.5 s, and both the shown and the hidden state must appear in
        // them.
        for (int i = 0; i < 10; i++)
        {
            PlayerLoop.RunFrame();
            shown.Add(scores.main.gameObject.activeSelf);
        }
        Assert.Equal(0.4f, scores.turboFiller.fillAmount);
        Assert.Equal(2, shown.Count);
    }

    [Fact]
    public void SwipeTurnsDiagonalWhenItRisesAndShowsItsTrailUntilReleased()
    {
        SwipeControll swipe = Object.FindObjectOfType<SwipeControll>();
        List<SwipeControll.Type> finished = new List<SwipeControll.Type>();
        int trail = 0;
        swipe.onSwipeFinished = (type, start, end) => finished.Add(type);
        swipe.onSwipe = (type, start, last, current) => trail = System.Math.Max(trail, Children(swipe, "SwipeFlare(Clone)").Count(f => f.gameObject.activeSelf));
        // The first swipe, 300 0, must finish as Horizontal and the second, 0 400, as Diagonal.
        Program.Act("swipe 300 0");
        Program.Act("swipe 0 400");
        Assert.Equal(new[] { SwipeControll.Type.Horizontal, SwipeControll.Type.Diagonal }, finished);
        Assert.True(trail > 4);
        Assert.DoesNotContain(Children(swipe, "SwipeFlare(Clone)"), f => f.gameObject.activeSelf);
    }

    [Fact]
    public void StoneGoesOnTheTurnThatFindsItsCountAtZero()
    {
        Stone stone = new GameObject("Stone").AddComponent<Stone>();
        stone.data = new StoneData { totalTurns = 2 };
        PlayerLoop.RunFrame();
        for (int turn = 0; turn < 2; turn++)
        {
            stone.OnNextTurn();
            PlayerLoop.RunFrame();
            Assert.True(stone);
        }
        // The third turn removes the stone; Destroy waits for the end of the frame, so the check
        // comes after RunFrame.
        stone.OnNextTurn();
        PlayerLoop.RunFrame();
        Assert.False(stone);
    }

    [Fact]
    public void CollisionMeshFollowsAMovedBone()
    {
        GameObject body = new GameObject("Body");
        Transform bone = new GameObject("Bone").transform;
        SkinnedMeshRenderer skin = body.AddComponent<SkinnedMeshRenderer>();
        skin.bones = new[] { bone };
        skin.sharedMesh = new Mesh
        {
            vertices = new[] { new Vector3(1f, 0f, 0f), new Vector3(0f, 1f, 0f) },
            triangles = new int[0],
            bindposes = new[] { bone.localToWorldMatrix },
            boneWeights = new[] { new BoneWeight { weight0 = 1f }, new BoneWeight { weight0 = 0.5f, boneIndex1 = 0, weight1 = 0.5f } },
        };
        SkinnedCollisionHelper helper = new SkinnedCollisionHelper();
        MeshCollider collider = helper.AddCollisionMesh(body);
        Assert.True(collider.sharedMesh.vertices[1] == new Vector3(0f, 1f, 0f));

        // Moving the bone 2 along z must move vertex 0 from (1, 0, 0) to (1, 0, 2).
        bone.position = new Vector3(0f, 0f, 2f);
        Mesh replaced = collider.sharedMesh;
        helper.UpdateCashedCollisionMesh(body);
        Assert.True(collider.sharedMesh.vertices[0] == new Vector3(1f, 0f, 2f));
        PlayerLoop.RunFrame();
        // The mesh that the update swapped out counts as destroyed after the frame.
        Assert.False(replaced);
    }
}
