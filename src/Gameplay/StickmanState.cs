namespace Gameplay
{
    /// <summary>
    /// Shared part of the hero's live states: input is ignored unless a state takes it, a skill
    /// press uses the skill, and the moves between states set the jump flags and the animation.
    /// </summary>
    public abstract class StickmanState : IStickmanState
    {
        protected StickmanController character;

        protected StickmanState(StickmanController stickmanController)
        {
            character = stickmanController;
        }

        protected PlayerMovement Movement => character.playerMovement;

        public virtual void Update()
        {
        }

        public virtual void PointerDownAttack()
        {
        }

        public virtual void PointerDownJump()
        {
        }

        public virtual void PointerDownSkill(int skill)
        {
            character.UseSkill(skill);
        }

        public virtual void PointerEndDrag()
        {
        }

        public virtual void FinishAttackAnimation()
        {
        }

        public virtual void ToRunState()
        {
            character.jumped1 = false;
            character.jumped2 = false;
            character.anim.SetTrigger(HashAnim.runHashAnim);
            character.CurrentState = character.runState;
        }

        protected void ToFallState()
        {
            character.anim.SetTrigger(HashAnim.fallHashAnim);
            character.CurrentState = character.fallState;
        }

        /// <summary>
        /// The first jump; the caller has already pushed the body.
        /// </summary>
        protected void ToJump1State()
        {
            character.jumped1 = true;
            character.jumped2 = false;
            character.anim.SetTrigger(HashAnim.jump1HashAnim);
            character.CurrentState = character.jump1State;
            SoundManager.Instance.MakeSFXPlayerSound(2);
        }

        /// <summary>
        /// The air jump; no jump is left after it until landing.
        /// </summary>
        protected void ToJump2State()
        {
            character.jumped1 = true;
            character.jumped2 = true;
            character.anim.SetTrigger(HashAnim.jump2HashAnim);
            character.CurrentState = character.jump2State;
            SoundManager.Instance.MakeSFXPlayerSound(2);
        }
    }

    public class StickmanRunState : StickmanState
    {
        public StickmanRunState(StickmanController stickmanController) : base(stickmanController)
        {
        }

        public override void Update()
        {
            // Running off an edge counts as the first jump, so one air jump remains.
            if (Movement.VerticleVelocity() < 0 && !Movement.isGrounded)
            {
                character.jumped1 = true;
                character.jumped2 = false;
                ToFallState();
            }
        }

        public override void PointerDownAttack()
        {
            character.ToRunAttackState();
        }

        public override void PointerDownJump()
        {
            Movement.AddForceOnGroundJump();
            ToJump1State();
        }

        public override void PointerEndDrag()
        {
            character.MakeFlash();
        }
    }

    public class StickmanJump1State : StickmanState
    {
        public StickmanJump1State(StickmanController stickmanController) : base(stickmanController)
        {
        }

        public override void Update()
        {
            if (Movement.VerticleVelocity() < 0) ToFallState();
        }

        public override void PointerDownAttack()
        {
            character.ToJumpAttackState();
        }

        public override void PointerDownJump()
        {
            Movement.AddForceOnAirJump();
            ToJump2State();
        }

        public override void PointerEndDrag()
        {
            character.MakeFlash();
        }
    }

    public class StickmanJump2State : StickmanState
    {
        public StickmanJump2State(StickmanController stickmanController) : base(stickmanController)
        {
        }

        public override void Update()
        {
            // Going down ends the rise: on a surface that is a landing, in the air a fall.
            if (Movement.VerticleVelocity() < 0)
            {
                if (Movement.isGrounded) ToRunState();
                else ToFallState();
            }
        }

        public override void PointerDownAttack()
        {
            character.ToJumpAttackState();
        }
    }

    public class StickmanFallState : StickmanState
    {
        public StickmanFallState(StickmanController stickmanController) : base(stickmanController)
        {
        }

        public override void Update()
        {
            // Not while rising, so the frame a jump leaves the ground does not count as landing.
            if (Movement.isGrounded && Movement.VerticleVelocity() <= 0) ToRunState();
        }

        public override void PointerDownAttack()
        {
            // A pending fall transition must not override the attack animation.
            character.anim.ResetTrigger(HashAnim.fallHashAnim);
            character.ToJumpAttackState();
        }

        public override void PointerDownJump()
        {
            if (character.jumped2) return;
            Movement.AddForceOnAirJump();
            ToJump2State();
        }
    }

    /// <summary>
    /// Used while a skill or a flight drives the hero: input and landing are left to them.
    /// </summary>
    public class StickmanNoneState : StickmanState
    {
        public StickmanNoneState(StickmanController stickmanController) : base(stickmanController)
        {
        }

        public override void PointerDownSkill(int skill)
        {
        }

        public override void ToRunState()
        {
        }
    }

    public class StickmanRunAttackState : StickmanState
    {
        public StickmanRunAttackState(StickmanController stickmanController) : base(stickmanController)
        {
        }

        public override void PointerDownAttack()
        {
            character.Attack();
        }

        public override void PointerDownJump()
        {
            Movement.AddForceOnGroundJump();
            ToJump1State();
        }

        public override void PointerEndDrag()
        {
            character.MakeFlash();
        }

        /// <summary>
        /// Ending on the ground goes back to run; ending in the air while still rising keeps
        /// this state until the next attack or jump.
        /// </summary>
        public override void FinishAttackAnimation()
        {
            if (Movement.isGrounded)
            {
                ToRunState();
                return;
            }

            if (Movement.VerticleVelocity() < 0)
            {
                character.jumped1 = true;
                ToFallState();
            }
        }
    }

    public class StickmanJumpAttackState : StickmanState
    {
        public StickmanJumpAttackState(StickmanController stickmanController) : base(stickmanController)
        {
        }

        public override void PointerDownAttack()
        {
            character.AirAttack();
        }

        /// <summary>
        /// Uses whichever jump is still unused.
        /// </summary>
        public override void PointerDownJump()
        {
            if (!character.jumped1)
            {
                Movement.AddForceOnGroundJump();
                ToJump1State();
            }
            else if (!character.jumped2)
            {
                Movement.AddForceOnAirJump();
                ToJump2State();
            }
        }

        public override void PointerEndDrag()
        {
            character.MakeFlash();
        }

        /// <summary>
        /// Follows the vertical speed when the attack ends: down in the air is a fall, down or
        /// still on the ground is run, and rising uses up the second jump.
        /// </summary>
        public override void FinishAttackAnimation()
        {
            float velocityY = Movement.VerticleVelocity();
            if (velocityY < 0 && !Movement.isGrounded) ToFallState();
            else if (velocityY <= 0) ToRunState();
            else ToJump2State();
        }
    }
}
