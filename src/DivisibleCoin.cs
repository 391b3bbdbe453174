/*
 * On start, breaks its Value into pooled coin prefabs, launches each with a random velocity
 * between MinVelocity and MaxVelocity, then destroys itself. With no coin types it only destroys
 * itself.
 */
using UnityEngine;

public class DivisibleCoin : Valuable
{

    [System.Serializable]
    public class coinType
    {
        public float Value;
        public Coin Prefab;
    }
    public coinType[] cointTypes;

    public GameObject Prefab;

    [Header("Division explosion")]
    public Vector2 MinVelocity = new Vector2(-10, 5);
    public Vector2 MaxVelocity = new Vector2(10, 15f);


    void Start()
    {
        if (cointTypes.Length == 0)
        {
            Destroy(gameObject);
            return;
        }
        DivideAndExplode();
        Destroy(gameObject);
    }

    void DivideAndExplode()
    {
        float ammount = Value;
        float max = cointTypes.Length - 1;
        // Spawns a randomly picked type whenever its Value still fits the remaining amount. The
        // loop ends when the amount runs out or after a run of misses: five at first, four after a
        // spawn, since i = 0 is followed by the increment. Example: 7 with types 5 and 1 may give
        // 5, 1, 1, or stop early with some left.
        for (int i = 0; ammount > 0 && i < 5; i++)
        {
            int index = Mathf.RoundToInt(Random.Range(0, max));
            if (ammount >= cointTypes[index].Value)
            {
                GameObject instance = UniversalObjectPooling.PooledInstantiate(cointTypes[index].Prefab.gameObject, transform.position, transform.rotation);
                Rigidbody2D rb = instance.GetComponent<Rigidbody2D>();
                rb.velocity = new Vector2(Random.Range(MinVelocity.x, MaxVelocity.x), Random.Range(MinVelocity.y, MaxVelocity.y));
                
                ammount -= cointTypes[index].Value;
                i = 0;
            }
        }
        Destroy(gameObject);
    }

    void InstantiateCoin(Coin coinComponent)
    {
        GameObject instance = UniversalObjectPooling.PooledInstantiate(coinComponent.gameObject);
        instance.transform.position = transform.position;
        Rigidbody2D rb = instance.GetComponent<Rigidbody2D>();
        rb.velocity = new Vector2(Random.Range(MinVelocity.x, MaxVelocity.x), Random.Range(MinVelocity.y, MaxVelocity.y));
    }
}
