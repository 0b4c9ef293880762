/*
 * Each frame, sets the companion's move direction toward the player plus its waypoint offset, then
 * moves it along that direction. All position and speed data is read from and written to the
 * CompanionController it was built with.
 */
using UnityEngine;

namespace Gameplay
{
    public class CompanionFollowState : ICompanionState
    {
        private CompanionController controller;

        public CompanionFollowState(CompanionController companionController)
        {
            controller = companionController;
        }

        public void Update()
        {
            SetDirection();
            MoveToWaypoint();
        }

        public void ToFollowState()
        {
        }

        public void ToDisappearState()
        {
        }

        public void SetWaypoint()
        {
        }

        /// <summary>
        /// The direction is not normalized, so movement speed grows with distance. For example, a
        /// pet 4 units behind with a currentSpeed of 2 moves at 8 units per second and slows as it
        /// closes in. Ground pets aim vertically at yGround and ignore the player's height.
        /// </summary>
        public void SetDirection()
        {
            if (controller.isFlyingPet)
            {
                controller.moveDirection.x = controller.playerTrans.position.x + controller.offsetWayPoint.x - controller.trans.position.x;
                controller.moveDirection.y = controller.playerTrans.position.y + controller.offsetWayPoint.y - controller.trans.position.y;
            }
            else
            {
                controller.moveDirection.x = controller.playerTrans.position.x + controller.offsetWayPoint.x - controller.trans.position.x;
                controller.moveDirection.y = controller.yGround - controller.trans.position.y;
            }
        }

        public void MoveToWaypoint()
        {
            // Translate uses the pet's local space by default, so any rotation on the pet would
            // bend this path.
            controller.trans.Translate(controller.moveDirection * controller.currentSpeed * Time.deltaTime);
        }
    }
}
