namespace Gameplay
{
    /// <summary>
    /// One state of the monster form; MonsterController forwards frames, input and the end of
    /// the attack animation to it.
    /// </summary>
    public interface IMonsterState
    {
        void Update();
        void PointerDownAttack();
        void PointerDownJump();
        void PointerEndDrag();
        void FinishAnimationAttack();
    }
}
