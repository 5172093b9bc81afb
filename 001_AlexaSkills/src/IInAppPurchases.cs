/*
 * Platform contract for the remove-adverts purchase, which reports back through a More page.
 */
using System;

namespace AlexaSkills
{
	public interface IInAppPurchases
	{
		void SetupCallBack(More m);
		void BuyRemoveAdverts();
		void RestoreRemoveAdverts();
		String GetPurchasePrompt();
		bool IsProductAvailable();
	}
}
