using UnityEngine;

// The game's panels. Their layout and art are prefab data.
public class BeginPanel : MonoBehaviour
{
}

public class GamePanel : MonoBehaviour
{
}

public class GameEndPanel : MonoBehaviour
{
}

public class FastPanel : MonoBehaviour
{
}

public class SlowPanel : MonoBehaviour
{
}

public class SpeedUpPanel : MonoBehaviour
{
}

public class SpeedDownPanel : MonoBehaviour
{
}

public class BirdPanel : MonoBehaviour
{
}

public class BirdsPanel : MonoBehaviour
{
}
