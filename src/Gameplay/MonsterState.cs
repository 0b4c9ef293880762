/*
 * Six IMonsterState implementations for MonsterController: run, run attack, first jump, second
 * jump, fall and jump attack. Each keeps the references the controller passed in and changes state
 * by writing monster.currentState or by calling the controller's attack helpers. All of them share
 * the jumped1 and jumped2 flags on StickmanController, which record whether the first and second
 * jump are used. A jump press in one state therefore depends on what earlier states set. Moves
 * into run from jump, fall or jump attack clear both flags, and a jump press after both jumps are
 * used does nothing.
 */
using UnityEngine;

namespace Gameplay
{
    public class MonsterFallState : IMonsterState
    {
        private MonsterController monster;
        private PlayerMovement playerMovement;
        private Rigidbody2D playerRigid2D;
        private Animator anim;
        private StickmanController stickmanController;

        public MonsterFallState(MonsterController monsterController, PlayerMovement playerMovement,
            Rigidbody2D playerRigid2D, Animator anim, StickmanController stickmanController)
        {
            monster = monsterController;
            this.playerMovement = playerMovement;
            this.playerRigid2D = playerRigid2D;
            this.anim = anim;
            this.stickmanController = stickmanController;
        }

        /// <summary>
        /// Returns to run only when grounded with no upward velocity, so touching ground while
        /// still rising keeps the fall state.
        /// </summary>
        public void Update()
        {
            if (playerMovement.isGrounded)
            {
                if (playerRigid2D.velocity.y <= 0) ToRunState();
            }
        }

        public void PointerDownAttack()
        {
            // Clears the fall trigger so a pending one cannot pull the animator out of the jump
            // attack.
            anim.ResetTrigger(HashAnim.fallHashAnim);
            monster.ToJumpAttackState();
        }

        public void PointerDownJump()
        {
            // Falling allows at most one air jump. After walking off a ledge, RunState leaves
            // jumped1 true and jumped2 false, so one jump remains; after a second jump, none does.
            if (stickmanController.jumped2) return;
            playerMovement.AddForceOnAirJump();
            ToJump2State();
        }

        public void ToJump2State()
        {
            stickmanController.jumped1 = true;
            stickmanController.jumped2 = true;
            anim.Play(HashAnim.jumpHashAnim);
            monster.currentState = monster.jump2State;
        }

        public void ToRunState()
        {
            stickmanController.jumped1 = false;
            stickmanController.jumped2 = false;
            // Uses a trigger rather than Play, so the animator's transitions decide when run
            // starts.
            anim.SetTrigger(HashAnim.runHashAnim);
            monster.currentState = monster.runState;
        }

        /// <summary>
        /// Swipes and attack-animation ends are ignored while falling.
        /// </summary>
        public void PointerEndDrag()
        {
        }

        public void FinishAnimationAttack()
        {
        }
    }

    public class MonsterJump1State : IMonsterState
    {
        private MonsterController monster;
        private PlayerMovement playerMovement;
        private Animator anim;
        private StickmanController stickmanController;

        public MonsterJump1State(MonsterController monsterController, PlayerMovement playerMovement,
            Rigidbody2D playerRigid2D, Animator anim, StickmanController stickmanController)
        {
            monster = monsterController;
            this.playerMovement = playerMovement;
            this.anim = anim;
            this.stickmanController = stickmanController;
        }

        public void Update()
        {
            // Any downward velocity moves to fall, grounded or not.
            if (playerMovement.VerticleVelocity() < 0)
            {
                ToFallState();
            }
            else if (playerMovement.isGrounded)
            {
                if (playerMovement.VerticleVelocity() < 0) ToRunState();
            }
        }

        public void PointerDownAttack()
        {
            // Air attack from the first jump. The jump flags stay as they are, so the jump attack
            // state still offers the second jump.
            monster.AirAttack();
        }

        public void PointerDownJump()
        {
            // Second jump: both flags are set, so no later state allows another jump until a
            // landing clears them.
            playerMovement.AddForceOnAirJump();
            stickmanController.jumped1 = true;
            stickmanController.jumped2 = true;
            ToJump2State();
        }

        public void ToJump2State()
        {
            anim.Play(HashAnim.jumpHashAnim);
            monster.currentState = monster.jump2State;
            SoundManager.Instance.MakeSFXPlayerSound(2);
        }

        public void ToFallState()
        {
            anim.Play(HashAnim.fallHashAnim);
            monster.currentState = monster.fallState;
        }

        public void ToRunState()
        {
            stickmanController.jumped1 = false;
            stickmanController.jumped2 = false;
            anim.Play(HashAnim.runHashAnim);
            monster.currentState = monster.runState;
        }

        public void PointerEndDrag()
        {
            // A swipe ending during the first jump triggers a flash.
            monster.MakeFlash();
        }

        public void FinishAnimationAttack()
        {
        }
    }

    public class MonsterJump2State : IMonsterState
    {
        private MonsterController monster;
        private PlayerMovement playerMovement;
        private Rigidbody2D playerRigid2D;
        private Animator anim;
        private StickmanController stickmanController;

        public MonsterJump2State(MonsterController monsterController, PlayerMovement playerMovement,
            Rigidbody2D playerRigid2D, Animator anim, StickmanController stickmanController)
        {
            monster = monsterController;
            this.playerMovement = playerMovement;
            this.playerRigid2D = playerRigid2D;
            this.anim = anim;
            this.stickmanController = stickmanController;
        }

        public void Update()
        {
            // Leaves only on downward velocity, to fall while airborne or to run once grounded. At
            // zero vertical velocity it stays.
            if (!playerMovement.isGrounded)
            {
                if (playerRigid2D.velocity.y < 0) ToFallState();
            }
            else
            {
                if (playerRigid2D.velocity.y < 0) ToRunState();
            }
        }

        public void PointerDownAttack()
        {
            monster.ToJumpAttackState();
        }

        /// <summary>
        /// Empty: there is no third jump.
        /// </summary>
        public void PointerDownJump()
        {
        }

        public void ToFallState()
        {
            anim.Play(HashAnim.fallHashAnim);
            monster.currentState = monster.fallState;
        }

        public void ToRunState()
        {
            stickmanController.jumped1 = false;
            stickmanController.jumped2 = false;
            anim.Play(HashAnim.runHashAnim);
            monster.currentState = monster.runState;
        }

        /// <summary>
        /// No flash during the second jump.
        /// </summary>
        public void PointerEndDrag()
        {
        }

        public void FinishAnimationAttack()
        {
        }
    }

    public class MonsterJumpAttackState : IMonsterState
    {
        private MonsterController monster;
        private PlayerMovement playerMovement;
        private Rigidbody2D playerRigid2D;
        private Animator anim;
        private StickmanController stickmanController;

        public MonsterJumpAttackState(MonsterController monsterController, PlayerMovement playerMovement,
            Rigidbody2D playerRigid2D, Animator anim, StickmanController stickmanController)
        {
            monster = monsterController;
            this.playerMovement = playerMovement;
            this.playerRigid2D = playerRigid2D;
            this.anim = anim;
            this.stickmanController = stickmanController;
        }

        /// <summary>
        /// Empty: this state leaves only through a jump press or FinishAnimationAttack.
        /// </summary>
        public void Update()
        {
        }

        public void PointerDownAttack()
        {
            monster.AirAttack();
        }

        public void PointerDownJump()
        {
            // Uses whichever jump is still free: the first if jumped1 is false, otherwise the
            // second if jumped2 is false. With both used, the press does nothing. Both branches
            // push with playerMovement.jumpForce.
            if (!stickmanController.jumped1)
            {
                playerRigid2D.isKinematic = true;
                playerRigid2D.isKinematic = false;
                playerRigid2D.AddForce(playerMovement.jumpForce);
                ToJump1State();
            }
            else if (!stickmanController.jumped2)
            {
                playerRigid2D.isKinematic = true;
                playerRigid2D.isKinematic = false;
                playerRigid2D.AddForce(playerMovement.jumpForce);
                ToJump2State();
            }
        }

        public void ToJump1State()
        {
            stickmanController.jumped1 = true;
            stickmanController.jumped2 = false;
            anim.Play(HashAnim.jumpHashAnim);
            monster.currentState = monster.jump1State;
            SoundManager.Instance.MakeSFXPlayerSound(2);
        }

        public void ToJump2State()
        {
            stickmanController.jumped1 = true;
            stickmanController.jumped2 = true;
            monster.currentState = monster.jump2State;
            anim.Play(HashAnim.jumpHashAnim);
            SoundManager.Instance.MakeSFXPlayerSound(2);
        }

        public void ToFallState()
        {
            // Jump flags are left unchanged, so FallState still allows the second jump if it is
            // unused.
            anim.SetTrigger(HashAnim.fallHashAnim);
            monster.currentState = monster.fallState;
        }

        public void PointerEndDrag()
        {
            monster.MakeFlash();
        }

        public void FinishAnimationAttack()
        {
            // Picks the next state by vertical velocity when the attack animation ends. Falling
            // while airborne goes to fall; falling on the ground, or exactly zero, goes to run;
            // rising goes to jump2. With velocity 3 after only the first jump, the move to jump2
            // sets both flags and no jump remains.
            if (playerMovement.VerticleVelocity() < 0)
            {
                if (!playerMovement.isGrounded)
                {
                    ToFallState();
                    return;
                }

                ToRunState();
            }
            else if (playerMovement.VerticleVelocity() == 0)
            {
                ToRunState();
            }
            else
            {
                ToJump2State();
            }
        }

        public void ToRunState()
        {
            stickmanController.jumped1 = false;
            stickmanController.jumped2 = false;
            anim.SetTrigger(HashAnim.runHashAnim);
            monster.currentState = monster.runState;
        }
    }

    public class MonsterRunAttackState : IMonsterState
    {
        private MonsterController monster;
        private PlayerMovement playerMovement;
        private Rigidbody2D playerRigid2D;
        private Animator anim;
        private StickmanController stickmanController;

        public MonsterRunAttackState(MonsterController monsterController, PlayerMovement playerMovement,
            Rigidbody2D playerRigid2D, Animator anim, StickmanController stickmanController)
        {
            monster = monsterController;
            this.playerMovement = playerMovement;
            this.playerRigid2D = playerRigid2D;
            this.anim = anim;
            this.stickmanController = stickmanController;
        }

        public void Update()
        {
        }

        public void PointerDownAttack()
        {
            // Repeats the ground attack without leaving this state.
            monster.Attack();
        }

        public void PointerDownJump()
        {
            // Only jumped1 is set; jumped2 keeps its earlier value.
            playerMovement.AddForceOnGroundJump();
            stickmanController.jumped1 = true;
            ToJump1State();
        }

        public void ToJump1State()
        {
            anim.Play(HashAnim.jumpHashAnim);
            monster.currentState = monster.jump1State;
            SoundManager.Instance.MakeSFXPlayerSound(2);
        }

        public void ToFallState()
        {
            // Marks the first jump as used, so FallState allows exactly one air jump.
            stickmanController.jumped1 = true;
            stickmanController.jumped2 = false;
            anim.Play(HashAnim.fallHashAnim);
            monster.currentState = monster.fallState;
        }

        public void PointerEndDrag()
        {
            monster.MakeFlash();
        }

        private void ToRunState()
        {
            monster.currentState = monster.runState;
            anim.Play(HashAnim.runHashAnim);
        }

        /// <summary>
        /// When grounded, it returns to run with the flags unchanged. When airborne and falling, it
        /// goes to fall with one air jump left. When airborne with zero or upward velocity, it
        /// stays here, since Update is empty, until a jump press or another call.
        /// </summary>
        public void FinishAnimationAttack()
        {
            if (playerMovement.isGrounded)
            {
                ToRunState();
                return;
            }

            if (playerRigid2D.velocity.y < 0) ToFallState();
        }
    }

    public class MonsterRunState : IMonsterState
    {
        private MonsterController monster;
        private PlayerMovement playerMovement;
        private Rigidbody2D playerRigid2D;
        private Animator anim;
        private StickmanController stickmanController;

        public MonsterRunState(MonsterController monsterController, PlayerMovement playerMovement,
            Rigidbody2D playerRigid2D, Animator anim, StickmanController stickmanController)
        {
            monster = monsterController;
            this.playerMovement = playerMovement;
            this.playerRigid2D = playerRigid2D;
            this.anim = anim;
            this.stickmanController = stickmanController;
        }

        public void Update()
        {
            // Needs both downward velocity and no ground contact, so walking off an edge enters
            // fall.
            if (playerRigid2D.velocity.y < 0 && !playerMovement.isGrounded)
            {
                ToFallState();
            }
        }

        public void PointerDownAttack()
        {
            // Starts the ground attack through the controller, which also sets the random blade
            // count and the cooldown UI.
            monster.ToRunAttackState();
        }

        public void PointerDownJump()
        {
            // Ground jump: jumped2 is cleared so one air jump remains. Unlike the run-attack jump,
            // this one plays no sound.
            playerMovement.AddForceOnGroundJump();
            stickmanController.jumped1 = true;
            stickmanController.jumped2 = false;
            ToJump1State();
        }

        public void ToJump1State()
        {
            anim.Play(HashAnim.jumpHashAnim);
            monster.currentState = monster.jump1State;
        }

        public void ToFallState()
        {
            stickmanController.jumped1 = true;
            stickmanController.jumped2 = false;
            anim.Play(HashAnim.fallHashAnim);
            monster.currentState = monster.fallState;
        }

        public void PointerEndDrag()
        {
            // A swipe ending while running triggers a flash.
            monster.MakeFlash();
        }

        /// <summary>
        /// Empty: the end of a ground attack is handled by MonsterRunAttackState.
        /// </summary>
        public void FinishAnimationAttack()
        {
        }
    }
}
