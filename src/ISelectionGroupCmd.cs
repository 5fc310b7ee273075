/// <summary>
/// What a selection element tells the group it belongs to.
/// </summary>
public interface ISelectionGroupCmd
{
    void OnClickElement(SelectionElement element);
}
