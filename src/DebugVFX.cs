/*
 * On each left mouse press, moves the assigned particle system to the inspector coordinates
 * (transformX, transformY, 0) and plays it; nothing happens while none is assigned.
 */
using UnityEngine;

//Some debug stuff

public class DebugVFX : MonoBehaviour
{
    public ParticleSystem particleSystemGameObject;
    public float transformX;
    public float transformY;

    // Update is called once per frame
    void Update()
    {
        if (particleSystemGameObject != null)
        {
            if (Input.GetMouseButtonDown(0))
            {
                ShowParticlesEmission(new Vector3(transformX, transformY, 0));
            }
        }
    }

    public void ShowParticlesEmission(Vector3 position)
    {
        particleSystemGameObject.transform.position = position;

        particleSystemGameObject.Play();
    }
}
