/// <summary>
/// Shows the language string of key in the description panel while the pointer is on it.
/// </summary>
public class MainHeaderDesc : TouchableBehavior
{
	public string key;

	public override void OnMouseOnEvent()
	{
		DescPanel.OpenDesc(LangManager.GetString(key));
	}

	public override void OnMouseOutEvent()
	{
		DescPanel.CloseDesc();
	}
}
