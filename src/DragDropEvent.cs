/// <summary>
/// The steps of dragging a hammer onto the strengthen stove (DragDropedObject.evt).
/// </summary>
public enum DragDropEvent
{
	Begin,
	Update,
	Canceled,
	Done
}
