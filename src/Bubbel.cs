using UnityEngine;

/// <summary>
/// The player's bubble, on the object named "Bubble".
/// </summary>
public class Bubbel : MonoBehaviour
{
}
