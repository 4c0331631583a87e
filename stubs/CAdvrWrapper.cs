// Stand-in for CAdvrWrapper, the suite's licence and language component, which can't be had here.
// The licence always refuses: IsDemo() is true and no encoder may be used, with no key, setting or
// date that changes that. GetLocalizedString reads "id=text" lines from LocalStrings.txt beside
// this assembly, and gives "" for an id that the file lacks or when there is no file.
using System.Collections;
using System.IO;

public class CAdvrWrapper
{
	private Hashtable m_htStrings = new Hashtable();

	public CAdvrWrapper()
	{
		string sFile = Path.Combine(Path.GetDirectoryName(typeof(CAdvrWrapper).Assembly.Location), "LocalStrings.txt");
		if(!File.Exists(sFile))
			return;

		foreach(string sLine in File.ReadAllLines(sFile))
		{
			int idx = sLine.IndexOf('=');
			int iResID;
			if(idx > 0 && int.TryParse(sLine.Substring(0, idx), out iResID))
				m_htStrings[iResID] = sLine.Substring(idx + 1);
		}
	}

	#region Licence
	public bool IsDemo()
	{
		return true;
	}

	public bool CanEncodeMp3()
	{
		return false;
	}

	public bool CanEncodeNDA()
	{
		return false;
	}

	public bool CanEncodeMPEG2()
	{
		return false;
	}

	public bool CanEncodeWMA()
	{
		return false;
	}

	public bool CanEncodeAC3_2_0()
	{
		return false;
	}

	public bool CanEncodeAC3_5_1()
	{
		return false;
	}

	public bool CanEncodeLPCM()
	{
		return false;
	}

	public bool CanEncodeMPEG1Audio()
	{
		return false;
	}
	#endregion

	public string GetLocalizedString(int iResID)
	{
		string sText = (string)m_htStrings[iResID];
		return sText == null ? "" : sText;
	}
}
