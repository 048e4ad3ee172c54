/*
 * Builds and runs popups on the CUI MonoBehaviour: item detail panels, image sharing, the PVP rank
 * display, and the rookie and monthly package popups. Item details turn an item part into
 * localized labels and atlas sprites, and a suffix on every widget name lets more than one detail
 * panel exist at once. Sharing starts from a button whose stored UI data picks the share type; a
 * coroutine takes a screenshot and calls the share service, and the callback either requests the
 * reward or shows the buttons again. Package popups are requested through flags that
 * UpdatePackagePopup consumes once its conditions hold. The monthly list records the current day
 * and its unlock time, and UpdatePackagePopup polls them to enable that day's receive button.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using ICSharpCode.SharpZipLib.Tar;
using GameServer;

using GameServer.CGameData;
using GameServer.CResultCode;
using static GameServer.CGamePacket;

public partial class CUI : MonoBehaviour
{
	#region ## 팝업 ##

	/// <summary>
	/// Costume parts share their label with the matching base part. Parts not listed return an
	/// empty string.
	/// </summary>
	public string GetItemPartName(CItemInfo.e_Part part)
	{
		switch(part)
		{
			case CItemInfo.e_Part.costume_weapon:
			case CItemInfo.e_Part.weapon:
				return CLocalization.Get("script_const_weapon");
			case CItemInfo.e_Part.costume_armor:
			case CItemInfo.e_Part.armor:
				return CLocalization.Get("script_const_armor");
			case CItemInfo.e_Part.necklace:
				return CLocalization.Get("script_const_amulet");
			case CItemInfo.e_Part.ring:
				return CLocalization.Get("script_const_ring");
			case CItemInfo.e_Part.earring:
				return CLocalization.Get("script_const_earring");
			case CItemInfo.e_Part.accessory:
				return CLocalization.Get("script_const_charm");
			case CItemInfo.e_Part.material:
				return CLocalization.Get("script_const_material");
			default:
				return string.Empty;
		}
	}
	
	/// <summary>
	/// Armor and costume armor get the shield label. Every other listed part, material included,
	/// gets the attack label. Parts not listed return an empty string.
	/// </summary>
	public string GetItemPartStat(CItemInfo.e_Part part)
	{
		switch(part)
		{
			case CItemInfo.e_Part.costume_armor:
			case CItemInfo.e_Part.armor:
				return CLocalization.Get("script_const_shield");
			case CItemInfo.e_Part.costume_weapon:
			case CItemInfo.e_Part.weapon:
			case CItemInfo.e_Part.necklace:
			case CItemInfo.e_Part.ring:
			case CItemInfo.e_Part.earring:
			case CItemInfo.e_Part.accessory:
			case CItemInfo.e_Part.material:
				return CLocalization.Get("script_const_attack");
			default:
				return string.Empty;
		}
	}

	/// <summary>
	/// Gets the template's power from the item control registered under CI_START_INIT and passes
	/// the three overrides through unchanged. The default of -1 is forwarded as is. A power of zero
	/// or less gives an empty string, so callers show no number; a positive power such as 12345 is
	/// formatted by InsertComma.
	/// </summary>
	public string CalcItemPartStat(CItemInfo itemInfo, int firstOverride = -1, int secondOverride = -1, int thirdOverride = -1)
	{
		CItemControl itemControl = (CItemControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
		int power = itemControl.CalcItemPower(itemInfo, firstOverride, secondOverride, thirdOverride);
		string result;
		if(power > 0)
		{
			result = InsertComma(power.ToString());
		}
		else
		{
			result = string.Empty;
		}
		return result;
	}
	
	/// <summary>
	/// Same as the template overload, but works on an owned item instance, so the item control
	/// computes power from that item's own state.
	/// </summary>
	public string CalcItemPartStat(CItem item, int firstOverride = -1, int secondOverride = -1, int thirdOverride = -1)
	{
		CItemControl itemControl = (CItemControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
		int power = itemControl.CalcItemPower(item, firstOverride, secondOverride, thirdOverride);
		string result;
		if(power > 0)
		{
			result = InsertComma(power.ToString());
		}
		else
		{
			result = string.Empty;
		}
		return result;
	}

	/// <summary> 인벤토리팝업에서 사용하는 아이템 상세정보 쪽 내용 관리 공용함수 </summary>
	/// <param name="item">정보를 표시할 아이템</param>
	/// <param name="suffix">1 : 낱개, 템플릿은 ""로해줌.</param>
	/// <param name="closeAll">true면 모든 팝업을 닫음</param>
	protected void SetDetailIfomation(CItem item, string suffix, bool closeAll = false)
	{
		// Both the icon and the colour rune sprite below are drawn from the UIAtlas on the prefab
		// loaded for this part, so the prefab at that path must carry a UIAtlas component.
		var path = GetItemPartAtlas(item.m_eItemPart);
		string templeteName = GetItemPartName(item.m_eItemPart);
		string templeteStat = GetItemPartStat(item.m_eItemPart);
		GameObject prefab = (GameObject)ResourceSwitcher.Load(path, typeof(GameObject));
		var uiAtlas = (UIAtlas)prefab.GetComponent(typeof(UIAtlas));

		// The atlas is set before the sprite name so the name is looked up in this part's atlas.
		EditUISpriteAtlas("prev_item_icon" + suffix, uiAtlas);
		EditUISprite("prev_item_icon" + suffix, item.m_strIconName);

		// The grade sprite name is built from the grade, so grade 5 gives "rarity_5". The aura
		// only shows for grades above 4.
		EditUISprite("popup_item_grade" + suffix, ("rarity_" + item.m_iGrade));
		ActiveUI("prev_item_aura" + suffix, (item.m_iGrade > 4));

		EditUILabelText("popup_item_parts" + suffix, templeteName);
		// The name tag goes in the third argument with null text, the same form this file uses
		// when it passes localization keys.
		EditUILabelText("popup_item_name" + suffix, null, item.m_strNameTag);
		EditUILabelText("popup_item_stat" + suffix, templeteStat + " " + "+" + CalcItemPartStat(item)); // 일단 동일하게 스탯출력.

		// The extra label is hidden for every part. The switch below then hides or reshapes
		// widgets by part.
		ActiveUI("popup_item_add" + suffix, false);
		// Accessories, materials and costumes hide grade, stat, colour, exp bar and level. Weapons
		// and armor keep those but hide the colour rune. Necklace, ring and earring show a rune
		// sprite from the same atlas. Parts outside these cases leave those widgets in their
		// earlier state.
		switch(item.m_eItemPart)
		{
			case CItemInfo.e_Part.accessory:
			case CItemInfo.e_Part.material:
			case CItemInfo.e_Part.costume_weapon:
			case CItemInfo.e_Part.costume_armor:
			{
				ActiveUI("popup_item_grade" + suffix, false);
				ActiveUI("popup_item_stat" + suffix, false);
				ActiveUI("prev_item_color" + suffix, false);
				ActiveUI("exp_bar" + suffix, false);
				ActiveUI("popup_item_Lv" + suffix, false);
				break;
			}
			case CItemInfo.e_Part.weapon:
			case CItemInfo.e_Part.armor:
			{
				ActiveUI("prev_item_color" + suffix, false);
				break;
			}
			case CItemInfo.e_Part.necklace:
			case CItemInfo.e_Part.ring:
			case CItemInfo.e_Part.earring:
			{
				EditUISpriteAtlas("prev_item_color" + suffix, uiAtlas);
				ActiveUI("prev_item_color" + suffix, true); 
				switch(item.m_eItemPart)
				{
					case CItemInfo.e_Part.necklace:
						EditUISprite("prev_item_color" + suffix, "rune_color_01"); // 빨강
						break;
					case CItemInfo.e_Part.ring:
						EditUISprite("prev_item_color" + suffix, "rune_color_02"); // 파랑
						break;
					case CItemInfo.e_Part.earring:
						EditUISprite("prev_item_color" + suffix, "rune_color_03"); // 노랑
						break;
				}
				break;
			}
		}

		// The option text comes from the item's first option. An empty result clears the label, so
		// an earlier item's text does not stay behind.
		if(GetOptionStringKey(item).Length > 0)
		{
			EditUILabelText("popup_item_option" + suffix, GetOptionStringKey(item));	
		}
		else
		{
			EditUILabelText("popup_item_option" + suffix, string.Empty);	
		}

		EditUILabelText("popup_item_etc" + suffix, null, item.m_strDescTag);
		// A grow level of 3 and a max level of 20 gives "Lv.3 / 20".
		EditUILabelText("popup_item_Lv" + suffix, ("Lv." + item.m_iGrowLevel + " / " + item.m_sItemInfo.m_iMaxLevel));
		EditUILabelText("popup_txt_item_gold_num" + suffix, InsertComma(item.m_iCost.ToString()));
		
		// The close button calls back into this script. closeAll picks Close_AllPopup over
		// RemovePopupUI, which decides whether every popup or only the top one closes.
		EditButtonLinkScript("Btt_close_detail" + suffix, this, UIButtonMessage.Trigger.OnClick);
		if(true == closeAll)
		{
			EditButtonLinkFunction("Btt_close_detail" + suffix, "Close_AllPopup", UIButtonMessage.Trigger.OnClick);
		}
		else
		{
			EditButtonLinkFunction("Btt_close_detail" + suffix, "RemovePopupUI", UIButtonMessage.Trigger.OnClick);
		}
	}
	
	/// <summary>
	/// Only option entry 0 is read, and only after the count shows there is one. An empty option
	/// set, or a type not in the switch, gives an empty string.
	/// </summary>
	public string GetOptionStringKey(CItem item)
	{
		string option = string.Empty;
		if(0 < item.m_dicOption.Count)
		{
			switch(item.m_dicOption[0].m_opType)
			{
				case eItemOption.aim_speed:
					option = CLocalization.Get("script_const_player_AIM");
					break;
				case eItemOption.critical_rate:
					option = CLocalization.Get("script_const_player_CRI");
					break;
				case eItemOption.hp_up:
					option = CLocalization.Get("script_const_player_HP_add");
					break;
				case eItemOption.critical_damage:
					option = CLocalization.Get("script_const_player_cri_attack_add");
					break;
				case eItemOption.damage_up:
					option = CLocalization.Get("script_const_player_attack_add");
					break;
				case eItemOption.damage_down:
					option = CLocalization.Get("script_const_player_attack_reduce");
					break;
				case eItemOption.skill_damage_up:
					option = CLocalization.Get("script_const_player_skill_attack_add");
					break;
			}	
		}
		return option;
	}
	
	/// <summary>
	/// The template stores its option as an int and casts it to eItemOption. A value with no
	/// matching case gives an empty string.
	/// </summary>
	public string GetOptionStringKey(CItemInfo itemInfo)
	{
		string option = string.Empty;
		switch((eItemOption)itemInfo.m_iOption)
		{
			case eItemOption.aim_speed:
				option = CLocalization.Get("script_const_player_AIM");
				break;
			case eItemOption.critical_rate:
				option = CLocalization.Get("script_const_player_CRI");
				break;
			case eItemOption.hp_up:
				option = CLocalization.Get("script_const_player_HP_add");
				break;
			case eItemOption.critical_damage:
				option = CLocalization.Get("script_const_player_cri_attack_add");
				break;
			case eItemOption.damage_up:
				option = CLocalization.Get("script_const_player_attack_add");
				break;
			case eItemOption.damage_down:
				option = CLocalization.Get("script_const_player_attack_reduce");
				break;
			case eItemOption.skill_damage_up:
				option = CLocalization.Get("script_const_player_skill_attack_add");
				break;
		}
		return option;
	}
	
	/// <summary>
	/// Must be started as a coroutine. WaitForSeconds counts scaled time, so a time scale of zero
	/// holds the panel back.
	/// </summary>
	public IEnumerator EH_btn_popup_gacha_multi_Panel(float delay)
	{
		// 팝업이 다 올라오고 출력
		yield return new WaitForSeconds(delay);
		ActiveUI("popup_gacha_multi_Panel", true);
	}
	
	/// <summary>
	/// The sender's GameObject name is the key for its UI data. When there is no data the index
	/// falls back to 0. Otherwise the data must be a boxed int, and it is cast to the share reward
	/// type.
	/// </summary>
	protected virtual void EH_btn_ShareImage(object sender)
	{
		int imageIndex = 0;
		object datas = GetUIData((sender as GameObject).name);
		if(null != datas)
		{
			imageIndex = (int)datas;
		}
		// The path sits under persistentDataPath and is handed on to the share call.
		string screenshotPath = Path.Combine(Application.persistentDataPath, "temp_screen_shot.png");
		StartCoroutine(ShareImage(screenshotPath, (CUnitControl.E_SHARE_REWARD_TYPE)imageIndex));		
	}
	
	/// <summary>
	/// Waits for the screenshot coroutine to finish, then a fixed 3 seconds, before sharing.
	/// </summary>
	protected IEnumerator ShareImage(string imagePath, CUnitControl.E_SHARE_REWARD_TYPE shareType)
	{
		AutoSaveUpTick();
		yield return base.StartCoroutine(CSoomlaManager.Instance.SoomlaTakeScreenshot(null));
		yield return new WaitForSeconds(3);
		// Paired with the -1 call after the share, so the back button is blocked only while the
		// share call runs. Both calls must stay balanced.
		BackBtnDisableCount(1);
		int iImageShareType;
		// Three share types map to fixed share codes. Any other type is sent as its own enum
		// value.
		switch(shareType)
		{
			case CUnitControl.E_SHARE_REWARD_TYPE.LEVEL_UP:
				iImageShareType = 0;
				break;
			case CUnitControl.E_SHARE_REWARD_TYPE.RANK_CLEAR:
				iImageShareType = 7;
				break;
			case CUnitControl.E_SHARE_REWARD_TYPE.TUTORIAL_CLEAR:
				iImageShareType = 5;
				break;
			default:
				iImageShareType = (int)shareType;
				break;
		}
		CSoomlaManager.Instance.SoomlaShareImage("", imagePath, iImageShareType);
		BackBtnDisableCount(-1);
		// Marks that an upload was requested, for code outside this method to check.
		CSingleton<CGlobalUI>.Instance.isRequestedImageUpload = true;
	}

	/// <summary>
	/// The index comes from the sender's UI data, as in EH_btn_ShareImage. Index 6 takes the title
	/// supplied by the share manager. Any other index builds a localization key, so 3 becomes
	/// "script_facebookshare_title_type3". No image path is passed.
	/// </summary>
	protected virtual void EH_btn_ShareImage_Facebook(object sender)
	{
		int imageIndex = 0;
		object datas = GetUIData((sender as GameObject).name);
		if(null != datas)
		{
			imageIndex = (int)datas;
		}
		string title;
		if(6 != imageIndex)
		{
			title = CLocalization.Get("script_facebookshare_title_type" + imageIndex.ToString());
		}
		else
		{
			title = CSoomlaManager.Instance.m_strTitle; //이벤트 이미지는 받아오는 title을 그냥 쓰자
		}
		// The share buttons are hidden before sharing. ShareImageCallback shows them again when
		// the result is not "TRUE".
		ActiveShareRewardButton(false);
		CSoomlaManager.Instance.SoomlaShareImage(title, string.Empty, imageIndex);
	}

	/// <summary>
	/// Turns every share, continue and connect button on the share, chapter and level-up popups on
	/// or off together, so one call covers whichever of these popups is open.
	/// </summary>
	public void ActiveShareRewardButton(bool active)
	{
		ActiveUI("Btt_facebook_connect", active);
		ActiveUI("popup_Btt_share", active);
		ActiveUI("popup_Btt_continue", active);
		ActiveUI("Btt_popup_share_reward", active);
		ActiveUI("Btt_popup_share_continue", active);
		ActiveUI("Btt_popup_share_rewardWinning", active);
		ActiveUI("Btt_popup_share_continueWinning", active);
		ActiveUI("Btt_facebook_connect_chapter", active);
		ActiveUI("popup_Btt_continue_chapter", active);
		ActiveUI("Btt_facebook_connect_levelup", active);
		ActiveUI("popup_Btt_continue_levelup", active);
	}

	/// <summary>
	/// Closes the top popup, then both share popups by their clone names, then releases the
	/// screenshot.
	/// </summary>
	protected virtual void EH_btn_Continue()
	{
		RemovePopupUI();
		RemovePopupUI("popup_share_reward(Clone)");
		RemovePopupUI("popup_share_result(Clone)");
		// 이미지 삭제
		CSoomlaManager.Instance.ScreenshotDestroy();
	}

	/// <summary> 이미지 공유하기 콜백</summary>
	/// <param name="shareType">0 : level, 1 : specialSkill, 2 : SpecialWeapon, 3 : SpecialArmor, 4 : ChangeUniform, 5 : donttouch</param>
	public virtual void ShareImageCallback(string result, string message, int shareType)
	{
		// Success needs the exact, case-sensitive string "TRUE". Success sends the reward request
		// with the same share type and shows a waiting popup. Any other result shows the share
		// buttons again.
		if("TRUE" == result)
		{
			CGameClient gameClient = (CGameClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);
			gameClient.SendC_GS_SHARE_REWARD(shareType);
			CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty("script_const_waitting_for_reply", this);
			// The coroutine is started by name, so WaitForCloseEmpty must exist on this class
			// under that exact name and take the 10 passed here.
			StartCoroutine("WaitForCloseEmpty", 10);
		}
		else
		{
			ActiveShareRewardButton(true);
		}
	}
	
	public void UploadImageFailed()
	{
		EH_btn_popup_set_ok_OK(); // won't close popup unless call this function.
		// Goes through the failure path with the share type stored on the share manager, so the
		// buttons come back.
		ShareImageCallback("FALSE", string.Empty, CSoomlaManager.Instance.m_iShareFacebookType);
	}
	#endregion
	
	#region ## 패키지 상품 ##
	/// <summary>
	/// The rookie popup opens only when the store is valid, it was requested, its image is
	/// downloaded and no popup is open. The monthly purchase popup needs the same conditions except
	/// the popup count.
	/// </summary>
	private void UpdatePackagePopup()
	{
		if(CSingleton<CGlobalUI>.Instance.isStoreValid == true &&
		   _showRookiePackagePopup == true &&
		   AccountManager.Instance.RookiePackageImgDownloaded == true &&
		   PopupUICount() == 0)
		{
			ShowRookiePackagePopup();
		}
		
		if(CSingleton<CGlobalUI>.Instance.isStoreValid == true &&
		   _showMonthlyPackagePopup == true &&
		   AccountManager.Instance.MonthlyPackageImgDownloaded == true)
		{
			ShowMonthlyPackagePurchasePopup();
		}
		
		// When the stored unlock time has passed, the current day's receive button is turned on
		// once, and the unlock time is cleared so a click can keep it off. Until then the countdown
		// label is refreshed with the time left. Hours wrap at 24, so a wait of a day or more shows
		// only the part left over.
		if(_monthlyPackageUnlockTime != DateTime.MinValue && _monthlyPackageUnlockTime.Ticks < DateTime.Now.Ticks)
		{
			ActiveUI("Btt_receive" + _monthlyPackageDay.ToString(), true, false);
			_monthlyPackageUnlockTime = DateTime.MinValue;
		}
		else if(_monthlyPackageUnlockTime != DateTime.MinValue)
		{
			// With 90 seconds left, remaining is 0h 1m 30s and the label reads "00:01:30".
			TimeSpan remaining = _monthlyPackageUnlockTime.Subtract(DateTime.Now);
			string remainTime = string.Format("{0:00}:{1:00}:{2:00}", remaining.Hours, remaining.Minutes, remaining.Seconds);
			EditUILabelText("package_item_remain_time" + _monthlyPackageDay.ToString(), remainTime);
		}
	}
	#endregion
	
	/// <summary>
	/// 튜토리얼 클리어시 출력하는 스크린이미지용 팝업
	/// </summary>
	private void ShowTutorialClearShareRewardPopup()
	{
		// Creates the share result popup under Anchor and registers it by its clone name, so
		// RemovePopupUI can close it later.
		GameObject newObj = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_share_result"));
		AddDynamicUI(newObj.transform, "Anchor");
		AddPopupUI("popup_share_result(Clone)");
		
		EditButtonLinkScript("Btt_touch", this, UIButtonMessage.Trigger.OnClick);
		// Btt_touch is linked to this script with an empty function name.
		EditButtonLinkFunction("Btt_touch", string.Empty, UIButtonMessage.Trigger.OnClick);
		
		ActiveUI("Facebook_event", true);
		
		// Random.Next excludes its upper bound, so pNum is 1 to 6, and 4 gives the sprite
		// "sns_04".
		int pNum = new System.Random().Next(1,7);
		string imagePath = "sns_0" + pNum;
		EditUISprite("Share_image_bg", imagePath);
		ActiveUI("Btt_facebook_connect", false);
		ActiveUI("popup_Btt_continue", false);
		ActiveUI("popup_bg_b", false);
		string contents = CLocalization.Get("script_facebookshare_msg_type5");
		// The share message is stored on the share manager for the share call to use later.
		CSoomlaManager.Instance.m_strMessage = contents;
		EditUILabelText("ItemUILabel_txt", null, "script_event_img_title_kakao"); //카카오에서는 메시지에 하이퍼링크가 안되니까 여기에서
		EditUILabelText("ItemUILabel", null, "script_tutorial_event_img_text");
		
		// The screenshot and the one-second removal run as separate coroutines. Neither waits for
		// the other.
		StartCoroutine(CSoomlaManager.Instance.SoomlaTakeScreenshot(null));
		StartCoroutine(RemoveShareTutorialClearPopup(1));
	}
	
	/// <summary>
	/// After the delay, restores Btt_share_return's UI data, closes the top popup and releases the
	/// screenshot.
	/// </summary>
	IEnumerator RemoveShareTutorialClearPopup(float delay)
	{
		yield return new WaitForSeconds(delay);
		RevertUIData("Btt_share_return");
		RemovePopupUI();
		CSoomlaManager.Instance.ScreenshotDestroy();
	}
	
	/// <summary>
	/// Compares raw ticks and ignores DateTime.Kind. Left at 100 ticks and right at 40 gives a
	/// difference of 60 and returns 1.
	/// </summary>
	protected int CompareDateTime(DateTime left, DateTime right)
	{
		// ticks 단위임. 두 값의 차이를 확인하고 -, 0, + 반환
		Int64 val = left.Ticks - right.Ticks;
		if(val > 0)
			return 1;
		if(val < 0)
			return -1;
		
		return 0;
	}
	
	public void ChangeParent(GameObject target, Transform parent)
	{
		// Widgets are gathered before reparenting. GetComponentsInChildren skips inactive objects
		// by default, so inactive widgets are not notified.
		UIWidget[] uiWidget = target.GetComponentsInChildren<UIWidget>();
		
		target.transform.parent = parent; // OnEnable 함수는 되는데 이 함수에서 변경을 해야함.
		
		// Each widget is told after the move, so it picks up its new parent.
		foreach(UIWidget uiWidgetStatus in uiWidget)
		{
			uiWidgetStatus.ParentHasChanged();
		}
	}
	
	/// <summary>
	/// Makes sure PVP_RANK is active, sets the level numeral, then shows one rank mark and one
	/// medal background. Numbering is reversed: rankMark 1 shows honnor_mark_3 and rankMark 3 shows
	/// honnor_mark_1. Medal 1 is Bronze, 2 is Silver, and any other value is Gold. A rankMark
	/// outside 1 to 3 leaves the marks and grade text as they were.
	/// </summary>
	protected void SetPvpGrade(int rankMark, int medal, int level)
	{
		if(false == GetActiveUI("PVP_RANK"))
		{
			ActiveUI("PVP_RANK", true, false);
		}
		
		SetPvpGrade(level); // 숙련도 표기함.
		
		switch(rankMark) // I, II, III
		{
			case 1:
				ActiveUI("honnor_mark_3", true);
				ActiveUI("honnor_mark_2", false);
				ActiveUI("honnor_mark_1", false);
				
				if(1 == medal) // Bronze Silver Gold
				{
					// With rankMark 2, medal 1 and level 4, the label reads "Bronze 4",
					// honnor_mark_2 and honnor_mark_BG_3 show, and the numeral reads "IV".
					EditUILabelText("txt_pvp_grade", "Bronze" + " " + level);
					ActiveUI("honnor_mark_BG_3", true);
					ActiveUI("honnor_mark_BG_2", false);
					ActiveUI("honnor_mark_BG_1", false);
				}
				else if(2 == medal)
				{
					EditUILabelText("txt_pvp_grade", "Silver" + " " + level);
					ActiveUI("honnor_mark_BG_3", false);
					ActiveUI("honnor_mark_BG_2", true);
					ActiveUI("honnor_mark_BG_1", false);
				}
				else
				{
					EditUILabelText("txt_pvp_grade", "Gold" + " " + level);
					ActiveUI("honnor_mark_BG_3", false);
					ActiveUI("honnor_mark_BG_2", false);
					ActiveUI("honnor_mark_BG_1", true);
				}
				break;
			case 2:
				ActiveUI("honnor_mark_3", false);
				ActiveUI("honnor_mark_2", true);
				ActiveUI("honnor_mark_1", false);
				
				if(1 == medal)
				{
					EditUILabelText("txt_pvp_grade", "Bronze" + " " + level);
					ActiveUI("honnor_mark_BG_3", true);
					ActiveUI("honnor_mark_BG_2", false);
					ActiveUI("honnor_mark_BG_1", false);
				}
				else if(2 == medal)
				{
					EditUILabelText("txt_pvp_grade", "Silver" + " " + level);
					ActiveUI("honnor_mark_BG_3", false);
					ActiveUI("honnor_mark_BG_2", true);
					ActiveUI("honnor_mark_BG_1", false);
				}
				else
				{
					EditUILabelText("txt_pvp_grade", "Gold" + " " + level);
					ActiveUI("honnor_mark_BG_3", false);
					ActiveUI("honnor_mark_BG_2", false);
					ActiveUI("honnor_mark_BG_1", true);
				}
				break;
			case 3:
				ActiveUI("honnor_mark_3", false);
				ActiveUI("honnor_mark_2", false);
				ActiveUI("honnor_mark_1", true);
				
				if(1 == medal)
				{
					EditUILabelText("txt_pvp_grade", "Bronze" + " " + level);
					ActiveUI("honnor_mark_BG_3", true);
					ActiveUI("honnor_mark_BG_2", false);
					ActiveUI("honnor_mark_BG_1", false);
				}
				else if(2 == medal)
				{
					EditUILabelText("txt_pvp_grade", "Silver" + " " + level);
					ActiveUI("honnor_mark_BG_3", false);
					ActiveUI("honnor_mark_BG_2", true);
					ActiveUI("honnor_mark_BG_1", false);
				}
				else
				{
					EditUILabelText("txt_pvp_grade", "Gold" + " " + level);
					ActiveUI("honnor_mark_BG_3", false);
					ActiveUI("honnor_mark_BG_2", false);
					ActiveUI("honnor_mark_BG_1", true);
				}
				break;
		}
	}
	
	/// <summary>
	/// Levels 1 to 5 become Roman numerals. Any other level leaves the label unchanged.
	/// </summary>
	protected void SetPvpGrade(int level)
	{
		switch(level)
		{
			case 1:
				EditUILabelText("txt_Lv_count", "I");
				break;
			case 2:	
				EditUILabelText("txt_Lv_count", "II");
				break;
			case 3:
				EditUILabelText("txt_Lv_count", "III");
				break;
			case 4:
				EditUILabelText("txt_Lv_count", "IV");
				break;
			case 5:
				EditUILabelText("txt_Lv_count", "V");
				break;
		}
	}
		
	private void EH_btn_RankPopup()
	{
		ShowRankPopup();
	}
	
	public void ShowRankPopup()
	{
		// Every widget name in this popup ends with this key, matching the key given to
		// AddDynamicUI, so these widgets stay distinct from other instances of the same names.
		string strPvpKey = "PVPInfo";
		GameObject newObj = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_PVP_Rank_Mark_info"));
		AddDynamicUI(newObj.transform, "Anchor", strPvpKey);
		AddPopupUI("popup_PVP_Rank_Mark_info(Clone)" + strPvpKey);
		
		EditUILabelText("popup_title" + strPvpKey, null, "script_rank_infomation");
		EditUILabelText("popup_txt_message" + strPvpKey, null, "script_rank_infomation_grade");
		
		CUnitControl unitControl = (CUnitControl)(CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_UNIT_CONTROL));
		CUser Player = CSingleton<CClient>.Instance.m_Player;
		// The class lookup uses the player's class times 10 together with the player's chapter.
		CPVPClass PvpClass = unitControl.GetPVPClass(Player.m_Info.nClass * 10, Player.m_Info.GetPlayerChapter());
		
		// The grade is read digit by digit: hundreds give rankMark, tens give medal, ones give
		// level. For 213 that is rankMark 2, medal 1, level 3, and rankIndex (2-1)*3+1 = 4, which
		// selects "PVP_RANK_4PVPInfo".
		int iPvpGrade = PvpClass.m_nPVP;
		int rankMark = iPvpGrade / 100;
		int medal = (iPvpGrade - (rankMark * 100)) / 10;
		int level = iPvpGrade % 10;
		int rankIndex = ((rankMark - 1) * 3) + medal;
		
		UnityEngine.Component rankObject = GetUI("PVP_RANK_" + rankIndex + strPvpKey);
		Vector3 currentPosition = rankObject.transform.localPosition;
		
		UnityEngine.Component myPositionObject = GetUI("PVP_my_position" + strPvpKey);
		Vector3 myPosition = myPositionObject.transform.localPosition;
		
		// Only x is copied, so the marker lines up under the current rank cell and keeps its own
		// height.
		myPosition.x = currentPosition.x;
		SetLocalPosition("PVP_my_position" + strPvpKey, myPosition);
		
		// The gold bonus number goes into the bonus text, which then fills the %1 of the
		// current-effect text.
		string goldBonus = CLocalization.Get("script_rank_infomation_gold_bonus");
		goldBonus = goldBonus.Replace("%1", PvpClass.m_nGoldBonus.ToString());
		string text = CLocalization.Get("script_rank_infomation_current_effect");
		text = text.Replace("%1", goldBonus);
		EditUILabelText("txt_help" + strPvpKey, text);

		switch(level)
		{
			case 1:	
				EditUILabelText("txt_Lv_count_current" + strPvpKey, "I");
				break;
			case 2:	
				EditUILabelText("txt_Lv_count_current" + strPvpKey, "II");
				break;
			case 3:
				EditUILabelText("txt_Lv_count_current" + strPvpKey, "III");
				break;
			case 4:
				EditUILabelText("txt_Lv_count_current" + strPvpKey, "IV");
				break;
			case 5:
				EditUILabelText("txt_Lv_count_current" + strPvpKey, "V");
				break;
		}
		
		// Rank marks and medal backgrounds use the same reversed numbering as SetPvpGrade, so
		// rankMark 3 shows mark 1.
		ActiveUI("honnor_mark_current_1" + strPvpKey, (3 == rankMark));
		ActiveUI("honnor_mark_current_2" + strPvpKey, (2 == rankMark));
		ActiveUI("honnor_mark_current_3" + strPvpKey, (1 == rankMark));
		
		ActiveUI("honnor_mark_BG_current_1" + strPvpKey, (3 == medal));
		ActiveUI("honnor_mark_BG_current_2" + strPvpKey, (2 == medal));
		ActiveUI("honnor_mark_BG_current_3" + strPvpKey, (1 == medal));
	}

	
	#region ## 패키지 상품 ##

	/// <summary>
	/// 루키 패키지 Notice on
	/// </summary>
	private void EH_btn_RookiePackage()
	{
		// Only sets the request. UpdatePackagePopup opens the popup once its conditions hold.
		_showRookiePackagePopup = true;
	}
	
	/// <summary>
	/// 원인 패키지 Notice on
	/// </summary>
	private void EH_btn_MonthlyPackage()
	{
		// If the flag is false, the purchase popup is queued through _showMonthlyPackagePopup.
		// Otherwise the package list is requested, using day 0, and a wait popup is shown until the
		// reply arrives or the 10 second wait runs out.
		if(false == CSingleton<CClient>.Instance.m_Player.m_Info.m_bSalesPackage)
		{
			_showMonthlyPackagePopup = true;
		}
		else
		{
			CGameClient gameClient = (CGameClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);
			gameClient.SendC_GS_MONTHLY_PACKAGE_LIST(0);
			CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty("script_const_waitting_for_reply", this);
			StartCoroutine("WaitForCloseEmpty", 10);
		}
	}

	/// <summary>
	/// 패키지 구매버튼 클릭시 
	/// </summary>
	private void EH_btn_purchase_package(object sender)
	{
		// Without UI data on the sender the click does nothing. Otherwise the data must be a boxed
		// int naming a shop entry.
		if(null == GetUIData((sender as GameObject).name))
		{
			return;
		}
		int Num = (int)GetUIData((sender as GameObject).name);

		CShopControl shopControl = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);
		stShopPrice shopPrice = shopControl.GetShopCash(Num);
		// An index of 0 means no usable entry, so nothing is sent and the popup stays open.
		if(shopPrice.index == 0)
		{
			return;
		}

		CGameClient gameClient = (CGameClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);
		gameClient.SendC_GS_SHOP_PURCHASE(shopPrice.index);
		// The purchase popup closes before the waiting popup opens. The reply is awaited through
		// the 10 passed to WaitForCloseEmpty.
		RemovePopupUI();
		CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty("script_const_waitting_for_reply", this);
		StartCoroutine("WaitForCloseEmpty", 10);
	}
	
	/// <summary>
	/// 루키 패키지 팝업
	/// </summary>
	public void ShowRookiePackagePopup()
	{
		_showRookiePackagePopup = false;
		// The popup is skipped when this account flag is set or when the player's location is past
		// CDefine.ROOKIEPACKAGE_ACTIVE_SEARCH_PLACE. The request is cleared first, so a skipped
		// popup is not tried again on the next update.
		if(true == CSingleton<CClient>.Instance.m_Player.m_Info.m_bRookiePackage ||
		   CSingleton<CClient>.Instance.m_Player.m_Info.GetPlayerLocation() > CDefine.ROOKIEPACKAGE_ACTIVE_SEARCH_PLACE)
		{
			return;
		}
		
		// The rookie and monthly popups share one prefab and clone name. Any existing clone is
		// removed first, so only one of them exists at a time.
		GameObject templatePopup = (GameObject)ResourceSwitcher.Load("Prefabs/UI/popup_monthly_package");
		GameObject prefab = null;
		RemoveDynamicUI("popup_monthly_package(Clone)");
		if(null == GetUI("popup_monthly_package(Clone)"))
		{
			prefab = (GameObject)Instantiate(templatePopup);
			AddDynamicUI(prefab.transform, "Anchor");
		}
		AddPopupUI("popup_monthly_package(Clone)");
		
		EditUILabelText("popup_monthly_package_title", null, "script_rookie_package_title");
		ActiveUI("popup_monthly_package_text", false);
		ActiveUI("Btt_monthly_package_purchase", true, false);
		// Both purchase buttons get the same data value. The rookie and monthly popups differ only
		// in this value, title, price and texture.
		SetUIData("Btt_monthly_package_purchase", 65538, UIButtonMessage.Trigger.OnClick);
		ActiveUI("Btt_purchase", true);
		SetUIData("Btt_purchase", 65538, UIButtonMessage.Trigger.OnClick);
		CShopControl shopControl = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);
		// The price shown is the shop control's text for the rookie package, and the background is
		// the downloaded rookie image.
		EditUILabelText("popup_monthly_package_price", shopControl.RookiePackage.price_res);
		EditUITexture("bg_texture_monthly_package", AccountManager.Instance.RookiePackageImg);
	}
	
	/// <summary>
	/// 월간 패키지 팝업
	/// </summary>
	public void ShowMonthlyPackagePopup(GS_C_MONTHLY_PACKAGE_LIST packageList)
	{
		// Forwards to the list form of the monthly popup.
		ShowMonthlyPackageListPopup(packageList);
	}
	
	/// <summary>
	/// 월간 패키지 구매 팝업
	/// </summary>
	public void ShowMonthlyPackagePurchasePopup()
	{
		// Built like the rookie popup but with monthly data. There is no account or location check
		// here, because EH_btn_MonthlyPackage routes by the sales flag.
		GameObject templatePopup = (GameObject)ResourceSwitcher.Load("Prefabs/UI/popup_monthly_package");
		GameObject prefab = null;
		RemoveDynamicUI("popup_monthly_package(Clone)");
		if(null == GetUI("popup_monthly_package(Clone)"))
		{
			prefab = (GameObject)Instantiate(templatePopup);
			AddDynamicUI(prefab.transform, "Anchor");
		}
		AddPopupUI("popup_monthly_package(Clone)");
		
		EditUILabelText("popup_monthly_package_title", null, "script_monthly_package_title");
		ActiveUI("popup_monthly_package_text", false);
		ActiveUI("Btt_monthly_package_purchase", true, false);
		SetUIData("Btt_monthly_package_purchase", 65537, UIButtonMessage.Trigger.OnClick);
		ActiveUI("Btt_purchase", true);
		SetUIData("Btt_purchase", 65537, UIButtonMessage.Trigger.OnClick);
		CShopControl shopControl = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);
		EditUILabelText("popup_monthly_package_price", shopControl.MonthlyPackage.price_res);
		EditUITexture("bg_texture_monthly_package", AccountManager.Instance.MonthlyPackageImg);
		// _showMonthlyPackagePopup is cleared only after the popup is built, so UpdatePackagePopup
		// does not open it again.
		_showMonthlyPackagePopup = false;
	}
	
	/// <summary>
	/// 월간 패키지 팝업 2개 중 하나 리스트 형식으로 월간 패키지의 일일 보상을 보여줌.
	/// </summary>
	/// <param name="packageList">월간 패키지 리스트</param>
	public void ShowMonthlyPackageListPopup(GS_C_MONTHLY_PACKAGE_LIST packageList)
	{
		// 템플릿 로드
		GameObject templatePopup = (GameObject)ResourceSwitcher.Load("Prefabs/UI/popup_monthly_package");
		// One copy of this row template is made for each day in the loop below.
		GameObject templateDay = (GameObject)ResourceSwitcher.Load("Prefabs/UI/monthly_package_item");
		
		
		GameObject newObj;
		RemoveDynamicUI("popup_monthly_package(Clone)");
		if(null == GetUI("popup_monthly_package(Clone)"))
		{
			newObj = Instantiate(templatePopup);
			AddDynamicUI(newObj.transform, "Anchor");
		}
		AddPopupUI("popup_monthly_package(Clone)");
		
		EditUILabelText("popup_monthly_package_title", null, "script_monthly_package_title");
		
		string strDays = CLocalization.Get("script_monthly_package_day");
		// The header shows m_nShownDay in the day text.
		strDays = strDays.Replace("%1", packageList.m_nShownDay.n.ToString());
		string remainTime = CLocalization.Get("script_package_today") + " : " + strDays;
		EditUILabelText("popup_monthly_package_text", remainTime);
		// The list form hides both purchase buttons, because rewards are claimed per day here.
		ActiveUI("Btt_monthly_package_purchase", false, false);
		ActiveUI("Btt_purchase", false, false);

		// Makes 30 rows, days 1 through 30. Each row is keyed by its day number, so its widgets
		// are named like "txt_days7".
		for(int i=1;i<31;i++)
		{
			newObj = Instantiate(templateDay);
			AddDynamicUI(newObj.transform, "monthly_package_list_grid", i.ToString());
			
			string strDay = CLocalization.Get("script_monthly_package_day");
			strDay = strDay.Replace("%1", i.ToString());
			EditUILabelText("txt_days" + i, strDay);
			
			EditUILabelText("package_reward_count_gold" + i.ToString(), "x" + InsertComma(packageList.m_nDailyGold.n.ToString()));
			EditUILabelText("package_reward_count_cash" + i.ToString(), "x" + InsertComma(packageList.m_nDailyCash.n.ToString()));
			
			// With current day 5, days 6 to 30 show a lock, days 1 to 4 show completed, and day 5
			// shows neither.
			ActiveUI("receive_lock" + i, (i > packageList.m_nCurDay.n));
			
			EditUILabelText("package_item_remain_time" + i.ToString(), string.Empty, null);	
			ActiveUI("package_item_remain_completed" + i.ToString(), (i < packageList.m_nCurDay.n));	
			EditUILabelText("package_item_remain_completed" + i.ToString(), null, "script_text_completed");
			// Saved for UpdatePackagePopup, which uses it to find the current day's button and
			// timer label.
			_monthlyPackageDay = packageList.m_nCurDay.n;
			// Only the current day can be claimed. If the server still reports seconds left, the
			// button stays off and _monthlyPackageUnlockTime records when it unlocks. With zero or
			// fewer seconds left, the button shows at once.
			if(i == packageList.m_nCurDay.n)
			{
				if(packageList.m_nRemainSec.n > 0)
				{
					_monthlyPackageUnlockTime = DateTime.Now.AddSeconds(packageList.m_nRemainSec.n);
					ActiveUI("Btt_receive" + i.ToString(), false, false);
				}
				else
				{
					ActiveUI("Btt_receive" + i.ToString(), true, false);
				}
			}
			else
			{
				ActiveUI("Btt_receive" + i.ToString(), false);
			}
			
			// Each receive button stores its day number and calls EH_btn_Day_Receive on click.
			SetUIData("Btt_receive" + i.ToString(), i, UIButtonMessage.Trigger.OnClick);
			EditButtonLinkScript("Btt_receive" + i.ToString(), this, UIButtonMessage.Trigger.OnClick);
			EditButtonLinkFunction("Btt_receive" + i.ToString(), "EH_btn_Day_Receive", UIButtonMessage.Trigger.OnClick);
		}

		// The grid is repositioned first, so the cell layout is in place before the panel is
		// scrolled.
		SetUIGridRepositionNow("monthly_package_list_grid", true);
		UIGrid grid = (UIGrid)GetUI("monthly_package_list_grid");
		Vector3 panelPos = GetUIDraggablePanelLastPos("monthly_package_Panel");
		int currentDay = packageList.m_nCurDay.n;
		// The current day is clamped to 2..29 and the panel moves (day - 2) rows. Day 10 moves 8
		// cell heights, days 1 and 2 move none, and day 30 moves 27.
		if(currentDay < 3)
		{
			currentDay = 2;
		}
		if(currentDay > 28)
		{
			currentDay = 29;
		}
		panelPos.y += (currentDay - 2) * grid.cellHeight;
		SetUIDraggablePanelLastPos("monthly_package_Panel", panelPos);
	}
	
	/// <summary>
	/// 보상 버튼 액티브 해당 패킷을 보내면서 그 날 날짜 패킷을 다시 받았을 때의 처리
	/// </summary>
	/// <param name="packageList">받은 월간 패키지 정보</param>
	public void UpdateMonthlyPackageList(GS_C_MONTHLY_PACKAGE_LIST packageList)
	{
		// Enables the current day's button and removes its lock. The unlock timer is not touched.
		int currentDay = packageList.m_nCurDay.n;
		ActiveUI("Btt_receive" + currentDay.ToString(), true);
		ActiveUI("receive_lock" + currentDay.ToString(), false);
	}
	
	private void EH_btn_Day_Receive(object sender)
	{
		if(null == GetUIData((sender as GameObject).name))
		{
			return;
		}
		// The data must be a boxed int day. The button hides at once, so it cannot be pressed
		// again while the request is pending.
		int day = (int)GetUIData((sender as GameObject).name);
		ActiveUI("Btt_receive" + day.ToString(), false);
		
		CGameClient gameClient = (CGameClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);
		// Sends the chosen day. EH_btn_MonthlyPackage sends 0 when it only asks for the list.
		gameClient.SendC_GS_MONTHLY_PACKAGE_LIST(day);
		CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty("script_const_waitting_for_reply", this);
		StartCoroutine("WaitForCloseEmpty", 10);
	}
	#endregion ## 패키지 상품 ##
}
