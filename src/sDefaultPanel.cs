/// <summary>
/// Panel that registers itself with UISystem as the default panel.
/// </summary>
public class sDefaultPanel : Panel
{
    public override void OnPostInit()
    {
        UISystem.RegisterDefaultPanel(this);
    }
}
