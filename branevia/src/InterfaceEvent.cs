using com.branevia.ui.core;

/// <summary>
/// Event of the display list; its typed type and target read and write the BaseEvent fields.
/// </summary>
public class InterfaceEvent : BaseEvent
{
	public InterfaceEvent(InterfaceEventType p_type) : base(p_type)
	{
	}

	public new InterfaceEventType type
	{
		get { return (InterfaceEventType)base.type; }
		set { base.type = value; }
	}

	public new DisplayObject target
	{
		get { return base.target as DisplayObject; }
		set { base.target = value; }
	}
}
