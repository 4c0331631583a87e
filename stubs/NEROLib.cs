// Stand-in for NEROLib, the COM interop of the suite's burning engine, which can't be had here.
// It holds only the members that MimeMex calls. This machine has no disc recorder, so GetDrives
// gives an empty collection and MimeMex lists no recorder.
using System;

namespace NEROLib
{
	#region Enums
	public enum NERO_MEDIA_TYPE
	{
		NERO_MEDIA_CD
	}

	public enum NERO_SCSI_DEVTYPE
	{
		NERO_SCSI_DEVTYPE_WORM
	}
	#endregion

	#region Interfaces
	public interface INeroDrive6
	{
		NERO_SCSI_DEVTYPE DevType { get; }
		int Capabilities { get; }
		string DeviceName { get; }
	}

	public interface NeroDrive : INeroDrive6
	{
	}

	public interface NeroDrives
	{
		int Count { get; }
		object Item(int index);
	}

	public interface INero5
	{
		NeroDrives GetDrives(NERO_MEDIA_TYPE mediaType);
	}

	public interface Nero : INero5
	{
	}
	#endregion

	public class NeroClass : Nero
	{
		class NoDrives : NeroDrives
		{
			public int Count
			{
				get { return 0; }
			}

			public object Item(int index)
			{
				throw new ArgumentOutOfRangeException("index");
			}
		}

		public NeroDrives GetDrives(NERO_MEDIA_TYPE mediaType)
		{
			return new NoDrives();
		}
	}
}
