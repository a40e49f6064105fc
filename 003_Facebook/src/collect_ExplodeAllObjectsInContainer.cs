/*
 * Stops each item under the container by zeroing its fall speed, then spawns an explosion there at
 * a random scale between 0.8 and 3. The item is passed to the explosion's first child, which
 * deactivates it when its animation starts.
 */
using UnityEngine;

public class collect_ExplodeAllObjectsInContainer : MonoBehaviour
{
    public Transform itemsContainer;
    public GameObject ExplosionPrefab;

	public void DestroyAllObjectsInsideContainer () {
        foreach (Transform t in itemsContainer) {
            Vector2 toSpawnExplosion = (Vector2) t.position;

            t.gameObject.GetComponent<collect_alienscript>().speed = 0;

            GameObject currentExplosion = Instantiate(ExplosionPrefab, toSpawnExplosion, Quaternion.identity);
            currentExplosion.transform.GetChild(0).gameObject.GetComponent<collect_AnimatedExplosion_RandomExplode>().linkedFriend = t.gameObject;

            float randomScale = Random.Range(0.8f, 3f);
            currentExplosion.transform.localScale = new Vector3(randomScale, randomScale, randomScale);
        }
    }
}
