// Stand-in for the NIAP plug-in's device check, which looks for forbidden apps on the device and
// reports its status through onCheckAppEvent ("YES" when it finds one). No app package is installed
// on this host, so the check finds none.
using System;

public class NIAPUnityPlugin
{
    public static NIAPUnityPlugin Instance { get; } = new NIAPUnityPlugin();

    public Action<string> onCheckAppEvent;

    public void requestCheckApp()
    {
        if (onCheckAppEvent != null) onCheckAppEvent("NO");
    }
}
