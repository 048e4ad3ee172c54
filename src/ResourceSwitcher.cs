using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using UnityEngine;

/// <summary>
/// Loads the game's assets, and keeps them current: the version check reads the patch host's
/// version file, the patch download fetches the bundles it lists. The patch host is the PatchURL
/// setting (Settings/Server); the static fields tell the patch screen how far each step is.
/// </summary>
public class ResourceSwitcher
{
	public enum eMode
	{
		eResources,
		eAssetbundle,
	}

	// The app's own version; the patch host naming a newer one asks for an app update.
	const int BUILD_VERSION = 2;

	public static eMode m_eResourceMode = eMode.eAssetbundle;

	public static bool is_checkVersionComplete = false;
	public static bool is_reVersion = false;
	public static bool is_checkDownLoadComplete = false;
	public static bool is_rePatch = false;

	public static int newVersionNumber = 0;
	public static float m_nYdownLoadPercentage = 0.0f;
	public static float m_nTotalDownloadPercentage = 0.0f;
	public static string m_strDownFileName = string.Empty;
	public static string m_strDownLoadProgress = string.Empty;

	static string m_strPatchURL = string.Empty;
	static int m_nCurrentVersion = BUILD_VERSION;
	static List<KeyValuePair<string, long>> m_lstPatchFile = new List<KeyValuePair<string, long>>();
	static Dictionary<string, UnityEngine.Object> m_dicResource = new Dictionary<string, UnityEngine.Object>();

	static string PatchFolder { get { return Path.Combine(Application.persistentDataPath, "Patch"); } }

	/// <summary>
	/// Reads the patch host from the settings and the version of the patch already on the device.
	/// </summary>
	public static void Init()
	{
		m_strPatchURL = CNetClient.ReadSetting("Settings/Server", "PatchURL");

		string versionFile = Path.Combine(PatchFolder, "version.txt");
		m_nCurrentVersion = File.Exists(versionFile) ? int.Parse(File.ReadAllText(versionFile)) : BUILD_VERSION;
	}

	public static UnityEngine.Object Load(string path)
	{
		return Load(path, typeof(UnityEngine.Object));
	}

	// Each asset is loaded once and kept until ClearResourceFactory.
	public static UnityEngine.Object Load(string path, Type type)
	{
		string key = type.Name + ":" + path;
		UnityEngine.Object asset;
		if( m_dicResource.TryGetValue(key, out asset) == false || asset == null )
		{
			asset = Resources.Load(path, type);
			m_dicResource[key] = asset;
		}
		return asset;
	}

	public static void ClearResourceFactory()
	{
		m_dicResource.Clear();
	}

	public static int GetBuildVersion()
	{
		return BUILD_VERSION;
	}

	public static int GetCurrentVersion()
	{
		return m_nCurrentVersion;
	}

	/// <summary>
	/// Reads the version file: the version number, the agreement, and the patch files with their sizes. A failed
	/// read asks the patch screen to start over (is_reVersion).
	/// </summary>
	public static IEnumerator DownLoadVersionPathXML()
	{
		is_checkVersionComplete = false;
		m_nYdownLoadPercentage = 0.0f;
		m_strDownLoadProgress = "version.xml";

		WWW www = new WWW(m_strPatchURL + "version.xml");
		yield return www;

		if( string.IsNullOrEmpty(www.error) == false || www.text == null )
		{
			CDefine.DebugLog("version check failed: " + www.error);
			is_reVersion = true;
			yield break;
		}

		XElement root = XDocument.Parse(www.text).Root;
		newVersionNumber = int.Parse(root.Attribute("number").Value);
		// The agreement the player has to accept, and its text (Base64, as the agreement popup decodes it).
		CDefine.CollectedAgreementVersion = (string)root.Attribute("agreement") ?? string.Empty;
		CDefine.ChangedAgreementMessage = (string)root.Attribute("agreementText") ?? string.Empty;
		m_lstPatchFile.Clear();
		foreach( XElement file in root.Elements("file") )
			m_lstPatchFile.Add(new KeyValuePair<string, long>(file.Attribute("name").Value, long.Parse(file.Attribute("size").Value)));

		m_nYdownLoadPercentage = 1.0f;
		is_checkVersionComplete = true;
	}

	/// <summary>
	/// Fetches each listed file the device does not have at its size, then marks the device as on
	/// the new version. A failed fetch asks the patch screen to start over (is_rePatch).
	/// </summary>
	public static IEnumerator DownloadPatch()
	{
		is_checkDownLoadComplete = false;
		Directory.CreateDirectory(PatchFolder);

		for( int i = 0; i < m_lstPatchFile.Count; ++i )
		{
			string name = m_lstPatchFile[i].Key;
			string localPath = Path.Combine(PatchFolder, name);
			m_strDownFileName = name;
			m_strDownLoadProgress = (i + 1) + "/" + m_lstPatchFile.Count;
			m_nYdownLoadPercentage = 0.0f;

			if( File.Exists(localPath) == false || new FileInfo(localPath).Length != m_lstPatchFile[i].Value )
			{
				WWW www = new WWW(m_strPatchURL + name);
				yield return www;

				if( string.IsNullOrEmpty(www.error) == false || www.bytes == null )
				{
					CDefine.DebugLog("patch failed: " + name + " " + www.error);
					is_rePatch = true;
					yield break;
				}
				File.WriteAllBytes(localPath, www.bytes);
			}

			m_nYdownLoadPercentage = 1.0f;
			m_nTotalDownloadPercentage = (float)(i + 1) / m_lstPatchFile.Count;
		}

		m_nCurrentVersion = newVersionNumber;
		File.WriteAllText(Path.Combine(PatchFolder, "version.txt"), m_nCurrentVersion.ToString());
		m_nTotalDownloadPercentage = 1.0f;
		is_checkDownLoadComplete = true;
	}
}
