/*
 * Builds the two players of a local match in code over a few frames: each with its land, throw,
 * walk, stones and a speech bubble (a RawImage holding a Text), standing outside the sand beside
 * its first land. The human is named "Ты" and the AI "Бот".
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayersLoader : MonoBehaviour, IPlayersLoader
{
    private const int PlayersCount = 2;

    public void Load(CombatTransfer transfer, System.Action<List<Player>> onLoad)
    {
        StartCoroutine(LoadCoroutine(transfer, onLoad));
    }

    private System.Collections.IEnumerator LoadCoroutine(CombatTransfer transfer, System.Action<List<Player>> onLoad)
    {
        List<Player> players = new List<Player>();
        for (int i = 0; i < PlayersCount; i++)
        {
            yield return null;
            Player player = new GameObject(i == transfer.humanIndex ? "Ты" : "Бот").AddComponent<Player>();
            player.land = player.gameObject.AddComponent<PlayerLand>();
            player.knifeThrow = player.gameObject.AddComponent<PlayerKnifeThrow>();
            player.movement = player.gameObject.AddComponent<PlayerMovement>();
            player.stonePositioning = player.gameObject.AddComponent<PlayerStonePositioning>();

            GameObject bubble = new GameObject(player.name + " bubble");
            bubble.transform.SetParent(player.transform);
            bubble.AddComponent<RawImage>().color = Color.clear;
            player.text = new GameObject(player.name).AddComponent<Text>();
            player.text.transform.SetParent(bubble.transform);
            players.Add(player);
        }
        yield return null;

        PlayersSpawner.SpawnLands(players);
        foreach (Player player in players)
        {
            // Stands just outside the sand, in line with the middle of its land.
            player.transform.position = Utils.FindCenterInside(player.land.GetVertexes());
            player.transform.position = player.movement.FindOutPosition(players);
        }
        onLoad(players);
    }
}
