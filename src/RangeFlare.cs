/*
 * The component of the range and wind flare prefabs, by which SandDrawing holds them.
 */
using UnityEngine;

public class RangeFlare : MonoBehaviour
{
}
