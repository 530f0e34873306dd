/*
 * The match settings the menu hands to the combat scene. GetOrCreateDefault finds the one the menu
 * left, or makes a training match with the human as player 0 and no tutorial.
 */
using UnityEngine;

public class CombatTransfer : MonoBehaviour
{
    public enum Mode { dash, training, championship, net, netDash }

    public Mode mode = Mode.training;
    public Tutorial.Step tutorialStep = Tutorial.Step.none;
    public int humanIndex;
    /// <summary>Seconds a human has to throw.</summary>
    public float throwTime = 10f;
    /// <summary>The smallest piece of land a cut may leave or take.</summary>
    public float minArea = 0.2f;
    public int cheatCounter;

    private const float MaxWind = 0.3f;

    public static CombatTransfer GetOrCreateDefault()
    {
        CombatTransfer transfer = FindObjectOfType<CombatTransfer>();
        return transfer ? transfer : new GameObject("CombatTransfer").AddComponent<CombatTransfer>();
    }

    /// <summary>A wind in the x-z plane of random direction and strength up to MaxWind.</summary>
    public Vector3 GetRandomWindDir()
    {
        float angle = Random.Range(0f, 2f * Mathf.PI);
        return new Vector3(Mathf.Cos(angle), 0f, Mathf.Sin(angle)) * Random.Range(0f, MaxWind);
    }
}
