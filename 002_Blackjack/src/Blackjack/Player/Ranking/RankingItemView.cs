/*
 * Shows one leaderboard row, using the label texts from the prefab as format strings for the rank
 * and the chips. It can also show an empty "invite friends" row. When the player's own row is
 * first, its highlight background is stretched up to the top of the list, and Update keeps
 * stretching it as the list is pulled down.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Blackjack.Player.Ranking {

  public class RankingItemView : MonoBehaviour {

    [SerializeField]
    private Text rankingLabel, nameLabel;
    [SerializeField]
    private GameObject chipsContainer;
    [SerializeField]
    private Text chipsLabel;
    [SerializeField]
    private Image bgImage, profilePicImage, inviteIcon;
    [SerializeField]
    private GameObject inviteButton;
    [SerializeField]
    private Image separator;

    private string rankingFormat, chipsFormat;

    private float layoutTopPadding, layoutYPos;
    private RectTransform parentTransform;

    private void Awake() {
      // The text authored in the prefab is captured once and used as a String.Format pattern, with
      // {0} standing for the value. Awake must run before SetData.
      this.rankingFormat = this.rankingLabel.text;
      this.chipsFormat = this.chipsLabel.text;
    }

    /// <summary>
    /// Replaces the rank and the chips with an invite icon and button and a localized name. The
    /// player highlight is hidden.
    /// </summary>
    public void SetAsEmpty() {
      this.inviteIcon.gameObject.SetActive(true);
      this.inviteButton.gameObject.SetActive(true);
      this.rankingLabel.gameObject.SetActive(false);
      this.chipsContainer.gameObject.SetActive(false);
      this.nameLabel.text = "ranking.invitefriends".Localize();

      if(this.bgImage) {
        this.bgImage.gameObject.SetActive(false);
      }
    }

    public void SetData(int ranking, string playerName, string image, int chips, bool isPlayer) {
      this.rankingLabel.text = String.Format(this.rankingFormat, ranking);
      this.chipsLabel.text = String.Format(this.chipsFormat, chips);
      this.nameLabel.text = playerName;

      if(this.bgImage) {
        this.bgImage.gameObject.SetActive(isPlayer);
      }

      UserPhotosManager.Instance.RequestImage(image, this.profilePicImage);

      // Applies only when the player's own row ranks first and has a background. The parent's
      // starting y position is recorded, and the background's top edge is raised by the parent
      // layout's top padding so the highlight also covers that padding.
      if(isPlayer && ranking == 1 && this.bgImage) {
        this.parentTransform = this.transform.parent.GetComponent<RectTransform>();
        this.layoutYPos = this.parentTransform.anchoredPosition.y;
        // The new top offset is the VerticalLayoutGroup's top padding plus the background's
        // current top offset.
        this.layoutTopPadding = this.parentTransform.GetComponent<VerticalLayoutGroup>().padding.top + this.bgImage.rectTransform.offsetMax.y;
        this.bgImage.rectTransform.offsetMax = new Vector2(this.bgImage.rectTransform.offsetMax.x, this.layoutTopPadding);
      }
    }

    private void Update() {
      // parentTransform is set only in the first-place player case, so other rows do nothing here.
      if(this.parentTransform) {
        float shiftAmount = this.parentTransform.anchoredPosition.y - this.layoutYPos;

        // A negative shift means the parent has moved below its recorded y. For example, a
        // recorded y of 100 and a current y of 80 give a shift of -20, and the top offset becomes
        // padding + 20 so the gap stays covered. When the shift is zero or positive the offset is
        // left as it was.
        if(shiftAmount < 0) {
          this.bgImage.rectTransform.offsetMax = new Vector2(this.bgImage.rectTransform.offsetMax.x, this.layoutTopPadding - shiftAmount);
        }
      }
    }

    public void HideSeparator() {
      this.separator.enabled = false;
    }

    public void OnInvite() {
      SocialPlayerManager.Instance.InviteFriend();
    }

  }

}
