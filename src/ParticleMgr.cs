/*
 * Spawns an unrotated copy of the named Resources prefab at a position.
 */
using UnityEngine;

public class ParticleMgr : SingletonMono<ParticleMgr>
{
    public void PlayParticle(string name, Vector3 position)
    {
        Instantiate(Resources.Load<GameObject>(name), position, Quaternion.identity);
    }
}
