using UnityEngine.UI;

public static class BelviriaTextExtension
{
	// "12000" -> "12,000"; text that is not a number stays as it is
	public static void ConvertToMoneyFormat(this Text text)
	{
		long value;
		if (long.TryParse(text.text, out value))
			text.text = value.ToString("N0", System.Globalization.CultureInfo.InvariantCulture);
	}

	// cut a text longer than max characters and end it with "..."
	public static void FilterNameByDots(this Text text, int max)
	{
		if (text.text != null && text.text.Length > max)
			text.text = text.text.Substring(0, max) + "...";
	}
}
