/*
 * The match's screen, drawn through the scene's SandDrawing, ScoresControll, SwipeControll and chat
 * InputField. Scenary tells it what happens; it keeps the scores (each land's share of the sand in
 * percent) and the human's countdown, which runs on the SwipeControll because SetCountDown stops
 * the ScoresControll's own coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class CombatView
{
    /// <summary>How far a knife reaches, shown by the outline around the land and the range flare.</summary>
    private const float KnifeReach = 1f;
    private static readonly string[] ResultWords = { "Есть!", "Мимо", "Маловато" };

    private SandDrawing _sand;
    private ScoresControll _scores;
    private SwipeControll _swipe;
    private InputField _chat;
    /// <summary>The players in the order they were first drawn, which fixes their DrawPoly index.</summary>
    private List<Player> _drawn = new List<Player>();
    private int[] _shares;
    private Player _selected;
    private float _throwTime;
    private int _countdownId;
    private bool _timedOut;
    private bool _completed;

    public void StartInit()
    {
        _sand = Object.FindObjectOfType<SandDrawing>();
        _scores = Object.FindObjectOfType<ScoresControll>();
        _swipe = Object.FindObjectOfType<SwipeControll>();
        _chat = Object.FindObjectOfType<InputField>();
        _swipe.enableSwipes = false;
    }

    public void OnLandChanged(Player player, bool tutorial)
    {
        if (!_drawn.Contains(player)) _drawn.Add(player);
        _sand.DrawPoly(player.land.GetVertexes(), _drawn.IndexOf(player), Color.clear);
        if (tutorial)
        {
            _sand.HideOutline();
            _sand.DrawOutline(player.land.GetVertexes(), KnifeReach, false);
        }
    }

    public void Init(List<Player> players, int humanIndex, float throwTime, System.Action<string> onSay, bool remote)
    {
        _throwTime = throwTime;
        _shares = GetShares(players);
        _scores.main.text = string.Join(":", _shares);
        _chat.onEndEdit.AddListener(onSay);
        Object.FindObjectOfType<LoadingScreen>().Hide();
    }

    /// <summary>Shows the wind of the player whose turn begins and counts a turn for every stone.</summary>
    public void SelectPlayer(Player player, bool isHuman)
    {
        _selected = player;
        Vector3 wind = player.knifeThrow.windDir;
        _sand.AddWindFlare(player.transform.position, Mathf.Atan2(wind.x, wind.z) * Mathf.Rad2Deg, Vector3.one * wind.magnitude);
        foreach (Stone stone in Object.FindObjectsOfType<Stone>())
        {
            stone.OnNextTurn();
        }
    }

    /// <summary>For the human: swipes on, the range flare, and throwTime seconds to throw.</summary>
    public void BeginChoosePosAndDir(bool isHuman, System.Action onTimeout)
    {
        _countdownId++;
        _timedOut = false;
        _swipe.enableSwipes = isHuman && !_completed;
        if (!_swipe.enableSwipes) return;

        _sand.AddRangeFlare(_selected.transform.position, Vector3.one * KnifeReach);
        _swipe.StartCoroutine(CountDown(_countdownId, onTimeout));
    }

    private IEnumerator CountDown(int id, System.Action onTimeout)
    {
        for (int left = (int)_throwTime; left > 0; left--)
        {
            _scores.SetCountDown(left);
            yield return new WaitForSeconds(1f);
            if (id != _countdownId) yield break;
        }
        _timedOut = true;
        StopTurn();
        onTimeout();
    }

    private void StopTurn()
    {
        _countdownId++;
        _scores.SetCountDown(-1);
        _sand.RemoveRangeFlare();
        _swipe.enableSwipes = false;
    }

    /// <summary>False when the human's time ran out.</summary>
    public bool BeginThrow(bool isHuman)
    {
        if (!isHuman) return true;
        if (_timedOut) return false;
        StopTurn();
        return true;
    }

    public void SetThrowResult(PlayerKnifeThrow.Result result, Vector3[] line, Player player, bool isHuman, bool tutorial)
    {
        if (line != null) _sand.AddCutLine(line, result == PlayerKnifeThrow.Result.success);
        player.text.text = ResultWords[(int)result];
        player.text.transform.parent.GetComponent<RawImage>().color = .6f * Color.white;
    }

    /// <summary>Redraws the lands and flies the new scores; true when the harmed land is gone and the match is over.</summary>
    public bool CheckCombat(List<Player> players, int humanIndex, ref int current, int harmedIndex, bool tutorial)
    {
        int[] shares = GetShares(players);
        for (int i = 0; i < players.Count; i++)
        {
            OnLandChanged(players[i], tutorial && i == humanIndex);
            _swipe.StartCoroutine(_scores.ScoresFly(i, shares[i] - _shares[i], shares[i], new Vector2(.25f + .5f * i, .5f)));
        }
        _shares = shares;

        if (players[harmedIndex].land.GetVertexes().Count > 0) return false;
        bool won = current == humanIndex;
        CompleteCombat(won, won ? "Вся земля твоя" : "Соперник забрал всю твою землю");
        return true;
    }

    /// <summary>Shows the outcome, stops the input and goes to the menu a few seconds later.</summary>
    public void CompleteCombat(bool won, string message)
    {
        _completed = true;
        StopTurn();
        _scores.countdown.gameObject.SetActive(true);
        _scores.countdown.text = (won ? "Победа! " : "Поражение! ") + message;
        _swipe.StartCoroutine(LoadMenu());
    }

    private static IEnumerator LoadMenu()
    {
        yield return new WaitForSeconds(3f);
        Application.LoadLevel("menu");
    }

    private static int[] GetShares(List<Player> players)
    {
        float[] areas = players.Select(p => p.land.GetVertexes().Sum(Utils.GetArea)).ToArray();
        float sand = areas.Sum();
        return areas.Select(a => (int)System.Math.Round(100f * a / sand)).ToArray();
    }
}
