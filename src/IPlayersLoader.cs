/*
 * Loads the match's players and hands them back once they stand ready.
 */
public interface IPlayersLoader
{
    void Load(CombatTransfer transfer, System.Action<System.Collections.Generic.List<Player>> onLoad);
}
