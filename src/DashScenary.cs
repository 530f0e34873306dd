/*
 * The dash mode's scenario: the local match of Scenary.
 */
public class DashScenary : Scenary
{
}
