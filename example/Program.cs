// Does the part of the burn-settings page that hosts MimeMex: creates it, applies each ID=VALUE
// argument, saves on "save" and drops the changes on "cancel", then prints each setting's
// selection and its choices. Setting IDs are those of Enum_SettingsType.
using System;

namespace MimeMex.Example
{
	class Program
	{
		static void Main(string[] args)
		{
			MimeMex mimeMex = new MimeMex();

			foreach(string sArg in args)
			{
				int idx = sArg.IndexOf('=');

				// Arguments run in order; one lacking an ID before '=' is skipped, and a
				// non-numeric ID makes int.Parse throw.
				if(sArg.Equals("save"))
					mimeMex.Save();
				else if(sArg.Equals("cancel"))
					mimeMex.Cancel();
				else if(idx > 0)
					mimeMex.SetSelectedSettingsValue(int.Parse(sArg.Substring(0, idx)), sArg.Substring(idx + 1));
			}

			for(int nSetting = 1; nSetting <= 12; nSetting++)
			{
				Console.WriteLine(nSetting + ": " + mimeMex.GetSelectedSettingsValue(nSetting));

				// An empty string marks the end of a setting's choices.
				for(int nIndex = 0; mimeMex.GetSettingsValue(nSetting, nIndex).Length > 0; nIndex++)
					Console.WriteLine("\t" + mimeMex.GetSettingsValue(nSetting, nIndex));
			}
		}
	}
}
