using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.AI;
using VallaTra.Game;
using Xunit;
using Xunit.Abstractions;

namespace Tests
{
    public class PlayTests
    {
        readonly ITestOutputHelper o;
        public PlayTests(ITestOutputHelper o) { this.o = o; }
        static bool On(string path) { var g = Host.Find(path); return g != null && g.activeInHierarchy; }
        [Fact]
        public void Explore()
        {
            var host = Play.Game();
            Host.Find("World/Bots").SetActive(false);
            GameState.instance.StartTimer(3, false);
            host.Wait(3.5f); o.WriteLine("timer " + Host.Find("Canvas/HUD/Timer").GetComponent<UnityEngine.UI.Text>().text + " gameover " + On("Canvas/GameOver/Window") + " ts " + Time.timeScale);
            host.Tap("Canvas/GameOver/Window/RestartButton"); host.Wait(0.2f);
            o.WriteLine("scene " + Engine.ActiveScene + " ts " + Time.timeScale + " go " + On("Canvas/GameOver/Window"));
            var player = GameState.instance.player;
            int lose = 0; GameState.instance.Lose += () => lose++;
            player.GetHit(player, 25); host.Wait(0.1f); player.GetHit(player, 1); host.Wait(0.1f);
            o.WriteLine("lose " + lose + " go " + On("Canvas/GameOver/Window") + " ts " + Time.timeScale);
            host.Tap("Canvas/GameOver/Window/MenuButton"); host.Wait(0.2f);
            o.WriteLine("scene " + Engine.ActiveScene + " ts " + Time.timeScale);
            foreach (var e in Engine.Exceptions) o.WriteLine(e.ToString());
            foreach (var l in Play.Log) o.WriteLine(l);
        }
    }
}
