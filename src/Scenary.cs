/// <summary>
/// Runs a local match turn by turn. Start loads the players asynchronously, and OnLoad draws their
/// lands, rolls wind, initialises the view and begins the first turn. Each turn walks the current
/// player to a point inside their land (PrepairThrow), lets them aim and throw
/// (BeginChoosePosAndDir), and ThrowFinishCoroutine then judges the throw: after a success
/// CheckCombat may end the match or change the turn, while a miss walks the player out and passes
/// the turn to the next index. While a tutorial step is set, tutorial coroutines interrupt this
/// flow and re-enter BeginChoosePosAndDir. _currentPlayer is the shared cursor every step reads.
/// </summary>
public class Scenary : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Index into _players of whose turn it is; CheckCombat may change it through ref.
    /// </summary>
    private int _currentPlayer;
    private System.Collections.Generic.List<Player> _players;
    private CombatTransfer _transfer;
    private ChatBot _chatBot;

    private CombatView _view = new CombatView();

    private void Start()
    {
        _transfer = CombatTransfer.GetOrCreateDefault();
        _chatBot = UnityEngine.Object.FindObjectOfType<ChatBot>();
        _chatBot.enabled = true;

        IPlayersLoader loader = gameObject.AddComponent<PlayersLoader>();
        // _players stays null until the loader calls OnLoad.
        loader.Load(_transfer, OnLoad);

        _view.StartInit();
    }

    private void OnDestroy()
    {
        if (_transfer) UnityEngine.Object.Destroy(_transfer.gameObject);
    }

    private void OnLoad(System.Collections.Generic.List<Player> players)
    {
        _players = players;

        for (int i = 0; i < players.Count; i++)
        {
            // The tutorial flag is set only for the human's land, and only while a tutorial step
            // is active.
            _view.OnLandChanged(players[i], _transfer.tutorialStep != Tutorial.Step.none && i == _transfer.humanIndex);
        }

        _players[_currentPlayer].knifeThrow.windDir = _transfer.GetRandomWindDir();
        _view.SelectPlayer(_players[_currentPlayer], _currentPlayer == _transfer.humanIndex);

        _view.Init(_players, _transfer.humanIndex, _transfer.throwTime, OnSay, false);

        PrepairThrow();
    }

    private void OnSay(string fraze)
    {
        OnSayRemote(fraze, _transfer.humanIndex);
        if (_chatBot.enabled)
        {
            // The reply goes to index 1 - humanIndex, the other player when there are exactly two:
            // human 0 gives speaker 1.
            StartCoroutine(_chatBot.Ask(fraze, (answer) => { OnSayRemote(answer, 1 - _transfer.humanIndex); }));
        }
    }

    private void OnSayRemote(string fraze, int speaker)
    {
        _players[speaker].text.text = fraze;
        // White scaled by 0.6 gives a grey bubble at 0.6 alpha; an empty phrase scales it to fully
        // transparent so the bubble disappears.
        _players[speaker].text.transform.parent.GetComponent<UnityEngine.UI.RawImage>().color = (string.IsNullOrEmpty(fraze) ? 0f : .6f) * UnityEngine.Color.white;
    }
    
    public void PrepairThrow()
    {
        UnityEngine.Vector3 targetPos = Utils.FindCenterInside(_players[_currentPlayer].land.GetVertexes());
        // BeginChoosePosAndDir runs only once the player reaches the target.
        _players[_currentPlayer].movement.GoTo(targetPos, BeginChoosePosAndDir);
    }

    private void BeginChoosePosAndDir()
    {
        _view.BeginChoosePosAndDir(_currentPlayer == _transfer.humanIndex, OnThrowFinish);

        // For tutorial steps other than "say", the tutorial coroutine reports the next step, which
        // is stored before the turn restarts, so the player cannot aim until the tutorial hands
        // back a step that skips this branch.
        if (_transfer.tutorialStep != Tutorial.Step.none && _transfer.tutorialStep != Tutorial.Step.say)
        {
            StartCoroutine(new Tutorial().StartCoroutine(_players[_currentPlayer], _transfer.tutorialStep, delegate (Tutorial.Step step)
            {
                _transfer.tutorialStep = step;
                BeginChoosePosAndDir();
            }));
            return;
        }

        if (_currentPlayer != _transfer.humanIndex)
        {
            // Non-human players place their stones before aiming.
            _players[_currentPlayer].stonePositioning.MakeAIStonePositioning();
        }

        _players[_currentPlayer].knifeThrow.ChoosePosAndDir(_currentPlayer == _transfer.humanIndex, delegate
        {
            // The throw happens only when the view allows it for this player.
            if (_view.BeginThrow(_currentPlayer == _transfer.humanIndex))
            {
                _players[_currentPlayer].knifeThrow.MakeThrow(OnThrowFinish, null);
            }
        });
    }

    private void OnThrowFinish()
    {
        StartCoroutine(ThrowFinishCoroutine());
    }

    private System.Collections.IEnumerator ThrowFinishCoroutine()
    {
        int harmedIndex = -1;
        UnityEngine.Vector3[] line = null;
        // GetResult fills harmedIndex and the cut line, and the view shows the result before the
        // knife lands.
        PlayerKnifeThrow.Result throwResult = _players[_currentPlayer].knifeThrow.GetResult(_players, _currentPlayer, _transfer.minArea, out harmedIndex, out line);
        _view.SetThrowResult(throwResult, line, _players[_currentPlayer], _currentPlayer == _transfer.humanIndex, _transfer.tutorialStep != Tutorial.Step.none);

        while (_players[_currentPlayer].knifeThrow.KnifeFlies())
        {
            yield return null;
        }

        UnityEngine.Debug.LogWarning("throwResult=" + throwResult);

        if (throwResult == PlayerKnifeThrow.Result.success)
        {
            if (!_view.CheckCombat(_players, _transfer.humanIndex, ref _currentPlayer, harmedIndex, _transfer.tutorialStep != Tutorial.Step.none))
            {
                BeginChoosePosAndDir();
            }
            yield break;
        }

        if (_transfer.tutorialStep != Tutorial.Step.none)
        {
            // Moves the tutorial to the step after throwFee offset by the result's integer value,
            // then restarts the turn without passing it on.
            _transfer.tutorialStep = (Tutorial.Step)((int)Tutorial.Step.throwFee + (int)throwResult);
            BeginChoosePosAndDir();
            yield break;
        }

        UnityEngine.Vector3 pos = _players[_currentPlayer].movement.FindOutPosition(_players);
        _players[_currentPlayer].movement.GoTo(pos, delegate
        {
            _currentPlayer++;
            // Wraps the turn index: with two players, 1 becomes 0.
            _currentPlayer %= _players.Count;
            _players[_currentPlayer].knifeThrow.windDir = _transfer.GetRandomWindDir();
            _view.SelectPlayer(_players[_currentPlayer], _currentPlayer == _transfer.humanIndex);
            PrepairThrow();
        });
    }

    private void OnGUI()
    {
        // The debug buttons appear only once cheatCounter reaches 7; each one ends the match with
        // a fixed message.
        if (_transfer.cheatCounter < 7) return;

        UnityEngine.GUIStyle btStyle = new UnityEngine.GUIStyle("button");
        btStyle.fontSize = UnityEngine.Screen.height / 30;

        UnityEngine.GUILayout.Space(UnityEngine.Screen.height / 4f);
        UnityEngine.GUILayoutOption btHeight = UnityEngine.GUILayout.Height(UnityEngine.Screen.height / 12f);
        UnityEngine.GUILayoutOption btWidth = UnityEngine.GUILayout.Width(UnityEngine.Screen.height / 5f);

        if (UnityEngine.GUILayout.Button("win", btStyle, btHeight, btWidth))
        {
            _view.CompleteCombat(true, "Ты применил чит");
        }
        if (UnityEngine.GUILayout.Button("loose", btStyle, btHeight, btWidth))
        {
            _view.CompleteCombat(false, "Ты применил чит");
        }
    }
}
