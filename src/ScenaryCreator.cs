/*
 * Picks the scenario for the current mode. Local dash, training and championship modes add a
 * component to this object during Awake, while network modes spawn a shared scenario through
 * Photon, only on the master client and only when AwakeAfterLoadAllLevels is called. The loading
 * screen is given a callback that loads the "menu" level.
 */
using UnityEngine;

public class ScenaryCreator : MonoBehaviour
{
    private CombatTransfer _transfer;

    void Awake()
    {
        GameScreen.CreateScreen<LoadingScreen>().Show(delegate { Application.LoadLevel("menu"); });

        _transfer = CombatTransfer.GetOrCreateDefault();

        if (_transfer.mode == CombatTransfer.Mode.dash)
        {
            gameObject.AddComponent<DashScenary>();
        }
        else if (_transfer.mode == CombatTransfer.Mode.training || _transfer.mode == CombatTransfer.Mode.championship)
        {
            gameObject.AddComponent<Scenary>();
        }
    }

    public void AwakeAfterLoadAllLevels()
    {
        if (_transfer.mode == CombatTransfer.Mode.net && PhotonNetwork.isMasterClient)
        {
            PhotonNetwork.Instantiate("NetScenary", Vector3.zero, Quaternion.identity, 0);
        }

        if (_transfer.mode == CombatTransfer.Mode.netDash && PhotonNetwork.isMasterClient)
        {
            PhotonNetwork.Instantiate("NetDashScenary", Vector3.zero, Quaternion.identity, 0);
        }
    }
}
