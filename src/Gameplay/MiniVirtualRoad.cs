/*
 * Moves a UI marker along a progress bar in step with how far the player has run along x since the
 * stage began. DoMove sets the scale from the stage's ground count. Update maps the player's
 * distance onto the bar's width. Game state events reset, re-enable or stop the marker. The player
 * transform is found by a polling coroutine started in Awake.
 */
using System.Collections;
using UnityEngine;

namespace Gameplay
{

public class MiniVirtualRoad : MonoBehaviour {
	private float miniRoadLength;
	private float realityLength;
	private float stageLengthFactor;
	private float anchorePosionX;

	private Transform playerTrans;

	private bool finishedStage = false;
	private float rStartWaypoint;

	public RectTransform rectTransform;

	// Use this for initialization
	void Awake () {
		GameStateManager.gameStateChanged += GameStateCallback;
		StartCoroutine(GetPlayerTransform());
		// The width of this object's own RectTransform is the bar length. The marker that moves is
		// the separate rectTransform field.
		miniRoadLength = GetComponent<RectTransform>().rect.width;
	}

	void OnDestroy () {
		GameStateManager.gameStateChanged -= GameStateCallback;
	}
	
	// Update is called once per frame
	void Update () {
		// Example: a bar 300 wide and DoMove(15) give 285 world units and a factor of about 1.053.
		// A player 95 units past the start then puts the marker at 100.
		anchorePosionX = stageLengthFactor * (playerTrans.position.x - rStartWaypoint);

		// Once past the end, the marker disables itself. finishedStage keeps START and
		// COMEOUTPORTAL from re-enabling it until SWITCHSTAGE clears the flag.
		if (anchorePosionX > miniRoadLength)
		{
			this.enabled = false;
			finishedStage = true;
		}

		rectTransform.anchoredPosition3D = new Vector3(anchorePosionX, 0, 0);
	}

	public void DoMove(int nGroundLeft)
	{
		// Each remaining ground is counted as 19 world units long. The current player x becomes
		// the zero point of the bar.
		realityLength = nGroundLeft * 19f;
		rStartWaypoint = playerTrans.position.x;
		stageLengthFactor = miniRoadLength / realityLength;
	}

	private void GameStateCallback(GameState state)
	{
		switch(state)
		{
			case GameState.SWITCHSTAGE:
				rectTransform.anchoredPosition3D = Vector3.zero;
				finishedStage = false;
				break;

			case GameState.START:
			case GameState.COMEOUTPORTAL:
				if (!finishedStage)
				{
					this.enabled = true;
				}
				break;

			case GameState.LOSE:
				this.enabled = false;
				break;
		}
	}

	IEnumerator GetPlayerTransform()
	{
		while (playerTrans == null)
		{
			try
            {
                // If no PlayerMovement exists yet, FindObjectOfType yields null and reading
                // transform throws. The empty catch swallows that, and the loop retries after the
                // next fixed update.
                playerTrans = ((PlayerMovement)FindObjectOfType(typeof(PlayerMovement))).transform;
			}
            catch { }
            if (playerTrans == null)
            {
                yield return new WaitForFixedUpdate();
            }
		}
	}
}
}
