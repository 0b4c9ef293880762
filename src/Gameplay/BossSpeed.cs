namespace Gameplay
{
    /// <summary>
    /// A boss's speeds, in units per second: sliding in, wandering in idle and chasing or dying.
    /// A struct, so the field is never null.
    /// </summary>
    [System.Serializable]
    public struct BossSpeed
    {
        public float appear;
        public float idle;
        public float accost;
    }
}
