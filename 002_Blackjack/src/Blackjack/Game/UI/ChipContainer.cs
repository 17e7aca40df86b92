/*
 * Stacks the chips of a bet in one column per chip value. AddChip reparents a chip here, creating
 * an anchor under anchorsParent the first time a value appears and re-tweening all chips, and a
 * coroutine places each chip above its anchor one frame later. RemoveChip undoes one chip through
 * BetPanel, Update prunes destroyed or disabled chips and their empty columns, and ConcludeBet
 * sends everything to a gathering point.
 */
using UnityEngine;
using System.Collections;
using System;
using DG.Tweening;
using Blackjack.Configuration;
using System.Collections.Generic;
using System.Linq;

namespace Blackjack.Game.UI
{
	public class ChipContainer : MonoBehaviour 
	{
		public float GatheringSpread { get { return gatheringSpread; } }
		
		[SerializeField]
		BetPanel						betPanel;
		[SerializeField]
		int								maxChipsPerType =		5;
		[SerializeField]
		float							ySpread =				5;
		[SerializeField]
		float							gatheringSpread =		.1f;
		[SerializeField]
		Transform						anchorsParent;
		
		Dictionary<int, RectTransform>				chipAnchorMap;
		/// <summary>
		/// Counts chips added minus chips removed per value; it can exceed the chips held in
		/// currentChips because chips past the cap are destroyed after they land.
		/// </summary>
		Dictionary<int, int>						chipAmount;
		Dictionary<int, List<ChipGraphic>>			currentChips;

		public void Awake()
		{
			currentChips = new Dictionary<int, List<ChipGraphic>>();
			chipAnchorMap = new Dictionary<int, RectTransform>();
			chipAmount = new Dictionary<int, int>();
		}

		public void Update()
		{
			bool updateNeeded = false;

			foreach(var chips in currentChips.Values)
			{
				foreach(var c in chips)
				{
					if(!c || !c.enabled)
					{
						updateNeeded = true;
						break;
					}
				}
			}

			if(updateNeeded)
			{
				RefreshAnchors();
			}
		}

		public void AddChip(ChipGraphic chip)
		{
			int chipValue = chip.ChipValue;
			if(!chipAnchorMap.ContainsKey(chipValue))
			{
				CreateAnchor(chipValue);

				// Reposition all chips, since we have a new anchor
				foreach(var chips in currentChips.Values)
				{
					foreach(var c in chips)
					{
						AdjustPosition(c);
					}
				}
			}

			if(currentChips.ContainsKey(chipValue))
			{
				currentChips[chipValue].Add(chip);
				chipAmount[chipValue]++;
			}
			else
			{
				currentChips.Add(chipValue, new List<ChipGraphic>());
				currentChips[chipValue].Add(chip);
				chipAmount.Add(chipValue, 1);
			}

			// SetParent with worldPositionStays false moves the chip, so its world position is put
			// back and the tween starts from where the chip was.
			Vector3 origin =	chip.transform.position;
			chip.transform.SetParent(transform, false);
			chip.transform.position = origin;
			AdjustPosition(chip);
		}

		public void RemoveChip(ChipGraphic chip)
		{
			if(betPanel.BetLocked)
			{
				return;
			}

			betPanel.RemoveBet(chip.ChipValue);

			ChipGraphic topChip = currentChips[chip.ChipValue].Last();

			// If its below limit, just send it back
			if(IsBelowLimit(chip))
			{
				topChip.enabled = false;
				topChip.BackToOrigin();
			}
			else
			{
				// Otherwise spawn another at that location
				ChipGraphic newChip = betPanel.SpawnVisualChip();
				newChip.transform.SetParent(transform, false);
				newChip.transform.position = topChip.transform.position;
				newChip.Setup(chip);
				newChip.enabled = false;
				newChip.BackToOrigin();
			}

			chipAmount[chip.ChipValue]--;
		}

		public void ConcludeBet(Transform gatheringPoint)
		{
			// Turning this component off stops Update from pruning and reflowing while the chips
			// fly to the gathering point.
			enabled = false;
			foreach(var chips in currentChips.Values)
			{
				foreach(var c in chips)
				{
					c.DisableButton();
					c.transform.SetParent(gatheringPoint);
					
					Tweener tweener = c.transform.DOMove(gatheringPoint.position + (Vector3)UnityEngine.Random.insideUnitCircle*GatheringSpread, .8f);
					tweener.timeScale = GameConfig.Instance.AnimationSpeed;
				}
			}
		}

		bool IsBelowLimit(ChipGraphic chip)
		{
			if(chipAmount.ContainsKey(chip.ChipValue))
			{
				return chipAmount[chip.ChipValue] <= maxChipsPerType;
			}

			return true;
		}

		void AdjustPosition(ChipGraphic chip)
		{
			StartCoroutine(WaitForAnchorAndMove(chip));
		}

		void CreateAnchor(int chipValue)
		{
			var newAnchor = new GameObject("Anchor_" + chipValue).AddComponent<RectTransform>();
			newAnchor.SetParent(anchorsParent, false);
			chipAnchorMap.Add(chipValue, newAnchor);
		}

		/// <summary>
		/// Removes destroyed or disabled chips from each list and destroys the anchor of any value
		/// whose list became empty. If any anchor was destroyed, it re-tweens every remaining chip.
		/// </summary>
		void RefreshAnchors()
		{
			var anchorsToKill =			new List<int>();
			foreach(var kvp in currentChips)
			{
				var values =			kvp.Value;
				values.RemoveAll(x => !x || !x.enabled);

				foreach(var kvp2 in chipAnchorMap)
				{
					if(kvp2.Key == kvp.Key)
					{
						if(!values.Any(x => x.ChipValue == kvp2.Key))
						{
							anchorsToKill.Add(kvp2.Key);
							Destroy(kvp2.Value.gameObject);
						}
						break;
					}
				}
			}

			foreach(var toKill in anchorsToKill)
			{
				chipAnchorMap.Remove(toKill);
			}

			// Update positions if we destroyed at least one anchor
			if(anchorsToKill.Count > 0)
			{
				foreach(var chips in currentChips.Values)
				{
					foreach(var c in chips)
					{
						AdjustPosition(c);
					}
				}
			}
		}

		public void RemoveChips()
		{
			// Update prunes the disabled chips on the next frame, and each chip destroys itself
			// when its tween ends.
			foreach(var kvp in currentChips)
			{
				foreach(var c in kvp.Value)
				{
					c.enabled = false;
					c.BackToOrigin();
				}

				chipAmount[kvp.Key] = 0;
			}
		}

		IEnumerator WaitForAnchorAndMove(ChipGraphic chip)
		{
			yield return new WaitForEndOfFrame();
			
			int		amount = 0;
			float	yOffset = 0;
			foreach(var chips in currentChips.Values)
			{
				foreach(var c in chips)
				{
					// Start reordering because we started getting behind ourselves
					if(c == chip)
					{
						break;
					}

					// Counts same-value chips listed earlier, stopping at maxChipsPerType. With
					// maxChipsPerType 5 and ySpread 5, the third chip sees two and lands 10 up;
					// the sixth reaches 5 with yOffset 20 and lands on the fifth.
					if(c.ChipValue == chip.ChipValue)
					{
						amount++;
						if(amount >= maxChipsPerType)
						{
							break;
						}
						yOffset += ySpread;
					}
				}
			}

			Vector3 targetPos = chipAnchorMap[chip.ChipValue].position;
			targetPos.y += yOffset;
			Tweener tween = chip.transform.DOMove(targetPos, .8f).SetEase(Ease.OutQuart);
			tween.timeScale = GameConfig.Instance.AnimationSpeed;
			yield return new WaitForSeconds(.8f);

			// A chip that hit the cap is destroyed after its 0.8 s move, while chipAmount still
			// counts it for RemoveChip.
			if(amount >= maxChipsPerType && chip != null)
			{
				chip.Disable();
			}
		}
	}
}
