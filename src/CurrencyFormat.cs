/*
 * Turns an InAppPrice into display text. It looks up a per-currency record (symbol, whether the
 * symbol goes first, whether decimals are dropped), rounds the amount to match and formats it with
 * the current culture's number format. The currency table is a static dictionary that also grows
 * at runtime. The culture is read once and then cached for the rest of the process.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class CurrencyFormat {

	/// <summary>
	/// Formatting rule for one currency. pre puts the symbol before the amount. nodecimal rounds to
	/// a whole number and prints no fraction digits.
	/// </summary>
	private class CurrencyInfo {
		public string symbol;
		public bool pre;
		public bool nodecimal;

		public CurrencyInfo(string symbol, bool pre = false, bool nodecimal = false) {
			this.symbol = symbol;
			this.pre = pre;
			this.nodecimal = nodecimal;
		}
	}

	/// <summary>
	/// Keyed by currency code with the default, case-sensitive string comparer. Entries without pre
	/// get the symbol as a suffix, e.g. SEK 12.5 gives "12.50kr".
	/// </summary>
	private static Dictionary<string, CurrencyInfo> info = new Dictionary<string, CurrencyInfo>() {
		{"USD", new CurrencyInfo("$", true)},
		{"SGD", new CurrencyInfo("S$", true)},
		{"RON", new CurrencyInfo("LEU")},
		{"EUR", new CurrencyInfo("€", true)},
		{"TRY", new CurrencyInfo("₺", true)},
		{"SEK", new CurrencyInfo("kr")},
		{"ZAR", new CurrencyInfo("R", true)},
		{"BHD", new CurrencyInfo("BD", true)},
		{"HKD", new CurrencyInfo("HK$", true)},
		{"CHF", new CurrencyInfo("Fr.")},
		{"NIO", new CurrencyInfo("C$", true)},
		{"JPY", new CurrencyInfo("¥", true, true)},
		{"ISK", new CurrencyInfo("kr")},
		{"TWD", new CurrencyInfo("NT$", true)},
		{"NZD", new CurrencyInfo("NZ$", true)},
		{"CZK", new CurrencyInfo("Kč", true)},
		{"AUD", new CurrencyInfo("A$", true)},
		{"THB", new CurrencyInfo("฿", true)},
		{"BOB", new CurrencyInfo("Bs", true)},
		{"BRL", new CurrencyInfo("B$", true)},
		{"MXN", new CurrencyInfo("Mex$", true)},
		{"ILS", new CurrencyInfo("₪", true)},
		{"JOD", new CurrencyInfo("JD")},
		{"HNL", new CurrencyInfo("L", true)},
		{"MOP", new CurrencyInfo("MOP$", true)},
		{"COP", new CurrencyInfo("$", true)},
		{"UYU", new CurrencyInfo("$U", true)},
		{"CRC", new CurrencyInfo("₡", true)},
		{"DKK", new CurrencyInfo("kr")},
		{"QAR", new CurrencyInfo("QR")},
		{"PYG", new CurrencyInfo("₲", true, true)},
		{"EGP", new CurrencyInfo("E£", true)},
		{"CAD", new CurrencyInfo("C$", true)},
		{"LVL", new CurrencyInfo("Ls", true)},
		{"INR", new CurrencyInfo("₹", true)},
		{"LTL", new CurrencyInfo("Lt")},
		{"KRW", new CurrencyInfo("₩", true, true)},
		{"GTQ", new CurrencyInfo("Q", true)},
		{"AED", new CurrencyInfo("AED")},
		{"VEF", new CurrencyInfo("Bs.F.", true)},
		{"SAR", new CurrencyInfo("SR")},
		{"NOK", new CurrencyInfo("kr")},
		{"UAH", new CurrencyInfo("грн.")},
		{"DOP", new CurrencyInfo("RD$", true)},
		{"CNY", new CurrencyInfo("¥", true)},
		{"BGN", new CurrencyInfo("lev")},
		{"ARS", new CurrencyInfo("$", true)},
		{"PLN", new CurrencyInfo("zł")},
		{"GBP", new CurrencyInfo("£", true)},
		{"PEN", new CurrencyInfo("S/.")},
		{"PHP", new CurrencyInfo("PhP")},
		{"VND", new CurrencyInfo("₫", false, true)},
		{"RUB", new CurrencyInfo("pyб")},
		{"RSD", new CurrencyInfo("RSD")},
		{"HUF", new CurrencyInfo("Ft", false, true)},
		{"MYR", new CurrencyInfo("RM", true)},
		{"CLP", new CurrencyInfo("$", true, true)},
		{"HRK", new CurrencyInfo("kn")},
		{"IDR", new CurrencyInfo("Rp", true)}
	};

	/// <summary>
	/// On the first miss it adds a fallback record that uses the code itself as a suffix symbol
	/// with two decimals, e.g. "XYZ" 3 gives "3.00XYZ". Later calls reuse that record. A null code
	/// throws from ContainsKey.
	/// </summary>
	private static CurrencyInfo getInfo(string currency) {
		if(!info.ContainsKey(currency)) {
			info.Add(currency, new CurrencyInfo(currency));
		}
		return info[currency];
	}

	private static string currentLocale{
		get {
			return PreciseLocale.GetLanguageID();
		}
	}

	private static CultureInfo _culture_info = null;
	
	/// <summary>
	/// Captures CultureInfo.CurrentCulture on first use, so later changes to the thread culture are
	/// not picked up.
	/// </summary>
	private static CultureInfo cultureInfo {
		get {
			if (_culture_info == null) {
				_culture_info = CultureInfo.CurrentCulture;
			}
			return _culture_info;
		}
	}

	public static string format(InAppPrice price) {
		CultureInfo locale_info = cultureInfo;
		CurrencyInfo cur_info = getInfo(price.currency);
		
		decimal amount = price.amount;

		// decimal.Round defaults to banker's rounding: 2.5 becomes 2 and 3.5 becomes 4. With two
		// places, 1.005 becomes 1.00.
		if(cur_info.nodecimal) {
			amount = decimal.Round(amount);
		} else {
			amount = decimal.Round(amount, 2);
		}
		
		// The format pads to the rounded digit count, e.g. 5 with F2 prints "5.00", or "5,00"
		// under a comma-decimal culture. F0 and F2 print no group separators.
		string amount_text = amount.ToString(cur_info.nodecimal ? "F0" : "F2", locale_info);
		
		// e.g. JPY 1234.6 rounds to 1235 and returns "¥1235".
		if(cur_info.pre) {
			return cur_info.symbol + amount_text;
		}else{
			return amount_text + cur_info.symbol;
		}
	}
}
