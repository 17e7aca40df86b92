using System;
using System.Linq;
using AndroidStandIns;
using Xunit;
using Xunit.Abstractions;
namespace Blackjack.Tests
{
    public class ZzQuestsDiag
    {
        private readonly ITestOutputHelper o;
        public ZzQuestsDiag(ITestOutputHelper o) { this.o = o; }
        [Fact]
        public void TwoBoots()
        {
            for (int i = 0; i < 2; i++)
            {
                TestHost.Boot();
                o.WriteLine(string.Join(" | ", NativeAppEngineAPI.ExecutedTriggers.Select(t => t.Name)));
                o.WriteLine("exec " + (UnityEngine.Object.FindObjectOfType<Renvarix.AppEngine.Internal.DispatchQueueExecutor>() != null) + " q " + ((System.Collections.IList)typeof(Renvarix.AppEngine.Internal.DispatchQueue).GetField("queue", System.Reflection.BindingFlags.NonPublic|System.Reflection.BindingFlags.Instance).GetValue(Renvarix.AppEngine.Internal.DispatchQueue.Instance)).Count); o.WriteLine("flag " + global::Player.SceneKit.Get(TestHost.Find<RouletteBadge>(), "hasRewardedVideoAvailable"));
            }
        }
    }
}
