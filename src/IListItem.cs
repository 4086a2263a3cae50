/// <summary>
/// Contract for list entries: SetData takes an untyped object; IsActive takes nothing.
/// </summary>
public interface IListItem
{
	void SetData(object dataObject);
	void IsActive();
}
