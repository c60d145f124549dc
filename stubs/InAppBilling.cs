// Stand-in for the app store's in-app billing (not rebuilt here): every product answers unpaid.
// Only a test's own call marks a product as bought.
using System.Collections.Generic;

public static class InAppBilling
{
	static HashSet<string> bought = new HashSet<string>();

	public static bool isPurchased(string product) { return bought.Contains(product); }

	/// <summary>For tests only: no start, setting or command of the game calls it.</summary>
	public static void setPurchasedForTest(string product) { bought.Add(product); }
}
