/*
 * Pickup that can only be collected once timeToBecomeCollectible seconds have passed since it was
 * enabled. It is collected once, by the first contact from playerLayer through either a trigger or
 * a collision. Collecting it plays Sfx, spawns CollectionEffect from the pool, calls the
 * overridable OnCollect and deactivates the object. A non-empty Registrar key is written to
 * PlayerPrefs only when ScorePanel reports the level completed.
 */
using DrareTor;
using UnityEngine;

public class Item : Valuable
{
    public AudioClip Sfx;
    [Range(0f, 1f)]
    public float SfxVolume = 1f;
    public LayerMask playerLayer = 1 << 8;
    public GameObject CollectionEffect;
    [ReadOnlyInPlayMode]
    private float startTime;
    private bool Collected;
    [GetComponentHere(true, true)]
    public Collider2D _collider;
    public string Registrar;
    public float timeToBecomeCollectible = .5f;

    /// <summary>
    /// Resets on every enable so that pooled or reactivated items wait and become collectible
    /// again.
    /// </summary>
    private void OnEnable()
    {
        startTime = Time.time;
        Collected = false;
    }

    void Collect(Collider2D collision)
    {
        AudioSingleton.instance.PlaySFX(Sfx, transform.position, SfxVolume);

        if (CollectionEffect != null)
        {
            UniversalObjectPooling.PooledInstantiate(CollectionEffect, transform.position, Quaternion.identity);
        }

        OnCollect(collision);

        gameObject.SetActive(false);

        if (Registrar != string.Empty)
        {
            // Removing before adding keeps a single subscription even if the item is collected
            // more than once.
            ScorePanel.instance.OnLevelCompleted -= SaveRegistrar;
            ScorePanel.instance.OnLevelCompleted += SaveRegistrar;
        }
    }

    void SaveRegistrar()
    {
        PlayerPrefs.SetInt(Registrar, 1);
    }

    public virtual void OnCollect(Collider2D collision) { }

    public void OnTriggerEnter2D(Collider2D collision)
    {
        // For example, enabled at time 10 with the default 0.5 means contacts count only after
        // 10.5.
        if (Time.time > startTime + timeToBecomeCollectible)
        {
            if (!Collected && playerLayer.Contains(collision.gameObject.layer))
            {
                Collected = true;
                Collect(collision);
            }
        }
    }

    public void OnCollisionEnter2D(Collision2D collision)
    {
        if (Time.time > startTime + timeToBecomeCollectible)
        {
            if (!Collected && playerLayer.Contains(collision.gameObject.layer))
            {
                Collected = true;
                Collect(collision.collider);
            }
        }
    }
}
