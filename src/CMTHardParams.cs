/// <summary>
/// Carries state and anchor text that override a tutorial lookup's defaults.
/// </summary>
public class CMTHardParams
{
	public string State;
	public string When;
}
