using System.Collections.Generic;

/// <summary>
/// The maps (Data/Map), by index.
/// </summary>
public class CMapControl : CControl
{
	public Dictionary<int, stMapInfo> mMapInfo = new Dictionary<int, stMapInfo>();

	public override void Init()
	{
		mMapInfo.Clear();
		foreach( Dictionary<string, string> row in LoadTable("Data/Map") )
		{
			stMapInfo info = new stMapInfo();
			info.index = Int(row, "index");
			info.level = (ushort)Int(row, "level");
			info.stage = (ushort)Int(row, "stage");
			info.type = (stMapInfo.e_Type)System.Enum.Parse(typeof(stMapInfo.e_Type), row["type"]);
			info.needHeartCount = (short)Int(row, "needHeart");
			info.roomAlligment = (byte)Int(row, "roomAlligment");
			info.moneyKind = Int(row, "moneyKind");
			mMapInfo.Add(info.index, info);
		}
	}

	// The map of the index; an empty one when there is none.
	public stMapInfo GetMapInfo(int nIndex)
	{
		stMapInfo info;
		mMapInfo.TryGetValue(nIndex, out info);
		return info;
	}

	// True for the last stage of its chapter: no map of the chapter has a later stage.
	public bool IsZoneLastStage(int nIndex)
	{
		stMapInfo info = GetMapInfo(nIndex);
		foreach( stMapInfo other in mMapInfo.Values )
			if( other.level == info.level && other.stage > info.stage )
				return false;
		return mMapInfo.ContainsKey(nIndex);
	}
}
