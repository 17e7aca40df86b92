/*
 * Fills an end-of-match stats card and renders it to PNG bytes. SetData computes the end chips as
 * start plus balance and picks a won or lost label from the sign. All chip amounts show as dollar
 * values without a sign. GetAsImage renders the card's camera into a RenderTexture and reads the
 * pixels back.
 */
using UnityEngine;
using UnityEngine.UI;

public class MatchStatsPreview : MonoBehaviour
{
	[SerializeField] private Camera camera;
	[SerializeField] private RenderTexture render;

	[SerializeField] private Text chipsInit;
	[SerializeField] private Text chipsEnd;
	[SerializeField] private Text chipsBalanceLabel;
	[SerializeField] private Text chipsBalance;
	[SerializeField] private Text bets;
	[SerializeField] private Text blackjacks;

	public void SetData(int chipsInit, int chipsBalance, int bets, int blackjacks)
	{
		// Zero counts as won. For example, init 1000 with balance -250 shows $1000, $750 and $250
		// under the lost label.
		bool won = chipsBalance >= 0;
		string chipsBalanceLabel = won ? "popup.share.stats.chips.balance.won" : "popup.share.stats.chips.balance.lost";
		int chipsEnd = chipsInit + chipsBalance;

		this.chipsInit.text = GetMonetaryValueString(chipsInit);
		this.chipsEnd.text = GetMonetaryValueString(chipsEnd);
		this.chipsBalanceLabel.text = chipsBalanceLabel.Localize();
		this.chipsBalance.text = GetMonetaryValueString(chipsBalance);
		this.bets.text = bets.ToString();
		this.blackjacks.text = blackjacks.ToString();
	}

	public byte[] GetAsImage() {
		camera.targetTexture = render;
		Texture2D screenShot = new Texture2D(render.width, render.height, TextureFormat.RGB24, false);
		camera.Render();

		RenderTexture.active = render;        
		// ReadPixels copies from RenderTexture.active, which is why render is made active first.
		// Clearing both afterwards returns the camera and later reads to the screen.
		screenShot.ReadPixels(new Rect(0, 0, render.width, render.height), 0, 0);
		camera.targetTexture = null;
		RenderTexture.active = null;

		var bytes = screenShot.EncodeToPNG();
		Destroy(screenShot);
		return bytes;
	}

	private string GetMonetaryValueString(int value)
	{
		string monetaryValue = string.Empty;
		
		if(value < 0)
		{
			value *= -1;
		}

		monetaryValue += "$" + value;

		return monetaryValue;
	}
}
