// The host's `remote` commands: the other racers' devices (through the Photon stand-in) and other chat
// users (through the chat stand-in), and the game's web service (what it received, or it going down).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.Chat;

public static partial class Remote
{
    /// <summary>
    /// The sent verb lists its error reports, first line only, and its balance snapshots; `remote
    /// service stop` stops it.
    /// </summary>
    public static WebService Service;

    public static void Execute(string[] words, TextWriter output)
    {
        // `remote as NAME VERB ...`: car, run, rpc and leave act for that device, else for the last that hosted or joined.
        Racer acting = current;
        // The prefix needs a verb after the name: "as NAME" alone has only two words and falls to
        // the unknown-verb error. Named makes a new device for a name it has not seen.
        if (words.Length > 2 && words[0] == "as")
        {
            acting = Named(words[1]);
            words = words.Skip(2).ToArray();
        }
        // An empty command switches on the empty string and so reaches the unknown-verb error.
        switch (words.Length == 0 ? string.Empty : words[0])
        {
            case "sent":
                foreach (PhotonServer.Message m in PhotonServer.Sent) output.WriteLine("race: " + m);
                foreach (ChatServer.Message m in ChatServer.Sent) output.WriteLine("chat to " + m.Target + ": " + m.Content);
                foreach (string report in Service.ErrorReports) output.WriteLine("error report: " + report.Split('\n')[0]);
                foreach (string balance in Service.BalanceSnapshots) output.WriteLine("balance snapshot: " + balance);
                break;
            case "service":
                Need(words, 2, "remote service stop");
                Service.Stop();
                break;
            case "status":
                Need(words, 3, "remote status ID online|offline");
                // Any word other than "online" sets the user offline.
                ChatServer.RemoteSetStatus(words[1], words[2] == "online" ? ChatUserStatus.Online : ChatUserStatus.Offline);
                break;
            case "chat":
                Need(words, 4, "remote chat FROMID NAME TEXT");
                Message(words[1], words[2], "PRIVATE_CHAT", string.Join(" ", words.Skip(3)));
                break;
            case "message":
                Need(words, 4, "remote message FROMID NAME OPERATION [DATA]");
                Message(words[1], words[2], words[3], string.Join(" ", words.Skip(4)));
                break;
            case "again":
                // Resends the last chat message unchanged, its number included, and does nothing
                // before the first one.
                if (lastMessage != null) ChatServer.RemoteSendPrivate(lastMessage.Sender, lastMessage.Target, lastMessage.Content);
                break;
            case "host":
                Need(words, 2, "remote host NAME [PROPERTY=VALUE ...]");
                Hashtable room = RoomProperties(words[1]);
                // Splitting only at the first "=" keeps any later ones in the value. Each value is
                // converted, in the invariant culture, to the type of the default it replaces, so
                // "wager=500" becomes an int and "dial=9.5" a float. A word with no "=", or a name
                // absent from the defaults, throws.
                foreach (string[] pair in words.Skip(2).Select(w => w.Split('=', 2)))
                {
                    if (pair.Length < 2 || room[pair[0]] == null) throw new HostError("no room property " + pair[0]);
                    room[pair[0]] = Convert.ChangeType(pair[1], room[pair[0]].GetType(), CultureInfo.InvariantCulture);
                }
                // The device becomes current only after every property has converted, so a bad
                // property leaves the current device as it was.
                current = Named(words[1]);
                output.WriteLine("room: " + current.Host(room));
                break;
            case "car":
                Need(words, 2, "remote car RESOURCE [POWER WEIGHT GRIP]");
                acting.Car(words);
                break;
            case "join":
                Need(words, 2, "remote join NAME [PLAYERID] [DIAL]");
                current = Named(words[1]);
                current.Join(words);
                break;
            case "run":
                acting.Run(words);
                break;
            case "rpc":
                Need(words, 2, "remote rpc METHOD [ARG ...]");
                PhotonServer.RemoteRpc(acting.name, PhotonTargets.Others, words[1], words.Skip(2).ToArray<object>());
                break;
            case "leave":
                acting.Leave();
                break;
            default:
                throw new HostError("unknown remote verb: " + string.Join(" ", words));
        }
    }

    // The room the other device hosts, with MultiplayerManager's properties: a friendly public heads-up
    // race in a stock car, unless the command says otherwise.
    static Hashtable RoomProperties(string name)
    {
        // The value types of these defaults decide what the host verb converts overrides to;
        // distance is in feet, 1320 by default.
        return new Hashtable
        {
            { "racerName", name }, { "password", "" }, { "type", 0 }, { "wager", 0 }, { "powerAdder", "Naturally Aspirated" },
            { "tires", "Street Tires" }, { "dial", 0f }, { "treeType", 0 }, { "lane", 0 }, { "isMember", false }, { "color", "1,0,0" },
            { "wheelieBars", false }, { "location", 1 }, { "distance", 1320 }, { "tireType", 0 }, { "comboType", 0 },
            { "blockType", 0 }, { "playerId", 0 }, { "raceId", 0 }, { "playerRep", "50" }
        };
    }

    static ChatServer.Message lastMessage;
    /// <summary>
    /// One count shared by every sender, so the first message is numbered 1.
    /// </summary>
    static int messageCount;

    public static void Need(string[] words, int count, string usage)
    {
        // The count includes the verb, so "remote chat" needs four words: chat, id, name and at
        // least one word of text.
        if (words.Length < count) throw new HostError("usage: " + usage);
    }

    // A chat user's message to the player, in the game's form: id:OPERATION:sender id:sender name[:data].
    static void Message(string fromId, string name, string operation, string data)
    {
        // For sender "42", name "Rival", PRIVATE_CHAT and "hi" as the first message, this gives
        // "42-1:PRIVATE_CHAT:42:Rival:hi"; empty data drops the last colon.
        string content = fromId + "-" + ++messageCount + ":" + operation + ":" + fromId + ":" + name + (data.Length > 0 ? ":" + data : "");
        // The target is the player's id as text, and the message is kept for the again verb.
        lastMessage = new ChatServer.Message { Sender = fromId, Target = GameState.PlayerId.ToString(), Content = content };
        ChatServer.RemoteSendPrivate(fromId, lastMessage.Target, content);
    }
}
