// The host's part: the SteamVR plugin calls SteamVR_Actions.PreInitialize() before it uses any action.
using System;
using Valve.VR;

SteamVR_Actions.PreInitialize();

foreach (SteamVR_Action action in SteamVR_Actions._default.allActions)
{
    Console.WriteLine($"{action.fullPath}\t{action.GetType().Name}");
}
