// Stand-in for the Enigma protector's licence API (enigma_ide64.dll, an outside product), written
// from FireDistance's callers (AboutDialog, ReportCreateInstrument). It is not a licence: the
// check always fails and no days are left, so a build without the real protector never passes.

/// <summary>Licence checks of the protector; this stand-in always refuses.</summary>
public static class Enigma_IDE64
{
    /// <summary>Whether the protected program and its licence are intact: never, here.</summary>
    public static bool EP_CheckupIsEnigmaOk()
    {
        return false;
    }

    /// <summary>Days left on the trial: none, here.</summary>
    public static int EP_TrialDaysLeft()
    {
        return 0;
    }

    /// <summary>Days left on the registration key: none, here.</summary>
    public static int EP_RegKeyDaysLeft()
    {
        return 0;
    }
}
