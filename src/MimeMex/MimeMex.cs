/*
 * Keeps a set of disc-authoring settings (video and slideshow formats, compression quality, audio
 * format, disc type, data-disc conversion, menu template and disc recorder) in static fields that
 * every MimeMex instance shares, and exposes them to COM clients as display strings. The first
 * constructor call sets defaults, builds the menu-template list from thumbnail files beside the
 * assembly, overlays values from an XML settings file under the user's application-data folder,
 * reads encoder availability from CAdvrWrapper, and lists recorder drives through NEROLib. Callers
 * pass integer setting IDs taken from Enum_SettingsType, read labels with GetSettingsValue and
 * GetSelectedSettingsValue, and change values with SetSelectedSettingsValue. Save writes the XML
 * file, and Cancel reloads defaults and then the file, dropping unsaved edits.
 */
using System;
using System.Xml;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Collections;
using Microsoft.Win32;

namespace MimeMex
{
	#region Enums
	/// <summary>
	/// The integer values are the settingsID arguments of the public methods: eST_None is 0,
	/// eST_VideoFormat 1, and so on up to eST_DiscRecorder 12. GetSettingsValue(3, 2) therefore
	/// selects the video audio format. Reordering members changes what existing callers get. The
	/// parser uses eST_None to mean no known element is open, and eST_NumSettings matches no switch
	/// case, so it yields "".
	/// </summary>
	enum Enum_SettingsType
	{
		eST_None,
		eST_VideoFormat,
		eST_VideoCompressionQuality,
		eST_VideoAudioFormat,
		eST_VideoDiscType,
		eST_SlideshowFormat,
		eST_SlideshowCompressionQuality,
		eST_SlideshowAudioFormat,
		eST_SlideshowDiscType,
		eST_MenuTemplate,
		eST_MenuThumbnailPath,
		eST_DataDiscConversion,
		eST_DiscRecorder,
		eST_NumSettings
	}

	/// <summary>
	/// Each enum value is cast to int and used as an index into its label array, so member order
	/// must match the array order. For example, Ntsc is 1 and indexes "NTSC" in
	/// saVideoFormatString.
	/// </summary>
	enum Enum_VideoFormat
	{
		Pal,
		Ntsc
	}
	/// <summary>
	/// The order matches saCompressionQualityString, so eCQ_AUTOMATIC is 3 and maps to "Automatic",
	/// which is the default for both video and slideshow.
	/// </summary>
	enum Enum_CompressionQuality
	{
		eCQ_HIGH,
		eCQ_STANDARD,
		eCQ_LOW,
		eCQ_AUTOMATIC
	}

	/// <summary>
	/// The order matches saAudioFormatString: Ac3Stereo is 2 and shows as "AC3-2.0". Mpeg shows as
	/// "MPEG" to callers but is stored in the settings file as "MPEG1".
	/// </summary>
	enum Enum_AudioFormat
	{
		Mpeg,
		Lpcm,
		Ac3Stereo,
		Ac3Surround
	}

	/// <summary>
	/// Callers see "VCD"/"SVCD", while the settings file stores the lowercase "vcd"/"svcd".
	/// </summary>
	enum Enum_VideoDiscType
	{
		Vcd,
		Svcd
	}

	/// <summary>
	/// Nda is index 2 of saDiscConversionSettingString and shows with the long label there, but the
	/// settings file stores it as "NDA".
	/// </summary>
	enum Enum_DiscConversionSetting
	{
		None,
		Mp3,
		Nda,
		Wma
	}
	#endregion

	/// <summary>
	/// AutoDual generates a class interface from the public members, so COM clients, including
	/// late-bound ones, can call the public methods directly.
	/// </summary>
	[ClassInterface(ClassInterfaceType.AutoDual)]
	public class MimeMex : IObjectSafety
	{

		private const int INTERFACESAFE_FOR_UNTRUSTED_CALLER = 0x00000001;
		private const int INTERFACESAFE_FOR_UNTRUSTED_DATA = 0x00000002;
		private const int S_OK = 0;

		/// <summary>
		/// Holds one menu template: its display name and a thumbnail path. Values are boxed into
		/// m_MenuTemplates and unboxed by cast when read.
		/// </summary>
		struct strTemplateInfo
		{
			public string sTemplateName;
			public string sThumbnailPath;
		}

		/// <summary>
		/// These are instance fields, but only the first constructed instance assigns them, and it
		/// releases both COM objects before its constructor returns.
		/// </summary>
		private NEROLib.Nero m_nero;
		private NEROLib.NeroDrives m_devices;

		#region Static Members
		/// <summary>
		/// Filled once by the first constructor and shared by all instances. Its list index is the
		/// index that GetSettingsValue takes for templates and thumbnails.
		/// </summary>
		private static ArrayList m_MenuTemplates = new ArrayList();
		private static ArrayList m_usableDrives = new ArrayList();
		/// <summary>
		/// Starts empty. It is filled in this order: SetDefaults, then the settings file, then the
		/// first matching drive, but only if it is still empty at that point.
		/// </summary>
		private static string m_sDiscRecorder = "";
		private static Enum_VideoFormat m_eVideoFormat;
		private static Enum_CompressionQuality m_eVideoCompressionQuality;
		private static Enum_AudioFormat m_eVideoAudioFormat;
		private static Enum_VideoDiscType m_eVideoDiscType;

		private static Enum_VideoFormat m_eSlideshowFormat;
		private static Enum_CompressionQuality m_eSlideshowCompressionQuality;
		private static Enum_AudioFormat m_eSlideshowAudioFormat;
		private static Enum_VideoDiscType m_eSlideshowDiscType;

		private static string m_sMenuTemplate;

		private static Enum_DiscConversionSetting m_eDiscConversion;

		/// <summary>
		/// Stays null if the application-data folder could not be resolved or created. The parse
		/// then fails inside its own catch and defaults remain.
		/// </summary>
		private static string m_sSettingsFilePath;
		private static string m_sTemplatesPath;
		/// <summary>
		/// Static guard, so the loading work in the constructor runs for the first instance only.
		/// Later instances read the state that run left behind.
		/// </summary>
		private static bool m_bInitialized = false;
		private static string m_sSettingsFileFolder = "Ahead\\Nero Burn Settings";

		private static bool m_bIsDemo;

		/// <summary>
		/// Static bools start false, so any flag not reached because CAdvrWrapper failed counts as
		/// unavailable, and its label reads "not available".
		/// </summary>
		private static bool m_bCanEncodeMp3;
		private static bool m_bCanEncodeNDA;
		private static bool m_bCanEncodeMPEG2;
		private static bool m_bCanEncodeAC3_2_0;
		private static bool m_bCanEncodeAC3_5_1;
		private static bool m_bCanEncodeWMA;
		private static bool m_bCanEncodeLPCM;
		private static bool m_bCanEncodeMPEGAudio;

		/// <summary>
		/// Null when CAdvrWrapper could not be created. GetLocalString checks this before
		/// delegating.
		/// </summary>
		private static CAdvrWrapper m_advCheck = null;
		#endregion
		
		/// <summary>
		/// Runs the full load only once per process. Its order is defaults, file path, templates,
		/// settings file, encoder flags, then drives.
		/// </summary>
		public MimeMex()
		{
			if (!m_bInitialized)
			{
				m_bInitialized = true;

				// Defaults go first so that any setting missing from, or unreadable in, the
				// settings file keeps a defined value. With the drive list still empty here, the
				// recorder default is "".
				SetDefaults();

				try
				{
					// Creates the settings folder under the roaming application-data folder if
					// needed. CreateDirectory does nothing when the folder already exists.
					string sDir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
					System.IO.Directory.CreateDirectory(sDir+"\\"+m_sSettingsFileFolder);
					m_sSettingsFilePath = sDir+"\\"+m_sSettingsFileFolder+"\\NeroMCESettings.ini";
				}
				catch(Exception)
				{
				}

				// The templates root is the directory containing this assembly, found by cutting
				// the assembly path at its last separator.
				string sLocation = System.Reflection.Assembly.GetExecutingAssembly().Location;
				int idx = sLocation.LastIndexOf(Path.DirectorySeparatorChar);

				m_sTemplatesPath = sLocation.Substring(0,idx);

				DirectoryInfo ThumbDir = new DirectoryInfo(m_sTemplatesPath+ "\\Menu Templates\\Thumbnails");
				if(ThumbDir.Exists)
				{
					// Only files whose exact names appear in the switch below become templates,
					// and they are added in the order GetFiles returns them.
					FileInfo[] MenuTemplates = ThumbDir.GetFiles();
						
					foreach(FileInfo MenuTemplate in MenuTemplates)
					{
						strTemplateInfo structTemplateInfo;
						// Stored as a relative path beginning with "..", not built from
						// m_sTemplatesPath, so it is resolved relative to whatever location the
						// caller uses.
						structTemplateInfo.sThumbnailPath = "..\\Menu Templates\\Thumbnails\\" + MenuTemplate.Name;

						// Maps a known thumbnail file name to its display name. Any other file
						// hits default, and its continue skips to the next file without adding an
						// entry.
						switch(MenuTemplate.Name)
						{
							case "Thumb_Abstract.gif":
								structTemplateInfo.sTemplateName = "Abstract";
								break;
							case "Thumb_Blue_Tiles.gif":
								structTemplateInfo.sTemplateName = "Blue Tiles";
								break;
							case "Thumb_NH_Blue.gif":
								structTemplateInfo.sTemplateName = "Nero Home Blue";
								break;
							case "Thumb_Clouds.gif":
								structTemplateInfo.sTemplateName = "Clouds";
								break;
							case "Thumb_NH_DarkRed.gif":
								structTemplateInfo.sTemplateName = "Nero Home Dark Red";
								break;
							case "Thumb_NH_Black.gif":
								structTemplateInfo.sTemplateName = "Nero Home Black";
								break;
							case "Thumb_KnobParade.gif":
								structTemplateInfo.sTemplateName = "Knob Parade";
								break;
							case "Thumb_OcreTiles.gif":
								structTemplateInfo.sTemplateName = "Ocre Tiles";
								break;
							case "Thumb_NH_Red.gif":
								structTemplateInfo.sTemplateName = "Nero Home Red";
								break;
							case "Thumb_Sand.gif":
								structTemplateInfo.sTemplateName = "Sand";
								break;
							case "Thumb_Silhouettes.gif":
								structTemplateInfo.sTemplateName = "Silhouttes";
								break;
							case "Thumb_Stripes.gif":
								structTemplateInfo.sTemplateName = "Stripes";
								break;
							default:
								continue;
						}
						// The position here becomes the index callers pass for eST_MenuTemplate
						// and eST_MenuThumbnailPath.
						m_MenuTemplates.Add(structTemplateInfo);
					}
				}

				// The file is read before drive enumeration, so a disc_recorder value from the
				// file is kept, and the first found drive is used only when the file gave none.
				ParseSettingsFile();

				// check which encoders are available
				try
				{
					// Each flag is queried in turn. An exception part-way leaves the remaining
					// flags false while those already read keep their values.
					m_advCheck = new CAdvrWrapper();
					m_bIsDemo = m_advCheck.IsDemo();
					m_bCanEncodeMp3 = m_advCheck.CanEncodeMp3();
					m_bCanEncodeNDA = m_advCheck.CanEncodeNDA();
					m_bCanEncodeMPEG2 = m_advCheck.CanEncodeMPEG2();
					m_bCanEncodeWMA = m_advCheck.CanEncodeWMA();
					m_bCanEncodeAC3_2_0 = m_advCheck.CanEncodeAC3_2_0();
					m_bCanEncodeAC3_5_1 = m_advCheck.CanEncodeAC3_5_1();
					m_bCanEncodeLPCM = m_advCheck.CanEncodeLPCM();
					m_bCanEncodeMPEGAudio = m_advCheck.CanEncodeMPEG1Audio();
				}
				catch (Exception)
				{
					//    ignore errors
				}

				//get a list of the cd recorders
				try
				{
					m_nero = new NEROLib.NeroClass();
					// Only drives reported for CD media are enumerated.
					m_devices = ((NEROLib.INero5)m_nero).GetDrives(NEROLib.NERO_MEDIA_TYPE.NERO_MEDIA_CD);

					// Walks every drive and keeps only the device names that pass the filter. The
					// first match becomes the recorder only when no recorder came from defaults or
					// the file.
					for(int nIndex = 0; nIndex < m_devices.Count; nIndex++)
					{
						NEROLib.NeroDrive nDrive = (NEROLib.NeroDrive)m_devices.Item(nIndex);

						//if this is a recorder without capability flag 0x40,
						//add it to the list.
						if(((NEROLib.INeroDrive6)nDrive).DevType == NEROLib.NERO_SCSI_DEVTYPE.NERO_SCSI_DEVTYPE_WORM && ((int)((NEROLib.INeroDrive6)nDrive).Capabilities & 0x40) == 0)
						{
							m_usableDrives.Add(((NEROLib.INeroDrive6)nDrive).DeviceName);

							if(m_sDiscRecorder.Length == 0)
							{
								m_sDiscRecorder = ((NEROLib.INeroDrive6)nDrive).DeviceName;
							}
						}	
						// Releases the runtime wrapper of each drive as soon as its properties
						// have been read, including drives that were not kept.
						System.Runtime.InteropServices.Marshal.ReleaseComObject(nDrive);
					}

				}
				catch (Exception )
				{
					// If the engine or enumeration fails, the current recorder string (possibly
					// "") is appended so the list is not left without it. A failure after some
					// drives were added can therefore list that recorder twice.
					m_usableDrives.Add(m_sDiscRecorder);
				}
				// Release runs in its own try so it is attempted even when enumeration failed. It
				// throws, and is caught, if either object was never created.
				try
				{
					System.Runtime.InteropServices.Marshal.ReleaseComObject(m_devices);
					System.Runtime.InteropServices.Marshal.ReleaseComObject(m_nero);
				}
				catch (Exception)
				{

				}
			}
		}

		/// <summary>
		/// Called at COM registration and adds a "Programmable" key under this class's CLSID. The
		/// GUID is uppercased and wrapped in braces, for example {0A1B...}.
		/// </summary>
		[ComRegisterFunction]
		public static void RegisterFunction(Type t)
		{
			// Create the registry key
			Registry.ClassesRoot.CreateSubKey("CLSID\\{" + t.GUID.ToString().ToUpper() + "}\\Programmable");
		}

		/// <summary>
		/// Removes the key added at registration. DeleteSubKey throws if the key does not exist.
		/// </summary>
		[ComUnregisterFunction]
		public static void UnregisterFunction(Type t)
		{
			Registry.ClassesRoot.DeleteSubKey("CLSID\\{" + t.GUID.ToString().ToUpper() + "}\\Programmable");
		}

		/// <summary>
		/// Reports both INTERFACESAFE flags as supported and enabled, whatever riid is asked for,
		/// and returns S_OK.
		/// </summary>
		int IObjectSafety.GetInterfaceSafetyOptions(ref Guid riid, out int pdwSupportedOptions, out int pdwEnabledOptions)
		{
			pdwSupportedOptions = INTERFACESAFE_FOR_UNTRUSTED_CALLER | INTERFACESAFE_FOR_UNTRUSTED_DATA;
			pdwEnabledOptions = INTERFACESAFE_FOR_UNTRUSTED_CALLER | INTERFACESAFE_FOR_UNTRUSTED_DATA;
			return S_OK;
		}

		/// <summary>
		/// Ignores the requested mask and options and always returns S_OK.
		/// </summary>
		int IObjectSafety.SetInterfaceSafetyOptions(ref Guid riid, int dwOptionSetMask, int dwEnabledOptions)
		{
			return S_OK;  // allow all callers
		}

		#region Private Methods
		/// <summary>
		/// Used by the constructor and by Cancel. At first construction m_usableDrives is still
		/// empty, so the recorder becomes "". On Cancel it becomes the first listed drive.
		/// </summary>
		private void SetDefaults()
		{
			m_eVideoFormat = Enum_VideoFormat.Pal;
			m_eVideoCompressionQuality = Enum_CompressionQuality.eCQ_AUTOMATIC;
			m_eVideoAudioFormat = Enum_AudioFormat.Mpeg;
			m_eVideoDiscType = Enum_VideoDiscType.Vcd;

			m_eSlideshowFormat = Enum_VideoFormat.Pal;
			m_eSlideshowCompressionQuality = Enum_CompressionQuality.eCQ_AUTOMATIC;
			m_eSlideshowAudioFormat = Enum_AudioFormat.Mpeg;
			m_eSlideshowDiscType = Enum_VideoDiscType.Vcd;

			m_sMenuTemplate = "Nero Home Red";

			m_eDiscConversion = Enum_DiscConversionSetting.None;

			// the first usable recorder, as the constructor picks it once the list is made
			m_sDiscRecorder = m_usableDrives.Count > 0 ? (string)m_usableDrives[0] : "";
		}

		/// <summary>
		/// Turns an index into a label. Out-of-range indexes give "". A label tied to an encoder
		/// gives "not available" when that encoder's flag is false. For example, index 2 of
		/// saAudioFormatString is "AC3-2.0", so it returns "not available" if m_bCanEncodeAC3_2_0
		/// is false.
		/// </summary>
		private string GetSelection(int id, string[] array)
		{
			// The bounds check also guards the enum casts, since any int can be cast to these
			// enums.
			if(id >= 0 && id < array.Length)
			{
				// if settings relevant to available encoders are to be returned
				// return standard string if encoder is available else give info
				// it's not available to show nag screen
				if(
					(array[id].Equals("AC3-2.0") && !m_bCanEncodeAC3_2_0)
					|| (array[id].Equals("AC3-5.1") && !m_bCanEncodeAC3_5_1)
					|| (array[id].Equals("LPCM") && !m_bCanEncodeLPCM)
					|| (array[id].Equals("MPEG") && !m_bCanEncodeMPEGAudio)
					|| (array[id].Equals("MP3") && !m_bCanEncodeMp3)
					|| (array[id].Equals("Nero Digital Audio") && !m_bCanEncodeNDA)
					|| (array[id].Equals("WMA") && !m_bCanEncodeWMA)
					)
					return "not available";
				else
					return array[id];
			}
			else
				return "";
		}
		#endregion

		/// <summary>
		/// Label tables indexed by the enum values. Their order must stay aligned with the matching
		/// enum, and SetSelectedSettingsValue compares against these same strings.
		/// </summary>
		string[] saVideoFormatString = new string[]{"PAL", "NTSC"};
		string[] saCompressionQualityString = new string[]{"High", "Standard", "Low", "Automatic"};
		string[] saAudioFormatString = new string[]{"MPEG", "LPCM", "AC3-2.0", "AC3-5.1"};
		string[] saVideoDiscTypeString = new string[]{"VCD", "SVCD"};
		string[] saDiscConversionSettingString = new string[]{"None", "MP3", "Nero Digital Audio", "WMA"};

		#region Public Methods
		/// <summary>
		/// Lists the choices for one setting: index runs from 0 up to the choice count, and the
		/// first out-of-range index returns "", which is how a caller can tell the list has ended.
		/// Templates, thumbnails and drives come from the lists built at construction rather than
		/// from label tables.
		/// </summary>
		public string GetSettingsValue(int settingsID, int index)
		{
			Enum_SettingsType eSetting = (Enum_SettingsType)settingsID;

			switch(eSetting)
			{
				case Enum_SettingsType.eST_VideoFormat:
					return GetSelection(index, saVideoFormatString);

				case Enum_SettingsType.eST_VideoCompressionQuality:
					return GetSelection(index, saCompressionQualityString);

				case Enum_SettingsType.eST_VideoAudioFormat:
					return GetSelection(index, saAudioFormatString);	

				case Enum_SettingsType.eST_VideoDiscType:
					return GetSelection(index, saVideoDiscTypeString);

				case Enum_SettingsType.eST_SlideshowFormat:
					return GetSelection(index, saVideoFormatString);

				case Enum_SettingsType.eST_SlideshowCompressionQuality:
					return GetSelection(index, saCompressionQualityString);

				case Enum_SettingsType.eST_SlideshowAudioFormat:
					return GetSelection(index, saAudioFormatString);	

				case Enum_SettingsType.eST_SlideshowDiscType:
					return GetSelection(index, saVideoDiscTypeString);

				// An out-of-range template index breaks out of the switch to the final return "".
				case Enum_SettingsType.eST_MenuTemplate:
					if(index >= 0 && index < m_MenuTemplates.Count)
					{
						return ((strTemplateInfo)m_MenuTemplates[index]).sTemplateName;
					}
					break;

				case Enum_SettingsType.eST_MenuThumbnailPath:
					if(index >= 0 && index < m_MenuTemplates.Count)
					{
						return ((strTemplateInfo)m_MenuTemplates[index]).sThumbnailPath;
					}
					break;

				case Enum_SettingsType.eST_DataDiscConversion:
					return GetSelection(index, saDiscConversionSettingString);
				// Drive names come from m_usableDrives, so a recorder set from the file but not
				// found during enumeration does not appear here.
				case Enum_SettingsType.eST_DiscRecorder:
					if(index >= 0 && index < m_usableDrives.Count)
						return (string)m_usableDrives[index];
					else
						return "";
			}

			// Reached for template or thumbnail indexes out of range, eST_None, eST_NumSettings
			// and any unknown ID.
			return "";
		}


		/// <summary>
		/// Returns the current value of one setting as a label, passing it through GetSelection so
		/// unavailable encoders read "not available" here too.
		/// </summary>
		public string GetSelectedSettingsValue(int settingsID)
		{
			Enum_SettingsType eSetting = (Enum_SettingsType)settingsID;

			switch(eSetting)
			{
				case Enum_SettingsType.eST_VideoFormat:
					return GetSelection((int)m_eVideoFormat, saVideoFormatString);

				case Enum_SettingsType.eST_VideoCompressionQuality:
					return GetSelection((int)m_eVideoCompressionQuality, saCompressionQualityString);

				case Enum_SettingsType.eST_VideoAudioFormat:
					return GetSelection((int)m_eVideoAudioFormat, saAudioFormatString);

				case Enum_SettingsType.eST_VideoDiscType:
					return GetSelection((int)m_eVideoDiscType, saVideoDiscTypeString);

				case Enum_SettingsType.eST_SlideshowFormat:
					return GetSelection((int)m_eSlideshowFormat, saVideoFormatString);

				case Enum_SettingsType.eST_SlideshowCompressionQuality:
					return GetSelection((int)m_eSlideshowCompressionQuality, saCompressionQualityString);

				case Enum_SettingsType.eST_SlideshowAudioFormat:
					return GetSelection((int)m_eSlideshowAudioFormat, saAudioFormatString);

				case Enum_SettingsType.eST_SlideshowDiscType:
					return GetSelection((int)m_eSlideshowDiscType, saVideoDiscTypeString);

				// The template is kept as a plain name. eST_MenuThumbnailPath has no current value
				// and falls through to "".
				case Enum_SettingsType.eST_MenuTemplate:
					return m_sMenuTemplate;

				case Enum_SettingsType.eST_DataDiscConversion:
					return GetSelection((int)m_eDiscConversion, saDiscConversionSettingString);
				case Enum_SettingsType.eST_DiscRecorder:
					return m_sDiscRecorder;
			}

			return "";
		}

		/// <summary>
		/// Changes the in-memory value only; nothing is written until Save, and Cancel discards the
		/// change. Enum-backed settings accept only the exact, case-sensitive labels from the label
		/// tables, and any other string leaves the setting unchanged.
		/// </summary>
		public void SetSelectedSettingsValue(int settingsID, string value)
		{
			Enum_SettingsType eSetting = (Enum_SettingsType)settingsID;

			switch(eSetting)
			{
				case Enum_SettingsType.eST_VideoFormat:
					// value.Equals is an instance call, so a null value throws here and in the
					// other enum-backed cases.
					if(value.Equals("PAL"))
						m_eVideoFormat = Enum_VideoFormat.Pal;
					else if(value.Equals("NTSC"))
						m_eVideoFormat = Enum_VideoFormat.Ntsc;
					break;

				case Enum_SettingsType.eST_VideoCompressionQuality:
					if(value.Equals("High"))
						m_eVideoCompressionQuality = Enum_CompressionQuality.eCQ_HIGH;
					else if(value.Equals("Standard"))
						m_eVideoCompressionQuality = Enum_CompressionQuality.eCQ_STANDARD;
					else if(value.Equals("Low"))
						m_eVideoCompressionQuality = Enum_CompressionQuality.eCQ_LOW;
					else if(value.Equals("Automatic"))
						m_eVideoCompressionQuality = Enum_CompressionQuality.eCQ_AUTOMATIC;
					break;

				case Enum_SettingsType.eST_VideoAudioFormat:
					if(value.Equals("MPEG"))
						m_eVideoAudioFormat = Enum_AudioFormat.Mpeg;
					else if(value.Equals("LPCM"))
						m_eVideoAudioFormat = Enum_AudioFormat.Lpcm;
					else if(value.Equals("AC3-2.0"))
						m_eVideoAudioFormat = Enum_AudioFormat.Ac3Stereo;
					else if(value.Equals("AC3-5.1"))
						m_eVideoAudioFormat = Enum_AudioFormat.Ac3Surround;
					break;

				case Enum_SettingsType.eST_VideoDiscType:
					if(value.Equals("VCD"))
						m_eVideoDiscType = Enum_VideoDiscType.Vcd;
					else if(value.Equals("SVCD"))
						m_eVideoDiscType = Enum_VideoDiscType.Svcd;

					break;

				case Enum_SettingsType.eST_SlideshowFormat:
					if(value.Equals("PAL"))
						m_eSlideshowFormat = Enum_VideoFormat.Pal;
					else if(value.Equals("NTSC"))
						m_eSlideshowFormat = Enum_VideoFormat.Ntsc;
						
					break;

				case Enum_SettingsType.eST_SlideshowCompressionQuality:
					if(value.Equals("High"))
						m_eSlideshowCompressionQuality = Enum_CompressionQuality.eCQ_HIGH;
					else if(value.Equals("Standard"))
						m_eSlideshowCompressionQuality = Enum_CompressionQuality.eCQ_STANDARD;
					else if(value.Equals("Low"))
						m_eSlideshowCompressionQuality = Enum_CompressionQuality.eCQ_LOW;			
					else if(value.Equals("Automatic"))
						m_eSlideshowCompressionQuality = Enum_CompressionQuality.eCQ_AUTOMATIC;
					break;

				case Enum_SettingsType.eST_SlideshowAudioFormat:
					if(value.Equals("MPEG"))
						m_eSlideshowAudioFormat = Enum_AudioFormat.Mpeg;
					else if(value.Equals("LPCM"))
						m_eSlideshowAudioFormat = Enum_AudioFormat.Lpcm;
					else if(value.Equals("AC3-2.0"))
						m_eSlideshowAudioFormat = Enum_AudioFormat.Ac3Stereo;
					else if(value.Equals("AC3-5.1"))
						m_eSlideshowAudioFormat = Enum_AudioFormat.Ac3Surround;
					break;

				case Enum_SettingsType.eST_SlideshowDiscType:
					if(value.Equals("VCD"))
						m_eSlideshowDiscType = Enum_VideoDiscType.Vcd;
					else if(value.Equals("SVCD"))
						m_eSlideshowDiscType = Enum_VideoDiscType.Svcd;
					break;

				// Any string is stored, without checking it against the template list.
				case Enum_SettingsType.eST_MenuTemplate:
					m_sMenuTemplate = value;
					break;

				case Enum_SettingsType.eST_DataDiscConversion:
					if(value.Equals("None"))
						m_eDiscConversion = Enum_DiscConversionSetting.None;
					else if(value.Equals("MP3"))
						m_eDiscConversion = Enum_DiscConversionSetting.Mp3;
					else if(value.Equals("Nero Digital Audio"))
						m_eDiscConversion = Enum_DiscConversionSetting.Nda;
					else if(value.Equals("WMA"))
						m_eDiscConversion = Enum_DiscConversionSetting.Wma;
					break;
				// Any string is stored, without checking it against m_usableDrives.
				case Enum_SettingsType.eST_DiscRecorder:
					m_sDiscRecorder = value;
					break;

			}
		}

		/// <summary>
		/// Persists all settings by rewriting the XML file. Write errors propagate to the caller.
		/// </summary>
		public void Save()
		{
			WriteSettingsFile();
		}

		/// <summary>
		/// Defaults first, then the file, so a setting missing from the file returns to its default
		/// instead of keeping an unsaved edit.
		/// </summary>
		public void Cancel()
		{
			SetDefaults();
			ParseSettingsFile();
		}

		/// <summary>
		/// Delegates to CAdvrWrapper and returns "" when it could not be created.
		/// </summary>
		public string GetLocalString(int iResID)
		{
			if (m_advCheck != null)
				return m_advCheck.GetLocalizedString(iResID);
			return "";
		}

		#endregion

		#region File R/W
		/// <summary>
		/// Reads the XML as a stream with a small state machine: a recognised start element selects
		/// a setting, the next text node sets it, and the end element clears the selection. If an
		/// exception occurs, values applied before it stay in place.
		/// </summary>
		private void ParseSettingsFile()
		{
			try
			{
				XmlTextReader reader = new XmlTextReader(m_sSettingsFilePath);
				// With no resolver, external DTDs or entities referenced by the file are not
				// fetched.
				reader.XmlResolver = null;
			
				// Starts at eST_None, so text outside a recognised element, such as inside the
				// root element, is ignored.
				Enum_SettingsType settingsSelection = Enum_SettingsType.eST_None;
			
				//Read each node in the file
				while(reader.Read())
				{
					XmlNodeType nType = reader.NodeType;

					if(nType == XmlNodeType.Element)
					{
						//This is the node name
						string sName = reader.Name;

						// Element names are lowercased before comparison, so they match in any
						// case. Text values below are compared case-sensitively.
						if(sName.ToLower().Equals("video_format"))
						{
							settingsSelection = Enum_SettingsType.eST_VideoFormat;
						}
						else if(sName.ToLower().Equals("video_compression_quality"))
						{
							settingsSelection = Enum_SettingsType.eST_VideoCompressionQuality;
						}
						else if(sName.ToLower().Equals("video_audio_format"))
						{
							settingsSelection = Enum_SettingsType.eST_VideoAudioFormat;
						}
						else if(sName.ToLower().Equals("video_disc_type"))
						{
							settingsSelection = Enum_SettingsType.eST_VideoDiscType;
						}
						else if(sName.ToLower().Equals("slideshow_format"))
						{
							settingsSelection = Enum_SettingsType.eST_SlideshowFormat;
						}
						else if(sName.ToLower().Equals("slideshow_compression_quality"))
						{
							settingsSelection = Enum_SettingsType.eST_SlideshowCompressionQuality;
						}
						else if(sName.ToLower().Equals("slideshow_audio_format"))
						{
							settingsSelection = Enum_SettingsType.eST_SlideshowAudioFormat;
						}
						else if(sName.ToLower().Equals("slideshow_disc_type"))
						{
							settingsSelection = Enum_SettingsType.eST_SlideshowDiscType;
						}
						else if(sName.ToLower().Equals("data_disc_conversion"))
						{
							settingsSelection = Enum_SettingsType.eST_DataDiscConversion;
						}
						else if(sName.ToLower().Equals("menu_template"))
						{
							settingsSelection = Enum_SettingsType.eST_MenuTemplate;
						}
						else if(sName.ToLower().Equals("disc_recorder"))
						{
							settingsSelection = Enum_SettingsType.eST_DiscRecorder;
						}
					}
					else if(nType == XmlNodeType.EndElement)
					{
						// Clearing on every end element keeps text after a closing tag from being
						// applied to the previous setting.
						settingsSelection = Enum_SettingsType.eST_None;
					}
					else if(nType == XmlNodeType.Text)
					{
						// Unrecognised text for a setting leaves its current value untouched. An
						// element with no text produces no text node, so it changes nothing.
						switch(settingsSelection)
						{
							case Enum_SettingsType.eST_VideoFormat:
								if(reader.Value.Equals("NTSC"))
									m_eVideoFormat = Enum_VideoFormat.Ntsc;
								else if(reader.Value.Equals("PAL"))
									m_eVideoFormat = Enum_VideoFormat.Pal;
								break;
							case Enum_SettingsType.eST_VideoCompressionQuality:
								if(reader.Value.Equals("Automatic"))
									m_eVideoCompressionQuality = Enum_CompressionQuality.eCQ_AUTOMATIC;
								else if(reader.Value.Equals("High"))
									m_eVideoCompressionQuality = Enum_CompressionQuality.eCQ_HIGH;
								else if(reader.Value.Equals("Standard"))
									m_eVideoCompressionQuality = Enum_CompressionQuality.eCQ_STANDARD;
								else if(reader.Value.Equals("Low"))
									m_eVideoCompressionQuality = Enum_CompressionQuality.eCQ_LOW;
								break;
							case Enum_SettingsType.eST_VideoAudioFormat:
								// The file spelling is "MPEG1", matching what WriteSettingsFile
								// writes for Mpeg.
								if(reader.Value.Equals("LPCM"))
									m_eVideoAudioFormat = Enum_AudioFormat.Lpcm;
								else if(reader.Value.Equals("MPEG1"))
									m_eVideoAudioFormat = Enum_AudioFormat.Mpeg;
								else if(reader.Value.Equals("AC3-2.0"))
									m_eVideoAudioFormat = Enum_AudioFormat.Ac3Stereo;
								else if(reader.Value.Equals("AC3-5.1"))
									m_eVideoAudioFormat = Enum_AudioFormat.Ac3Surround;
								break;
							case Enum_SettingsType.eST_VideoDiscType:
								// Disc types are stored in lowercase, and "VCD" in uppercase would
								// not match.
								if(reader.Value.Equals("svcd"))
									m_eVideoDiscType = Enum_VideoDiscType.Svcd;
								else if(reader.Value.Equals("vcd"))
									m_eVideoDiscType = Enum_VideoDiscType.Vcd;
								break;
							case Enum_SettingsType.eST_SlideshowFormat:
								if(reader.Value.Equals("NTSC"))
									m_eSlideshowFormat = Enum_VideoFormat.Ntsc;
								else if(reader.Value.Equals("PAL"))
									m_eSlideshowFormat = Enum_VideoFormat.Pal;
								break;
							case Enum_SettingsType.eST_SlideshowCompressionQuality:
								if(reader.Value.Equals("Automatic"))
									m_eSlideshowCompressionQuality = Enum_CompressionQuality.eCQ_AUTOMATIC;
								else if(reader.Value.Equals("High"))
									m_eSlideshowCompressionQuality = Enum_CompressionQuality.eCQ_HIGH;
								else if(reader.Value.Equals("Standard"))
									m_eSlideshowCompressionQuality = Enum_CompressionQuality.eCQ_STANDARD;
								else if(reader.Value.Equals("Low"))
									m_eSlideshowCompressionQuality = Enum_CompressionQuality.eCQ_LOW;
								break;
							case Enum_SettingsType.eST_SlideshowAudioFormat:
								if(reader.Value.Equals("LPCM"))
									m_eSlideshowAudioFormat = Enum_AudioFormat.Lpcm;
								else if(reader.Value.Equals("MPEG1"))
									m_eSlideshowAudioFormat = Enum_AudioFormat.Mpeg;
								else if(reader.Value.Equals("AC3-2.0"))
									m_eSlideshowAudioFormat = Enum_AudioFormat.Ac3Stereo;
								else if(reader.Value.Equals("AC3-5.1"))
									m_eSlideshowAudioFormat = Enum_AudioFormat.Ac3Surround;
								break;
							case Enum_SettingsType.eST_SlideshowDiscType:
								if(reader.Value.Equals("svcd"))
									m_eSlideshowDiscType = Enum_VideoDiscType.Svcd;
								else if(reader.Value.Equals("vcd"))
									m_eSlideshowDiscType = Enum_VideoDiscType.Vcd;
								break;
							case Enum_SettingsType.eST_DataDiscConversion:
								if(reader.Value.Equals("None"))
									m_eDiscConversion = Enum_DiscConversionSetting.None;
								else if(reader.Value.Equals("MP3"))
									m_eDiscConversion = Enum_DiscConversionSetting.Mp3;
								else if(reader.Value.Equals("NDA"))
									m_eDiscConversion = Enum_DiscConversionSetting.Nda;
								else if(reader.Value.Equals("WMA"))
									m_eDiscConversion = Enum_DiscConversionSetting.Wma;
								break;
							// Template and recorder take the text as-is, without validation.
							case Enum_SettingsType.eST_MenuTemplate:
								m_sMenuTemplate = reader.Value;
								break;
							case Enum_SettingsType.eST_DiscRecorder:
								m_sDiscRecorder = reader.Value;
								break;
						}
					}
				}
				// Closes the reader only after the whole document was read.
				reader.Close();	// close the stream
			}
			catch(Exception)
			{
				//Any errors we want to substitute the defaults, so we don't need to do anything here.
			}

		}

		/// <summary>
		/// Writes every setting as a child element of one root element, using the spellings
		/// ParseSettingsFile expects. The parser does not depend on element order.
		/// </summary>
		private void WriteSettingsFile()
		{
			// Creates or overwrites the file. There is no try here, so a null path or an I/O error
			// reaches Save's caller.
			XmlTextWriter writer = new XmlTextWriter(m_sSettingsFilePath,null);
			
			writer.WriteStartDocument();

			// The root name is not one the parser recognises, so it leaves the selection at
			// eST_None.
			writer.WriteStartElement("NeroMCESettings");

			//-----------------------------
			// Settings
			//-----------------------------

			//Video Format
			writer.WriteStartElement("video_format");	
			switch(m_eVideoFormat)
			{
				case Enum_VideoFormat.Ntsc:
					writer.WriteString("NTSC");
					break;
				case Enum_VideoFormat.Pal:
					writer.WriteString("PAL");
					break;
			}
			writer.WriteEndElement();

			//Video Compression Quality
			writer.WriteStartElement("video_compression_quality");	
			switch(m_eVideoCompressionQuality)
			{
				case Enum_CompressionQuality.eCQ_AUTOMATIC:
					writer.WriteString("Automatic");
					break;
				case Enum_CompressionQuality.eCQ_HIGH:
					writer.WriteString("High");
					break;
				case Enum_CompressionQuality.eCQ_STANDARD:
					writer.WriteString("Standard");
					break;
				case Enum_CompressionQuality.eCQ_LOW:
					writer.WriteString("Low");
					break;
			}
			writer.WriteEndElement();

			//Video Audio Format
			writer.WriteStartElement("video_audio_format");	

			switch(m_eVideoAudioFormat)
			{
				case Enum_AudioFormat.Ac3Stereo:
					writer.WriteString("AC3-2.0");
					break;
				case Enum_AudioFormat.Ac3Surround:
					writer.WriteString("AC3-5.1");
					break;
				case Enum_AudioFormat.Lpcm:
					writer.WriteString("LPCM");
					break;
				case Enum_AudioFormat.Mpeg:
					// Written as "MPEG1" rather than the "MPEG" label shown to callers, so the
					// parser can match it.
					writer.WriteString("MPEG1");
					break;
			}
			writer.WriteEndElement();

			//Video Disc Type
			writer.WriteStartElement("video_disc_type");	

			switch(m_eVideoDiscType)
			{
				case Enum_VideoDiscType.Svcd:
					writer.WriteString("svcd");
					break;
				case Enum_VideoDiscType.Vcd:
					writer.WriteString("vcd");
					break;
			}
			writer.WriteEndElement();
	
			//Slideshow Format
			writer.WriteStartElement("slideshow_format");	

			switch(m_eSlideshowFormat)
			{
				case Enum_VideoFormat.Ntsc:
					writer.WriteString("NTSC");
					break;
				case Enum_VideoFormat.Pal:
					writer.WriteString("PAL");
					break;
			}
			writer.WriteEndElement();
		
			//Slideshow Compression Quality
			writer.WriteStartElement("slideshow_compression_quality");	
			switch(m_eSlideshowCompressionQuality)
			{
				case Enum_CompressionQuality.eCQ_AUTOMATIC:
					writer.WriteString("Automatic");
				break;
				case Enum_CompressionQuality.eCQ_HIGH:
					writer.WriteString("High");
					break;
				case Enum_CompressionQuality.eCQ_STANDARD:
					writer.WriteString("Standard");
					break;
				case Enum_CompressionQuality.eCQ_LOW:
					writer.WriteString("Low");
					break;
			}
			writer.WriteEndElement();

			//Slideshow Audio Format
			writer.WriteStartElement("slideshow_audio_format");	

			switch(m_eSlideshowAudioFormat)
			{
				case Enum_AudioFormat.Ac3Stereo:
					writer.WriteString("AC3-2.0");
					break;
				case Enum_AudioFormat.Ac3Surround:
					writer.WriteString("AC3-5.1");
					break;
				case Enum_AudioFormat.Lpcm:
					writer.WriteString("LPCM");
					break;
				case Enum_AudioFormat.Mpeg:
					writer.WriteString("MPEG1");
					break;
			}
			writer.WriteEndElement();

			//Slideshow Disc Type
			writer.WriteStartElement("slideshow_disc_type");	
			switch(m_eSlideshowDiscType)
			{
				case Enum_VideoDiscType.Svcd:
					writer.WriteString("svcd");
					break;
				case Enum_VideoDiscType.Vcd:
					writer.WriteString("vcd");
					break;
			}
			writer.WriteEndElement();

			//Data Disc Conversion
			writer.WriteStartElement("data_disc_conversion");
			switch(m_eDiscConversion)
			{
				case Enum_DiscConversionSetting.None:
					writer.WriteString("None");
					break;
				case Enum_DiscConversionSetting.Mp3:
					writer.WriteString("MP3");
					break;
				case Enum_DiscConversionSetting.Nda:
					// The file stores the short "NDA" form, which is the form the parser checks
					// for.
					writer.WriteString("NDA");				
					break;
				case Enum_DiscConversionSetting.Wma:
					writer.WriteString("WMA");				
					break;
			}
			writer.WriteEndElement();

			//Menu Template
			writer.WriteStartElement("menu_template");	
			// Written verbatim, and the parser reads it back as the text of this element.
			writer.WriteString(m_sMenuTemplate);
			writer.WriteEndElement();

			//Disc Recorder
			writer.WriteStartElement("disc_recorder");	
			writer.WriteString(m_sDiscRecorder);
			writer.WriteEndElement();

			// Closes the root element. WriteEndDocument then closes anything still open.
			writer.WriteEndElement();

			writer.WriteEndDocument();

			writer.Close();
		}
		#endregion

	}

}
