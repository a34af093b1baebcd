/*
 * Turns a map of alert lines into one string of "key@settings;" entries and back; each key becomes
 * the rebuilt line's id.
 */
using System;
using System.Collections.Generic;

namespace LinesAndAlerts
{
	public static class SerializebleDictionary
	{
		public static string ToString(Dictionary<string, AlertLine> value)
		{
			string str = "";
			foreach (KeyValuePair<string, AlertLine> item in value)
			{
				str += item.Key + '@' + item.Value.ToString() + ';';
			}
			return str;
		}

		public static Dictionary<string, AlertLine> FromString(string value)
		{
			string[] toks = value.Split(';');
            Dictionary<string, AlertLine> list = new Dictionary<string, AlertLine>();

			foreach (string item in toks)
			{
				// Skips short tokens, such as the empty one after the last ';'.
				if (item.Length > 10)
				{
					string[] pair = item.Split('@');
					// A null line is stored if parsing fails, and a duplicate key throws.
					list.Add(pair[0], AlertLine.FromString(pair[0], pair[1]));
				}
			}

			return list;
		}
	}
}
