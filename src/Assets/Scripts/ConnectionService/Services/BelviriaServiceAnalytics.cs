/*
 * Turns screen views, events and transactions into Unity log lines tagged with the tracking ID
 * from the game data, and does nothing more with them. Awake publishes the instance through the
 * static core.
 */
using UnityEngine;

// Analytics: screen views, events and transactions are written to the log
public class BelviriaServiceAnalytics : MonoBehaviour {

	public static BelviriaServiceAnalytics core;

	void Awake()
	{
		core = this;
	}

	public void SendView(string viewName)
	{
		Debug.Log("Analytics " + BelviriaGameData.googleAnalyticsTrackID + " View : " + viewName);
	}

	/// <summary>
	/// When callers give no category, it defaults to "-".
	/// </summary>
	public void Log(string eventName, string category = "-")
	{
		Debug.Log("Analytics " + BelviriaGameData.googleAnalyticsTrackID + " Event : " + eventName + " - Category : " + category);
	}

	public void CreateTransaction(string transactionID, float revenue, string affiliation, double tax, double shipping, string currencyCode)
	{
		Debug.Log("Analytics " + BelviriaGameData.googleAnalyticsTrackID + " Transaction : " + transactionID + " - Revenue : " + revenue + " " + currencyCode
			+ " - Affiliation : " + affiliation + " - Tax : " + tax + " - Shipping : " + shipping);
	}
}
