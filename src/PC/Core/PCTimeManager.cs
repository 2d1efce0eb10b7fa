/*
 * Turns frame time into fixed ticks and passes each tick to the registered clients by their
 * frequency; the game controller supplies each frame's delta.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

namespace PC
{
    public interface ITimeClient
    {
        /// <summary>
        /// tickFrequency is the frequency that the client registered with.
        /// </summary>
        void OnTick(int tickFrequency);
    }

    public interface ITimeManager
    {
        float TickDeltaTime { get; }
        void RegisterClient(ITimeClient client, int frequency);
        void UnregisterClient(ITimeClient client);
    }

    /// <summary>
    /// Counts ticks as time passes, one every PCDefaults.BaseTickFrequency seconds, and calls each
    /// client once every "frequency" ticks.
    /// </summary>
    [CreateAssetMenu(fileName = "PCTimeManager", menuName = "PC/Managers/TimeManager")]
    public class PCTimeManager : VMScriptableObject, ITimeManager
    {
        [Inject]
        private PCDefaults Defaults;

        private readonly Dictionary<ITimeClient, int> Clients = new Dictionary<ITimeClient, int>();
        private float TimeToNextTick;

        public int CurrentTick { get; private set; }

        /// <summary>
        /// The ticks of this game; no save is loaded here, so they are all the ticks.
        /// </summary>
        public int GameCurrentTick => this.CurrentTick;
        public float TickDeltaTime { get; private set; }

        public void RegisterClient(ITimeClient client, int frequency)
        {
            // Registering a client again replaces its frequency, so it is still called at most
            // once per tick.
            this.Clients[client] = frequency;
        }

        public void UnregisterClient(ITimeClient client)
        {
            this.Clients.Remove(client);
        }

        public void UpdateTime(float deltaTime)
        {
            this.TickDeltaTime = deltaTime;
            this.TimeToNextTick -= deltaTime;
            // Leftover time carries over: with BaseTickFrequency 0.1 and a first delta of 0.25
            // from a timer at 0, the timer goes -0.25, -0.15, -0.05, 0.05, which gives three
            // ticks.
            while (this.TimeToNextTick <= 0)
            {
                this.TimeToNextTick += this.Defaults.BaseTickFrequency;
                this.CurrentTick++;
                // Iterates over a copy so clients can register or unregister inside OnTick; a
                // client removed during a tick is still called for that tick.
                foreach (KeyValuePair<ITimeClient, int> client in this.Clients.ToList())
                {
                    // A client with frequency 3 is called at ticks 3, 6, 9 and so on.
                    if (this.CurrentTick % client.Value == 0)
                    {
                        client.Key.OnTick(client.Value);
                    }
                }
            }
        }
    }
}
