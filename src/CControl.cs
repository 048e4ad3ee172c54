using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the client's controls. CClient holds one of each, reached by its EControlID.
/// </summary>
public class CControl
{
	public enum EControlID
	{
		CI_FILE_CONTROL,
		CI_OPTION_CONTROL,
		CI_SOUND_CONTROL,
		CI_UNIT_CONTROL,
		CI_START_INIT,
		CI_MAP_CONTROL,
		CI_SHOP_CONTROL,
		CI_QUEST_CONTROL,
		CI_MAIL_CONTROL,
		CI_EVENT_CONTROL,
		CI_SYSTEM_MESSAGE_CONTROL,
		CI_USER_CONTROL,
		CI_VISUAL_CONTROL,
		CI_NOTICE_CONTROL,
		CI_DAILY_CONTROL,
		CI_TUTORIAL_CONTROL,
	}

	// The client holding this control.
	public CClient m_cClient;

	// Loads the control's tables.
	public virtual void Init()
	{
	}

	public virtual void Update()
	{
	}

	public virtual void OnDestroy()
	{
	}

	// A popup of the prefab on the screen now showing, whose button calls the screen's handler of that name.
	protected CUI OpenPopup(string strPrefab, string strButton, string strHandler)
	{
		CUI ui = ((CFileControl)m_cClient.Control(EControlID.CI_FILE_CONTROL)).CurrentUI;
		ui.AddDynamicUI(((GameObject)Object.Instantiate(ResourceSwitcher.Load("Prefabs/UI/" + strPrefab))).transform, "Anchor");
		ui.AddPopupUI(strPrefab + "(Clone)");
		ui.EditButtonLinkScript(strButton, ui);
		ui.EditButtonLinkFunction(strButton, strHandler);
		return ui;
	}

	/// <summary>
	/// Reads a table from Resources: tab-separated text whose first line names the columns. Each
	/// later non-empty line is one row, keyed by column name.
	/// </summary>
	protected static List<Dictionary<string, string>> LoadTable(string path)
	{
		List<Dictionary<string, string>> rows = new List<Dictionary<string, string>>();
		TextAsset asset = ResourceSwitcher.Load(path, typeof(TextAsset)) as TextAsset;
		if( asset == null )
			return rows;

		string[] lines = asset.text.Replace("\r", "").Split('\n');
		string[] columns = lines[0].Split('\t');
		for( int i = 1; i < lines.Length; ++i )
		{
			if( lines[i].Trim().Length == 0 )
				continue;
			string[] cells = lines[i].Split('\t');
			Dictionary<string, string> row = new Dictionary<string, string>();
			for( int c = 0; c < columns.Length && c < cells.Length; ++c )
				row[columns[c]] = cells[c];
			rows.Add(row);
		}
		return rows;
	}

	// The row's whole number in the column; 0 when the column is empty or missing.
	protected static int Int(Dictionary<string, string> row, string column)
	{
		string value;
		return row.TryGetValue(column, out value) && value.Length > 0 ? int.Parse(value) : 0;
	}
}
