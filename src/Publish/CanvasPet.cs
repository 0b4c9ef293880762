/*
 * Drives the pet menu: it shows each pet's name, level and lock state, lets the player select a
 * pet, summon a locked pet by paying its price, and trade stamina for summon materials. A pet's ID
 * is used both as its index in listVisualPetInfo and as its payment kind, so pet n is paid in the
 * EPetMaterial whose value is n. Start restores the saved selection and starts ShowPetInfo, which
 * loads each pet's ManualPetData; summoning, prices and SetMainCharacterIndex read that data, so
 * they need the load to have reached that pet. The selected ID is kept equal across
 * currentSelectedPlay, GameplayConstructor.PetID and the saved SelectedPlayCharacter.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

namespace Publish
{
	public class CanvasPet : MenuCanvas
	{
		public CanvasAsset canvasAsset;
		public CanvasQuest canvasQuest;
		
		/// <summary>
		/// Stamina spent per unit of each material in ExchangeMaterial, shown by ShowExchangeRate;
		/// e.g. a rate of 4 buys 1 headstone for 4 stamina.
		/// </summary>
		[SerializeField] private int headstoneExchangeRate = 4;
		[SerializeField] private int dogBoneExchangeRate = 5;
		[SerializeField] private int hotDogExchangeRate = 6;
		[SerializeField] private int fireTailExchangeRate = 7;
		[SerializeField] private int iceStoneExchangeRate = 8;
		
		/// <summary>
		/// Index of the pet whose upgrade button is shown; SelectMainPet hides that button before
		/// showing the new one.
		/// </summary>
		private int currentSelectedPlay;
		
		/// <summary>
		/// One entry per pet, indexed by pet ID, so the list order must match the IDs used for
		/// resources, saved data and materials.
		/// </summary>
		public List<VisualPetInfo> listVisualPetInfo = new List<VisualPetInfo>();

		/// <summary>
		/// One price label per material, written by PresentMaterialAsset as stock over price for
		/// the pet whose ID equals that material's value.
		/// </summary>
		[Space(10), Header("Material Text Price"), SerializeField]
		private Text textHeadstonePrice;
		[SerializeField] private Text textDogBonePrice;
		[SerializeField] private Text textHotdogPrice;
		[SerializeField] private Text textFireTailPrice;
		[SerializeField] private Text textIceStonePrice;

		/// <summary>
		/// Stock counts, written by PresentMaterialValue.
		/// </summary>
		[Space(10), Header("Material Text Value"), SerializeField]
		private Text textHeadstoneValue;
		[SerializeField] private Text textDogBoneValue;
		[SerializeField] private Text textHotdogValue;
		[SerializeField] private Text textFireTailValue;
		[SerializeField] private Text textIceStoneValue;

		[Space(10), Header("Material Exchange Rate"), SerializeField]
		private Text textHeadstoneExchange;
		[SerializeField] private Text textDogBoneExchange;
		[SerializeField] private Text textHotdogExchange;
		[SerializeField] private Text textFireTailExchange;
		[SerializeField] private Text textIceStoneExchange;
		
        /// <summary>
        /// GameplayConstructor.PetID is set before SelectMainPet so it keeps the saved ID even when
        /// that ID is negative and SelectMainPet returns early. ShowPetInfo runs as a coroutine, so
        /// manualPetData is not yet loaded when Start returns.
        /// </summary>
        public void Start()
        {
	        currentSelectedPlay = GameInit.Instance.GameDataManager.SelectedPlayCharacter.PetID;
	        ScriptableObjectData.GameplayConstructor.PetID = currentSelectedPlay;
	        
	        SelectMainPet(currentSelectedPlay);
	        StartCoroutine(ShowPetInfo());
	        
	        ShowExchangeRate();
        }
		
		/// <summary>
		/// Negative IDs are ignored. Otherwise the old upgrade button is hidden, the new one shown,
		/// and the ID is written to the gameplay setup and the saved selection.
		/// </summary>
		public void SelectMainPet(int petID)
		{				
			if (petID < 0)
				return;

			if (currentSelectedPlay >= 0)
			{
				listVisualPetInfo[currentSelectedPlay].buttonUpgrade.SetActive(false);
			}

			ScriptableObjectData.GameplayConstructor.PetID = petID;
			currentSelectedPlay = petID;
			listVisualPetInfo[currentSelectedPlay].buttonUpgrade.SetActive(true);
			
			GameInit.Instance.GameDataManager.SelectedPlayCharacter.PetID = petID;

			AnalyticsManager.SendEvent("Select Pet", "On Click", "Pet " + petID);
		}

		/// <summary>
		/// Adds the selected pet's bonuses to MainCharacterData. Level abilities come from
		/// PetAbilityLevel[level - 1], so a level 1 pet uses entry 0; special abilities apply at
		/// every level. Values are added, not assigned, so each call stacks onto what
		/// MainCharacterData already holds, and this pet's manualPetData must already be loaded.
		/// </summary>
		public void SetMainCharacterIndex()
		{
			if (ScriptableObjectData.GameplayConstructor.PetID < 0)
				return;

			int currentLevelPet = GameInit.Instance.GameDataManager.GetPetData(ScriptableObjectData.GameplayConstructor.PetID).Level;
			ManualPetData manualPet = listVisualPetInfo[ScriptableObjectData.GameplayConstructor.PetID].manualPetData;

			for (int i = 0; i < manualPet.PetAbilityLevel[currentLevelPet - 1].ListPetAbility.Count; i++)
			{
				PetAbility petAbility = manualPet.PetAbilityLevel[currentLevelPet - 1].ListPetAbility[i];
				
				switch (petAbility.EPetAbility)
				{
					case EPetAbility.BONUS_GOLD:
						ScriptableObjectData.MainCharacterData.GoldBonusFactor +=
							manualPet.PetAbilityLevel[currentLevelPet - 1].ListPetAbility[i].BonusValue;
						break;
					// The score bonus is registered under a label made of a string from
					// SoundManager followed by the pet's name.
					case EPetAbility.BONUS_SCORE:
						ScriptableObjectData.MainCharacterData.AddScoreSourceBonus(
							SoundManager.Instance.GetString("Pet bonus word") +
							manualPet.PetName,
							manualPet.PetAbilityLevel[currentLevelPet - 1].ListPetAbility[i].BonusValue);
						break;
				}
			}

			for (int i = 0; i < manualPet.ListSpecialAbility.Count; i++)
			{
				PetAbility petAbility = manualPet.ListSpecialAbility[i];
				
				switch (petAbility.EPetAbility)
				{
					case EPetAbility.BONUS_HEALTH:
						// The bonus is cast to int, so any fraction is dropped toward zero.
						ScriptableObjectData.MainCharacterData.Health += (int) manualPet.ListSpecialAbility[i].BonusValue;
						break;
					case EPetAbility.REDUCECOOLDOWN:
						ScriptableObjectData.MainCharacterData.ReduceCoolDownFactor +=
							manualPet.ListSpecialAbility[i].BonusValue;
						break;
					case EPetAbility.INCREASEDURATION:
						ScriptableObjectData.MainCharacterData.IncreaseDurationFactor +=
							manualPet.ListSpecialAbility[i].BonusValue;
						break;
				}
			}
		}

		/// <summary>
		/// Checks and pays the pet's SummonPrice in the material whose value equals petID. If
		/// short, an error sound plays, and CheckForConsumeMaterial may flash a price label. On
		/// success the unlock is saved, the buttons follow the stored Available flag, and the
		/// reveal, quest update and analytics follow.
		/// </summary>
		public void SummonAPet(int petID)
		{
			int consumePetMaterial = listVisualPetInfo[petID].manualPetData.SummonPrice;
			if (!CheckForConsumeMaterial(petID, consumePetMaterial))
			{
				SoundManager.Instance.MakeSFXUISound(ESFXUI.CLICK_ERROR);
				return;
			}
			
			ModifyMaterialData(petID, -consumePetMaterial);
			
			SoundManager.Instance.MakeSFXUISound(ESFXUI.NOTIFICATION);

			GameInit.Instance.GameDataManager.UnlockPet(petID);
			GameInit.Instance.GameDataManager.GameStatistics.PetUnlocked += 1;
			
			bool available = GameInit.Instance.GameDataManager.GetPetData(petID).Available;
			
			listVisualPetInfo[petID].buttonSelect.SetActive(available);
			listVisualPetInfo[petID].buttonSummon.SetActive(!available);

			// The reveal also selects the pet after its delay, so selection happens half a second
			// after the unlock.
			StartCoroutine(EffectSummon(petID));
			
			StartCoroutine(canvasQuest.UpdateSpecificQuestStatus(EMainQuest.UNLOCKPET));
			
			AnalyticsManager.SendEvent("Unlock Pet", "On Click", "Pet " + petID);
		}

		/// <summary>
		/// Plays the summon particles, waits 0.5 s, then turns the black locked figure white and
		/// selects the pet.
		/// </summary>
		private IEnumerator EffectSummon(int petID)
		{
			listVisualPetInfo[petID].fxSummon.Play();
			yield return new WaitForSeconds(.5f);
			
			listVisualPetInfo[petID].skeletonGraphic.color = Color.white;
			
			SelectMainPet(petID);
		}

		/// <summary>
		/// Waits one fixed update before the first pet and after each one, spreading the resource
		/// loads over several steps instead of one frame.
		/// </summary>
		private IEnumerator ShowPetInfo()
		{
			yield return new WaitForFixedUpdate();
			for (int i = 0; i < listVisualPetInfo.Count; i++)
			{
				ShowSpecificPetInfo(i);
				yield return new WaitForFixedUpdate();
			}
		}

		/// <summary>
		/// Loads the pet's ManualPetData from Resources, e.g. pet 2 from "Manual Pet Data/Pet 2",
		/// and keeps it in the entry for the summon, price and bonus code. The level reads
		/// current/max, e.g. "1/5". Locked pets are drawn black and get their price label filled.
		/// </summary>
		private void ShowSpecificPetInfo(int petID)
		{		
			listVisualPetInfo[petID].manualPetData = (ManualPetData) Resources.Load("Manual Pet Data/Pet " + petID);
            
			listVisualPetInfo[petID].name.text = listVisualPetInfo[petID].manualPetData.PetName;

			var data = GameInit.Instance.GameDataManager.GetPetData(petID);
			
			listVisualPetInfo[petID].level.text = $"{data.Level}/{listVisualPetInfo[petID].manualPetData.MaxLevelPet}";

			listVisualPetInfo[petID].buttonSelect.SetActive(data.Available);
			listVisualPetInfo[petID].buttonSummon.SetActive(!data.Available);

			if (!data.Available)
			{
				listVisualPetInfo[petID].skeletonGraphic.color = Color.black;
				PresentMaterialAsset(petID);
			}
			else
			{
				listVisualPetInfo[petID].skeletonGraphic.color = Color.white;
			}
		}

		/// <summary>
		/// Sets the unlocked look directly, without reading or changing saved data.
		/// </summary>
		public void PresentUnlockStatusFromDetail(int petID)
		{
			listVisualPetInfo[petID].buttonSelect.SetActive(true);
			listVisualPetInfo[petID].buttonSummon.SetActive(false);
			listVisualPetInfo[petID].skeletonGraphic.color = Color.white;
		}
		
		/// <summary>
		/// Opening this canvas marks it shown and calls the method named by HashAnim.showCanvas
		/// after 0.3 s; switching to another canvas hides this one and requests a generation 0
		/// garbage collection. The isShowing checks stop a repeated call from showing or hiding
		/// twice.
		/// </summary>
		protected override void InvokeCanvasCallback(EMenuCanvas canvas)
		{
			if (canvas == thisCanvas)
			{
				if (!isShowing)
				{
					isShowing = true;
					
					Invoke(HashAnim.showCanvas, 0.3f);
				}
			}
			else
			{
				if (isShowing)
				{
					HideCanvas();
					isShowing = false;
					System.GC.Collect(0);
				}
			}
		}

		/// <summary>
		/// Tests whether the player holds consume of the material whose value equals petID. Gold
		/// goes through IsAssetAvailable; other materials compare with the stored count, so 10 of
		/// 10 passes, and a shortfall flashes that material's price label. Unknown IDs return
		/// false.
		/// </summary>
		private bool CheckForConsumeMaterial(int petID, int consume)
		{
			switch (petID)
			{
				case (int)EPetMaterial.GOLD:
					if (!GameInit.Instance.GameDataManager.PlayerInGameAsset.IsAssetAvailable(AssetId.GOLD_ID, consume, true))
					{
						return false;
					}

					return true;
				case (int)EPetMaterial.HEADSTONE:
					if (consume <= GameInit.Instance.GameDataManager.PlayerInGameAsset.HeadstoneMaterial)
					{
						return true;
					}
					else
					{
						StartCoroutine(DoMaterialPriceCoroutine(petID));
						return false;
					}

				case (int)EPetMaterial.DOGBONE:
					if (consume <= GameInit.Instance.GameDataManager.PlayerInGameAsset.DogBoneMaterial)
					{
						return true;
					}
					else
					{
						StartCoroutine(DoMaterialPriceCoroutine(petID));
						return false;
					}
				
				case (int)EPetMaterial.HOTDOG:
					if (consume <= GameInit.Instance.GameDataManager.PlayerInGameAsset.HotdogMaterial)
					{
						return true;
					}
					else
					{
						StartCoroutine(DoMaterialPriceCoroutine(petID));
						return false;
					}
				
				case (int)EPetMaterial.FIRETAIL:
					if (consume <= GameInit.Instance.GameDataManager.PlayerInGameAsset.FireTailMaterial)
					{
						return true;
					}
					else
					{
						StartCoroutine(DoMaterialPriceCoroutine(petID));
						return false;
					}
				
				case (int)EPetMaterial.ICESTONE:
					if (consume <= GameInit.Instance.GameDataManager.PlayerInGameAsset.IceStoneMaterial)
					{
						return true;
					}
					else
					{
						StartCoroutine(DoMaterialPriceCoroutine(petID));
						return false;
					}
				
				default:
					return false;
			}
		}

		/// <summary>
		/// Flashes a material's price label three times, 0.08 s tinted red then 0.08 s white, about
		/// 0.48 s in all, ending white. Gold has no case, so nothing flashes for it.
		/// </summary>
		private IEnumerator DoMaterialPriceCoroutine(int petID)
		{
			Color toColor = new Color(1f, 0.3f, 0.3f, 1f);
			switch (petID)
			{
				case (int)EPetMaterial.HEADSTONE:
				{
					for (int i = 0; i < 3; i++)
					{
						textHeadstonePrice.color = toColor;
						yield return new WaitForSeconds(0.08f);
						textHeadstonePrice.color = Color.white;
						yield return new WaitForSeconds(0.08f);
					}

					break;
				}
				case (int)EPetMaterial.DOGBONE:
				{
					for (int i = 0; i < 3; i++)
					{
						textDogBonePrice.color = toColor;
						yield return new WaitForSeconds(0.08f);
						textDogBonePrice.color = Color.white;
						yield return new WaitForSeconds(0.08f);
					}

					break;
				}
				case (int)EPetMaterial.HOTDOG:
				{
					for (int i = 0; i < 3; i++)
					{
						textHotdogPrice.color = toColor;
						yield return new WaitForSeconds(0.08f);
						textHotdogPrice.color = Color.white;
						yield return new WaitForSeconds(0.08f);
					}

					break;
				}
				case (int)EPetMaterial.FIRETAIL:
				{
					for (int i = 0; i < 3; i++)
					{
						textFireTailPrice.color = toColor;
						yield return new WaitForSeconds(0.08f);
						textFireTailPrice.color = Color.white;
						yield return new WaitForSeconds(0.08f);
					}

					break;
				}
				case (int)EPetMaterial.ICESTONE:
				{
					for (int i = 0; i < 3; i++)
					{
						textIceStonePrice.color = toColor;
						yield return new WaitForSeconds(0.08f);
						textIceStonePrice.color = Color.white;
						yield return new WaitForSeconds(0.08f);
					}

					break;
				}
			}
		}

		/// <summary>
		/// Adds count to the material this pet is paid in; callers pass a negative count to spend.
		/// The price label is refreshed afterwards to show the new stock.
		/// </summary>
		private void ModifyMaterialData(int petID, int count)
		{
			switch (petID)
			{
				case (int)EPetMaterial.GOLD:
					GameInit.Instance.GameDataManager.PlayerInGameAsset.ModifyAsset(AssetId.GOLD_ID, count, true);
					break;
				case (int)EPetMaterial.HEADSTONE:
					GameInit.Instance.GameDataManager.PlayerInGameAsset.HeadstoneMaterial += count;
					break;
				case (int)EPetMaterial.DOGBONE:
					GameInit.Instance.GameDataManager.PlayerInGameAsset.DogBoneMaterial += count;
					break;
				case (int)EPetMaterial.HOTDOG:
					GameInit.Instance.GameDataManager.PlayerInGameAsset.HotdogMaterial += count;
					break;
				case (int)EPetMaterial.FIRETAIL:
					GameInit.Instance.GameDataManager.PlayerInGameAsset.FireTailMaterial += count;
					break;
				case (int)EPetMaterial.ICESTONE:
					GameInit.Instance.GameDataManager.PlayerInGameAsset.IceStoneMaterial += count;
					break;
			}
			
			PresentMaterialAsset(petID);
		}
		
		/// <summary>
		/// Gold-priced pets show their price in their own summon text; material-priced pets show
		/// stock over price in the shared label, e.g. "3/10" with 3 held and a price of 10. Reads
		/// manualPetData, so that pet must be loaded.
		/// </summary>
		public void PresentMaterialAsset(int petID)
		{
			switch (petID)
			{
				case (int)EPetMaterial.GOLD:
					listVisualPetInfo[petID].textSummonPrice.text = listVisualPetInfo[petID].manualPetData.SummonPrice.ToString();
					break;
				case (int)EPetMaterial.HEADSTONE:
					textHeadstonePrice.text = $"{GameInit.Instance.GameDataManager.PlayerInGameAsset.HeadstoneMaterial}/{listVisualPetInfo[petID].manualPetData.SummonPrice}";
					break;
				case (int)EPetMaterial.DOGBONE:
					textDogBonePrice.text = $"{GameInit.Instance.GameDataManager.PlayerInGameAsset.DogBoneMaterial}/{listVisualPetInfo[petID].manualPetData.SummonPrice}";
					break;
				case (int)EPetMaterial.HOTDOG:
					textHotdogPrice.text = $"{GameInit.Instance.GameDataManager.PlayerInGameAsset.HotdogMaterial}/{listVisualPetInfo[petID].manualPetData.SummonPrice}";
					break;
				case (int)EPetMaterial.FIRETAIL:
					textFireTailPrice.text = $"{GameInit.Instance.GameDataManager.PlayerInGameAsset.FireTailMaterial}/{listVisualPetInfo[petID].manualPetData.SummonPrice}";
					break;
				case (int)EPetMaterial.ICESTONE:
					textIceStonePrice.text = $"{GameInit.Instance.GameDataManager.PlayerInGameAsset.IceStoneMaterial}/{listVisualPetInfo[petID].manualPetData.SummonPrice}";
					break;
			}
		}

		/// <summary>
		/// Shows each stock with an x prefix, e.g. "x3".
		/// </summary>
		public void PresentMaterialValue()
		{
			PlayerInGameAsset playerInGameAsset = GameInit.Instance.GameDataManager.PlayerInGameAsset;
			textHeadstoneValue.text = $"x{playerInGameAsset.HeadstoneMaterial}";
			textDogBoneValue.text = $"x{playerInGameAsset.DogBoneMaterial}";
			textHotdogValue.text = $"x{playerInGameAsset.HotdogMaterial}";
			textFireTailValue.text = $"x{playerInGameAsset.FireTailMaterial}";
			textIceStoneValue.text = $"x{playerInGameAsset.IceStoneMaterial}";
		}

		private void ShowExchangeRate()
		{
			textHeadstoneExchange.text = headstoneExchangeRate.ToString();
			textDogBoneExchange.text = dogBoneExchangeRate.ToString();
			textHotdogExchange.text = hotDogExchangeRate.ToString();
			textFireTailExchange.text = fireTailExchangeRate.ToString();
			textIceStoneExchange.text = iceStoneExchangeRate.ToString();			
		}

		/// <summary>
		/// Buys one unit of a material with stamina: IDs 1 to 5 pick headstone, dog bone, hotdog,
		/// fire tail and ice stone. Any other ID keeps a rate of 0 and matches no material case
		/// below, so nothing is added. With too little stamina only an error sound plays.
		/// </summary>
		public void ExchangeMaterial(int materialID)
		{
			int exchangeRate = 0;
			switch (materialID)
			{
				case 1: exchangeRate = headstoneExchangeRate;
					break;
				case 2: exchangeRate = dogBoneExchangeRate;
					break;
				case 3: exchangeRate = hotDogExchangeRate;
					break;
				case 4: exchangeRate = fireTailExchangeRate;
					break;
				case 5: exchangeRate = iceStoneExchangeRate;
					break;
			}
			
			if (!GameInit.Instance.GameDataManager.PlayerInGameAsset.IsAssetAvailable(AssetId.STAMINA_ID, exchangeRate, true))
			{
				SoundManager.Instance.MakeSFXUISound(ESFXUI.CLICK_ERROR);
				return;
			}
			
			GameInit.Instance.GameDataManager.PlayerInGameAsset.ModifyAsset(AssetId.STAMINA_ID, -exchangeRate, true);
			
			SoundManager.Instance.MakeSFXUISound(ESFXUI.NOTIFICATION);
			switch (materialID)
			{
				case 1: GameInit.Instance.GameDataManager.PlayerInGameAsset.HeadstoneMaterial += 1;
					break;
				case 2: GameInit.Instance.GameDataManager.PlayerInGameAsset.DogBoneMaterial += 1;

					break;
				case 3: GameInit.Instance.GameDataManager.PlayerInGameAsset.HotdogMaterial += 1;
					break;
				case 4: GameInit.Instance.GameDataManager.PlayerInGameAsset.FireTailMaterial += 1;
					break;
				case 5: GameInit.Instance.GameDataManager.PlayerInGameAsset.IceStoneMaterial += 1;
					break;
			}

			// Refreshes the stock counts and the price label of the pet whose ID equals
			// materialID.
			PresentMaterialValue();
			PresentMaterialAsset(materialID);
		}

		/// <summary>
		/// Changes a material's stock by value, negative to spend, and refreshes its price label;
		/// GOLD has no case and is left unchanged.
		/// </summary>
		public void ModifySpecificMaterialAsset(EPetMaterial material, int value)
		{
			switch (material)
			{
				case EPetMaterial.HEADSTONE: GameInit.Instance.GameDataManager.PlayerInGameAsset.HeadstoneMaterial += value;
					PresentMaterialAsset((int) EPetMaterial.HEADSTONE);
					break;
				case EPetMaterial.DOGBONE: GameInit.Instance.GameDataManager.PlayerInGameAsset.DogBoneMaterial += value;
					PresentMaterialAsset((int) EPetMaterial.DOGBONE);
					break;
				case EPetMaterial.HOTDOG: GameInit.Instance.GameDataManager.PlayerInGameAsset.HotdogMaterial += value;
					PresentMaterialAsset((int) EPetMaterial.HOTDOG);
					break;
				case EPetMaterial.FIRETAIL: GameInit.Instance.GameDataManager.PlayerInGameAsset.FireTailMaterial += value;
					PresentMaterialAsset((int) EPetMaterial.FIRETAIL);
					break;
				case EPetMaterial.ICESTONE: GameInit.Instance.GameDataManager.PlayerInGameAsset.IceStoneMaterial += value;
					PresentMaterialAsset((int) EPetMaterial.ICESTONE);
					break;
			}
		}
	}
	
	/// <summary>
	/// UI references for one pet; manualPetData is replaced at runtime by ShowSpecificPetInfo.
	/// </summary>
	[System.Serializable]
	public class VisualPetInfo
	{
		public ManualPetData manualPetData;
		
		public SkeletonGraphic skeletonGraphic;
		public ParticleSystem fxSummon;
		public Text name;
		public Text level;
		public Text textSummonPrice;
		public GameObject buttonSummon;
		public GameObject buttonSelect;
		public GameObject buttonUpgrade;
	}
}
