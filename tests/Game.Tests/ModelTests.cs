/*
 * Checks the client model's rules without a scene: level from experience, a save-file round trip,
 * item lookup, quest counting and map-type flags. The Control helper calls Init on the client
 * before fetching a control; the save test builds its clients without it.
 */
using System;
using System.IO;
using GameServer;
using NetworkLibrary.Packet;
using Xunit;

public class ModelTests
{
	static T Control<T>(CClient client, CControl.EControlID id) where T : CControl
	{
		// Init runs before the control is fetched, so the control comes from an initialised
		// client.
		client.Init();
		return (T)client.Control(id);
	}

	[Fact]
	public void LevelFollowsExpAcrossALevelBoundary()
	{
		var unit = Control<CUnitControl>(new CClient(), CControl.EControlID.CI_UNIT_CONTROL);
		// 100 experience is the first amount at level 2. 150 is 50 past that boundary, and level 2
		// needs 200 to pass.
		Assert.Equal(1, unit.ExpToLevel(99));
		Assert.Equal(2, unit.ExpToLevel(100));
		Assert.Equal(50, unit.LevelToGainExp(150));
		Assert.Equal(200, unit.LevelNeedExp(unit.ExpToLevel(150)));
		Assert.Equal(12, unit.ExpToLevel(100000));   // the last level holds past the table
	}

	[Fact]
	public void SaveFileIsReadBackByLoadFileIntoANewClient()
	{
		// A fresh temporary directory per run means the save file does not exist before SaveFile
		// writes it.
		UnityEngine.Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "model-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(UnityEngine.Application.persistentDataPath);

		var first = new CClient();
		var option = (COptionControl)first.Control(CControl.EControlID.CI_OPTION_CONTROL);
		option.eSound = COptionControl.E_SOUND.SOUND_OFF;
		option.eFX = COptionControl.E_FX.FX_OFF;
		option.m_strLanguage = "German";
		option.bLogin = true;
		((CFileControl)first.Control(CControl.EControlID.CI_FILE_CONTROL)).SaveFile();

		var second = new CClient();
		// A new client reports no file loaded until LoadFile runs.
		Assert.False(second.IsFileLoadComplete());
		((CFileControl)second.Control(CControl.EControlID.CI_FILE_CONTROL)).LoadFile();
		var loaded = (COptionControl)second.Control(CControl.EControlID.CI_OPTION_CONTROL);
		Assert.True(second.IsFileLoadComplete());
		Assert.Equal(COptionControl.E_SOUND.SOUND_OFF, loaded.mOption_Sound);
		Assert.NotEqual(COptionControl.EEffectYN.EFFECT_YN, loaded.Effect);
		Assert.Equal("German", loaded.strLanguage);
		Assert.True(loaded.bLogin);
		// Vibration was never changed, so the loaded option keeps its on state.
		Assert.Equal(COptionControl.E_VIBRATE.VIBRATE_ON, loaded.eVibrate);
	}

	[Fact]
	public void ItemIsFoundByIndexAndByPart()
	{
		// The item control is the one registered under the start-init id.
		var items = Control<CItemControl>(CSingleton<CClient>.Instance, CControl.EControlID.CI_START_INIT);
		Assert.Equal(CItemInfo.e_Part.armor, items.GetItemInfo(2001).m_ePartType);
		// An index that is not in the table returns null rather than throwing.
		Assert.Null(items.GetItemInfo(9999));
		var pet = Assert.IsType<CItemInfoPet>(items.gameItemDB[CItemInfo.e_Part.pet][4001]);
		Assert.Equal("Prefabs/Pet/pet_01", pet.pathName);

		var item = new CItem(new CGamePacket.PackItem { m_nUniqueID = new PKS_VALUE<long> { n = 77 }, m_nIndex = new PKS_VALUE<int> { n = 1002 } });
		Assert.Equal(CItemInfo.e_Part.weapon, item.m_eItemPart);
		Assert.Equal(eItemOption.aim_speed, item.m_dicOption[0].m_opType);
		Assert.False(item.IsMaxLevel());
	}

	[Fact]
	public void QuestClearCountCountsTheClearQuests()
	{
		var quests = Control<CQuestControl>(new CClient(), CControl.EControlID.CI_QUEST_CONTROL);
		// Local helper that wraps an int in a packet value.
		PKS_VALUE<int> N(int n) => new PKS_VALUE<int> { n = n };
		quests.SetQuestProcess(new CGamePacket.GS_C_QUEST_LIST { quest_list = new PKS_ARRAY<CGamePacket.PackQuest> { array = new[] {
			new CGamePacket.PackQuest { questIndex = N(1), state = N((int)CQuestControl.e_State.clear), value = N(1) },
			new CGamePacket.PackQuest { questIndex = N(3), state = N((int)CQuestControl.e_State.progress), value = N(9) } } } });
		Assert.Equal(1, quests.QuestClearCount());

		quests.m_Quest[3].QuestProcess();   // the tenth monster clears it
		Assert.Equal(2, quests.QuestClearCount());
		// Resetting clears every quest, so the clear count drops to zero.
		quests.ResetQuest();
		Assert.Equal(0, quests.QuestClearCount());
	}

	[Fact]
	public void MapTypeSetsPvpForABotGameAndMultiRaidForAConsumeOfTwo()
	{
		// With rank 0 a bot game on a PvP map is played as PvP without the PvP network; at rank 3
		// the same call leaves PvP off.
		CSingleton<CClient>.Instance.pcaAccountInfo.m_nAccount.m_nRank = 0;
		var mode = new CGameMode();
		mode.SetMapType(stMapInfo.e_Type.pvp, 0, true);
		Assert.True(mode.bPVPMode);
		Assert.False(mode.NeedPVPNetWork());

		CSingleton<CClient>.Instance.pcaAccountInfo.m_nAccount.m_nRank = 3;
		mode.SetMapType(stMapInfo.e_Type.pvp, 0, true);
		Assert.False(mode.bPVPMode);

		// A consume of two makes a gauge map a multi-raid game, while a PvP map with two needs the
		// PvP network instead.
		mode.SetMapType(stMapInfo.e_Type.pve_gauge, 2, false);
		Assert.True(mode.IsMultiRaidGame());
		mode.SetMapType(stMapInfo.e_Type.pvp, 2, false);
		Assert.False(mode.IsMultiRaidGame());
		Assert.True(mode.NeedPVPNetWork());
	}
}
