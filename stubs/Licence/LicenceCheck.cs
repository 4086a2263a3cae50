// Stand-in for the game maker's licence server, which checks the unlock code of a requireKey build.
// It always refuses: no code has been issued to this machine, so no code is valid.
using System.Collections.Generic;

public static class LicenceCheck
{
    static readonly HashSet<string> issuedCodes = new HashSet<string>();

    public static bool IsValid(string code)
    {
        return issuedCodes.Contains(code);
    }
}
