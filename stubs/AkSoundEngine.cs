// Stand-in for the Wwise sound engine: keeps each event posted and the object it was posted on.
using System.Collections.Generic;
using UnityEngine;

public static class AkSoundEngine
{
    public static readonly List<(uint eventId, GameObject gameObject)> posted = new List<(uint, GameObject)>();

    public static uint PostEvent(uint eventId, GameObject gameObject)
    {
        posted.Add((eventId, gameObject));
        return (uint)posted.Count;
    }
}
