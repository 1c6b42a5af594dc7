/*
 * Spawns the particle asset named after this object as a sibling, at the same local position and
 * rotation.
 */
using UnityEngine;

public class cAutoGenerateParticle : MonoBehaviour
{
    private void Start()
    {
        GameObject newGO = (GameObject)GameObject.Instantiate(cResourceController.Instance.f_LoadParticle(base.name));

        newGO.transform.parent = this.transform.parent;
        newGO.transform.localPosition = this.transform.localPosition;
        newGO.transform.localRotation = this.transform.localRotation;
    }
}
