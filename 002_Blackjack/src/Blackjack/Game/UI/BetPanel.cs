/*
 * Drives the betting area of a blackjack table. Chip buttons and value requests add amounts to a
 * pending bet or split bet, and the shown balance drops by the same amount. Play then commits the
 * bet, locks the controls and raises OnBet. Balance, Bet, SplitBet and Insurance are properties
 * whose setters also refresh labels and button states, so every change should go through them.
 * While the panel is on the active scene, Update recomputes the shown balance from the wallet each
 * frame. Chip graphics are spawned into gathering points and later animated away, doubled or
 * moved, and an earning coroutine counts the amounts to their final values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Blackjack.Configuration;
using Blackjack.Configuration.Sound;
using Blackjack.Game.Tutorial;
using Blackjack.Player;
using DG.Tweening;
using Manifesto.Audio;
using Manifesto.UI.Popup;
using UnityEngine;
using UnityEngine.UI;

namespace Blackjack.Game.UI
{
    public class BetPanel : MonoBehaviour
    {
        /// <summary>
        /// Signature of OnBet; it receives the committed bet amount.
        /// </summary>
        public delegate void BetHandler(int bet);

        // Balance
        [SerializeField] private Text balanceText;
        /// <summary>
        /// Composite format string that receives the balance as argument {0}.
        /// </summary>
        [SerializeField] private string balanceTextFormat;
        
        // Bet
        [SerializeField] private Text betText;
        [SerializeField] private Text splitBetText;
        /// <summary>
        /// Used by both betText and splitBetText, with the amount as argument {0}.
        /// </summary>
        [SerializeField] private string betTextFormat;
        [SerializeField] private Text betNameLabel;
        [SerializeField] private Color bettingTextColor;
        [SerializeField] private Color errorTextColor;
        [SerializeField] private AdvancedDisableableButton dealButton;
        [SerializeField] private GameObject clearButton;
        [SerializeField] private GameObject purchaseButton;
        [SerializeField] private CanvasGroup betButtonsCanvas;
        [SerializeField] private PopupControlBehaviour popupControlBehaviour;
        
        
        /// <summary>
        /// Raised by Play when a positive bet is committed, carrying the bet amount.
        /// </summary>
        public event BetHandler OnBet;
        private int balance;
        /// <summary>
        /// The shown balance, not the wallet's. Before the bet is placed it equals the wallet
        /// balance minus the pending bet. The setter rewrites the label and hides chip buttons that
        /// the balance can no longer cover.
        /// </summary>
        private int Balance 
        { 
            get => balance;
            set
            {
                balance = value;
                balanceText.text = string.Format(balanceTextFormat, balance);
                RefreshBetChipsAvailability();
            } 
        }
        /// <summary>
        /// The pending bet, which becomes the committed bet after Play. Setting it refreshes the
        /// text, its colour, the deal and clear buttons and the hint texts. The bet label is shown
        /// only for amounts above zero.
        /// </summary>
        public int Bet
        {
            get => bet;
            private set
            {
                bet = value;
                
                betText.text = string.Format(betTextFormat, bet);
                UpdateBetTextColor();
                UpdateItemsVisibility();
                
                betLabelObject.SetActive(value > 0);
            }
        }
        private int bet;
        private int splitBet;

        /// <summary>
        /// Parents of the amount texts, resolved in Awake. The setters toggle these objects, so an
        /// amount of zero hides the whole label.
        /// </summary>
        private GameObject betLabelObject;
        private GameObject splitBetLabelObject;

        private int SplitBet
        {
            get => splitBet;
            set
            {
                splitBet = value;
                
                splitBetText.text = string.Format(betTextFormat, splitBet);
                splitBetLabelObject.SetActive(value > 0);
            }
        }

        /// <summary>
        /// Insurance amount shown in its own label. As with Bet, a value of zero hides the label.
        /// </summary>
        public int Insurance
        {
            get => insurance;
            private set
            {
                insurance = value;
                
                insuranceText.text = string.Format(insuranceTextFormat, insurance);
                insuranceLabelObject.SetActive(value > 0);
            }
        }
        private int insurance;
        private GameObject insuranceLabelObject;
        
        [HeaderAttribute("Insurance")]
        [SerializeField] private Text insuranceText;
        [SerializeField] private string insuranceTextFormat;
        
        /// <summary>
        /// When true, AddChipToBet and RemoveBet ignore requests.
        /// </summary>
        public bool BetLocked { get; set; } = false;
        /// <summary>
        /// Set by Play. Afterwards RefreshBalance stops subtracting Bet from the wallet balance,
        /// and UpdateItemsVisibility leaves the controls untouched.
        /// </summary>
        private bool betIsPlaced = false;
        /// <summary>
        /// True while AddChipRoutine is adding chips. Play refuses to run and AutoBetRoutine keeps
        /// waiting until it clears.
        /// </summary>
        private bool isAnimating = false;
        /// <summary>
        /// While true, RefreshBalance moves the earning animation's endpoints instead of writing
        /// Balance.
        /// </summary>
        private bool isPlayingEarningAnimation = false;

        [HeaderAttribute("Instructions")]
        [SerializeField] private Text makeABetText;
        [SerializeField] private Text betConstraintText;
        [SerializeField] private string betConstraintFormat;
        
        // Chips
        [HeaderAttribute("Chips")]
        [SerializeField] private GameObject chipPrefab;
        [SerializeField] private Transform gatheringPoint;
        [SerializeField] private Transform splitGatheringPoint;
        [SerializeField] private Transform insuranceGatheringPoint;
        [SerializeField] private Transform playerChipsWhenSplit;
        
        [SerializeField] private ChipContainer chipContainer;

        // Bet Chips
        [HeaderAttribute("Bet Chips")]
        [SerializeField] private BetChipButton[] betChips;
        
        // Earning animation
        private int initialBalance;
        /// <summary>
        /// Endpoints of the balance blend in EarningAnimationRoutine. UpdateEarningAnimationBalance
        /// moves both when the wallet changes during the animation.
        /// </summary>
        private int targetBalance;

        private bool dealLocked = false;
        /// <summary>
        /// Setting it re-runs UpdateItemsVisibility, so the deal button state follows at once.
        /// </summary>
        public bool DealLocked
        {
            get => dealLocked;
            set
            {
                dealLocked = value;
                UpdateItemsVisibility();
            }
        }

        /// <summary>
        /// The label objects must be looked up before Bet is first assigned, because the Bet setter
        /// toggles betLabelObject. The split point stays hidden until DoubleBetChips activates it
        /// for a split.
        /// </summary>
        private void Awake()
        {
            betLabelObject = betText.transform.parent.gameObject;
            splitBetLabelObject = splitBetText.transform.parent.gameObject;
            insuranceLabelObject = insuranceText.transform.parent.gameObject;
            
            splitGatheringPoint.gameObject.SetActive(false);

            Bet = 0;
            SetChipsValues();
        }

        // Use this for initialization
        public void Start ()
        {
            // Balance is seeded from the wallet here, and Update keeps it in step afterwards.
            Balance = Wallet.Instance.Balance;

            // If there is a previous bet, the wallet can still cover it and no tutorial is
            // running, only the constraint hint is hidden. Otherwise the bet display is reset to
            // zero.
            if (GameController.latestBet > 0 && Wallet.Instance.Balance >= GameController.latestBet && !TutorialController.Instance.TutorialActive)
            {
                betConstraintText.enabled = false;
            }
            else
            {
                Bet = 0;
            }
            // Zeroing SplitBet also hides the split label, which Awake leaves as it is.
            SplitBet = 0;
        }

        void Update()
        {
            // Only the panel on the active scene tracks the wallet.
            if(NavigationManager.IsOnActiveScene(gameObject))
                RefreshBalance();
        }

        #region Bet Chips

        /// <summary>
        /// Assigns chip values by index from GameConfig.ChipsInTable. That table needs at least as
        /// many entries as betChips, and its order decides which button carries which value.
        /// </summary>
        void SetChipsValues()
        {
            for (int i = 0; i < betChips.Length; i++)
            {
                betChips[i].ChipValue = GameConfig.Instance.ChipsInTable[i];
            }
        }
        #endregion

        /// <summary>
        /// Writes Balance from the wallet, then subtracts the bet if it is not yet placed. Example:
        /// a wallet of 1000 with a pending Bet of 150 shows 850; after Play the same wallet shows
        /// 1000.
        /// </summary>
        public void RefreshBalance()
        {
            if (isPlayingEarningAnimation)
            {
                UpdateEarningAnimationBalance(Wallet.Instance.Balance);
                return;
            }
            
            Balance = Wallet.Instance.Balance;

            if (!betIsPlaced)
            {
                Balance -= Bet;
            }
        }

        /// <summary>
        /// Refuses insurance larger than the shown balance. Otherwise it moves that amount from the
        /// shown balance into Insurance.
        /// </summary>
        public void TakeInsurance(int insurance)
        {
            if (insurance > Balance)
            {
                return;
            }
                
            Balance -= insurance;
            Insurance = insurance;
        }

        public void RemoveInsurance()
        {
            Insurance = 0;
        }

        /// <summary>
        /// Returns false and changes nothing when value exceeds the shown balance. Otherwise the
        /// shown balance pays for the value, which goes to SplitBet or Bet. Example: with Balance
        /// 100, AddBet(25) leaves Balance 75 and Bet 25, and a following AddBet(200) returns false.
        /// </summary>
        public bool AddBet(int value, bool split = false)
        {
            if (value > Balance)
            {
                return false;
            }
            
            Balance -= value;

            if (split)
            {
                SplitBet += value;
            }
            else
            {
                Bet += value;
            }
            
            return true;
        }


		/// <summary>
		/// Ignored once Bet has reached MaxBet or the bet is locked. The limit is checked before
		/// adding, so one chip can carry Bet past MaxBet. For example, Bet 90 with MaxBet 100 and a
		/// chip of 25 gives 115. UpdateBetTextColor then shows the error colour and dealing is
		/// disabled.
		/// </summary>
		public void AddChipToBet(BetChipButton betChipButton)
		{
			if (Bet >= GameConfig.Instance.MaxBet || BetLocked)
				return;

			int chipValue = betChipButton.ChipValue;

            if (!AddBet(chipValue))
            {
                return;
            }

            AudioManager.Instance.Play(AudioManager.Instance.Data.PlacingChips);

            // A chip graphic is spawned only after AddBet accepted the amount. The button styles
            // the chip before the container takes it.
            var chip = Instantiate(chipPrefab).GetComponent<ChipGraphic>();
            betChipButton.SetupChip(chip);
            
			chipContainer.AddChip(chip);
		}

        /// <summary>
        /// Breaks the value into chip buttons and adds them one per frame through AddChipToBet,
        /// which applies its own checks to each chip.
        /// </summary>
        public void AddChipBetByValue(int value)
        {
            StartCoroutine(AddChipRoutine(value, AddChipToBet));
        }

        /// <summary>
        /// Marks the panel as animating for the whole run, so Play waits. The first wait lets the
        /// caller's frame finish. A value that no chip combination reaches logs an error and adds
        /// nothing. Each addChipAction may still reject its chip, so the total added can fall short
        /// of value.
        /// </summary>
        private IEnumerator AddChipRoutine(int value, Action<BetChipButton> addChipAction)
        {
            isAnimating = true;
            yield return new WaitForEndOfFrame();

            var chips = getChipsForValue(value, out bool success);
            if (success)
            {
                for (int i = 0; i < chips.Count; i++)
                {
                    addChipAction.Invoke(chips[i]);
                    yield return new WaitForEndOfFrame();
                }
            }
            else
            {
                Debug.LogError($"Impossible to achieve {value} value with present chips.");
            }
            
            isAnimating = false;
        }

        /// <summary>
        /// Finds chips that sum exactly to desiredValue by a depth-first search. It scans betChips
        /// from the last index down and returns at the first exact match. Otherwise it takes a
        /// smaller chip, recurses on the remainder and moves to the next chip if that fails. Chips
        /// may repeat. Example with values 10, 50, 100 and target 160: it takes 100, then for 60 it
        /// skips 100 and takes 50, and 10 matches, giving 100, 50, 10. It returns null with success
        /// false when no combination exists.
        /// </summary>
        private List<BetChipButton> getChipsForValue(int desiredValue, out bool success)
        {
            var chips = new List<BetChipButton>();
            for (int i = betChips.Length-1 ; i >= 0; i--)
            {
                int chipValue = betChips[i].ChipValue;
                if (chipValue == desiredValue)
                {
                    success = true;
                    chips.Add(betChips[i]);
                    return chips;
                }
                else if (chipValue < desiredValue)
                {
                    var result = getChipsForValue(desiredValue - chipValue, out bool innerSuccess);
                    if (innerSuccess)
                    {
                        success = true;
                        chips.Add(betChips[i]);
                        chips.AddRange(result);
                        return chips;
                    }
                }
            }

            success = false;
            return null;
        }

        /// <summary>
        /// Ignored when value exceeds the current bet or the bet is locked. Otherwise value goes
        /// back to the shown balance and is removed from Bet.
        /// </summary>
        public void RemoveBet(int value)
        {
            if (value > Bet || BetLocked)
            {
                return;
            }

            AudioManager.Instance.Play(AudioManager.Instance.Data.PlacingChips);
            Balance += value;   // Add the bet to the balance
            Bet -= value;       // Remove the bet
        }

        /// <summary>
        /// Returns the whole pending bet to the shown balance and removes all chips from the
        /// container.
        /// </summary>
        public void Clear()
        {
            Balance += Bet;         // Add back the bet to balance
            Bet = 0;                // Reset bet value

            AudioManager.Instance.Play(AudioManager.Instance.Data.PlacingChips);
            chipContainer.RemoveChips();
        }

        public void AutoPlay()
        {
            StartCoroutine(AutoBetRoutine());
        }

        /// <summary>
        /// Waits frame by frame until a bet exists and no chip routine is running, then commits it.
        /// While Bet stays zero it keeps waiting.
        /// </summary>
        IEnumerator AutoBetRoutine()
        {
            while (Bet == 0 || isAnimating)
            {
                yield return new WaitForEndOfFrame();
            }

            Play();
        }

        /// <summary>
        /// Does nothing while chips are being added or when the bet is zero. Otherwise it gathers
        /// the chips at the table point, hides and locks the bet controls and hints, sets
        /// betIsPlaced and passes the bet to listeners.
        /// </summary>
        public void Play()
        {
            if (isAnimating)
            {
                return;
            }

            if (Bet > 0)
            {
                chipContainer.ConcludeBet(gatheringPoint);
                dealButton.gameObject.SetActive(false);

                if(clearButton)
	            	clearButton.SetActive(false);

                makeABetText.enabled = false;
                betConstraintText.enabled = false;
                
                betButtonsCanvas.interactable = false;
                betButtonsCanvas.alpha = 1;

                dealButton = null;
                clearButton = null;
                
                betIsPlaced = true;

                // Assigning the same value re-runs the setter now that betIsPlaced is true, which
                // turns the bet text white. UpdateItemsVisibility returns early at this point.
                Bet = bet;
                OnBet?.Invoke(Bet);
            }
        }
        
        public void TryInvalidBet()
        {
            // Sets the Blink trigger on the Animator attached to the constraint text, so that
            // component must be present.
            betConstraintText.GetComponent<Animator>().SetTrigger("Blink");
        }

        /// <summary>
        /// Animates every chip under the main or split gathering point out through
        /// LeaveThroughBottom. GiveawayBetChips below does the same with LeaveThroughTop.
        /// </summary>
        public void RetrieveBetChips(bool split = false)
        {
            var gatheringPoint = split ? splitGatheringPoint : this.gatheringPoint;
            var chips = gatheringPoint.GetComponentsInChildren<ChipGraphic>();
            
            foreach (var chip in chips)
            {
                chip.LeaveThroughBottom();
            }
        }

        public void GiveawayBetChips(bool split = false)
        {
            var gatheringPoint = split ? splitGatheringPoint : this.gatheringPoint;
            var chips = gatheringPoint.GetComponentsInChildren<ChipGraphic>();
            
            foreach (var chip in chips)
            {
                chip.LeaveThroughTop();
            }
        }

        /// <summary>
        /// Clones each chip currently under the main gathering point into the split point or the
        /// main point, at a random offset within GatheringSpread. The source is always the main
        /// point, even for a split. The children are listed before cloning, so clones placed under
        /// the main point are not doubled again. For a split, the split point is shown and the main
        /// point slides to playerChipsWhenSplit over one second.
        /// </summary>
        public void DoubleBetChips(bool split)
        {
            var chips = gatheringPoint.GetComponentsInChildren<ChipGraphic>();
            var spawnableGatheringPoint = (split ? splitGatheringPoint : gatheringPoint);

            foreach (var chip in chips)
            {
                var randomPosition = UnityEngine.Random.insideUnitCircle * chipContainer.GatheringSpread;
                var chipInstance = Instantiate(chip);

                chipInstance.transform.SetParent(spawnableGatheringPoint, false);
                chipInstance.ArriveFromBottom(randomPosition);
            }

            if (split)
            {
                splitGatheringPoint.gameObject.SetActive(true);
                gatheringPoint.DOMove(playerChipsWhenSplit.position, 1);
            }
        }

        /// <summary>
        /// Uses the same chip breakdown as AddChipBetByValue, but each chip goes to the insurance
        /// point and no amount changes.
        /// </summary>
        public void AddChipsToInsurance(int chips)
        {
            StartCoroutine(AddChipRoutine(chips, AddChipToInsurance));
        }
        
        /// <summary>
        /// Only spawns and animates a chip. The insurance amount itself is set by TakeInsurance.
        /// </summary>
        public void AddChipToInsurance(BetChipButton betChipButton)
        {
            AudioManager.Instance.Play(AudioManager.Instance.Data.PlacingChips);
            
            // Create chip object.
            var chip = Instantiate(chipPrefab).GetComponent<ChipGraphic>();

            betChipButton.SetupChip(chip);
            
            // Create a random position for chip.
            var randomPosition = UnityEngine.Random.insideUnitCircle * chipContainer.GatheringSpread;
            
            // Add to betting tray
            chip.transform.SetParent(insuranceGatheringPoint, false);
            chip.ArriveFromBottom(randomPosition);
        }

        /// <summary>
        /// Insurance counterparts of GiveawayBetChips and RetrieveBetChips.
        /// </summary>
        public void GiveawayInsuranceChips()
        {
            var chips = insuranceGatheringPoint.GetComponentsInChildren<ChipGraphic>();
            
            foreach (var chip in chips)
            {
                chip.LeaveThroughTop();
            }
        }
        
        public void RetrieveInsuranceChips()
        {
            var chips = insuranceGatheringPoint.GetComponentsInChildren<ChipGraphic>();
            
            foreach (var chip in chips)
            {
                chip.LeaveThroughBottom();
            }
        }

        /// <summary>
        /// Skipped once the bet is placed. Dealing is enabled only when MinBet &lt;= Bet &lt;=
        /// MaxBet and DealLocked is false. Below MinBet the hint shows the minimum notice. At or
        /// above MaxBet it shows the maximum notice and dims the chip buttons to 0.2 alpha. In
        /// between the hint is hidden. Example with MinBet 10 and MaxBet 500: a Bet of 500 enables
        /// dealing but still shows the maximum notice and dims the chips.
        /// </summary>
        public void UpdateItemsVisibility()
        {
            if (betIsPlaced)
                return;

            // Buttons Visibility
            if (dealButton)
            {
                if (Bet >= GameConfig.Instance.MinBet && Bet <= GameConfig.Instance.MaxBet && !DealLocked)
                    dealButton.Enable();
                else
                    dealButton.Disable();
            }

            if(clearButton)
	            clearButton.SetActive(Bet > 0);
            
            makeABetText.enabled = Bet == 0;
            
            if (Bet < GameConfig.Instance.MinBet)
            {
                betConstraintText.enabled = true;
                // The format receives the localized label as {0} and the limit as {1}.
                betConstraintText.text = string.Format(betConstraintFormat, "table.minbet".Localize(), GameConfig.Instance.MinBet);
                betButtonsCanvas.alpha = 1;
            }
            else if (Bet >= GameConfig.Instance.MaxBet)
            {
                betConstraintText.enabled = true;
                betConstraintText.text = string.Format(betConstraintFormat, "table.maxbet".Localize(), GameConfig.Instance.MaxBet);
                betButtonsCanvas.alpha = 0.2f;
            }
            else
            {
                betConstraintText.enabled = false;
                betButtonsCanvas.alpha = 1;
            }
        }

        /// <summary>
        /// The text is white once the bet is placed and uses the error colour outside [MinBet,
        /// MaxBet]. Otherwise the amount uses the betting colour and the name label stays white.
        /// </summary>
        private void UpdateBetTextColor()
        {
            if(betIsPlaced)
            {
                betText.color = Color.white;
                betNameLabel.color = Color.white;
            }
            else if(bet < GameConfig.Instance.MinBet || bet > GameConfig.Instance.MaxBet)
            {
                betText.color = errorTextColor;
                betNameLabel.color = errorTextColor;
            }
            else
            {
                betText.color = bettingTextColor;
                betNameLabel.color = Color.white;
            }
        }

        /// <summary>
        /// Chip buttons worth more than the shown balance are deactivated, so they cannot be
        /// pressed.
        /// </summary>
        private void RefreshBetChipsAvailability()
        {
            foreach (var chip in betChips)
            {
                chip.gameObject.SetActive(chip.ChipValue <= Balance);
            }
        }

        /// <summary>
        /// Creates an unparented chip that the caller positions.
        /// </summary>
        public ChipGraphic SpawnVisualChip()
        {
	        return Instantiate(chipPrefab).GetComponent<ChipGraphic>();
        }

        /// <summary>
        /// Greedy approximation. It subtracts the chip at the current index as many times as it
        /// fits, then steps to the previous index. It stops when the remainder is 0 or the indexes
        /// run out, and returns the sum reached, never above value. Example with values 10, 50, 100
        /// and 275: 100 twice, 50 once and 10 twice leave 5, so the result is 270. Values of 0 or
        /// less return 0.
        /// </summary>
        public int GetNearestValueInChips(int value)
        {
            int result = value, sum = 0, index = betChips.Length - 1;

            while(result > 0)
            {
	            if(result >= betChips[index].ChipValue)
                {
                    result -= betChips[index].ChipValue;
                    sum += betChips[index].ChipValue;
	            }
	            else
                {
                    index--;
                }

                if (index < 0)
                    break;
            }

            return sum;
        }
        
        public void ShowEarningAnimation(int earnings, bool split)
        {
            StartCoroutine(EarningAnimationRoutine(earnings, split));
        }

        /// <summary>
        /// Over 1.5 seconds it blends Balance from its start value to start plus earnings. It also
        /// counts the chosen bet and any insurance down to zero, rounding each frame. Example:
        /// Balance 1000, earnings 200 and Bet 50 give Balance 500 + 600 = 1100 and Bet 25 at the
        /// halfway point. Positive earnings also pulse the balance text between scale 1 and 1.1,
        /// restarting every quarter of the run. Exact final values are set after the loop.
        /// </summary>
        IEnumerator EarningAnimationRoutine(int earnings, bool split)
        {
            var duration = 1.5f;
            float timer = 0;

            var scaleDuration = 0.25f;
            
            int initialBet = split ? SplitBet : Bet;
            int initialInsurance = Insurance;
            initialBalance = Balance;
            targetBalance = initialBalance + earnings;

            // Makes RefreshBalance send wallet updates to UpdateEarningAnimationBalance instead of
            // overwriting Balance.
            isPlayingEarningAnimation = true;

            // Chooses which bet property is counted down, so a split hand animates SplitBet.
            Action<int> setBet = x => Bet = x;

            if (split)
            {
                setBet = x => SplitBet = x;
            }

            while (timer < duration)
            {
                yield return new WaitForEndOfFrame();
                // Clamped so that the last frame lands exactly on percentage 1.
                timer = Mathf.Min(timer + Time.deltaTime, duration);

                float percentage = timer / duration;

                Balance = 
                    Mathf.RoundToInt((1 - percentage) * initialBalance)
                    + Mathf.RoundToInt(percentage * targetBalance);

                setBet(Mathf.RoundToInt(initialBet * (1 - percentage)));

                if (Insurance > 0)
                {
                    Insurance = Mathf.RoundToInt(initialInsurance * (1 - percentage));
                }

                if (earnings > 0)
                {
                    // A sawtooth from 0 to 1 that restarts each time percentage crosses a multiple
                    // of 0.25.
                    var normalizedSeconds = (percentage % scaleDuration) / scaleDuration;
                    balanceText.transform.localScale = Vector3.one + Vector3.one * 0.1f * normalizedSeconds;
                }
            }

            // Uses initialBalance, which wallet updates may have shifted during the run.
            Balance = initialBalance + earnings;
            setBet(0);
            balanceText.transform.localScale = Vector3.one;
            
            isPlayingEarningAnimation = false;
        }

        /// <summary>
        /// Shifts both endpoints by the difference between the new wallet balance and the current
        /// target, so the animation ends on the new balance. Example: with a blend from 1000 to
        /// 1200, a wallet report of 1250 moves the start to 1050 and the target to 1250; a report
        /// of 1200 changes nothing.
        /// </summary>
        void UpdateEarningAnimationBalance(int newBalance)
        {
            initialBalance += newBalance - targetBalance;
            targetBalance = newBalance;
        }
    }
}
