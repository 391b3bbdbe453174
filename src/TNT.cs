/*
 * Counts down TimeToExplode seconds from Start. Then it passes the explosion clips to the audio
 * singleton, spawns ExplosionObject where it stands, and destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


// this script runs a explosion after some seconds
public class TNT : MonoBehaviour
{

    // explosion effect
    public GameObject ExplosionObject;

    // sfx
    public AudioClip[] sfxExplosion;
    [Range(0,1)]
    public float sfxVolume;

    // time to explode
    public float TimeToExplode = 5f;

    void Start()
    {
        StartCoroutine(waitToExplode());
    }

    IEnumerator waitToExplode()
    {
        yield return new WaitForSeconds(TimeToExplode);
        // An empty but non-null array still reaches PlaySFX.
        if(sfxExplosion != null)
        {
            AudioSingleton.instance.PlaySFX(sfxExplosion, transform.position, sfxVolume);
        }
        Instantiate(ExplosionObject, transform.position, Quaternion.identity);
        Destroy(gameObject);

    }
}
