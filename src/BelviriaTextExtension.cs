using UnityEngine.UI;

public static class BelviriaTextExtension
{
	/// <summary>
	/// Groups the digits of the text by thousands: "12000" becomes "12,000".
	/// </summary>
	public static void ConvertToMoneyFormat(this Text text)
	{
		long value;
		if(long.TryParse(text.text, out value))
		{
			text.text = value.ToString("#,0", System.Globalization.CultureInfo.InvariantCulture);
		}
	}
}
