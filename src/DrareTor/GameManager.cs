using UnityEngine;

namespace DrareTor
{
    /// <summary>
    /// The level's manager: its player, the loot multipliers and when the level began.
    /// </summary>
    public class GameManager : MonoBehaviour
    {
        public static GameManager instance;
        public CharacterController2D Player;
        public float LuckyMultiplier = 1;
        public float GoldMultiplier = 1;
        [ReadOnlyInPlayMode]
        public float LevelStartTime;

        void Awake()
        {
            instance = this;
            LevelStartTime = Time.time;
            if (Player == null)
            {
                Player = FindObjectOfType<CharacterController2D>();
            }
        }
    }
}
