// Stand-in for the Bee7 game wall SDK (an ad wall that rewards trying other games): available once initialized; the wall opens and closes, and closing it pays the reward (GAME_BEE7_REWARD coins, default 10).
using System;
using Newtonsoft.Json;

namespace Bee7
{
    public class Bee7GameWallPlugin
    {
        public interface IEventListener
        {
            void onBee7GameWallAvailable(bool available);
            void onBee7Reward(string reward);
            void onBee7GameWallVisible(bool visible);
        }

        public static readonly Bee7GameWallPlugin SharedInstance = new Bee7GameWallPlugin();

        IEventListener listener;
        bool available;

        public bool GameWallVisible { get; private set; }

        public void SetEventListener(IEventListener eventListener)
        {
            listener = eventListener;
        }

        public void Initialize(string apiKey, bool showRewards)
        {
            available = true;
            listener.onBee7GameWallAvailable(true);
        }

        public bool isGameWallEnabled()
        {
            return available;
        }

        public void showGameWall()
        {
            GameWallVisible = true;
            listener.onBee7GameWallVisible(true);
        }

        // The player leaves the wall having tried a game on it, which earns the reward.
        public void onBackPressed()
        {
            GameWallVisible = false;
            listener.onBee7GameWallVisible(false);
            int amount = int.Parse(Environment.GetEnvironmentVariable("GAME_BEE7_REWARD") ?? "10");
            listener.onBee7Reward(JsonConvert.SerializeObject(new { virtualCurrencyAmount = amount }));
        }
    }
}
