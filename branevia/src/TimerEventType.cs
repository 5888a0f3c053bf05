/// <summary>
/// Stages a timer reports, from start through steps to completion.
/// </summary>
public enum TimerEventType
{
    START , UPDATE , PAUSE , UNPAUSE , STOP , STEP , RESET , COMPLETE
};
