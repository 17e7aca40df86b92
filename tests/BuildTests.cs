using Blackjack.Configuration;
using Blackjack.Game.Data;
using Blackjack.Player;
using Blackjack.Store;
using Newtonsoft.Json.Linq;
using Xunit;
using StoreService = Blackjack.Store.Store;

namespace Blackjack.Tests
{
    public class BuildTests
    {
        private static Hand HandOf(params CardType[] types)
        {
            var hand = new Hand();
            foreach (CardType type in types)
            {
                hand.Add(new Card(type, Suit.Spades));
            }
            return hand;
        }

        [Fact]
        public void CardValuesDriveHandScores()
        {
            Assert.Equal(21, HandOf(CardType.Ace, CardType.King).Score);
            Assert.True(HandOf(CardType.Ace, CardType.King).IsBlackjack);
            Assert.Equal(17, HandOf(CardType.Ace, CardType.Six).Score);
            Assert.Equal(7, HandOf(CardType.Ace, CardType.Six).RawScore);
            Assert.Equal(13, HandOf(CardType.Ace, CardType.Six, CardType.Six).Score);
            Assert.False(HandOf(CardType.Seven, CardType.Four, CardType.Jack).IsBlackjack);
            Assert.True(HandOf(CardType.Queen, CardType.Five, CardType.Nine).IsBusted);
        }

        [Fact]
        public void StoreLoadsTheDefinedProductsAndAnUnpaidPurchaseCreditsNothing()
        {
            TestHost.Boot();
            StoreService store = StoreService.Instance;
            store.Initialize();
            TestHost.Run(0.2f);
            Assert.True(store.Ready);
            foreach (JToken definition in JArray.Parse(GameConfig.Instance.GetStoreItemsJSON()))
            {
                Assert.True(store.GetStoreItem((string)definition["ID"]).isLoaded);
            }

            bool failed = false;
            store.onPurchaseFailedCallback += () => failed = true;
            int balance = Wallet.Instance.Balance;
            StoreItem item = store.GetStoreItem("chips_pack_1");
            store.Purchase(item, false);
            TestHost.Run(0.2f);

            Assert.True(failed);
            Assert.Equal(balance, Wallet.Instance.Balance);
            Assert.False(store.IsPendingPurchase(item));
        }

        [Fact]
        public void DailyQuestsConfigLoads()
        {
            TestHost.Boot();
            var handler = new DailyQuestHandler(0);
            Assert.Equal(3, handler.ActiveQuests.Length);
            Assert.All(handler.ActiveQuests, quest => Assert.True(quest.Reward > 0));
        }
    }
}
