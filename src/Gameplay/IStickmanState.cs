namespace Gameplay
{
    /// <summary>
    /// One state of the hero's controller; the controller forwards input and frames to it.
    /// </summary>
    public interface IStickmanState
    {
        void Update();
        void PointerDownAttack();
        void PointerDownJump();
        void PointerDownSkill(int skill);
        void PointerEndDrag();
        void ToRunState();
        void FinishAttackAnimation();
    }
}
