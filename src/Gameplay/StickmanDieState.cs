/*
 * Death state for the stickman: every input and trigger handler does nothing, and Update waits for
 * the player to touch ground, then disables movement and opens the save-me canvas.
 */
using UnityEngine;
namespace Gameplay
{
    public class StickmanDieState : IStickmanState
    {
        private StickmanController character;

        public StickmanDieState(StickmanController stickmanController)
        {
            character = stickmanController;
        }

        public void Update()
        {
            if (character.playerMovement.isGrounded)
            {
                HitGroundOnDie();

            }
        }

        public void OnTriggerEnter2D(Collider2D col)
        {

        }

        public void PointerDownAttack()
        {

        }

        public void PointerDownJump()
        {

        }

        public void PointerDownSkill(int skill)
        {

        }

        public void PointerEndDrag()
        {

        }

        void HitGroundOnDie()
        {
            character.playerMovement.enabled = false;
            // Clearing isGrounded keeps the next Update from opening the canvas again unless
            // something sets the flag back.
            character.playerMovement.isGrounded = false;
            character.canvasController.InvokeSpecifyCanvas(EGameplayCanvas.SAVEME);
        }

        public void ToRunState()
        {

        }

        public void FinishAttackAnimation()
        {

        }
    }
}
