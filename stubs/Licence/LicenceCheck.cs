// Stand-in for the game maker's licence server, which checks the unlock code of a requireKey build.
// The server has issued no code for this device, so it refuses every code it is sent.
public static class LicenceCheck
{
    public static bool IsValid(string code)
    {
        return false;
    }
}
