/*
 * A lightning attack limited by stacks. Each trigger spends one stack, puts the stickman into a
 * run or jump attack state, fires the attack animation and places the thunder objects in a row
 * near the camera, one physics step apart. When the stacks reach zero, the property setter starts
 * a cooldown tween, and its completion refills the stacks to maxStack. A copy of the stack text on
 * the skill icon shows the count. Portal, reborn and boss-finish states interrupt the skill and
 * refill the stacks at once.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Gameplay
{
	public class ThunderStormSkill : CharacterSkill
	{
		/*
		 * References from Inspector
		 */

		[SerializeField]
		private PlayerMovement playerMovement;

		[SerializeField]
		private Animator anim;

		[SerializeField]
		private int currentStack = 5;
		[SerializeField]
		private int maxStack = 5;

		public Text textStack;

		[SerializeField]
		private List<AudioSource> listASThunder;

		[SerializeField]
		private List<Transform> listThunder;

		private Transform cameraTrans;

		/// <summary>
		/// The trigger name is hashed once so that each cast can pass an int to SetTrigger.
		/// </summary>
		private int invokeThunderClip = Animator.StringToHash("Light Attack");

		protected override void Awake()
		{
			base.Awake();

			Init();

			GameStateManager.gameStateChanged += GameStateCallback;
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			GameStateManager.gameStateChanged -= GameStateCallback;
		}

		private void Init()
		{
			cameraTrans = ComponentCacher.CameraTrans;

			for (int i = 0; i < listThunder.Count; i++)
			{
				listThunder[i].parent = null;
			}

			// The inspector Text serves as a template: a copy is made and parented under the skill
			// icon, and the field then points to the copy.
			textStack = Instantiate(textStack);
			textStack.rectTransform.parent = imageSkill.rectTransform;
			textStack.rectTransform.anchoredPosition3D = new Vector3(-15, 15, 0);
			textStack.rectTransform.localScale = Vector3.one;
		}

		// GameState
		/***********/

		private void GameStateCallback(GameState gameState)
		{
			switch (gameState)
			{
				case GameState.COMEINPORTAL:
					SuddenInterruptSkill();

					break;

				case GameState.REBORN:
					SuddenInterruptSkill();

					break;
				case GameState.FINISHBOSS:
					SuddenInterruptSkill();
					break;
			}
		}

		/***********/
		// About Anim Skill

		protected override void OnTriggerSkill()
		{
			if (IsAvailable())
			{
				// A grounded player gets the run attack state and an airborne player gets the jump
				// attack state.
				if (playerMovement.isGrounded)
				{
					stickmanController.CurrentState = stickmanController.runAttackState;
				}
				else
				{
					stickmanController.CurrentState = stickmanController.jumpAttackState;
				}

				anim.SetTrigger(invokeThunderClip);

				StartCoroutine(DoThunderAttack());

				// Setting the value through the property updates the text and, at zero, starts the
				// cooldown.
				CurrentStack -= 1;
			}
		}

		private IEnumerator DoThunderAttack()
		{
			StickmanController.BladeNumber = Random.Range(3, 5);

			StickmanController.isStrikeHit = true;

			yield return new WaitForFixedUpdate();

			// Thunders are placed 2 units apart, starting one step left of xPos. With the camera
			// at x 10, xPos is 8 and the thunders land at 6, 8, 10 and onward.
			float xPos = cameraTrans.position.x - 2;

			ComponentCacher.Instance.CamFollow.ShakeOnHit();

			MakeThunderSound();

			for (int i = 0; i < listThunder.Count; i++)
			{
				listThunder[i].position = new Vector3(xPos + ((i - 1) * 2), 0, 0);

				listThunder[i].gameObject.SetActive(true);

				// Waiting one physics step between thunders makes them appear one after another
				// instead of all at once.
				yield return new WaitForFixedUpdate();
			}
		}

		protected override bool IsAvailable()
		{
			// A cast needs no skill in use and at least one stack left.
			return !playerInput.isSkillInUse && currentStack > 0;
		}

		public override void ShowCooldownUI()
		{
			// A nonzero fill means a cooldown is already running, so a second call does not
			// restart it.
			if (imageCooldown.fillAmount != 0)
			{
				return;
			}

			// The fill runs from 1 to 0 over cooldown seconds, and then the stacks refill to
			// maxStack.
			tweenerImageCooldown = DOTween.To(() => 1f, x => imageCooldown.fillAmount = x,
					0, cooldown)
				.OnComplete(() => CurrentStack = maxStack);

			coroutineTextCooldown = ShowTextCooldown();

			StartCoroutine(coroutineTextCooldown);
		}

		/*
		 * Sudden Interupt Skill
		 */

		protected override void SuddenInterruptSkill()
		{
			base.SuddenInterruptSkill();

			playerInput.IsSkillInUse(false, skillNumber);

			StopAllCoroutines();

			// Setting the stacks through the property also refreshes the text.
			CurrentStack = maxStack;
		}

		/*
		 * (Getter Setter)
		 */

		public int CurrentStack
		{
			get
			{
				return currentStack;
			}

			set
			{
				currentStack = value;

				// Zero clears the text and starts the cooldown. Casts cannot push the value below
				// zero, because IsAvailable requires at least one stack.
				if (currentStack == 0)
				{
					textStack.text = string.Empty;

					ShowCooldownUI();
				}
				else
				{
					textStack.text = currentStack.ToString();
				}
			}
		}

		// SkillManager
		/******************/

		protected override void SilentShoutCallback(float duration)
		{
		}

		private void MakeThunderSound()
		{
			// The first idle thunder source plays; if all are busy, no thunder sound plays.
			for (int i = 0; i < listASThunder.Count; i++)
			{
				if (listASThunder[i].isPlaying == false)
				{
					listASThunder[i].Play();

					break;
				}
			}
		}
	}
}
