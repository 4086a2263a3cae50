// The host's `remote` commands: the other racer's device (through the Photon stand-in) and other chat
// users (through the chat stand-in).
using System.IO;
using System.Linq;
using ExitGames.Client.Photon.Chat;

public static class Remote
{
    public static void Execute(string[] words, TextWriter output)
    {
        switch (words.Length == 0 ? string.Empty : words[0])
        {
            case "sent":
                foreach (PhotonServer.Message m in PhotonServer.Sent) output.WriteLine("race: " + m);
                foreach (ChatServer.Message m in ChatServer.Sent) output.WriteLine("chat to " + m.Target + ": " + m.Content);
                break;
            default:
                throw new HostError("unknown remote verb: " + string.Join(" ", words));
        }
    }
}
