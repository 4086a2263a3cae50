// The other racers' devices in multiplayer races, one Racer for each name, each in its own room (the
// verbs act for the one named, else for the last that hosted or joined). On entering a room it sends what the game's
// MultiplayerManager.OnJoinedRoom sends (its dial-in, its name with its car's style, its player id) and
// instantiates its car. Its run is timed as its RaceTiming would: it rolls in to pre-stage and stage,
// its tree starts when both cars are staged, with the base delay (and the bracket handicap) the player's
// device sent, and it leaves the reaction time it is given after its green. Its car's run is computed
// from the car's numbers (power, weight, tyre grip) by the car-physics kit's straight-line rules: the
// rear tyres' grip on the weight the launch moves onto them, else the engine's power through the gears,
// less air drag. The player sees only what the device sends: positions ten times a second and its
// timeslip at the finish.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ExitGames.Client.Photon;
using UnityEngine;

public static partial class Remote
{
    const float Step = 0.01f;
    const float GearEfficiency = 0.35f;  // the share of the peak power that reaches the road over the gears and shifts, as the kit's cars run
    static readonly float[] Marks = { 18.288f, 82.217f, 100.505f, 182.88f, 201.168f, 286.512f, 304.8f, 384.048f, 402.336f, 786.384f, 804.672f };

    static readonly Dictionary<string, Racer> racers = new Dictionary<string, Racer>();
    static Racer current = new Racer();
    static bool hooked;

    // The device of that name; a new name is a new device (the first one takes the car picked before it had a name).
    static Racer Named(string name)
    {
        Racer found;
        if (racers.TryGetValue(name, out found)) return found;
        found = current.name.Length == 0 ? current : new Racer();
        found.name = name;
        return racers[name] = found;
    }

    static void TickAll()
    {
        foreach (Racer racer in racers.Values) racer.Tick();
    }

    class Racer
    {
        public string name = string.Empty;
        string car = Vehicle.Vehicles[0].resourceName;
        float power, weight, grip, dial, reaction, rolledAt, stagedAt, playerStagedAt, launchAt;
        int lane, viewId, sentFrom, stage, frames;
        Hashtable room;
        List<float> run;
        Timeslip slip;

        // `remote car RESOURCE [POWER WEIGHT GRIP]`: the other racer's car, by default with its prefab's numbers.
        public void Car(string[] words)
        {
            GameObject prefab = Resources.Load(words[1]) as GameObject;
            if (prefab == null) throw new HostError("no car " + words[1]);
            car = words[1];
            float[] given = words.Skip(2).Select(w => float.Parse(w, CultureInfo.InvariantCulture)).ToArray();
            power = given.Length > 0 ? given[0] : prefab.GetComponent<Drivetrain>().maxPower;
            weight = given.Length > 1 ? given[1] : prefab.GetComponent<Rigidbody>().mass;
            grip = given.Length > 2 ? given[2] : prefab.GetComponent<Axles>().rearAxle.forwardGripFactor;
        }

        // Its dial-in: an index race's index, else (bracket) what its car runs to the tenth below, unless it says.
        float Dial(Hashtable properties, float said)
        {
            int type = (int)properties["type"];
            if (type >= (int)MultiplayerRaceType.INDEX1050) return new[] { 10.5f, 5.9f, 8.9f }[type - (int)MultiplayerRaceType.INDEX1050];
            if (said > 0f) return said;
            return type == (int)MultiplayerRaceType.BRACKET ? Mathf.Floor(Compute((int)properties["distance"]).finishTime * 10f) / 10f : 0f;
        }

        // `remote host`: the room's dial-in before it is made, then the device enters it as the host.
        public string Host(Hashtable properties)
        {
            if (power == 0f) Car(new[] { "car", car });
            properties["dial"] = Dial(properties, (float)properties["dial"]);
            string made = PhotonServer.RemoteCreateRoom(name, properties);
            sentFrom = PhotonServer.Sent.Count;
            Enter(properties["racerName"].ToString(), (int)properties["playerId"], (int)properties["lane"], properties, properties, (float)properties["dial"]);
            return made;
        }

        // `remote join NAME [PLAYERID] [DIAL]`: the device joins the room the player hosts, in a stock combo.
        public void Join(string[] words)
        {
            if (power == 0f) Car(new[] { "car", car });
            if (!PhotonNetwork.inRoom || !PhotonServer.RemoteJoin(name)) throw new HostError("the player hosts no open race");
            Hashtable properties = PhotonNetwork.room.customProperties;
            float said = words.Length > 3 ? float.Parse(words[3], CultureInfo.InvariantCulture) : 0f;
            sentFrom = PhotonServer.Sent.FindLastIndex(m => m.Name == "CreateRoom");
            Enter(words[1], words.Length > 2 ? int.Parse(words[2]) : 0, 1 - (int)properties["lane"], properties, RoomProperties(words[1]), Dial(properties, said));
        }

        // What MultiplayerManager.OnJoinedRoom sends, then its car from RaceSetup.
        void Enter(string racerName, int id, int itsLane, Hashtable race, Hashtable style, float itsDial)
        {
            lane = itsLane;
            room = race;
            dial = itsDial;
            stage = 0;
            if ((int)race["type"] >= (int)MultiplayerRaceType.BRACKET) PhotonServer.RemoteRpc(name, PhotonTargets.OthersBuffered, "ReceiveDialIn", dial);
            PhotonServer.RemoteRpc(name, PhotonTargets.OthersBuffered, "ReceiveVehicle", racerName + "|" + dial + "|" + style["color"] + "|False|False|False|False|"
                + style["tires"] + "|" + style["powerAdder"] + "|||Stock|False|False|1|False|False|False|False||False|False|False||||");
            PhotonServer.RemoteRpc(name, PhotonTargets.OthersBuffered, "ReceiveOpponentPlayerId", id);
            viewId = PhotonServer.RemoteInstantiate(name, car, At(-75.8639f));
        }

        // `remote leave`
        public void Leave()
        {
            PhotonServer.RemoteLeave(name);
            room = null;
            stage = 0;
        }

        // `remote run [REACTION]`: stage, then leave REACTION seconds after its green (before it: a red light).
        public void Run(string[] words)
        {
            if (room == null || viewId == 0) throw new HostError("the other racer is in no race");
            reaction = words.Length > 1 ? float.Parse(words[1], CultureInfo.InvariantCulture) : 0.5f;
            slip = Compute((int)room["distance"]);
            stage = 1;
            rolledAt = Time.time;
            playerStagedAt = launchAt = -1f;
            frames = 0;
            if (!hooked) Engine.BeforeUpdate += TickAll;
            hooked = true;
        }

        public void Tick()
        {
            if (stage == 0 || !PhotonNetwork.inRoom) return;
            float now = Time.time;
            // Where its car stands with its front wheels on the line (the strip is the same on both devices).
            float line = RaceTiming.Instance.startingLine.position.z - ((GameObject)Resources.Load(car)).transform.Find("FrontWheelContact").localPosition.z;
            if (playerStagedAt < 0f && FromPlayer("ReceiveUpdate").Any(m => Convert.ToInt32(m.Args[1]) == (int)RunStage.STAGED && Convert.ToInt32(m.Args[3]) != lane)) playerStagedAt = now;
            if (stage == 1 && now - rolledAt >= 1f)
            {
                Staging(TreeStatus.PRESTAGED, RunStage.PRESTAGED, line - 0.45f);
                stage = 2;
            }
            else if (stage == 2 && now - rolledAt >= 2f)
            {
                Staging(TreeStatus.STAGED, RunStage.STAGED, line + 0.05f);
                stagedAt = now;
                stage = 3;
            }
            else if (stage == 3 && launchAt < 0f && (playerStagedAt >= 0f || now - stagedAt >= 10f) && FromPlayer("ReceiveBaseDelay").Any())
            {
                // Its tree starts when both cars are staged, or when its start countdown (10 s) disqualifies
                // the player: the base delay, the handicap for the quicker dial-in, then the ambers.
                if (playerStagedAt < 0f) playerStagedAt = stagedAt + 10f;
                float delay = Convert.ToSingle(FromPlayer("ReceiveBaseDelay").Last().Args[0]);
                PhotonServer.Message playerDial = FromPlayer("ReceiveDialIn").LastOrDefault();
                float theirs = playerDial == null ? 0f : Convert.ToSingle(playerDial.Args[0]);
                if ((int)room["type"] >= (int)MultiplayerRaceType.BRACKET) delay += Mathf.Max(0f, theirs - dial);
                float green = Mathf.Max(stagedAt, playerStagedAt) + delay + ((int)room["treeType"] == (int)TreeType.PRO ? 0.87f : 2f);
                launchAt = green + reaction;
            }
            else if (stage == 3 && launchAt >= 0f && now >= launchAt)
            {
                if (reaction < 0f) PhotonServer.RemoteRpc(name, PhotonTargets.Others, "ReceiveRedlighted", lane);
                slip.startTime = now;
                slip.reactionTime = reaction;
                stage = 4;
            }
            else if (stage == 4)
            {
                frames++;
                float t = now - launchAt;
                int i = Mathf.Min(Mathf.FloorToInt(t / Step), run.Count - 1);
                if (Time.frameCount % 6 == 0) PhotonServer.RemoteStream(viewId, At(line + 0.05f + run[i]), Quaternion.identity);
                if (t >= slip.finishTime)
                {
                    slip.realTimeFinish = now;
                    slip.runFPS = frames / t;
                    PhotonServer.RemoteRpc(name, PhotonTargets.Others, "ReceiveRunComplete", lane, slip.Serialize());
                    stage = 0;
                }
            }
        }

        void Staging(TreeStatus tree, RunStage runStage, float z)
        {
            PhotonServer.RemoteStream(viewId, At(z), Quaternion.identity);
            PhotonServer.RemoteRpc(name, PhotonTargets.Others, "ReceiveUpdate", (int)tree, (int)runStage, new Timeslip().Serialize(), lane);
        }

        Vector3 At(float z) { return new Vector3(new[] { -4.404506f, 4.912721f }[lane], 0.5f, z); }

        // What the player's device sent in this room, by RPC name.
        IEnumerable<PhotonServer.Message> FromPlayer(string name)
        {
            return PhotonServer.Sent.Skip(sentFrom).Where(m => m.Name == name);
        }

        // The run, each Step seconds from the launch, to the race's distance (a car that cannot make it in a
        // minute stops there), and its timeslip.
        Timeslip Compute(int feet)
        {
            float finish = feet == 660 ? Marks[4] : feet == 2640 ? Marks[10] : Marks[8];
            float mu = Mathf.Max(0f, 0.6f * (grip - 0.5f)), v = 0f, a = 0f, d = 0f;
            run = new List<float> { 0f };
            while (d < finish && run.Count < 6000)
            {
                float load = Mathf.Clamp(0.55f + 0.45f * a / 9.81f, 0f, 1f);
                float force = Mathf.Min(mu * load * weight * 9.81f, GearEfficiency * power * 1000f / Mathf.Max(v, 1f)) - 0.36f * v * v;
                a = force / weight;
                v += a * Step;
                d += v * Step;
                run.Add(d);
            }
            float[] times = Marks.Select(mark => Crossing(mark)).ToArray();
            Timeslip made = new Timeslip
            {
                sixtyFootTime = times[0], trap330Time = times[1], threeThirtyFootTime = times[2], trap330MPH = Mph(times[1], times[2]),
                trap660Time = times[3], sixSixtyFootTime = times[4], trap660MPH = Mph(times[3], times[4]),
                trap1000Time = times[5], thousandFootTime = times[6], trap1000MPH = Mph(times[5], times[6]),
                trap1Time = times[7], quarterMileTime = times[8], trap1320MPH = Mph(times[7], times[8]),
                trapHalfMileTime = times[9], halfMileTime = times[10], trapHalfMileMPH = Mph(times[9], times[10])
            };
            made.finishTime = Crossing(finish);
            return made;
        }

        // When the run passed the mark (0 if it ended before it).
        float Crossing(float mark)
        {
            int i = run.FindIndex(d => d >= mark);
            if (i < 1) return 0f;
            return (i - 1 + (mark - run[i - 1]) / (run[i] - run[i - 1])) * Step;
        }

        // The speed over the sixty feet before the mark, as the game's traps time it.
        static float Mph(float trap, float mark) { return mark > trap ? SampleClassLibrary.Utility.Round(60f / ((mark - trap) * 88f) * 60f) : 0f; }
    }
}
