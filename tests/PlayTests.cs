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
            var player = GameState.instance.player;
            player.transform.position = new Vector3(-150, 0, -150);
            host.Wait(30);
            foreach (var b in Object.FindObjectsOfType<Bot>()) o.WriteLine(b.name + " " + b.transform.position + " d " + (b.transform.position - player.transform.position).magnitude);
            foreach (var b in Object.FindObjectsOfType<InterractibleItem>()) o.WriteLine(b.name + " " + b.transform.position + " d " + (b.transform.position - player.transform.position).magnitude);
            player.transform.position = new Vector3(0, 0, 0);
            host.Wait(2.1f);
            o.WriteLine("after move " + Object.FindObjectsOfType<Bot>().Length + " items " + Object.FindObjectsOfType<InterractibleItem>().Length);
            host.Wait(20f);
            o.WriteLine("after move " + Object.FindObjectsOfType<Bot>().Length + " items " + Object.FindObjectsOfType<InterractibleItem>().Length);
            foreach (var e in Engine.Exceptions) o.WriteLine(e.ToString());
            foreach (var l in Play.Log) o.WriteLine(l);
        }
    }
}
