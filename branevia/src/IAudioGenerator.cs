/*
 * Sources that raise audio events identified by a string name.
 */
using UnityEngine;


public delegate void AudioEventHandler ( string eventName );
public interface IAudioGenerator
{
    event AudioEventHandler audioEventDispatcher;
}
