// Stand-in for the game's server: the players it keeps in memory, seeded from data/players/*.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    // One player as the server keeps it: plain JSON of the network shapes the client reads.
    public partial class Player
    {
        public uint id;
        public string uid;                                  // transfer id (data take-over)
        public string pw;                                   // transfer password
        public List<string> publish = new List<string>();   // publish sessions (installs) that log in as this player
        public GameData.NetworkData gd = new GameData.NetworkData();
        [JsonExtensionData] public Dictionary<string, JToken> more = new Dictionary<string, JToken>();
    }

    public partial class Server
    {
        public readonly List<Player> Players = new List<Player>();
        readonly Dictionary<string, Player> sessions = new Dictionary<string, Player>();
        readonly Random random = new Random();

        void LoadPlayers()
        {
            var dir = Path.Combine(DataDir, "players");
            if (!Directory.Exists(dir)) return;
            foreach (var f in Directory.GetFiles(dir, "*.json").OrderBy(f => f, StringComparer.Ordinal)) Players.Add(ReadPlayer(File.ReadAllText(f)));
        }

        static Player ReadPlayer(string json)
        {
            var p = JsonConvert.DeserializeObject<Player>(json);
            if (p.gd == null) p.gd = new GameData.NetworkData();
            if (p.gd.slf == null) p.gd.slf = new SelfData.NetworkData();
            if (p.gd.dd != null) UpdateCardStatus(p);     // the saved teams' cards are in a team
            return p;
        }

        public Player FindPlayer(uint id) { return Players.FirstOrDefault(p => p.id == id); }

        // A new install: a player at the tutorial's start (data/new_player.json).
        public Player NewPlayer(string publishSession)
        {
            var path = Path.Combine(DataDir, "new_player.json");
            var p = ReadPlayer(File.Exists(path) ? File.ReadAllText(path) : "{}");
            p.id = Players.Count == 0 ? 100001u : Players.Max(x => x.id) + 1;
            p.uid = p.pw = null;
            p.publish = new List<string> { publishSession };
            Players.Add(p);
            return p;
        }

        // A new session id for the player (its older ones end).
        public string NewSession(Player p)
        {
            foreach (var k in sessions.Where(kv => kv.Value == p).Select(kv => kv.Key).ToList()) sessions.Remove(k);
            var s = Guid.NewGuid().ToString("N");
            sessions[s] = p;
            return s;
        }

        string NewPassword()
        {
            const string chars = "abcdefghjkmnpqrstuvwxyz23456789";
            var c = new char[8];
            for (int i = 0; i < c.Length; i++) c[i] = chars[random.Next(chars.Length)];
            return new string(c);
        }
    }
}
