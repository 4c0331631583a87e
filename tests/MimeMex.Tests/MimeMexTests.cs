/*
 * Exercises a MimeMex object through the same calls the settings page makes: listing each
 * setting's choices, changing and reading selections, writing the settings file with Save and
 * restoring from it with Cancel, and COM registration. Tests that save, delete or hand-write the
 * settings file share one file under the user's application data folder, so test order matters and
 * parallel runs are turned off.
 */
using System;
using System.Collections;
using System.IO;
using Microsoft.Win32;
using Xunit;

// MimeMex keeps its selections in static fields, set up once per process
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MimeMex.Tests
{
	// Each test goes through the object as the settings page creates it.
	// Setting IDs are those of Enum_SettingsType.
	public class MimeMexTests
	{
		private const int VIDEO_FORMAT = 1;
		private const int VIDEO_AUDIO_FORMAT = 3;
		private const int VIDEO_DISC_TYPE = 4;
		private const int MENU_TEMPLATE = 9;
		private const int MENU_THUMBNAIL_PATH = 10;
		private const int DATA_DISC_CONVERSION = 11;

		/// <summary>
		/// xUnit builds a new class instance for every test, but a fresh MimeMex does not reset
		/// selections left in its static fields by earlier tests, so each test sets every value it
		/// asserts.
		/// </summary>
		private MimeMex m_mimeMex = new MimeMex();

		/// <summary>
		/// Save writes this file and Cancel reads it back, so the save, cancel and delete tests all
		/// work on it.
		/// </summary>
		private static string SettingsFilePath()
		{
			string sDir = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
			return Path.Combine(sDir, "Ahead", "Nero Burn Settings", "NeroMCESettings.ini");
		}

		[Fact]
		public void ListsTheChoicesOfASetting()
		{
			Assert.Equal("PAL", m_mimeMex.GetSettingsValue(VIDEO_FORMAT, 0));
			Assert.Equal("NTSC", m_mimeMex.GetSettingsValue(VIDEO_FORMAT, 1));
			// An index past the last choice gives "", which is what ends the enumeration loop
			// below.
			Assert.Equal("", m_mimeMex.GetSettingsValue(VIDEO_FORMAT, 2));
			Assert.Equal("None", m_mimeMex.GetSettingsValue(DATA_DISC_CONVERSION, 0));
		}

		[Fact]
		public void ListsTheMenuTemplatesAndTheirThumbnails()
		{
			ArrayList alTemplates = new ArrayList();
			for(int nIndex = 0; m_mimeMex.GetSettingsValue(MENU_TEMPLATE, nIndex).Length > 0; nIndex++)
				alTemplates.Add(m_mimeMex.GetSettingsValue(MENU_TEMPLATE, nIndex));

			Assert.Equal(12, alTemplates.Count);
			Assert.Contains("Nero Home Red", alTemplates.ToArray());

			int nRed = alTemplates.IndexOf("Nero Home Red");
			// Thumbnail paths are indexed in step with templates, so the Red template's position
			// selects its thumbnail; index 12, one past the 12 templates, gives "".
			Assert.Equal("..\\Menu Templates\\Thumbnails\\Thumb_NH_Red.gif", m_mimeMex.GetSettingsValue(MENU_THUMBNAIL_PATH, nRed));
			Assert.Equal("", m_mimeMex.GetSettingsValue(MENU_THUMBNAIL_PATH, 12));
		}

		[Fact]
		public void MarksWhatTheLicenceRefusesNotAvailable()
		{
			// CAdvrWrapper refuses every encoder, so choices that need one read "not available".
			Assert.Equal("not available", m_mimeMex.GetSettingsValue(VIDEO_AUDIO_FORMAT, 2));
			Assert.Equal("not available", m_mimeMex.GetSettingsValue(DATA_DISC_CONVERSION, 2));
		}

		[Fact]
		public void ChangesASelectionToOneOfItsChoicesOnly()
		{
			m_mimeMex.SetSelectedSettingsValue(VIDEO_FORMAT, "NTSC");
			Assert.Equal("NTSC", m_mimeMex.GetSelectedSettingsValue(VIDEO_FORMAT));

			// SECAM is not among the choices, so the call is ignored and NTSC stays selected.
			m_mimeMex.SetSelectedSettingsValue(VIDEO_FORMAT, "SECAM");
			Assert.Equal("NTSC", m_mimeMex.GetSelectedSettingsValue(VIDEO_FORMAT));
		}

		[Fact]
		public void SaveWritesTheSettingsFileInItsOwnSpellings()
		{
			// The page spellings MPEG, SVCD and Nero Digital Audio are written to the file as
			// MPEG1, svcd and NDA.
			m_mimeMex.SetSelectedSettingsValue(VIDEO_AUDIO_FORMAT, "MPEG");
			m_mimeMex.SetSelectedSettingsValue(VIDEO_DISC_TYPE, "SVCD");
			m_mimeMex.SetSelectedSettingsValue(DATA_DISC_CONVERSION, "Nero Digital Audio");
			m_mimeMex.Save();

			string sXml = File.ReadAllText(SettingsFilePath());
			Assert.Contains("<video_audio_format>MPEG1</video_audio_format>", sXml);
			Assert.Contains("<video_disc_type>svcd</video_disc_type>", sXml);
			Assert.Contains("<data_disc_conversion>NDA</data_disc_conversion>", sXml);
		}

		[Fact]
		public void CancelGivesBackWhatWasSaved()
		{
			m_mimeMex.SetSelectedSettingsValue(VIDEO_FORMAT, "NTSC");
			m_mimeMex.Save();
			m_mimeMex.SetSelectedSettingsValue(VIDEO_FORMAT, "PAL");

			m_mimeMex.Cancel();

			Assert.Equal("NTSC", m_mimeMex.GetSelectedSettingsValue(VIDEO_FORMAT));
		}

		[Fact]
		public void CancelGivesBackTheDefaultsWhenNothingWasSaved()
		{
			// With no file to read, Cancel falls back to the defaults, PAL and Nero Home Red.
			File.Delete(SettingsFilePath());
			m_mimeMex.SetSelectedSettingsValue(VIDEO_FORMAT, "NTSC");
			m_mimeMex.SetSelectedSettingsValue(MENU_TEMPLATE, "Sand");

			m_mimeMex.Cancel();

			Assert.Equal("PAL", m_mimeMex.GetSelectedSettingsValue(VIDEO_FORMAT));
			Assert.Equal("Nero Home Red", m_mimeMex.GetSelectedSettingsValue(MENU_TEMPLATE));
		}

		[Fact]
		public void CancelReadsTheSettingsFileInItsOwnSpellings()
		{
			// Written by hand in the file's spellings; svcd comes back as SVCD, and NDA as "not
			// available".
			File.WriteAllText(SettingsFilePath(), "<?xml version=\"1.0\"?><NeroMCESettings><video_format>NTSC</video_format>"
				+ "<video_disc_type>svcd</video_disc_type><data_disc_conversion>NDA</data_disc_conversion></NeroMCESettings>");

			m_mimeMex.Cancel();

			Assert.Equal("NTSC", m_mimeMex.GetSelectedSettingsValue(VIDEO_FORMAT));
			Assert.Equal("SVCD", m_mimeMex.GetSelectedSettingsValue(VIDEO_DISC_TYPE));
			Assert.Equal("not available", m_mimeMex.GetSelectedSettingsValue(DATA_DISC_CONVERSION));
		}

		[Fact]
		public void GivesTheLocalizedStringOfAnId()
		{
			Assert.Equal("Video format", m_mimeMex.GetLocalString(1));
			Assert.Equal("", m_mimeMex.GetLocalString(9999));
		}

		[Fact]
		public void AnswersThatItIsSafeForScripting()
		{
			// The interface is found by name and invoked by reflection; its two out parameters
			// come back through the args array.
			Type tSafety = typeof(MimeMex).GetInterface("MimeMex.IObjectSafety");
			object[] args = new object[] { Guid.Empty, 0, 0 };

			object hr = tSafety.GetMethod("GetInterfaceSafetyOptions").Invoke(m_mimeMex, args);

			Assert.Equal(0, hr);
			Assert.Equal(3, args[1]);
			Assert.Equal(3, args[2]);
		}

		[Fact]
		public void MarksItselfProgrammableWhenRegistered()
		{
			// RegisterFunction adds a Programmable subkey under the class's CLSID key, and
			// UnregisterFunction removes it again.
			string sKey = "CLSID\\{" + typeof(MimeMex).GUID.ToString().ToUpper() + "}\\Programmable";

			MimeMex.RegisterFunction(typeof(MimeMex));
			Assert.NotNull(Registry.ClassesRoot.OpenSubKey(sKey));

			MimeMex.UnregisterFunction(typeof(MimeMex));
			Assert.Null(Registry.ClassesRoot.OpenSubKey(sKey));
		}
	}
}
