using Xamarin.Forms;

namespace AlexaSkills
{
	/// <summary>
	/// Numeric values identify actions on the More page.
	/// </summary>
	public enum MoreItemAction
	{
		IAP = 0,
		FB = 1,
		DRALADEX = 2,
		CFG = 3,
		PRI = 4

	}

}
