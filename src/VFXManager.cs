using UnityEngine;

//One-shot particle effects get played once and then they get overwritten. Normally using this for VFX that lives under a second.
//Pool particle effects live longer and this pool gets overridden once runs out.
//Custom particle effects stay until a trigger is shot for them.
public class VFXManager : MonoBehaviour
{
    [Header("Shots VFX.")]
    public ParticleSystem[] oneShotParticleSystems;
    [Header("Pool VFX.")]
    public ParticleSystem[] poolParticleSystems;
    public ParticleSystem[] poolObjects;
    public int poolCounter;
    [Header("Custom VFX.")]
    public ParticleSystem[] customParticleSystems;
    public ParticleSystem[] customObjects;
    public int customCounter;

    /// <summary>
    /// There is a single system per id, so a new call moves any effect still running for that id.
    /// </summary>
    public void PlayOneShotVFX(Vector3 position, int id)
    {
        oneShotParticleSystems[id].transform.position = position;
        oneShotParticleSystems[id].Play();
    }

    /// <summary>
    /// Ring buffer of instantiated copies. The slot at poolCounter is destroyed and refilled, so
    /// the oldest copy goes first. With length 3, calls fill slots 0, 1, 2 and the fourth call
    /// destroys slot 0.
    /// </summary>
    public void PlayPoolVFX(Vector3 position, int id)
    {
        //Destroying the old object if it exists.
        if (poolObjects[poolCounter] != null)
        {
            Destroy(poolObjects[poolCounter].gameObject);
        }

        //Creating a new object.
        poolObjects[poolCounter] = Instantiate(poolParticleSystems[id]);
        poolObjects[poolCounter].transform.position = position;
        poolObjects[poolCounter].Play();

        //We count the pool up (timer).
        CountPool();
    }

    /// <summary>
    /// Keeps poolCounter in 0 to Length-1. With Length 3: 2 becomes 3, then wraps to 0.
    /// </summary>
    public void CountPool()
    {
        //If we have not reached the peak of the pool.
        if (poolCounter < poolObjects.Length)
        {
            poolCounter += 1;
        }
        //If we reached the peak - we clean up the pool and start from id 0.
        if (poolCounter == poolObjects.Length)
        {
            //Cleaning the pool.
            poolCounter = 0;
        }
    }

    //SELECT CAST SPELL (turn green)
    //Called from GameManager when player hovers over the incantation.
    public void PlayCustomSpellSelectVFX(Vector3 position)
    {
        // Index 1 is the spell-select effect, played in place rather than instantiated.
        customParticleSystems[1].transform.position = position;
        customParticleSystems[1].Play();
    }

    //Called from GameManager when player releases (stops pointing at the incantation).
    public void StopCustomSpellSelectVFX()
    {
        customParticleSystems[1].Stop();
    }

    //SPAWN TRAP
    public void CreateCustomTrapVFX(CellContentTrap trap, int id)
    {
        customObjects[customCounter] = Instantiate(customParticleSystems[id]);
        //We set the spell VFX position equal to the target's position.
        customObjects[customCounter].transform.position = trap.transform.position;
        customObjects[customCounter].Play();

        //We assign the trap to the spell after it's cast.
        trap.currentParticleSystem = customObjects[customCounter];
        CountCustom();
    }

    //SPAWN FORTUNE
    public void CreateCustomFortuneVFX(CellContentFortune fortune, int id)
    {
        customObjects[customCounter] = Instantiate(customParticleSystems[id]);
        //We set the spell VFX position equal to the target's position.
        customObjects[customCounter].transform.position = fortune.transform.position;
        customObjects[customCounter].Play();

        //We assign the fortune to the spell after it's cast.
        fortune.currentParticleSystem = customObjects[customCounter];
        CountCustom();
    }

    public void CountCustom()
    {
        //If we have not reached the peak of the pool.
        if (customCounter < customObjects.Length)
        {
            customCounter += 1;
        }
        //If we reached the peak - we clean up the pool and start from id 0.
        if (customCounter == customObjects.Length)
        {
            //Cleaning the pool.
            customCounter = 0;
        }
    }

    //The stop VFX calls are kind of lazy, so that they just stop all of them. 
    //It could be possible to stop some more accurately if we are not lazy and introduce some callbacks for the objects in the cell.
    public void StopAllOneShotVFX()
    {
        for (int i = 0; i < oneShotParticleSystems.Length; i++)
        {
            // StopEmittingAndClear, including children, removes live particles at once instead of
            // letting them fade.
            oneShotParticleSystems[i].Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
        }
    }

    public void StopCertainOneShotVFX(int id)
    {
        oneShotParticleSystems[id].Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
    }
}
