/*
 * The opponent's side of the chat: after a short pause it answers a phrase from a small table of
 * replies chosen by the phrase's words, or with a fallback reply.
 */
using System.Collections;
using UnityEngine;

public class ChatBot : MonoBehaviour
{
    private static readonly string[][] Replies =
    {
        new[] { "привет", "Привет! Готовь свою землю." },
        new[] { "как", "Лучше, чем твой следующий бросок." },
        new[] { "промах", "Ветер сегодня не на твоей стороне." },
        new[] { "удач", "Удача любит точных." },
    };

    private const string Fallback = "Меньше слов, больше бросков.";

    public IEnumerator Ask(string phrase, System.Action<string> onAnswer)
    {
        yield return new WaitForSeconds(1f);
        string lower = phrase.ToLowerInvariant();
        string[] reply = System.Array.Find(Replies, r => lower.Contains(r[0]));
        onAnswer(reply != null ? reply[1] : Fallback);
    }
}
