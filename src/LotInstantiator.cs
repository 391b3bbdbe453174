/*
 * For each vacancy, spawns at most one item: the first candidate, in array order, that passes its
 * luck-scaled chance roll and its optional life and mana range checks. The item comes from the
 * pool at InstantiationPoint, gets a random Value scaled by GoldMultiplier if it has a Valuable,
 * and is flung with a random velocity and spin if it has a Rigidbody2D.
 */
using System;
using DrareTor;
using UnityEngine;

public class LotInstantiator : MonoBehaviour
{
    public Vacancy[] Vacancies;
    [GetComponentHere()]
    public Transform InstantiationPoint;
    [Header("Items explosion")]
    public Vector2 MinVelocity = new Vector2(-10, 5);
    public Vector2 MaxVelocity = new Vector2(10, 15);
    public Vector2 MinMaxAngularVelocity = new Vector2(-45, 45);

    public void InstantiateRandomLots(CharacterController2D character)
    {

        for (int i = 0; i < Vacancies.Length; i++)
        {
            for (int a = 0; a < Vacancies[i].candidateItem.Length; a++)
            {
                // The chance is scaled by luck. For example, Probability 20 with LuckyMultiplier
                // 1.5 succeeds when the roll is below 30.
                if (UnityEngine.Random.Range(0f, 100f) < Vacancies[i].candidateItem[a].Probability * GameManager.instance.LuckyMultiplier)
                {
                    if (Vacancies[i].candidateItem[a].RelativeToLife)
                    {
                        // Failing a range check or a missing prefab moves on to the next
                        // candidate, so a later one can still spawn for this vacancy.
                        if (character.damage.life < Vacancies[i].candidateItem[a].MinLifeRange || character.damage.life > Vacancies[i].candidateItem[a].MaxLifeRange)
                            continue;
                    }

                    if (Vacancies[i].candidateItem[a].RelativeToMana)
                    {
                        if (character.mana._Mana < Vacancies[i].candidateItem[a].MinManaRange || character.mana._Mana > Vacancies[i].candidateItem[a].MaxManaRange)
                            continue;
                    }

                    if (Vacancies[i].candidateItem[a].Item == null)
                    {
                        Debug.LogError(gameObject.name + " -> Está faltando referenciar um tem");
                        continue;
                    }

                    GameObject go = UniversalObjectPooling.PooledInstantiate(Vacancies[i].candidateItem[a].Item, InstantiationPoint.position, Quaternion.identity);
                    go.transform.position = InstantiationPoint.position;

                    Valuable val = go.GetComponent<Valuable>();
                    if (val != null)
                    {
                        // Integer Random.Range excludes the maximum, so a range of 1 to 5 gives 1
                        // to 4 before GoldMultiplier is applied.
                        val.Value = UnityEngine.Random.Range(Vacancies[i].candidateItem[a].MinValueRange, Vacancies[i].candidateItem[a].MaxValueRange) * GameManager.instance.GoldMultiplier;
                    }

                    Rigidbody2D rb = go.GetComponent<Rigidbody2D>();
                    if (rb != null)
                    {
                        rb.velocity = new Vector2(UnityEngine.Random.Range(MinVelocity.x, MaxVelocity.x), UnityEngine.Random.Range(MinVelocity.y, MaxVelocity.y));
                        rb.angularVelocity = UnityEngine.Random.Range(MinMaxAngularVelocity.x, MinMaxAngularVelocity.y);
                    }
                    // Stops after the first spawn, giving at most one item per vacancy.
                    break;
                }
            }
        }

    }

    [System.Serializable]
    public class Vacancy
    {
        public string name;
        public CandidateItem[] candidateItem;

        [System.Serializable]
        public class CandidateItem
        {
            public GameObject Item;
            [Space(10)]
            public int MinValueRange;
            public int MaxValueRange;
            [Space(10)]
            public bool RelativeToLife;
            public float MinLifeRange;
            public float MaxLifeRange;
            [Space(10)]
            public bool RelativeToMana;
            public float MinManaRange;
            public float MaxManaRange;
            [Space(10), Range(0f, 100f)]
            public float Probability = 100f;
        }
    }
}
