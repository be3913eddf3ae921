// Stand-in for the share service (a chat app's share SDK): it does not share, it prints what it is given.
using System;

public static class ShareService
{
    /// <summary>Shares a shot of the screen: type 3 the match record; scene 0 a friend, 1 the timeline.</summary>
    public static void ShareScreen(int type, int scene)
    {
        Console.WriteLine("share screen type={0} scene={1}", type, scene);
    }
}
