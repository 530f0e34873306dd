/*
 * What a stone is: how many turns it stays on the sand.
 */
public class StoneData
{
    public int totalTurns = 2;
}
