/*
 * A chip sprite that moves between the bet buttons and the ChipContainer through DOTween
 * animations scaled by the configured animation speed. It is filled in from a BetChipButton or
 * copied from another chip. When it sits under a ChipContainer, a click asks the container to
 * remove it from the bet. Each leave or return animation destroys the object when it completes.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Blackjack.Configuration;

namespace Blackjack.Game.UI
{
	public class ChipGraphic : MonoBehaviour 
	{
		public int ChipValue
		{
			get { return chipValue; }
			set { chipValue = value; }
		}

		public Vector3 Origin
		{
			get { return origin; }
			set { origin = value; }
		}
		
		[SerializeField]
		Image			chipImage;
		[SerializeField]
		Text			chipValueText;

		Button 			button;
		RectTransform	rect;
		int				chipValue;
		BetPanel		betPanel;
		ChipContainer	chipContainer;
		Vector3			origin;
		RectTransform	parentRect;

		public void Awake()
		{
			rect = GetComponent<RectTransform>();
			button = GetComponent<Button>();
		}

		// Use this for initialization
		public void Start() 
		{
			RegisterChipEvent();
			FetchParentRect();
		}

		public void Setup(int value, Sprite chipSprite, Vector2 size, Color textColor)
		{
			chipImage.sprite = chipSprite;
			ChipValue = value;
			rect.sizeDelta = size;
			chipValueText.color = textColor;
			chipValueText.text = new NumberFormatter().Format(value);
		}

		/// <summary>
		/// Copies Origin as well, so a replacement chip spawned in the container returns to the
		/// same spot as the chip it copies.
		/// </summary>
		public void Setup(ChipGraphic chip)
		{
			chipImage.sprite = chip.chipImage.sprite;
			ChipValue = chip.ChipValue;
			rect.sizeDelta = chip.rect.sizeDelta;
			origin = chip.Origin;
			chipValueText.color = chip.chipValueText.color;
			chipValueText.text = new NumberFormatter().Format(chip.ChipValue);
		}

		public void LeaveThroughTop()
		{
			FetchParentRect();
			
			Vector2 localPos;
			// Targets a point 100 pixels above the top centre of the screen, converted into the
			// parent's local space with a null camera, which suits a screen-space overlay canvas.
			RectTransformUtility.ScreenPointToLocalPointInRectangle(parentRect, new Vector2(Screen.width/2, Screen.height + 100), null, out localPos);
			Tweener tweener = transform.DOLocalMove(localPos, .7f).SetEase(Ease.OutQuad).OnComplete(() =>
			{
				Destroy(gameObject);
			});
			tweener.timeScale = GameConfig.Instance.AnimationSpeed;
		}

		public void LeaveThroughBottom()
		{
			FetchParentRect();
			
			Vector2 localPos;
			RectTransformUtility.ScreenPointToLocalPointInRectangle(parentRect, new Vector2(Screen.width/2, 0), null, out localPos);
			Tweener tweener = transform.DOLocalMove(localPos, .7f).SetEase(Ease.OutQuad).OnComplete(() =>
			{
				Destroy(gameObject);
			});
			tweener.timeScale = GameConfig.Instance.AnimationSpeed;
		}

		public void BackToOrigin()
		{
			// Origin is a world position, so this uses DOMove rather than DOLocalMove.
			Tweener tweener = transform.DOMove(Origin, .4f).SetEase(Ease.OutQuad).OnComplete(() =>
			{
				Destroy(gameObject);
			});
			tweener.timeScale = GameConfig.Instance.AnimationSpeed;
		}
		
		public void ArriveFromBottom(Vector3 targetPos)
		{
			FetchParentRect();
			
			Vector2 localPos;
			// Unlike the leave animations, this converts with Camera.main. It then snaps the chip
			// to the bottom centre and tweens it to targetPos, which is read as a local position.
			RectTransformUtility.ScreenPointToLocalPointInRectangle(parentRect, new Vector2(Screen.width/2, 0), Camera.main, out localPos);
			transform.localPosition = localPos;
			Tweener tweener = transform.DOLocalMove(targetPos, .5f).SetEase(Ease.OutQuad);
			tweener.timeScale = GameConfig.Instance.AnimationSpeed;
		}

		public void Disable()
		{
			Destroy(gameObject);
		}

		public void DisableButton()
		{
			button.enabled = false;
		}

		private void RegisterChipEvent()
		{
			chipContainer = GetComponentInParent<ChipContainer>();

			if(chipContainer)
			{
				button.onClick.AddListener(RemoveBet);
			}
		}

		private void RemoveBet()
		{
			chipContainer.RemoveChip(this);
		}

		void FetchParentRect()
		{
			parentRect = transform.parent.GetComponent<RectTransform>();
		}
	}
}
